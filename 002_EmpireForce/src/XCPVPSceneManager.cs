using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hero fight (MODE_PVP, MODE_WAR): the player's heroes against the opponent's, each placed at
/// its PvP position (HeroData.PvPPos) with its formation; the side whose heroes all fall loses.
/// Its end goes to the server (the war's or the colosseum's) and into the hero fight's result screen.
/// </summary>
public class XCPVPSceneManager : XCHighLimitSceneManger
{
    protected List<Hero> mFriendHeroes = new List<Hero>();
    protected List<Hero> mEnemyHeroes = new List<Hero>();
    protected bool mUsingItem;
    protected bool mPlayerWin;

    /// <summary>
    /// The heroes come with InitHeroBattle, at their PvP positions.
    /// </summary>
    protected override void CreateCityHeroes()
    {
    }

    public override void Clear()
    {
        base.Clear();
        mFriendHeroes.Clear();
        mEnemyHeroes.Clear();
        mUsingItem = false;
        mPlayerWin = false;
    }

    /// <summary>
    /// Places both sides' heroes (those with a PvP position) and starts the fight.
    /// </summary>
    public void InitHeroBattle()
    {
        mFriendHeroes.Clear();
        mEnemyHeroes.Clear();
        CreateHeroes(XCPlayerManager.instance.Player, true, mFriendHeroes);
        CreateHeroes(XCPlayerManager.instance.Opponent, false, mEnemyHeroes);
        StartBattle();
        UpdateAI();
        // A side without a hero placed has lost before the fight begins.
        if (!AnyAlive(mEnemyHeroes) || !AnyAlive(mFriendHeroes))
        {
            mPlayerWin = AnyAlive(mFriendHeroes);
            EndBattle();
        }
    }

    void CreateHeroes(PlayerData player, bool friend, List<Hero> list)
    {
        List<HeroData> heroes = new List<HeroData>(player.heroDict.Values);
        heroes.Sort(CompareHeroID);
        foreach (HeroData heroData in heroes)
        {
            if (heroData.PvPPos < 0)
            {
                continue;
            }
            HeroData data = new HeroData(heroData);
            data.friend = friend;
            data.leftTopPos = heroData.PvPPos;
            Hero hero = OnCreate(data) as Hero;
            if (hero != null)
            {
                hero.PVPStartPos = heroData.PvPPos;
                list.Add(hero);
            }
        }
    }

    static int CompareHeroID(HeroData a, HeroData b)
    {
        return a.objectID.CompareTo(b.objectID);
    }

    /// <summary>
    /// A cure item's area ended.
    /// </summary>
    public void UseItemComplete()
    {
        mUsingItem = false;
    }

    public override void OnObjectDestroyed(EFObject obj, int senderID)
    {
        base.OnObjectDestroyed(obj, senderID);
        if (!(obj is Hero) || mBattleEnd)
        {
            return;
        }
        // The fall shows its cut-in.
        CutScreenUI cut = XCGameManager.instance.cutScreenUI;
        cut.gameObject.SetActive(true);
        cut.InitDeadCutIn(obj.objectID, ((Hero)obj).friend, obj.transform.position);
        if (!AnyAlive(mEnemyHeroes))
        {
            mPlayerWin = true;
            EndBattle();
        }
        else if (!AnyAlive(mFriendHeroes))
        {
            mPlayerWin = false;
            EndBattle();
        }
    }

    /// <summary>
    /// A hero fight ends into its result screen: a war fight (MODE_WAR) through the server's war,
    /// which gives the gold the win took; an arena fight (MODE_PVP, the colosseum's) with the score
    /// it changes.
    /// </summary>
    public override void EndBattle()
    {
        base.EndBattle();
        EndHeroBattle();
    }

    /// <summary>
    /// A side's strength is its heroes' hit points: what is left is the percent of their full hit
    /// points that the side's heroes still have (a fallen hero has none, so the beaten side has
    /// 0%). Stars go by the strength kept, as a siege's go by the damage done: one for the win,
    /// the second for keeping half of it, the third for keeping all of it; a lost fight has none.
    /// </summary>
    void EndHeroBattle()
    {
        float friendPercent = StrengthLeft(mFriendHeroes);
        float enemyPercent = StrengthLeft(mEnemyHeroes);
        int star = 0;
        if (mPlayerWin)
        {
            star = 1 + (friendPercent >= 50f ? 1 : 0) + (friendPercent >= 100f ? 1 : 0);
        }
        CW2ResultUI.instance.Init(star, friendPercent, enemyPercent);
        if (XCGameManager.instance.currentMode == GameMode.MODE_WAR)
        {
            new EmpireForce.EvtCityWar2EndAttack(XCPlayerManager.instance.Opponent.GUID, star, friendPercent, enemyPercent, OnWarBattleEnded);
        }
        else
        {
            new EmpireForce.EvtColosseoChallengeComplete(mPlayerWin, OnColosseoBattleEnded);
        }
    }

    void OnWarBattleEnded(int gold)
    {
        CW2ResultUI.instance.AfterInit(gold);
    }

    /// <summary>
    /// The score change the arena fight reported is what it got.
    /// </summary>
    void OnColosseoBattleEnded(bool ok, int score)
    {
        CW2ResultUI.instance.AfterInit(ok ? score : 0);
    }

    static float StrengthLeft(List<Hero> heroes)
    {
        int left = 0;
        int full = 0;
        // A fallen hero's object may be gone already; its hit points (0) and full hit points stay.
        foreach (Hero hero in heroes)
        {
            left += hero.curHP;
            full += hero.totalHP;
        }
        return full > 0 ? left * 100f / full : 0f;
    }

    #region Formation editor
    // The hero the finger took in the formation editor.
    Hero mDraggedHero;

    /// <summary>
    /// In the formation editor (MODE_FORMEDIT) a press takes the hero standing in the building cell
    /// under the finger.
    /// </summary>
    public override void OnPress(GameObject obj, Vector3 hitPos)
    {
        base.OnPress(obj, hitPos);
        mDraggedHero = null;
        if (XCGameManager.instance.currentMode != GameMode.MODE_FORMEDIT)
            return;
        MapPos cell = EFUtility.WorldPosToMapPos(hitPos, ObjectType.OT_Building);
        foreach (EFAvatar avatar in mDictAvatar.Values)
        {
            if (avatar is Hero && cell.Equals(EFUtility.ConvertMicroToMacro(avatar.mapPos)))
                mDraggedHero = (Hero)avatar;
        }
    }

    /// <summary>
    /// The hero taken moves with the finger, onto the avatar cell under it (the grid its place is kept on),
    /// kept on the map (0 to 131 on both axes).
    /// </summary>
    public override bool OnDrag(GameObject obj, Vector3 hitPos)
    {
        if (mDraggedHero == null)
            return false;
        MapPos pos = EFUtility.WorldPosToMapPos(hitPos, ObjectType.OT_Avatar);
        pos.x = Mathf.Clamp(pos.x, 0, 131);
        pos.y = Mathf.Clamp(pos.y, 0, 131);
        mDraggedHero.SetPosition(EFUtility.TwoDimenToOneDimen(pos, ObjectType.OT_Avatar));
        return true;
    }

    /// <summary>
    /// The hero let go keeps its cell as its place in the layout (defenceEditPos), which leaving the
    /// editor saves.
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();
        if (mDraggedHero != null)
            XCPlayerManager.instance.Player.heroDict[mDraggedHero.objectID].defenceEditPos = EFUtility.TwoDimenToOneDimen(mDraggedHero.mapPos, ObjectType.OT_Avatar);
        mDraggedHero = null;
    }
    #endregion

    static bool AnyAlive(List<Hero> heroes)
    {
        foreach (Hero hero in heroes)
        {
            if (hero != null && hero.State != EFStateID.STATE_Destroy)
            {
                return true;
            }
        }
        return false;
    }
}
