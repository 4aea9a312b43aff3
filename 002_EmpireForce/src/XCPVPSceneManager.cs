using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hero fight (MODE_PVP, MODE_WAR): the player's heroes against the opponent's, each placed at
/// its PvP position (HeroData.PvPPos) with its formation; the side whose heroes all fall loses.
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
