using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives through the whole run (boot scene, DontDestroyOnLoad): signs in to the game server once
/// the platform has signed the player in, keeps the server clock, holds the screens every scene
/// shows (dialogs, tips, reward pop-ups), converts some server replies to the client's form, and
/// resets or quits the game.
/// </summary>
public class EFGlobal : MonoBehaviour
{
    public static EFGlobal instance;

    // The whole game is being reset: the loops of the scene stop sending and updating.
    public static bool isInResetMode = false;
    // A reset was asked for by the platform; a second request is ignored until the reset is done.
    public static bool isLockReset = false;

    // Name of the scene with the home city and the battles.
    public const string GameSceneName = "Game";
    public const string ResetSceneName = "Reset";

    // Screens shared by all scenes, wired in the boot scene.
    public DialogUI dialogUI;
    public PopupTips popupTips;
    public PopupItems popupItems;
    public PopupAchievement popupAchievement;
    public GameObject feedBack;

    // Set by the map editor build, where no server is used.
    public bool isEditMode = false;

    // Server clock: the server's time at the last sync and the local time it was taken at.
    private static long sServerTimeAtSync = 0;
    private static float sLocalTimeAtSync = 0f;
    private static bool sServerTimeSynced = false;

    private List<string> mBanWords;
    private List<FeedbackData> mFeedbacks = new List<FeedbackData>();

    // Login chain: replies still awaited before the game scene can open.
    private int mLoginRepliesPending = 0;

    /// <summary>
    /// Seconds since 1970 on the server's clock, counted on from the last sync with the game's
    /// own time (the device clock until the first sync).
    /// </summary>
    public static long ServerTimeStamp
    {
        get
        {
            if (!sServerTimeSynced)
                return EFUtility.UnixTimeStamp;
            return sServerTimeAtSync + (long)(Time.realtimeSinceStartup - sLocalTimeAtSync);
        }
    }

    static void SyncServerTime(long serverTime)
    {
        sServerTimeAtSync = serverTime;
        sLocalTimeAtSync = Time.realtimeSinceStartup;
        sServerTimeSynced = true;
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // From the boot scene on, the texts are in the language the player saved.
        COCLocalization.L.SetLanguage(ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language]);
        WorseAgent.AddListener(this, OnServerReply);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            WorseAgent.RemoveListener(this);
            instance = null;
        }
    }

    #region Login

    /// <summary>
    /// The platform has signed the player in as uid (session checked): ask for the server list, sign
    /// in to the game server last played on, then fetch the clock, the player's state and base, and
    /// open the game scene.
    /// </summary>
    public void Get91PassPort(string uid)
    {
        MePlayerData player = XCPlayerManager.instance.Player;
        player.SNS_ID = uid;
        player.DT_ID = uid;
        ProcessingMask.Show();
        EvtGetVirtualServers servers = new EvtGetVirtualServers();
        servers.setData();
        WorseAgent.SendMessage(servers);
    }

    /// <summary>
    /// The platform sign-in was cancelled or failed (reason null: failed, empty: cancelled): the
    /// pending sign-in is dropped and the player may start again.
    /// </summary>
    public void CancelLogin(string reason)
    {
        mLoginRepliesPending = 0;
        EvtDTLogin.IsLogined = false;
        ProcessingMask.Hide();
        if (reason == null)
            popupTips.PushTip(COCLocalization.L.WM_LOGIN_SERVER_ERROR);
    }

    bool OnServerReply(WWWObject evt)
    {
        if (evt is EvtGetVirtualServers)
        {
            EvtGetVirtualServers servers = (EvtGetVirtualServers)evt;
            servers.getData();
            MePlayerData player = XCPlayerManager.instance.Player;
            player.SERVER_ID = servers.lastPlay;
            player.SERVER_NAME = EFUtility.GetServerName(servers.lastPlay);
            EvtDTLogin login = new EvtDTLogin();
            login.setData();
            WorseAgent.SendMessage(login);
        }
        else if (evt is EvtDTLogin)
        {
            OnLoginReply((EvtDTLogin)evt);
        }
        else if (evt is EvtGetServerTS)
        {
            EvtGetServerTS ts = (EvtGetServerTS)evt;
            ts.getData();
            SyncServerTime(ts.server_time);
            LoginReplyArrived();
        }
        else if (mLoginRepliesPending > 0 && evt is EvtGetRoleVar)
        {
            // The bag the server holds comes with the role data, which looks the heroes' worn items up in it.
            XCItemDataManager.Instance.SelfData.items = XCItemDataManager.Instance.deserializeItems(((EvtGetRoleVar)evt).RecvData["items"]);
            ((EvtGetRoleVar)evt).getData();
            LoginReplyArrived();
        }
        else if (mLoginRepliesPending > 0 && evt is EvtGetAllBuildData && !(evt is EvtGetAllBuildData.FriendMap))
        {
            XCPlayerManager.instance.Player.BuildData = ToLocalBuildFormat(((EvtGetAllBuildData)evt).getData());
            LoginReplyArrived();
        }
        return true;
    }

    void OnLoginReply(EvtDTLogin login)
    {
        EvtDTLogin.DT_RET ret = login.getData();
        switch (ret)
        {
            case EvtDTLogin.DT_RET.LOGION_SUCCESS:
                EvtDTLogin.IsLogined = true;
                // This player's achievements start from the designer's table; the server's
                // progress is laid over it as it arrives.
                AchievementPreData.Init();
                WorseAgent.RegisterHeartBeat(true);
                mLoginRepliesPending = 4;
                // The server's news come with the sign-in; the home base shows the new ones.
                EvtGetAnnouncement.GetFromCacheOrServer(XCPlayerManager.instance.Player.SERVER_ID, LoginReplyArrived);
                EvtGetServerTS ts = new EvtGetServerTS();
                ts.setData();
                WorseAgent.PushMessage(ts);
                EvtGetRoleVar role = new EvtGetRoleVar();
                role.setData(0);
                WorseAgent.PushMessage(role);
                EvtGetAllBuildData build = new EvtGetAllBuildData();
                build.setData(true, EvtGetAllBuildData.LayoutType.Match);
                WorseAgent.PushMessage(build);
                break;
            case EvtDTLogin.DT_RET.UNDER_ATTACK:
                ProcessingMask.Hide();
                dialogUI.InitSimple(OnLoginRetry, COCLocalization.L.WM_LOGINWAIT.Replace("｛0｝", ((int)login.OnAttackLeftTime).ToString()));
                break;
            case EvtDTLogin.DT_RET.VERSION_ERROR:
            case EvtDTLogin.DT_RET.MD5_ERROR:
                ProcessingMask.Hide();
                dialogUI.InitSimple(OnVersionError, COCLocalization.L.WM_VERSIONERROR);
                break;
            default:
                ProcessingMask.Hide();
                MessageNeedReset((int)ret, COCLocalization.L.WM_STATUS_ERROR);
                break;
        }
    }

    void OnLoginRetry(bool ret)
    {
        Get91PassPort(XCPlayerManager.instance.Player.SNS_ID);
    }

    void OnVersionError(bool ret)
    {
        GameQuit(true);
    }

    void LoginReplyArrived()
    {
        if (mLoginRepliesPending <= 0)
            return;
        mLoginRepliesPending--;
        if (mLoginRepliesPending == 0)
        {
            ProcessingMask.Hide();
            SceneManager.LoadScene(GameSceneName);
        }
    }

    #endregion

    #region Reset and quit

    /// <summary>
    /// The server answered with an error the client cannot recover from (bad clock, cheat check,
    /// idle too long …): everything stops and the game restarts once the player has read why.
    /// </summary>
    public void MessageNeedReset(int code, string message)
    {
        if (isInResetMode)
            return;
        Debug.LogWarning("EFGlobal: reset needed, code " + code + " " + message);
        MessageNeedReset(message);
    }

    public void MessageNeedReset(string message)
    {
        if (isInResetMode)
            return;
        isInResetMode = true;
        dialogUI.InitSimple(OnResetConfirmed, message);
    }

    void OnResetConfirmed(bool ret)
    {
        ResetGame(false);
    }

    /// <summary>
    /// Starts the game over from the reset scene, which signs in again; lockReset keeps further
    /// reset requests out meanwhile.
    /// </summary>
    public static void ResetGame(bool lockReset)
    {
        isInResetMode = true;
        isLockReset = lockReset;
        WorseAgent.RegisterHeartBeat(false);
        EvtDTLogin.Clear();
        XCPlayerManager.instance.Reset();
        SceneManager.LoadScene(ResetSceneName);
    }

    /// <summary>
    /// Leaves the game; isQuit false only asks, the player confirms in a dialog.
    /// </summary>
    public static void GameQuit(bool isQuit)
    {
        if (!isQuit && instance != null && instance.dialogUI != null)
        {
            instance.dialogUI.InitComplex(OnQuitConfirmed, COCLocalization.L.WM_QUITWARNING);
            return;
        }
        OnQuitConfirmed(true);
    }

    static void OnQuitConfirmed(bool ret)
    {
        if (!ret)
            return;
        if (EvtDTLogin.IsLogined && !isInResetMode)
        {
            // What changed since the last periodic save goes out before the player signs off.
            if (EFGameManager.instance != null)
                EFGameManager.instance.QuitSave(true);
            // Sends itself.
            new EvtOffline();
        }
        Application.Quit();
    }

    #endregion

    #region Battle

    /// <summary>
    /// The opponent's base is no longer under this player's attack (api.endBattle with the stars
    /// won).
    /// </summary>
    public void SetOpponentBattleEndStatus()
    {
        EvtChangeStatus status = new EvtChangeStatus();
        status.setData();
        WorseAgent.PushMessage(status);
    }

    /// <summary>
    /// Writes back what the battle took from the opponent (resources, trophies).
    /// </summary>
    public void SetOpponentRoleVar()
    {
        EvtSetRoleVar role = new EvtSetRoleVar();
        if (role.setData(false))
            WorseAgent.PushMessage(role);
    }

    /// <summary>
    /// Attacking ends the player's own shield.
    /// </summary>
    public void ClearPlayerShield()
    {
        XCPlayerManager.instance.Player.SetShieldTime(0);
    }

    /// <summary>
    /// Asks the empire for troops: the castle's filled and total room go to the members.
    /// </summary>
    public void RequestArmy(int curVol, int totalVol)
    {
        WorseAgent.PushMessage(new EvtUpdateSoldierVol(curVol, totalVol));
    }

    // Battles and replays step their logic at the same fixed rate, so a replay repeats the battle
    // frame by frame.
    public const float BattleFixedStep = 0.02f;

    public void SetBattleTime()
    {
        Time.fixedDeltaTime = BattleFixedStep;
        Time.timeScale = 1f;
    }

    public void SetReplayTime()
    {
        Time.fixedDeltaTime = BattleFixedStep;
        Time.timeScale = 1f;
    }

    #endregion

    #region Reply formats

    /// <summary>
    /// api.getAllBuildData's reply {ret, build_list:[entry …], layout?:{"build_id": pos or -1}} to
    /// the client's layout {"map":[entry …]}: a layout moves its buildings, -1 leaves one out.
    /// </summary>
    public Hashtable ToLocalBuildFormat(Hashtable reply)
    {
        Hashtable local = new Hashtable();
        ArrayList map = new ArrayList();
        local["map"] = map;
        if (reply == null)
            return local;
        ArrayList builds = reply["build_list"] as ArrayList;
        if (builds == null)
            return local;
        Hashtable layout = reply["layout"] as Hashtable;
        for (int i = 0; i < builds.Count; i++)
        {
            Hashtable entry = builds[i] as Hashtable;
            if (entry == null)
                continue;
            Hashtable copy = new Hashtable(entry);
            if (layout != null)
            {
                string key = Convert.ToString(entry["build_id"]);
                if (layout.ContainsKey(key))
                {
                    int pos = Convert.ToInt32(layout[key]);
                    if (pos < 0)
                        continue;
                    copy["pos"] = pos;
                }
            }
            map.Add(copy);
        }
        return local;
    }

    /// <summary>
    /// api.getBattleResult's data {"battle_id": log …} (a log without its id) to {"logs":[log …]},
    /// newest first.
    /// </summary>
    public Hashtable ToLocalBattleResultFormat(Hashtable data)
    {
        if (data == null)
            return null;
        List<Hashtable> logs = new List<Hashtable>();
        foreach (DictionaryEntry e in data)
        {
            Hashtable log = e.Value as Hashtable;
            if (log == null)
                continue;
            Hashtable copy = new Hashtable(log);
            copy["battle_id"] = Convert.ToString(e.Key);
            logs.Add(copy);
        }
        logs.Sort(delegate(Hashtable a, Hashtable b)
        {
            return Convert.ToInt64(b["battle_time"]).CompareTo(Convert.ToInt64(a["battle_time"]));
        });
        Hashtable local = new Hashtable();
        local["logs"] = new ArrayList(logs);
        return local;
    }

    /// <summary>
    /// leaderboard.getList (type 1) reply {status, left_time, players:[row …]} to
    /// {status, playerRank:[row …]} ordered by rank.
    /// </summary>
    public Hashtable ToLocalPlayerRankFormat(Hashtable reply)
    {
        if (reply == null || !reply.ContainsKey("status"))
            return null;
        List<Hashtable> rows = new List<Hashtable>();
        ArrayList players = reply["players"] as ArrayList;
        if (players != null)
        {
            for (int i = 0; i < players.Count; i++)
            {
                Hashtable row = players[i] as Hashtable;
                if (row != null)
                    rows.Add(row);
            }
        }
        rows.Sort(delegate(Hashtable a, Hashtable b)
        {
            return Convert.ToInt32(a["rank"]).CompareTo(Convert.ToInt32(b["rank"]));
        });
        Hashtable local = new Hashtable();
        local["status"] = reply["status"];
        local["playerRank"] = new ArrayList(rows);
        return local;
    }

    #endregion

    #region Names

    List<string> BanWords
    {
        get
        {
            if (mBanWords == null)
            {
                mBanWords = new List<string>();
                TextAsset text = Resources.Load("Data/BanWords", typeof(TextAsset)) as TextAsset;
                if (text != null)
                {
                    string[] lines = text.text.Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string w = lines[i].Trim();
                        if (w.Length > 0)
                            mBanWords.Add(w.ToLowerInvariant());
                    }
                }
            }
            return mBanWords;
        }
    }

    /// <summary>
    /// The first forbidden word the text contains (case ignored), or an empty string.
    /// </summary>
    public string FindBanString(string text)
    {
        string lower = text.ToLowerInvariant();
        List<string> words = BanWords;
        for (int i = 0; i < words.Count; i++)
        {
            if (lower.Contains(words[i]))
                return words[i];
        }
        return string.Empty;
    }

    /// <summary>
    /// The text with every forbidden word starred out.
    /// </summary>
    public string CheckBanString(string text)
    {
        StringBuilder sb = new StringBuilder(text);
        string lower = text.ToLowerInvariant();
        List<string> words = BanWords;
        for (int i = 0; i < words.Count; i++)
        {
            int at = lower.IndexOf(words[i], StringComparison.Ordinal);
            while (at >= 0)
            {
                for (int j = 0; j < words[i].Length; j++)
                    sb[at + j] = '*';
                at = lower.IndexOf(words[i], at + words[i].Length, StringComparison.Ordinal);
            }
        }
        return sb.ToString();
    }

    #endregion

    #region Feedback

    const string FeedbackPrefsKey = "Feedbacks";

    /// <summary>
    /// Reads the player's feedback reports kept on the device (id|type|isDealed|isRead per line).
    /// </summary>
    public void InitFeedBack()
    {
        mFeedbacks.Clear();
        string saved = PlayerPrefs.GetString(FeedbackPrefsKey + XCPlayerManager.instance.Player.GUID, string.Empty);
        string[] lines = saved.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string[] f = lines[i].Split('|');
            if (f.Length < 4)
                continue;
            FeedbackData d = new FeedbackData();
            d.id = f[0];
            d.type = Convert.ToInt32(f[1]);
            d.isDealed = f[2] == "1";
            d.isRead = f[3] == "1";
            mFeedbacks.Add(d);
        }
    }

    /// <summary>
    /// Reports that have been answered but not yet read.
    /// </summary>
    public int GetUnreadReportNum()
    {
        int n = 0;
        for (int i = 0; i < mFeedbacks.Count; i++)
        {
            if (mFeedbacks[i].isDealed && !mFeedbacks[i].isRead)
                n++;
        }
        return n;
    }

    #endregion
}
