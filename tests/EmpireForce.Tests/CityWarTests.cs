using System;
using System.Collections.Generic;
using System.Threading;
using EZProtocol;
using EmpireForce;
using UnityEngine;
using Xunit;

// The city war (factions, the map of linked cities, walking, city battles, tasks, the result) and
// the city battle, from the Player's start (signed in, home base loaded); other players are players
// the server stores.
public class CityWarTests : IDisposable
{
    static int sPhones;
    static int sNames;
    int mLogStart;
    static readonly List<string> mOthers = new List<string>();

    public CityWarTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        SystemInfo.deviceUniqueIdentifier = "citywar-phone-" + (++sPhones);
        Boot(false);
    }

    // The game started (again) on the phone, up to the home base: it reads what the server stores.
    void Boot(bool samePhone)
    {
        Host.Reset(samePhone);
        Scenes.Boot();
        Until(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete);
        mLogStart = Host.Log.Count;
        // The English table leaves these texts blank; tips and the strength left are told by them.
        COCLocalization.L.CW_NotReachTips = "not reachable";
        COCLocalization.L.CW_JoinCityError04 = "health under {0}%";
        COCLocalization.L.CW_TipIdle = "idle in {0}";
        COCLocalization.L.CW_LeftCityError01 = "cannot leave";
        COCLocalization.L.IBT_PVPResultScoreFriend = "{0}";
        COCLocalization.L.CW_JoinForceTips = "join {0}?";
        COCLocalization.L.CW_FCID_TWO = "Two";
        COCLocalization.L.CW_TipFight = "wait {0}";
        COCLocalization.L.CW_TipBeAttack = "attacked in {0}";
        COCLocalization.L.CW_CannotAttackTips = "not yet";
        COCLocalization.L.CW_AttackCityError01 = "you are attacked";
        COCLocalization.L.CW_AttackCityError02 = "the enemy is attacked";
        COCLocalization.L.CW_MoveCityErrorAll = "held";
        // The English text leaves out the code.
        COCLocalization.L.WM_OTHERERROR = "error {0}";
    }

    // The server's clock, moved on with the game's in Wait, goes back for the other tests, and the
    // players of these tests leave (other tests' rankings count the stored players).
    public void Dispose()
    {
        Interlocked.Exchange(ref GameServer.ClockOffset, 0);
        lock (GameServer.Sync)
        {
            foreach (string uid in mOthers)
                GameServer.Players.Remove(uid);
            mOthers.Clear();
            GameServerPlayer me = Me();
            if (me != null)
                GameServer.Players.Remove(me.Uid);
        }
    }

    static GameServerPlayer Me()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    // A player the server stores, in a faction, standing in a city.
    static GameServerPlayer Other(string name, int power, int city)
    {
        lock (GameServer.Sync)
        {
            GameServerPlayer p = new GameServerPlayer();
            p.Uid = "citywar-player-" + (++sNames);
            p.Nickname = name + sNames;
            p.ServerId = Me().ServerId;
            p.CwPower = power;
            p.CwCity = city;
            p.CwRecoverTs = GameServer.Now;
            GameServer.Players[p.Uid] = p;
            mOthers.Add(p.Uid);
            return p;
        }
    }

    // Each test sets the holders it needs: the capitals to their factions, the rest neutral, then these;
    static void Hold(params int[] cityAndPower)
    {
        lock (GameServer.Sync)
        {
            GameServer.CwEnsureWorld();
            foreach (GameServerCity c in GameServer.CwCities.Values)
                c.Power = c.Id <= GameServer.CwPowers ? c.Id : 0;
            // and no one of earlier tests is still in a city battle.
            foreach (GameServerPlayer p in GameServer.Players.Values)
            {
                p.CwJoined = 0;
                p.CwFightWith = null;
            }
            for (int i = 0; i < cityAndPower.Length; i += 2)
                GameServer.CwCities[cityAndPower[i]].Power = cityAndPower[i + 1];
        }
    }

    // The player is already in a faction, standing in a city: the war opens on the map.
    static CW2CityManager OpenAsMember(int power, int city)
    {
        lock (GameServer.Sync)
        {
            Me().CwPower = power;
            Me().CwCity = city;
            Me().CwRecoverTs = GameServer.Now;
        }
        CW2CityManager map = OpenCityWar();
        Until(() => map.AvaterObject.activeSelf);
        Assert.Equal(city, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
        return map;
    }

    static void Until(Func<bool> condition)
    {
        Assert.True(Host.RunUntil(condition, 3000), string.Join("\n", Host.Log.GetRange(Math.Max(0, Host.Log.Count - 15), Math.Min(15, Host.Log.Count))));
    }

    // The battle's cards are made anew on each refresh of the city.
    static CW2ChoiceCard ChoiceCard(string name)
    {
        foreach (CW2ChoiceCard card in Map().m_BattleSelect.m_ChoiceGrid.GetComponentsInChildren<CW2ChoiceCard>(true))
            if (card.lblName.text == name) return card;
        return null;
    }

    // Time passes alike for the game (simulated) and the server.
    static void Wait(float seconds)
    {
        Host.RunSeconds(seconds);
        Interlocked.Add(ref GameServer.ClockOffset, (long)seconds);
    }

    void NoExceptions()
    {
        Assert.DoesNotContain(Host.Log.GetRange(mLogStart, Host.Log.Count - mLogStart), l => l.StartsWith("[Exception]"));
    }

    static string Tip()
    {
        return EFGlobal.instance.popupTips.m_Label.text;
    }

    static CW2CityManager Map()
    {
        return BattleChooseUI.instance.m_CityWar2Root;
    }

    // A click on the city on the map opens its buttons.
    static CW2CityOperationManager Select(CW2CityManager map, int city)
    {
        map.GetCityData(city).SendMessage("OnClick");
        return map.m_RootOperation.GetComponentInChildren<CW2CityOperationManager>();
    }

    // The home HUD's battle button opens the battle choice window on its list; its city war entry asks for the war.
    static CW2CityManager OpenCityWar()
    {
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage("OnCityWarClick");
        return Map();
    }

    [Fact]
    public void CityWarOpensOnFactionChoiceThenOnTheMap()
    {
        CW2CityManager map = OpenCityWar();
        Until(() => CityWar2Data.Instance.forceData != null && map.cityWarSelect.activeSelf);
        Assert.Equal(EFObjectID.FCID_NONE, XCPlayerManager.instance.Player.FORCE_ID);
        Assert.Equal(3, CityWar2Data.Instance.forceData.Count);

        // Each faction has its button; the player asks to join the second and says yes.
        CW2ForceButton[] buttons = map.cityWarSelect.GetComponentsInChildren<CW2ForceButton>();
        Assert.Equal(new[] { EFObjectID.FCID_ONE, EFObjectID.FCID_TWO, EFObjectID.FCID_THREE }, Array.ConvertAll(buttons, b => b.m_ForceID));
        buttons[1].SendMessage("OnClick");
        Assert.Equal("join Two?", EFGlobal.instance.dialogUI.m_Message.text);
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Until(() => map.m_RootCity.gameObject.activeSelf && map.GetCityData(2) != null);
        Assert.Equal(2, Me().CwPower);
        Assert.Equal(EFObjectID.FCID_TWO, XCPlayerManager.instance.Player.FORCE_ID);
        Assert.Equal(2, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
        // Eight cities linked as the map data says, the roads drawn once each, focused on the capital.
        Assert.Equal(8, map.m_RootCity.childCount);
        Assert.Equal("Taurus", map.GetCityName(2));
        Assert.Equal(new[] { "Cygnus", "Lynx" }, map.GetCityData(2).m_Connections.ConvertAll(c => c.name).ToArray());
        Assert.Equal(11, map.m_RootConnect.childCount);
        Assert.Equal(map.GetCityData(2).mCachedTransform.localPosition.x, map.m_CityWarPanel.GetComponent<UIPanel>().clipRange.x);
        Assert.False(map.cityWarSelect.activeSelf);
    }

    [Fact]
    public void AvatarWalksThroughOwnCitiesLegByLeg()
    {
        Hold(5, 2);
        CW2CityManager map = OpenAsMember(2, 2);

        // Leo lies behind Cygnus (held by the player's faction); Aquila only behind neutral cities.
        map.AvaterMove(1);
        Until(() => Tip() == "not reachable");
        Assert.Empty(Me().CwPath);

        map.AvaterMove(6);
        Until(() => CityWar2Data.Instance.mPlayerData.isAvaterMove);
        Assert.Equal(new List<int> { 2, 5, 6 }, Me().CwPath);
        Host.RunSeconds(1.5f);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.Move, map.mLocalAvaterStatus);
        Vector3 half = (map.GetCityData(2).mCachedTransform.localPosition + map.GetCityData(5).mCachedTransform.localPosition) * 0.5f;
        Assert.True(Vector3.Distance(half, map.AvaterObject.transform.localPosition) < 40f);

        Until(() => Me().CwCity == 6 && map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.Idle);
        Assert.Equal(6, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
        Assert.Equal(map.GetCityData(6).mCachedTransform.localPosition.x, map.AvaterObject.transform.localPosition.x);

        // The socket server tells the open map that a battle began in Leo (the player joined it).
        Assert.Equal(ExitGames.Client.Photon.PeerStateValue.Connected, XCSocketMessageCenter.instance.GetSocketStatus());
        Assert.False(map.GetCityData(6).m_Battle.activeSelf);
        Select(map, 6).SendMessage("OnJoinClick");
        Until(() => map.GetCityData(6).m_Battle.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void CityBattleIsJoinedFoughtAndLeft()
    {
        Hold(5, 1);
        GameServerPlayer bob = Other("Bob", 1, 5), dan = Other("Dan", 1, 5), eve = Other("Eve", 2, 5);
        lock (GameServer.Sync)
        {
            bob.CwJoined = dan.CwJoined = eve.CwJoined = 5;
            eve.CwFightWith = dan.Uid; eve.CwFightAttacker = true; eve.CwAtkTs = GameServer.Now;
            dan.CwFightWith = eve.Uid;
            // The heroes of the war fight, at their PvP places: the player's the stronger.
            Me().Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 20 }, { "star", 1 }, { "hp", 1755 }, { "pvp_pos", 0 } });
            bob.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 1 }, { "star", 1 }, { "hp", 1100 }, { "pvp_pos", 0 } });
            bob.Gold = 4000;
            Me().Gold = 200;
        }
        Boot(true);
        CW2CityManager map = OpenAsMember(2, 5);
        Select(map, 5).SendMessage("OnJoinClick");
        Until(() => map.m_BattleSelect.gameObject.activeSelf);
        Assert.Equal(5, Me().CwJoined);
        Assert.True(CityWar2Data.Instance.mPlayerData.isAttackForce);
        CW2BattleSelect select = map.m_BattleSelect;
        Assert.Equal(2, select.m_AttackGrid.transform.childCount);
        Assert.Equal(2, select.m_DefenceGrid.transform.childCount);
        Assert.Equal(1, select.m_FightGrid.transform.childCount);
        Assert.False(ChoiceCard(bob.Nickname).lblInBattle.activeSelf);
        Assert.True(ChoiceCard(dan.Nickname).lblInBattle.activeSelf);
        select.m_FightGrid.GetComponentInChildren<CW2FightCard>().SendMessage("OnInfoClick");
        Assert.True(map.m_FightInfo.gameObject.activeSelf);
        Assert.Equal(eve.Nickname, map.m_FightInfo.m_LblName.text);

        // The leave button does nothing until the lockout is over.
        Assert.Equal(1f, map.btnLeftBattle.m_SprBackground.grayScale);
        map.btnLeftBattle.SendMessage("OnClick");
        Assert.False(EFGlobal.instance.dialogUI.gameObject.activeSelf);
        Wait(12f);
        Assert.Equal(0f, map.btnLeftBattle.m_SprBackground.grayScale);

        // Under 30% health the attack is refused at once; health comes back at 50 a second.
        lock (GameServer.Sync) { Me().CwHp = 1000; Me().CwRecoverTs = GameServer.Now; }
        map.UpdateCurrentCityNow();
        Until(() => CityWar2Data.Instance.mPlayerData.mCurHP < 2000);
        int hp = CityWar2Data.Instance.mPlayerData.mCurHP;
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => Tip() == "health under 30%");
        Assert.Null(Me().CwFightWith);
        Wait(40f);
        Assert.InRange(CityWar2Data.Instance.mPlayerData.mCurHP - hp, 1950, 2100);

        map.btnLeftBattle.SendMessage("OnClick");
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Until(() => Me().CwJoined == 0 && !map.m_BattleSelect.gameObject.activeSelf);

        Select(map, 5).SendMessage("OnJoinClick");
        Until(() => map.m_BattleSelect.gameObject.activeSelf);
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.Fight);
        int hpAtAttack = CityWar2Data.Instance.mPlayerData.mCurHP;
        Assert.Equal(bob.Uid, Me().CwFightWith);
        Assert.Equal(bob.Uid, XCPlayerManager.instance.Opponent.GUID);
        Assert.Equal(EFGameManager.BattleType.WarBattle, EFGameManager.instance.battleType);
        Until(() => XCGameManager.instance.currentMode == GameMode.MODE_WAR);
        NoExceptions();

        // The fight ends when Bob's hero falls: the server ends it (both players' health shrinks to
        // the strength left, Bob's gold is taken) and the result screen counts up stars and gold.
        CW2ResultUI result = CW2ResultUI.instance;
        Until(() => result.m_LblScoreNum.text != "");
        Host.RunSeconds(3f);
        int stars = Array.FindAll(result.m_ArrSprStar, s => s.gameObject.activeSelf).Length;
        float left = float.Parse(result.m_LblScoreNum.text, System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(stars, 1, 2);
        Assert.Equal(stars, left >= 50f ? 2 : 1);
        lock (GameServer.Sync)
        {
            Assert.Null(Me().CwFightWith);
            Assert.Null(bob.CwFightWith);
            Assert.Equal(0, bob.CwHp);
            Assert.InRange(Me().CwHp, (int)(hpAtAttack * left / 100) - 2, (int)(hpAtAttack * left / 100) + 2);
            Assert.Equal(4000 * stars / 20, 4000 - bob.Gold);
            Assert.Equal((4000 - bob.Gold).ToString(), result.m_LblNormalGotGold.text);
        }
        Assert.Equal(Me().CwHp, CityWar2Data.Instance.mPlayerData.mCurHP);
        Assert.Equal(200 + 4000 - bob.Gold, XCPlayerManager.instance.Player.GetGold());
        Assert.Equal(XCPlayerManager.instance.Player.GetGold(), Me().Gold);

        // Home again, the city war map opens on the city's battle: the player waits out the time
        // after his attack, no health coming back, and an attack in it (health enough, as the test
        // gives it) is refused.
        lock (GameServer.Sync) Me().CwHp = 9000;
        result.OnReturnHomeClick();
        Until(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && map.m_BattleSelect.gameObject.activeInHierarchy);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.FightWaiting, map.mLocalAvaterStatus);
        Wait(10f);
        Assert.StartsWith("wait ", map.m_PlayerInfo.m_LblStatus.text);
        Assert.InRange(map.GetLastBattleTime(), 1, 140);
        Assert.Equal(9000, CityWar2Data.Instance.mPlayerData.mCurHP);
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => Tip() == "not yet");
        Assert.Null(Me().CwFightWith);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.FightWaiting, map.mLocalAvaterStatus);
        NoExceptions();
    }

    // Another player's attack holds the player: the map shows it, and each refused attack its reason.
    [Fact]
    public void AttackedPlayerIsHeldAndEachRefusalSaysWhy()
    {
        Hold(5, 1);
        GameServerPlayer bob = Other("Bob", 1, 5), dan = Other("Dan", 1, 5), eve = Other("Eve", 2, 5);
        lock (GameServer.Sync) bob.CwJoined = dan.CwJoined = eve.CwJoined = 5;
        CW2CityManager map = OpenAsMember(2, 5);
        Select(map, 5).SendMessage("OnJoinClick");
        Until(() => map.m_BattleSelect.gameObject.activeSelf);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.Choice, map.mLocalAvaterStatus);

        lock (GameServer.Sync)
        {
            dan.CwFightWith = Me().Uid; dan.CwFightAttacker = true; dan.CwAtkTs = GameServer.Now;
            Me().CwFightWith = dan.Uid;
        }
        Wait(5f);
        Until(() => map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.BeAttack);
        Host.RunSeconds(1f);
        Assert.Equal("attacked in Cygnus", map.m_PlayerInfo.m_LblStatus.text);
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => Tip() == "you are attacked");

        // Dan's fight is over; Eve attacks Bob before the player's card shows it.
        lock (GameServer.Sync)
        {
            Me().CwFightWith = dan.CwFightWith = null;
            eve.CwFightWith = bob.Uid; eve.CwFightAttacker = true; eve.CwAtkTs = GameServer.Now;
            bob.CwFightWith = eve.Uid;
        }
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => Tip() == "the enemy is attacked");
        Until(() => map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.Choice);
        Assert.Null(Me().CwFightWith);
        NoExceptions();
    }

    // Held in a city battle, the player is offered no walk; when the map has forgotten it (opened
    // anew), the refused walk finds him in the battle again.
    [Fact]
    public void PlayerHeldInACityBattleDoesNotWalk()
    {
        Hold(5, 1);
        CW2CityManager map = OpenAsMember(2, 5);
        Select(map, 5).SendMessage("OnJoinClick");
        Until(() => map.m_BattleSelect.gameObject.activeSelf);
        Assert.False(Select(map, 2).m_BtnMove.activeSelf);

        map.SendMessage("OnReturnClick");
        Until(() => !map.gameObject.activeSelf && BattleChooseUI.instance.m_ChoosePanel.activeSelf);
        BattleChooseUI.instance.SendMessage("OnCityWarClick");
        Until(() => map.AvaterObject.activeSelf);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.Idle, map.mLocalAvaterStatus);
        CW2CityOperationManager taurus = Select(map, 2);
        Assert.True(taurus.m_BtnMove.activeSelf);
        taurus.SendMessage("OnMoveClick");
        Until(() => Tip() == "held" && map.m_BattleSelect.gameObject.activeSelf);
        Assert.Equal(CW2CityManager.LocalAvaterStatus.Choice, map.mLocalAvaterStatus);
        Assert.Equal(5, Me().CwCity);
        Assert.False(Select(map, 2).m_BtnMove.activeSelf);
        NoExceptions();
    }

    // Joined in the wait after his own attack, health all lost: the map, which regained health while
    // open, shows the server's (none in the wait), and the leave button stays locked through the
    // wait though the city's reply came after a tick of the map.
    [Fact]
    public void JoinInTheWaitAfterAnAttackKeepsTheServersHealthAndTheLeaveLocked()
    {
        Hold(5, 1);
        lock (GameServer.Sync) { Me().CwHp = 0; Me().CwAtkTs = GameServer.Now; }
        CW2CityManager map = OpenAsMember(2, 5);
        Wait(6f);
        Assert.InRange(CityWar2Data.Instance.mPlayerData.mCurHP, 250, 350);
        Select(map, 5).SendMessage("OnJoinClick");
        // The join is answered; the server holds the city's reply back for a tick of the map.
        Until(() => { lock (GameServer.Sync) return Me().CwJoined == 5; });
        lock (GameServer.Sync)
        {
            Until(() => map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.Choice);
            Host.RunSeconds(1.5f);
        }
        Until(() => map.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.FightWaiting);
        Wait(2f);
        Assert.Equal(0, CityWar2Data.Instance.mPlayerData.mCurHP);
        map.btnLeftBattle.SendMessage("OnClick");
        Assert.False(EFGlobal.instance.dialogUI.gameObject.activeSelf);
        NoExceptions();
    }

    // A foe without a hero placed has lost the war fight before it begins: all the strength kept, three stars.
    [Fact]
    public void WarFightOnAFoeWithoutHeroesIsWonAtOnce()
    {
        Hold(5, 1);
        GameServerPlayer bob = Other("Bob", 1, 5);
        lock (GameServer.Sync)
        {
            bob.CwJoined = 5;
            bob.Gold = 2000;
            Me().Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 20 }, { "star", 1 }, { "hp", 1755 }, { "pvp_pos", 0 } });
        }
        Boot(true);
        CW2CityManager map = OpenAsMember(2, 5);
        Select(map, 5).SendMessage("OnJoinClick");
        Until(() => map.m_BattleSelect.gameObject.activeSelf);
        ChoiceCard(bob.Nickname).SendMessage("CW2ClickAttack");
        Until(() => XCGameManager.instance.currentMode == GameMode.MODE_WAR && CW2ResultUI.instance.m_LblNormalGotGold.text == "300");
        lock (GameServer.Sync)
        {
            Assert.Null(Me().CwFightWith);
            Assert.Equal(1700, bob.Gold);
        }
        NoExceptions();
    }

    [Fact]
    public void FactionTasksAndRanksAreShown()
    {
        Hold(4, 1, 7, 1);
        Other("Gus", 1, 1);
        CW2CityManager map = OpenAsMember(1, 1);
        map.OnRankClick();
        CW2TaskMain main = CW2RankAndTaskUI.instance.m_TaskMain;
        Until(() => main.rankGrid.transform.childCount == 3);
        Assert.True(main.contextPart.activeSelf);
        CW2ForceTaskCard[] tasks = main.taskGrid.GetComponentsInChildren<CW2ForceTaskCard>();
        Assert.Equal(2, tasks.Length);
        Assert.Equal("Hold 4 cities", tasks[0].m_LblDesc.text);
        Assert.Equal("3/4", tasks[0].m_LblProgress.text);
        ForceRankCard[] ranks = main.rankGrid.GetComponentsInChildren<ForceRankCard>();
        Assert.Equal(3, ranks.Length);
        Assert.Equal("3", ranks[0].m_LblCities.text);
        lock (GameServer.Sync)
            Assert.Equal(new List<GameServerPlayer>(GameServer.Players.Values).FindAll(p => p.CwPower == 1).Count.ToString(), ranks[0].m_LblMembers.text);
        Assert.Equal("1", ranks[1].m_LblCities.text);

        // Closed, and opened again after the faction took Lynx: the tasks are asked for anew.
        CW2RankAndTaskUI window = CW2RankAndTaskUI.instance;
        window.SendMessage("OnCloseClick");
        Until(() => window == null);
        lock (GameServer.Sync) GameServer.CwCities[8].Power = 1;
        map.OnRankClick();
        CW2TaskMain again = CW2RankAndTaskUI.instance.m_TaskMain;
        Until(() => again.taskGrid.GetComponentInChildren<CW2ForceTaskCard>() != null);
        Assert.Equal("4/4", again.taskGrid.GetComponentInChildren<CW2ForceTaskCard>().m_LblProgress.text);
        NoExceptions();
    }

    // Hal's faction (1) holds Cygnus at the defence given, Hal's city-war base in it. The player of
    // faction 2 (past the tutorial, the empire castle a battle needs at home, ten footmen) comes home,
    // then besieges it from Taurus and sends the footmen in on free ground east of the town centre.
    XCBattleSceneManager Besiege(int defense, Action atHome)
    {
        Hold(5, 1);
        GameServerPlayer hal = Other("Hal", 1, 5);
        lock (GameServer.Sync)
        {
            hal.AddStartingBase(GameServer.Now);
            GameServer.CwCities[5].Defense = defense;
            Me().Tutorial = -1;
            Me().Buildings.Add(new Dictionary<string, object> { { "build_id", 90 }, { "object_id", (int)EFObjectID.BID_SmallCastle },
                { "pos", 26 * MapPos.MACRO_SIZE + 26 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now } });
            Me().Army.Storage[EFUtility.TID_C2S(EFObjectID.AID_Footman)] = 10;
        }
        Boot(true);
        atHome();
        CW2CityManager map = OpenAsMember(2, 2);
        Assert.False(Select(map, 8).m_BtnAttack.activeSelf);
        CW2CityOperationManager cygnus = Select(map, 5);
        Assert.True(cygnus.m_BtnAttack.activeSelf);
        cygnus.SendMessage("OnAttackClick");
        Until(() => XCGameManager.instance.currentMode == GameMode.MODE_CITY_Battle && XCGameManager.instance.cityBattleUI.gameObject.activeSelf);
        Assert.Equal(hal.Uid, XCPlayerManager.instance.Opponent.GUID);
        // Out of Cygnus's full defence (its tier's).
        Assert.Equal(defense / 2000f, XCGameManager.instance.cityBattleUI.HPBar.sliderValue);
        XCBattleSceneManager battle = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        for (int i = 0; i < 10; i++)
            Touches.TapCell(29 + i % 3, 17);
        return battle;
    }

    // Ends the city battle as the player does, once some of the base is down, into the result.
    static void EndSiege(XCBattleSceneManager battle)
    {
        Until(() => battle.overallDamageRatio > 0);
        XCGameManager.instance.cityBattleUI.OnClickEnd();
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Until(() => CityResultUI.instance != null && CityResultUI.instance.gameObject.activeSelf);
        Assert.False(XCGameManager.instance.cityBattleUI.gameObject.activeSelf);
    }

    [Fact]
    public void CityBattleSiegesTheDefenceAndEndsIntoTheResult()
    {
        // Coming home shows the attacks since the last visit.
        lock (GameServer.Sync)
        {
            Me().Defences.Add(new Dictionary<string, object>
            {
                { "battle_id", "b13" }, { "battle_time", GameServer.Now + 5 }, { "achieve_point", -12 }, { "is_revenged", false },
                { "attack_uid", "131313" }, { "nickname", "Ivo" }, { "attack_achieve_point", 900 }, { "exp", 0 },
                { "loot_gold", 350 }, { "loot_oil", 120 }, { "union_id", "-1" }, { "name", "" }, { "flag", 0 }, { "version", Config.Version },
                { "star", 2 }, { "destroy_percent", 64 }, { "attack_spend", new List<object>() },
            });
        }
        XCBattleSceneManager battle = Besiege(1500, () =>
        {
            CityBattleLog log = XCGameManager.instance.FastLogUI.GetComponent<CityBattleLog>();
            Assert.Single(XCPlayerManager.instance.fastBattleLog);
            Assert.True(log.gameObject.activeSelf);
            FastLogInfo row = log.FastLogInfoParent.GetComponentInChildren<FastLogInfo>();
            Assert.Equal("Ivo", row.m_Name.text);
            Assert.Equal("-12", row.m_Points.text);
            Assert.Single(log.FastLogInfoParent.GetComponentsInChildren<FastLogInfo>());
            log.SendMessage("OnClickClose");
            Assert.False(log.gameObject.activeSelf);
            Assert.False(EFGameManager.instance.NeedFastBattleLog);
        });
        EndSiege(battle);
        // The damage done costs the city as much of its defence as the bar showed; Hal's faction still holds it.
        int percent = battle.overallDamageRatio;
        Assert.Equal(percent + "%", CityResultUI.instance.m_DefenseLost.text);
        Until(() => { lock (GameServer.Sync) return GameServer.CwCities[5].Defense == 1500 - percent * 20; });
        Assert.Equal(1, GameServer.CwCities[5].Power);
        NoExceptions();
    }

    // A siege that takes more than the defence left gives the city to the player's faction, at full defence.
    [Fact]
    public void SiegeBreakingTheDefenceTakesTheCity()
    {
        EndSiege(Besiege(100, () => { }));
        Until(() => { lock (GameServer.Sync) return GameServer.CwCities[5].Power == 2; });
        Assert.Equal(2000, GameServer.CwCities[5].Defense);
        CityResultUI.instance.OnReturnHomeClick();
        Until(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && EFGameManager.instance.IsLoadDataComplete);
        Assert.False(CityResultUI.instance.gameObject.activeSelf);
        NoExceptions();
    }

    static WWWMessage Send(WWWMessage m)
    {
        Until(() => m.RecvData != null);
        return m;
    }

    [Fact]
    public void ServerRefusesWhatTheRulesForbid()
    {
        Hold(5, 1, 4, 2);
        GameServerPlayer bob = Other("Bob", 1, 5), cal = Other("Cal", 2, 5), dan = Other("Dan", 1, 5);
        CW2CityManager map = OpenAsMember(2, 2);
        // One faction per war.
        bool? joined = null;
        new EvtCityWar2AddPower(EFObjectID.FCID_ONE, 1, r => joined = r);
        Until(() => joined != null);
        Assert.False(joined.Value);
        Assert.Equal(2, Me().CwPower);

        // Walks: not from where he stands, not through other factions' cities, not between two
        // cities of others; arrival only at the walk's end.
        int[][] refused = { new[] { 4, 6 }, new[] { 2, 5, 6 }, new[] { 2, 8, 3 } };
        foreach (int[] path in refused)
        {
            CityWar2Data.Instance.mPlayerData.mPathList = new List<int>(path);
            Assert.Equal(-1, Send(new EvtCityWar2Move(r => { })).GetInteger("code"));
        }
        Assert.Equal(-1, Send(new EvtCityWar2Reach(5, r => { })).GetInteger("code"));
        Assert.Equal(2, Me().CwCity);
        // The client finds no way through others' cities, and none between two cities of others.
        Assert.False(map.TestAvaterMove(3));
        lock (GameServer.Sync) Me().CwCity = 8;
        CityWar2Data.Instance.mPlayerData.mCurPosCityID = 8;
        Assert.False(map.TestAvaterMove(3));

        // The battle of a city he does not stand in is closed to him; in it, only the other side,
        // only one who is free, and one attack per wait; he cannot leave while fighting.
        Assert.Equal(-1, Send(new EvtCityWar2JoinCity(5, (r, c) => { })).GetInteger("code"));
        lock (GameServer.Sync)
        {
            Me().CwCity = 5;
            bob.CwJoined = cal.CwJoined = dan.CwJoined = 5;
            dan.CwFightWith = cal.Uid; cal.CwFightWith = dan.Uid; cal.CwFightAttacker = true; cal.CwAtkTs = GameServer.Now;
        }
        Send(new EvtCityWar2JoinCity(5, (r, c) => { }));
        Assert.Equal(-1, Send(new EvtCityWar2BeginAttack(5, cal.Uid, r => { })).GetInteger("code"));
        Assert.Equal(-5, Send(new EvtCityWar2BeginAttack(5, dan.Uid, r => { })).GetInteger("code"));
        lock (GameServer.Sync) Me().CwHp = 2500;
        Assert.Equal(-2, Send(new EvtCityWar2BeginAttack(5, bob.Uid, r => { })).GetInteger("code"));
        lock (GameServer.Sync) Me().CwHp = GameServer.CwFullHp;
        Assert.Equal(0, Send(new EvtCityWar2BeginAttack(5, bob.Uid, r => { })).GetInteger("code"));
        Assert.Equal(-2, Send(new EvtCityWar2LeftCity(5, r => { })).GetInteger("code"));
        lock (GameServer.Sync) { Me().CwFightWith = bob.CwFightWith = null; dan.CwFightWith = null; }
        Assert.Equal(-3, Send(new EvtCityWar2BeginAttack(5, dan.Uid, r => { })).GetInteger("code"));
        // A fight's end as it cannot end (a win that leaves the enemy strength) is refused; a war
        // fight ends after its length, then he may leave, and a late end changes nothing.
        lock (GameServer.Sync) Me().CwAtkTs = 0;
        Assert.Equal(0, Send(new EvtCityWar2BeginAttack(5, dan.Uid, r => { })).GetInteger("code"));
        Assert.Equal(-1, Send(new EvtCityWar2EndAttack(dan.Uid, 1, 80f, 20f, g => { })).GetInteger("code"));
        Interlocked.Add(ref GameServer.ClockOffset, GameServer.CwFightSeconds);
        Assert.Equal(0, Send(new EvtCityWar2LeftCity(5, r => { })).GetInteger("code"));
        Assert.Null(dan.CwFightWith);
        Assert.Equal(-1, Send(new EvtCityWar2EndAttack(dan.Uid, 1, 80f, 0f, g => { })).GetInteger("code"));
        Assert.Equal(GameServer.CwFullHp, dan.CwHp);

        // A city battle only on another faction's city, along the player's own cities.
        lock (GameServer.Sync) { Me().CwJoined = 0; Me().CwCity = 2; }
        CWCityData own = new CWCityData();
        own.cityID = 4;
        Assert.Equal(-1, Send(new EvtCityWarBeginAttack(own, new[] { 2, 5, 4 })).GetInteger("code"));
        CWCityData far = new CWCityData();
        far.cityID = 6;
        Assert.Equal(-1, Send(new EvtCityWarBeginAttack(far, new[] { 2, 5, 6 })).GetInteger("code"));
        Until(() => Tip() == "error -1");
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);
    }
}
