using System;
using System.Collections.Generic;
using EZProtocol;
using UnityEngine;
using Xunit;

// The heroes' skills in battle, from the Player's start (its Game scene declares the hero
// prefabs' parts: AnimControl, skill and trigger).
public class HeroSkillTests
{
    static int sPhones;
    readonly GameServerPlayer me;

    public HeroSkillTests()
    {
        me = HeroTests.NewPlayer("Skill", ++sPhones, 3);
    }

    static XCBattleSceneManager Battle()
    {
        return EFCamera.instance.activeSceneManager as XCBattleSceneManager;
    }

    // The hero prefab of an id as the scene loads it (Objects/<id> with the hero's class); the Player's
    // Game scene declares its parts.
    static T HeroPrefab<T>(int id) where T : Hero
    {
        return Resources.Load<T>("Objects/" + id);
    }

    // An attack on another stored player (the only one not shielded) with the given heroes put down.
    static List<Hero> AttackWith(params int[] ids)
    {
        lock (GameServer.Sync)
        {
            foreach (GameServerPlayer p in GameServer.Players.Values)
                p.ShieldEnd = GameServer.Now + 3600;
            GameServerPlayer other = new GameServerPlayer { Uid = "skill-foe-" + sPhones, Nickname = "Foe" + sPhones, ServerId = GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier).ServerId };
            other.AddStartingBase(GameServer.Now);
            // Strong buildings: the heroes attack many times, each a roll for their skills.
            foreach (Dictionary<string, object> b in other.Buildings)
                b["level"] = 5;
            // An archer tower beside the place of the chain hero (it shoots the heroes: only where needed).
            if (Array.IndexOf(ids, 603) >= 0)
                other.Buildings.Add(new Dictionary<string, object>
                {
                    { "build_id", 9 }, { "object_id", 14 }, { "pos", 21 * MapPos.MACRO_SIZE + 29 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now },
                });
            GameServer.Players[other.Uid] = other;
        }
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage("OnMatchClick");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Battle && Battle() != null && !EFGameManager.instance.isLock, 3000));
        // The battle's seed is the server's clock: a fixed one makes the skills' chance rolls repeat.
        RandomManager.instance.seed = 7;
        BattleUI hud = XCGameManager.instance.battleUI;
        List<Hero> heroes = new List<Hero>();
        for (int i = 0; i < ids.Length; i++)
        {
            foreach (SoldierCard_Camp card in hud.m_TroopsGrid.GetComponentsInChildren<SoldierCard_Camp>(true))
            {
                if (card.Id == (EFObjectID)ids[i])
                    hud.OnSoldierCardSelected(card);
            }
            Assert.Equal((EFObjectID)ids[i], Battle().curArmyID);
            Touches.TapCell(29, 17 + i);
        }
        for (int uid = XCSceneManager.AVATAR_UID_MIN; uid < XCSceneManager.AVATAR_UID_MIN + 50; uid++)
        {
            Hero hero = EFCamera.instance.activeSceneManager.GetObjectByUID(uid) as Hero;
            if (hero != null)
                heroes.Add(hero);
        }
        Assert.Equal(ids.Length, heroes.Count);
        return heroes;
    }

    // The battle ended and the player back home, as a player leaves it (its last messages answered).
    static void EndBattle()
    {
        XCGameManager.instance.battleUI.OnBattleEndClick();
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => ResultUI.instance.gameObject.activeSelf, 3000));
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
    }

    void Own(params int[] ids)
    {
        lock (GameServer.Sync)
        {
            for (int i = 0; i < ids.Length; i++)
                me.Heroes.Add(new Dictionary<string, object> { { "hero_id", ids[i] }, { "level", 3 }, { "star", 1 }, { "hp", 2000 }, { "slot_index", -1 }, { "slot_attack_index", i + 1 } });
        }
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    // Panda's and Spartacus's skills roll their chance (ProbTrigger) at the end of each attack: the hero
    // turns to its skill action, and at its hit Panda's Aurora sends a ball, Spartacus's Tornado another;
    // each hits the defence.
    [Fact]
    public void PandaAndSpartacusRollTheirSkillsAtTheEndOfAttacks()
    {
        Own(604, 606);
        HeroPrefab<Panda>(604).GetComponent<Aurora>().ballPrefab.name = "Aurora";
        HeroPrefab<Spartacus>(606).GetComponent<Tornado>().ballPrefab.name = "Tornado";
        List<Hero> heroes = AttackWith(604, 606);
        int aurora = 0, tornado = 0;
        Assert.True(Host.RunUntil(() =>
        {
            aurora = Math.Max(aurora, Hits("Aurora"));
            tornado = Math.Max(tornado, Hits("Tornado"));
            return aurora > 0 && tornado > 0;
        }, 20000), "aurora " + aurora + ", tornado " + tornado + "; " + heroes[0].State + " " + heroes[1].State);
        EndBattle();
    }

    // The targets a skill ball has hit (each once).
    static int Hits(string ball)
    {
        GameObject go = GameObject.Find(ball + "(Clone)");
        if (go == null)
            return 0;
        SkillUpdater b = go.GetComponent<SkillUpdater>();
        System.Reflection.FieldInfo f = null;
        for (Type t = b.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField("mAttackedList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
        return ((System.Collections.IDictionary)f.GetValue(b)).Count;
    }

    // The other heroes' skills, timed (TimeTrigger): ShockWave sends its wave, ChainLighting jumps from
    // target to target, ThunderBolt sends its fan of balls; each hits the defence.
    [Fact]
    public void TimedSkillsSendTheirWavesChainsAndBalls()
    {
        Own(602, 603, 605);
        HeroPrefab<Hero>(602).GetComponent<ShockWave>().ballPrefab.name = "ShockWave";
        // The chain hero is put down last, beside the foe's archer tower: the chain's first jump reaches 2 cells only.
        List<Hero> heroes = AttackWith(602, 605, 603);
        int wave = 0, balls = 0, lights = 0;
        Assert.True(Host.RunUntil(() =>
        {
            wave = Math.Max(wave, Hits("ShockWave"));
            balls = Math.Max(balls, Hits("Thunder"));
            foreach (Hero h in heroes)
                if (h.objectID == (EFObjectID)603)
                    lights = Math.Max(lights, h.GetComponentsInChildren<LineRenderer>(true).Length);
            return wave > 0 && balls > 0 && lights > 0;
        }, 20000), "wave " + wave + ", balls " + balls + ", lights " + lights);
        EndBattle();
    }

    // A hero wearing a recall card (its ReCall) summons the card's troops beside it as soon as it is
    // in battle: as many as the card's level gives, on the hero's side.
    [Fact]
    public void ARecallCardSummonsItsTroopsBesideTheHero()
    {
        lock (GameServer.Sync)
        {
            Dictionary<string, object> card = new Dictionary<string, object> { { "item_guid", "card-1" }, { "item_code", "2000202" }, { "stack", 1 }, { "level", 3 }, { "position", 4 } };
            me.Items.Add(card);
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 2000 }, { "slot_index", -1 }, { "slot_attack_index", 1 },
                { "equipment_list", new List<object> { card } } });
        }
        Own();
        Hero hero = Assert.Single(AttackWith(601));
        Assert.NotNull(hero.mRecallConfig);
        Host.Frame();
        int called = 0;
        foreach (EFObject army in hero.mRecall.mCallArmyList)
        {
            if (army != null && army.objectID == EFObjectID.AID_Footman && ((EFAvatar)army).friend)
                called++;
        }
        Assert.Equal(8, called);
        EndBattle();
    }

    // A wounded hero wearing a Cure skill item lays its area (CureAvater) where it stands every few seconds: the
    // area heals the player's side in it, the hero gets hit points back.
    [Fact]
    public void ACureSkillItemHealsTheHerosSide()
    {
        lock (GameServer.Sync)
        {
            Dictionary<string, object> cure = new Dictionary<string, object> { { "item_guid", "cure-1" }, { "item_code", "3000002" }, { "stack", 1 }, { "level", 3 }, { "position", 5 } };
            me.Items.Add(cure);
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 300 }, { "slot_index", -1 }, { "slot_attack_index", 1 },
                { "equipment_list", new List<object> { cure } } });
        }
        Own();
        Hero hero = Assert.Single(AttackWith(601));
        float last = hero.GetHpPercent();
        Assert.True(Host.RunUntil(() =>
        {
            float now = hero.GetHpPercent();
            bool healed = now > last;
            last = now;
            return healed;
        }, 3000));
        EndBattle();
    }
}
