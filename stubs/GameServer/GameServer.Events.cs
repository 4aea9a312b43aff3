// Stand-in for the game server, events part: the server's news, daily activities (score chests and
// rankings), welfare events, lantern riddles and shop gifts to other players. Each API answers from
// the tables below and the players' stored state; achievement and welfare rewards are the game's
// own data (Resources/Data/Achievement.json, WelfareConfig.json beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static partial class GameServer
{
    /// <summary>A daily activity: its running time, the score chests and the gems per rank band.</summary>
    public class Activity
    {
        public int Id;
        public long Start;
        public long End;
        public int[] ChestScores = new int[0];
        public int[] ChestGems = new int[0];
        /// <summary>Rank bands: {first rank, last rank, gems}.</summary>
        public List<int[]> RankGems = new List<int[]>();
        /// <summary>What the game's saves report that scores, while it runs: "gem" (the gems spent).</summary>
        public string Counts;
    }

    /// <summary>A welfare event: joining costs JoinGem; each score point claimed pays the gems the
    /// game's welfare data gives (gemPerScore). The accumulative one scores the days signed in.</summary>
    public class Welfare
    {
        public int Id;
        public long End;
        public long RewardEnd;
        public int JoinGem;
        /// <summary>Days of login the accumulative event asks before it may start over.</summary>
        public int Reset;
    }

    /// <summary>A lantern riddle: the right answer (1 to 4) and the gems it brings.</summary>
    public class Lantern
    {
        public int Id;
        public int Answer;
        public int Gem;
    }

    /// <summary>News per server and language: msg_guid, title, content, msg_type, sent_ts, display_weight, server_id, lang.</summary>
    public static readonly List<Dictionary<string, object>> News = new List<Dictionary<string, object>>();
    public static readonly List<Activity> Activities = new List<Activity>();
    public static readonly List<Welfare> Welfares = new List<Welfare>();
    public static readonly List<Lantern> Lanterns = new List<Lantern>();
    /// <summary>Discount events (mission.getAchievements "sales"): type, tar, vt, val, start, end.</summary>
    public static readonly List<Dictionary<string, object>> Sales = new List<Dictionary<string, object>>();
    /// <summary>Gems a shop item costs when sent as a gift, by shop code.</summary>
    public static readonly Dictionary<int, int> GiftPrices = new Dictionary<int, int>();
    /// <summary>How far the receiver's town centre level and honour may be above the sender's.</summary>
    public static int GiftTownAbove = int.MaxValue;
    public static int GiftHonorAbove = int.MaxValue;

    [Api("report.getSystemNews")]
    private static void ReportGetSystemNews(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // All news of the server and language when any is newer than the time the client has, else -1.
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        long latest = 0;
        foreach (Dictionary<string, object> n in News)
        {
            if (Convert.ToInt32(n["server_id"]) == Int(req, "server_id") && (string)n["lang"] == Str(req, "lang"))
            {
                list.Add(n);
                latest = Math.Max(latest, Convert.ToInt64(n["sent_ts"]));
            }
        }
        if (latest <= Long(req, "time"))
        {
            res["code"] = -1;
            return;
        }
        res["code"] = 0;
        res["time"] = latest;
        res["data"] = list;
    }

    [Api("event.getActivities")]
    private static void EventGetActivities(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (Activity a in Activities)
        {
            if (a.Start > Now)
            {
                continue;
            }
            int rank = ActivityRank(a, player);
            int[] band = RankBand(a, rank);
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["id"] = a.Id;
            e["end_time"] = a.End;
            e["score"] = Score(player.ActivityScores, a.Id);
            e["get_score"] = Score(player.ActivityClaimed, a.Id);
            e["rank_status"] = RankStatus(a, player, band);
            e["rank"] = rank;
            if (band != null)
            {
                e["rewards"] = new Dictionary<string, object> { { "gem", band[2] } };
            }
            e["chest"] = new Dictionary<string, object> { { "scores", a.ChestScores }, { "nums", a.ChestGems } };
            data.Add(e);
        }
        res["code"] = 0;
        res["data"] = data;
    }

    [Api("event.getActivityRange")]
    private static void EventGetActivityRange(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Activity a = FindActivity(Int(req, "id"));
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        List<GameServerPlayer> ranked = a != null ? Ranked(a) : new List<GameServerPlayer>();
        for (int i = 0; i < ranked.Count && i < 50; i++)
        {
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["rank"] = i + 1;
            e["score"] = Score(ranked[i].ActivityScores, a.Id);
            e["nickname"] = ranked[i].Nickname;
            data.Add(e);
        }
        res["code"] = a != null ? 0 : -1;
        res["data"] = data;
        res["count"] = ranked.Count;
    }

    [Api("event.getLeadboardReward")]
    private static void EventGetLeadboardReward(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Activity a = FindActivity(Int(req, "id"));
        int[] band = a != null ? RankBand(a, ActivityRank(a, player)) : null;
        if (a == null || RankStatus(a, player, band) != 1)
        {
            res["code"] = -1;
            return;
        }
        player.ActivityRankTaken.Add(a.Id);
        // The gems wait in the mail, as the game's tip (DAILY_GetRankRewardTips) says.
        player.Messages.Add(GiftMail("activity_rank", "", 5003, band[2]));
        res["code"] = 0;
        res["id"] = a.Id;
    }

    [Api("event.getScoreReward")]
    private static void EventGetScoreReward(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Every chest the score has reached since the last claim is opened at once.
        Activity a = FindActivity(Int(req, "id"));
        if (a == null)
        {
            res["code"] = -1;
            return;
        }
        int score = Score(player.ActivityScores, a.Id);
        int claimed = Score(player.ActivityClaimed, a.Id);
        int gem = 0;
        int left = 0;
        for (int i = 0; i < a.ChestScores.Length; i++)
        {
            if (a.ChestScores[i] > claimed && a.ChestScores[i] <= score)
            {
                gem += a.ChestGems[i];
            }
            else if (a.ChestScores[i] > score)
            {
                left++;
            }
        }
        if (gem == 0)
        {
            res["code"] = -1;
            return;
        }
        player.ActivityClaimed[a.Id] = score;
        player.Gem += gem;
        res["code"] = 0;
        res["left"] = left;
        res["id"] = a.Id;
        res["data"] = new Dictionary<string, object> { { "gem", gem }, { "end", player.Gem } };
    }

    [Api("event.getActivityConfig")]
    private static void EventGetActivityConfig(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Activity a = FindActivity(Int(req, "id"));
        if (a == null)
        {
            res["code"] = -1;
            return;
        }
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (int[] band in a.RankGems)
        {
            data.Add(new Dictionary<string, object> { { "start", band[0] }, { "end", band[1] }, { "gem", band[2] }, { "event_score", 0 } });
        }
        res["code"] = 0;
        res["id"] = a.Id;
        res["data"] = data;
    }

    [Api("event.getWelfares")]
    private static void EventGetWelfares(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Events whose rewards can still be claimed; times are seconds left.
        List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
        foreach (Welfare w in Welfares)
        {
            if (w.RewardEnd <= Now)
            {
                continue;
            }
            int[] state = WelfareState(player, w);
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["id"] = w.Id;
            e["end_time"] = Math.Max(0, w.End - Now);
            e["reward_time"] = w.RewardEnd - Now;
            e["score"] = state[1];
            e["get_score"] = state[2];
            e["status"] = state[0];
            if (w.Reset > 0)
            {
                e["reset"] = w.Reset;
            }
            if (w.JoinGem > 0)
            {
                e["pay"] = w.JoinGem;
            }
            data.Add(e);
        }
        res["code"] = 0;
        res["data"] = data;
    }

    [Api("event.joinWelfare")]
    private static void EventJoinWelfare(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Welfare w = FindWelfare(Int(req, "id"));
        int[] state = w != null ? WelfareState(player, w) : null;
        if (state == null || state[0] != 0 || w.End <= Now || player.Gem < w.JoinGem)
        {
            res["code"] = -1;
            return;
        }
        player.Gem -= w.JoinGem;
        state[0] = 1;
        res["code"] = 0;
        res["gem"] = player.Gem;
    }

    [Api("event.getWelfareReward")]
    private static void EventGetWelfareReward(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Welfare w = FindWelfare(Int(req, "id"));
        int[] state = w != null ? WelfareState(player, w) : null;
        if (state == null || state[0] == 0 || state[1] <= state[2] || w.RewardEnd <= Now)
        {
            res["code"] = -1;
            return;
        }
        int gem = (state[1] - state[2]) * GameData("WelfareConfig", "welfares", "welfareID", w.Id).GetProperty("gemPerScore").GetInt32();
        state[2] = state[1];
        player.Gem += gem;
        res["code"] = 0;
        res["get_score"] = state[2];
        res["data"] = new Dictionary<string, object> { { "gem", gem }, { "end", player.Gem } };
    }

    [Api("event.resetWelfare")]
    private static void EventResetWelfare(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Starting over is for a joined event whose score is all claimed.
        Welfare w = FindWelfare(Int(req, "id"));
        int[] state = w != null ? WelfareState(player, w) : null;
        if (state == null || state[0] == 0 || state[1] != state[2])
        {
            res["code"] = -1;
            return;
        }
        state[0] = 0;
        state[1] = 0;
        state[2] = 0;
        res["code"] = 0;
        res["id"] = w.Id;
    }

    [Api("event.answerLantern")]
    private static void EventAnswerLantern(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        Lantern l = null;
        foreach (Lantern x in Lanterns)
        {
            if (x.Id == Int(req, "id"))
            {
                l = x;
            }
        }
        if (l == null || player.LanternsAnswered.Contains(l.Id))
        {
            res["code"] = -1;
            return;
        }
        player.LanternsAnswered.Add(l.Id);
        if (Int(req, "answer") != l.Answer)
        {
            res["code"] = -2;
            return;
        }
        player.Gem += l.Gem;
        res["code"] = 0;
        res["gem"] = player.Gem;
    }

    [Api("shop.sendGift")]
    private static void ShopSendGift(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // The gift waits in the receiver's mail.
        GameServerPlayer receiver;
        int price;
        int code = Int(req, "shop_code");
        if (!Players.TryGetValue(Str(req, "receive_id") ?? "", out receiver) || receiver == player || !GiftPrices.TryGetValue(code, out price) || player.Gem < price)
        {
            res["code"] = -1;
            return;
        }
        if ((long)receiver.Town - player.Town > GiftTownAbove)
        {
            res["code"] = -11;
            res["v"] = GiftTownAbove;
            return;
        }
        if ((long)receiver.AchievePoint - player.AchievePoint > GiftHonorAbove)
        {
            res["code"] = -12;
            res["v"] = GiftHonorAbove;
            return;
        }
        player.Gem -= price;
        Dictionary<string, object> mail = GiftMail("gift", "", code, 1);
        mail["send_id"] = player.Uid;
        mail["send_name"] = player.Nickname;
        receiver.Messages.Add(mail);
        res["code"] = 0;
        res["gem"] = player.Gem;
    }

    /// <summary>A gift mail (msg_type 2) holding num of the gift id.</summary>
    static Dictionary<string, object> GiftMail(string reason, string content, int id, int num)
    {
        Dictionary<string, object> mail = new Dictionary<string, object>();
        mail["msg_type"] = 2;
        mail["reward_reason"] = reason;
        mail["msg_guid"] = Guid.NewGuid().ToString("N");
        mail["sent_ts"] = Now;
        mail["content"] = content;
        mail["attach"] = new List<Dictionary<string, object>> { new Dictionary<string, object> { { "id", id }, { "num", num } } };
        mail["items"] = new List<object>();
        return mail;
    }

    /// <summary>The entry of a game data table (Resources/Data/file.json, the array named list) whose key is id.</summary>
    static JsonElement GameData(string file, string list, string key, int id)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", file + ".json");
        foreach (JsonElement e in JsonDocument.Parse(File.ReadAllText(path)).RootElement.GetProperty(list).EnumerateArray())
        {
            if (e.GetProperty(key).GetInt32() == id)
                return e;
        }
        return default(JsonElement);
    }

    /// <summary>An achievement's step: {goal, gems} from the game's achievement data; null past its steps.</summary>
    static int[] AchievementStep(int id, int step)
    {
        JsonElement a = GameData("Achievement", "data", "mId", id);
        if (a.ValueKind != JsonValueKind.Object || step >= a.GetProperty("completeValue").GetArrayLength())
            return null;
        return new int[] { a.GetProperty("completeValue")[step].GetInt32(), a.GetProperty("rewardGem")[step].GetInt32() };
    }

    /// <summary>A save reports amount of what the running activities that count it score.</summary>
    static void CountActivity(GameServerPlayer player, string counts, int amount)
    {
        foreach (Activity a in Activities)
        {
            if (amount > 0 && a.Counts == counts && a.Start <= Now && a.End > Now)
                player.ActivityScores[a.Id] = Score(player.ActivityScores, a.Id) + amount;
        }
    }

    /// <summary>The first sign-in of a day adds a day to each running accumulative welfare (WEL_Accumulative).</summary>
    static void CountSignIn(GameServerPlayer player)
    {
        long day = Now / 86400;
        if (day == player.SignInDay)
            return;
        player.SignInDay = day;
        foreach (Welfare w in Welfares)
        {
            if (w.Id == 11001 && w.End > Now)
                WelfareState(player, w)[1]++;
        }
    }

    private static int Score(Dictionary<int, int> scores, int id)
    {
        int v;
        return scores.TryGetValue(id, out v) ? v : 0;
    }

    private static Activity FindActivity(int id)
    {
        foreach (Activity a in Activities)
        {
            if (a.Id == id)
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>Players with a score in the activity, best first (ties: the earlier uid first).</summary>
    private static List<GameServerPlayer> Ranked(Activity a)
    {
        List<GameServerPlayer> ranked = new List<GameServerPlayer>();
        foreach (GameServerPlayer p in Players.Values)
        {
            if (Score(p.ActivityScores, a.Id) > 0)
            {
                ranked.Add(p);
            }
        }
        ranked.Sort(delegate(GameServerPlayer x, GameServerPlayer y)
        {
            int c = Score(y.ActivityScores, a.Id).CompareTo(Score(x.ActivityScores, a.Id));
            return c != 0 ? c : string.CompareOrdinal(x.Uid, y.Uid);
        });
        return ranked;
    }

    /// <summary>1-based rank, 0 without a score.</summary>
    private static int ActivityRank(Activity a, GameServerPlayer player)
    {
        return Ranked(a).IndexOf(player) + 1;
    }

    private static int[] RankBand(Activity a, int rank)
    {
        foreach (int[] band in a.RankGems)
        {
            if (rank >= band[0] && rank <= band[1])
            {
                return band;
            }
        }
        return null;
    }

    /// <summary>1 rank reward to claim (the activity is over), -1 claimed, 0 none (yet).</summary>
    private static int RankStatus(Activity a, GameServerPlayer player, int[] band)
    {
        if (player.ActivityRankTaken.Contains(a.Id))
        {
            return -1;
        }
        return (band != null && a.End <= Now) ? 1 : 0;
    }

    private static Welfare FindWelfare(int id)
    {
        foreach (Welfare w in Welfares)
        {
            if (w.Id == id)
            {
                return w;
            }
        }
        return null;
    }

    /// <summary>The player's {status, score, claimed score}; a joined event whose time is over is finished.</summary>
    private static int[] WelfareState(GameServerPlayer player, Welfare w)
    {
        int[] state;
        if (!player.Welfares.TryGetValue(w.Id, out state))
        {
            state = new int[3];
            player.Welfares[w.Id] = state;
        }
        if (state[0] == 1 && w.End <= Now)
        {
            state[0] = 2;
        }
        return state;
    }
}
