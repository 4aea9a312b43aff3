// Stand-in for the game's server, the platform's sign-in (OpenId) server and the order server: HTTP on 127.0.0.1 at a
// free port, players kept in memory. The client posts each message as a JSON object with its
// api_name, and its session in the EF-U / EF-T headers; each API answers from what is stored here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

public static partial class GameServer
{
    public const string kSessionHeader = "EF-U";
    public const string kSessionNoHeader = "EF-T";

    /// <summary>Guards every table below; the server thread and tests both use them.</summary>
    public static readonly object Sync = new object();

    public static readonly Dictionary<string, GameServerPlayer> Players = new Dictionary<string, GameServerPlayer>();
    /// <summary>Gift codes and the gems each sends by mail; a player may redeem a code once.</summary>
    public static readonly Dictionary<string, int> GiftCodes = new Dictionary<string, int>();
    /// <summary>The game servers by id: "label#number"; a player new to the list plays on server 0.</summary>
    public static readonly Dictionary<int, string> Servers = new Dictionary<int, string> { { 0, "Empire#1" } };
    /// <summary>Accepted client md5 per client version.</summary>
    public static readonly Dictionary<string, string> ClientMd5 = new Dictionary<string, string>();
    /// <summary>Union ranking rewards: first tier, and the tier that counts ten times.</summary>
    public static readonly List<int> UnionReward = new List<int>();
    public static readonly List<int> UnionReward10 = new List<int>();
    /// <summary>Platform sessions the SDK stand-in was given, per platform uid.</summary>
    public static readonly Dictionary<string, string> SdkSessions = new Dictionary<string, string>();
    /// <summary>Payment orders by order number: the posted form.</summary>
    public static readonly Dictionary<int, Dictionary<string, string>> Orders = new Dictionary<int, Dictionary<string, string>>();
    /// <summary>Seconds added to this machine's clock to make the server's clock.</summary>
    public static long ClockOffset;

    private static HttpListener sListener;
    private static Thread sThread;
    private static string sBaseUrl;
    private static int sNextUid = 100000;

    public static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Interlocked.Read(ref ClockOffset); }
    }

    /// <summary>Starts once and returns the base URL (the same one on later calls).</summary>
    public static string Start()
    {
        lock (Sync)
        {
            if (sListener != null)
            {
                return sBaseUrl;
            }
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            sBaseUrl = "http://127.0.0.1:" + port;
            sListener = new HttpListener();
            sListener.Prefixes.Add(sBaseUrl + "/");
            sListener.Start();
            HttpListener listener = sListener;
            sThread = new Thread(() => Serve(listener));
            sThread.IsBackground = true;
            sThread.Start();
            return sBaseUrl;
        }
    }

    public static void Stop()
    {
        HttpListener listener;
        lock (Sync)
        {
            listener = sListener;
            sListener = null;
        }
        if (listener != null)
        {
            listener.Close();
        }
    }

    public static GameServerPlayer FindByDevice(string deviceId)
    {
        lock (Sync)
        {
            foreach (GameServerPlayer p in Players.Values)
            {
                if (p.DeviceId == deviceId)
                {
                    return p;
                }
            }
            return null;
        }
    }

    private static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                Reply(ctx, 500, "text/plain", e.Message);
            }
        }
    }

    private static void Handle(HttpListenerContext ctx)
    {
        string body;
        using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        string path = ctx.Request.Url.AbsolutePath;
        if (path != "/api")
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            string text = AnswerForm(path, form);
            if (text != null)
            {
                Reply(ctx, 200, path == "/openid" ? "application/json" : "text/plain", text);
                return;
            }
            Reply(ctx, 404, "text/plain", "no such path");
            return;
        }
        JsonElement req;
        try
        {
            req = JsonDocument.Parse(body).RootElement;
        }
        catch (JsonException)
        {
            Reply(ctx, 400, "text/plain", "not JSON");
            return;
        }
        string api = Str(req, "api_name");
        Dictionary<string, object> res;
        lock (Sync)
        {
            GameServerPlayer player = null;
            string session = ctx.Request.Headers[kSessionHeader];
            if (!string.IsNullOrEmpty(session))
            {
                player = BySession(session, ctx.Request.Headers[kSessionNoHeader]);
            }
            if (player == null && !NeedsNoPlayer(api))
            {
                Reply(ctx, 401, "text/plain", "unknown session");
                return;
            }
            res = Answer(api, req, player);
        }
        if (res == null)
        {
            Reply(ctx, 404, "text/plain", "unknown api " + api);
            return;
        }
        Reply(ctx, 200, "application/json", JsonSerializer.Serialize(res));
    }

    /// <summary>The platform's servers: sign-in of the SDK, the session check, and payment orders.</summary>
    private static string AnswerForm(string path, Dictionary<string, string> form)
    {
        string uid, session;
        form.TryGetValue("uid", out uid);
        lock (Sync)
        {
            switch (path)
            {
            case "/sdk/login":
                if (string.IsNullOrEmpty(uid))
                {
                    return null;
                }
                session = Guid.NewGuid().ToString("N");
                SdkSessions[uid] = session;
                return session;
            case "/openid":
                bool ok = uid != null && form.TryGetValue("session", out session) && SdkSessions.TryGetValue(uid, out string issued) && issued == session;
                return ok ? "{\"ret\":\"ok\"}" : "{\"ret\":\"fail\"}";
            case "/order":
                if (string.IsNullOrEmpty(uid) || !Players.ContainsKey(uid))
                {
                    return "error";
                }
                int orderNo = Orders.Count + 1;
                Orders[orderNo] = form;
                return orderNo.ToString();
            default:
                return null;
            }
        }
    }

    private static bool NeedsNoPlayer(string api)
    {
        return api == "api.loginDevice" || api == "api.getVirtualServers" || api == "api.getServerTS" || api == "api.checkClientFile";
    }

    private static GameServerPlayer BySession(string session, string sessionNo)
    {
        foreach (GameServerPlayer p in Players.Values)
        {
            if (p.Session == session && p.SessionNo.ToString() == sessionNo)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>Each API is a static method of this class marked [Api(name)], in any of its files.</summary>
    private static readonly Dictionary<string, MethodInfo> sApis = FindApis();

    private static Dictionary<string, MethodInfo> FindApis()
    {
        Dictionary<string, MethodInfo> apis = new Dictionary<string, MethodInfo>();
        foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static))
        {
            ApiAttribute api = m.GetCustomAttribute<ApiAttribute>();
            if (api != null)
            {
                apis[api.Name] = m;
            }
        }
        return apis;
    }

    private static Dictionary<string, object> Answer(string api, JsonElement req, GameServerPlayer player)
    {
        MethodInfo m;
        if (api == null || !sApis.TryGetValue(api, out m))
        {
            return null;
        }
        Dictionary<string, object> res = new Dictionary<string, object>();
        m.Invoke(null, new object[] { req, player, res });
        return res;
    }

    [Api("api.loginDevice")]
    private static void ApiLoginDevice(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player = FindByDevice(Str(req, "device_id"));
        if (player == null)
        {
            player = new GameServerPlayer();
            player.Uid = (sNextUid++).ToString();
            player.DeviceId = Str(req, "device_id");
            player.AddStartingBase(Now);
            Players[player.Uid] = player;
        }
        player.SiteId = Int(req, "site_id");
        player.ServerId = Int(req, "server_id");
        player.Session = Guid.NewGuid().ToString("N");
        player.SessionNo++;
        res["t"] = player.SessionNo;
        res["u"] = player.Session;
        res["code"] = 0;
        if (player.UnderAttackUntil > Now)
        {
            // The base is being fought over: the player waits until the battle is over.
            res["login"] = -1;
            res["left_time"] = (double)(player.UnderAttackUntil - Now);
            return;
        }
        if (LoginVersion != null && Str(req, "version") != LoginVersion)
        {
            res["login"] = -2;
            return;
        }
        player.Online = true;
        player.CountOnline(Now, true);
        CountSignIn(player);
        // The fast battle log shows the attacks since the last sign-off.
        player.FastLogSince = player.LogoutTs;
        res["login"] = 0;
        res["uid"] = player.Uid;
        res["nickname"] = player.Nickname;
        res["dz1"] = DiscountGift;
        res["dz2"] = DiscountRed;
        res["dz3"] = DiscountMedal;
    }

    [Api("api.getVirtualServers")]
    private static void ApiGetVirtualServers(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        // Asked before the sign-in: the device's player, if any, tells the server last played on.
        player = FindByDevice(Str(req, "device_id"));
        List<Dictionary<string, object>> servers = new List<Dictionary<string, object>>();
        foreach (KeyValuePair<int, string> s in Servers)
        {
            int players = 0, online = 0;
            foreach (GameServerPlayer p in Players.Values)
            {
                if (p.ServerId == s.Key)
                {
                    players++;
                    online += p.Online ? 1 : 0;
                }
            }
            servers.Add(new Dictionary<string, object> { { "name", s.Value }, { "players", players }, { "online", online }, { "server_id", s.Key } });
        }
        res["last_play"] = player != null ? player.ServerId : 0;
        res["servers"] = servers;
    }

    [Api("api.getServerTS")]
    private static void ApiGetServerTS(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        res["server_ts"] = Now;
    }

    [Api("api.checkClientFile")]
    private static void ApiCheckClientFile(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string md5;
        bool known = ClientMd5.TryGetValue(Str(req, "client_version"), out md5);
        res["check_res"] = (known && md5 != Str(req, "client_md5")) ? "error" : "ok";
    }

    [Api("api.postHeartBeat")]
    private static void ApiPostHeartBeat(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player.Heartbeats++;
        player.Online = true;
        res["code"] = 0;
    }

    [Api("api.offline")]
    private static void ApiOffline(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player.Online = false;
        player.LogoutTs = Now;
        player.CountOnline(Now, false);
        res["code"] = 0;
    }

    [Api("api.logLevelUp")]
    private static void ApiLogLevelUp(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        player.LevelLog.Add(new int[] { Int(req, "old_lv"), Int(req, "new_lv") });
        player.Level = Int(req, "new_lv");
        res["code"] = 0;
    }

    [Api("invite.getGift")]
    private static void InviteGetGift(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        string code = Str(req, "gift_code");
        int gem;
        if (code == null || !GiftCodes.TryGetValue(code, out gem))
        {
            res["code"] = -1;
        }
        else if (player.UsedGiftCodes.Contains(code))
        {
            res["code"] = -2;
        }
        else
        {
            // The gems wait in the player's mail (read with message.readMessages).
            player.UsedGiftCodes.Add(code);
            player.Messages.Add(GiftMail("gift_code", code, 5003, gem));
            res["code"] = 0;
        }
    }

    [Api("event.getUnionReward")]
    private static void EventGetUnionReward(JsonElement req, GameServerPlayer player, Dictionary<string, object> res)
    {
        res["code"] = 0;
        res["reward"] = new List<int>(UnionReward);
        res["reward_10"] = new List<int>(UnionReward10);
        res["player_count"] = Players.Count;
    }

    private static string Str(JsonElement req, string name)
    {
        JsonElement v;
        if (req.ValueKind != JsonValueKind.Object || !req.TryGetProperty(name, out v))
        {
            return null;
        }
        return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
    }

    private static int Int(JsonElement req, string name)
    {
        string s = Str(req, name);
        double d;
        if (s != null && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
        {
            return (int)d;
        }
        return 0;
    }

    private static void Reply(HttpListenerContext ctx, int status, string type, string text)
    {
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception)
        {
        }
    }
}

/// <summary>Names the API a method of GameServer answers.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class ApiAttribute : Attribute
{
    public readonly string Name;

    public ApiAttribute(string name)
    {
        Name = name;
    }
}
