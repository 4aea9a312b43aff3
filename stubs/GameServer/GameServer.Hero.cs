// Game server stand-in: heroes (unlocking one with its soul items, healing one with potions). The unlock price is the game's own hero table
// (Resources/Data/Hero.json beside the program): the hero's soul item code and the first count of its itemNum.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

public partial class GameServer
{
    static Dictionary<int, KeyValuePair<string, int>> sHeroUnlock;
    static Dictionary<int, int> sHeroHitPoints;

    /// <summary>Hero id -> (soul item code, souls needed to unlock), read once from the game's hero table
    /// (with each hero's hit points at one star, level 1: a new hero's full health).</summary>
    static Dictionary<int, KeyValuePair<string, int>> HeroUnlockTable()
    {
        if (sHeroUnlock != null)
            return sHeroUnlock;
        sHeroUnlock = new Dictionary<int, KeyValuePair<string, int>>();
        sHeroHitPoints = new Dictionary<int, int>();
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Hero.json");
        if (!File.Exists(path))
            return sHeroUnlock;
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            foreach (JsonElement h in doc.RootElement.GetProperty("heroes").EnumerateArray())
            {
                JsonElement info;
                if (!h.TryGetProperty("unlockAndUpInfo", out info))
                    continue;
                JsonElement nums = info.GetProperty("itemNum");
                int need = nums.GetArrayLength() > 0 ? nums[0].GetInt32() : 0;
                int id = h.GetProperty("id").GetInt32();
                sHeroUnlock[id] = new KeyValuePair<string, int>(info.GetProperty("itemCode").GetString(), need);
                JsonElement rows;
                if (h.TryGetProperty("upgradeData", out rows) && rows.GetArrayLength() > 0)
                    sHeroHitPoints[id] = rows[0].GetProperty("hitPoints").GetInt32();
            }
        }
        return sHeroUnlock;
    }

    /// <summary>
    /// hero.unlock (EvtUnlockHero) — hero_id, item_guid → code (0; -1 unknown hero or item not the hero's soul;
    /// -2 too few souls; -3 hero already owned), star, hp, stack (souls left). The souls are spent, the hero joins the
    /// player's heroes at level 1, one star, full health, in no slot (slot 0: none, as the client counts them).
    /// </summary>
    [Api("hero.unlock")]
    private static void ApiHeroUnlock(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        int heroId = Int(req, "hero_id");
        string guid = Str(req, "item_guid");
        KeyValuePair<string, int> price;
        Dictionary<string, object> soul = null;
        foreach (Dictionary<string, object> item in player.Items)
        {
            if (Convert.ToString(item["item_guid"], CultureInfo.InvariantCulture) == guid)
                soul = item;
        }
        if (!HeroUnlockTable().TryGetValue(heroId, out price) || soul == null
            || Convert.ToString(soul["item_code"], CultureInfo.InvariantCulture) != price.Key)
        {
            res["code"] = -1;
            return;
        }
        if (FindHero(player, heroId) != null)
        {
            res["code"] = -3;
            return;
        }
        int stack = Convert.ToInt32(soul["stack"], CultureInfo.InvariantCulture);
        if (stack < price.Value)
        {
            res["code"] = -2;
            return;
        }
        stack -= price.Value;
        if (stack > 0)
            soul["stack"] = stack;
        else
            player.Items.Remove(soul);

        Dictionary<string, object> hero = new Dictionary<string, object>();
        hero["hero_id"] = heroId;
        hero["level"] = 1;
        hero["star"] = 1;
        int hp;
        sHeroHitPoints.TryGetValue(heroId, out hp);
        hero["slot_index"] = 0;
        hero["slot_attack_index"] = 0;
        hero["hp"] = hp;
        hero["exp"] = 0;
        hero["recover_start_time"] = 0;
        player.Heroes.Add(hero);
        res["code"] = 0;
        res["star"] = 1;
        res["hp"] = hp;
        res["stack"] = stack;
    }

    /// <summary>
    /// hero.recover (EvtRecoverHero) — hero_id, item_guid, num → code (0; -1 no such hero or item; -2 fewer than num
    /// held), stack (left). The potions are taken from the bag; the hero's healed state comes with the next cmdsCall.
    /// </summary>
    [Api("hero.recover")]
    private static void ApiHeroRecover(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string guid = Str(req, "item_guid");
        int num = Int(req, "num");
        Dictionary<string, object> potion = null;
        foreach (Dictionary<string, object> item in player.Items)
        {
            if (Convert.ToString(item["item_guid"], CultureInfo.InvariantCulture) == guid)
                potion = item;
        }
        if (potion == null || FindHero(player, Int(req, "hero_id")) == null || num <= 0)
        {
            res["code"] = -1;
            return;
        }
        int stack = Convert.ToInt32(potion["stack"], CultureInfo.InvariantCulture);
        if (stack < num)
        {
            res["code"] = -2;
            return;
        }
        stack -= num;
        if (stack > 0)
            potion["stack"] = stack;
        else
            player.Items.Remove(potion);
        res["code"] = 0;
        res["stack"] = stack;
    }
}
