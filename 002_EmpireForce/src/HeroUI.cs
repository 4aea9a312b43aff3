using System.Collections.Generic;
using UnityEngine;
using EZProtocol;

/// <summary>
/// The heroes window: every hero as a card (HeroIcon), which heroes go into attacks and which
/// defend the city, a hero's detail page, and the recovery of wounded heroes. A hero attacks when
/// it holds an attack slot (HeroData.slotAttackIndex) and defends when it holds a defence slot
/// (slotIndex); slots count from 1, 0 means none. The shrine sets how many heroes each side takes.
/// </summary>
public class HeroUI : CocUIBase
{
    public static HeroUI instance;

    // Wired in the prefab.
    public UIGrid m_IconGrid;
    public HeroIcon m_IconPrefab;
    public GameObject m_ListPanel;
    public HeroInfoUI m_InfoUI;
    public Transform m_HeroModel;
    public HeroRecoverUI recoverUI;
    public UILabel m_GsValue;
    public UILabel m_Halo;

    private List<HeroIcon> mIcons = new List<HeroIcon>();
    // The recovery states the cards were given (a card hands its own to the recovery window),
    // counted down in place once a second.
    private Dictionary<HeroData, HeroState> mStates = new Dictionary<HeroData, HeroState>();
    private float mStateTime;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the heroes window; select (ID_None: none) opens that hero's page at once.
    /// </summary>
    public static void Init(EFObjectID select)
    {
        if (instance == null)
            CocUIUtility.CreateUI<HeroUI>("HeroUI");
        if (instance == null)
            return;
        instance.Open(true);
        instance.Refresh();
        if (select != EFObjectID.ID_None)
            instance.GoToSub(select);
    }

    /// <summary>
    /// Rebuilds the cards: owned heroes first, the others locked.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < mIcons.Count; i++)
        {
            if (mIcons[i] != null)
                Destroy(mIcons[i].gameObject);
        }
        mIcons.Clear();
        mStates.Clear();
        m_ListPanel.SetActive(true);
        m_InfoUI.gameObject.SetActive(false);
        Dictionary<EFObjectID, HeroData> owned = XCPlayerManager.instance.Player.heroDict;
        foreach (EFObjectID id in EFUtility.GetHeroPreData().GetDict().Keys)
        {
            HeroIcon icon = CocUIUtility.CreateInstance(m_IconPrefab, m_IconGrid.transform);
            HeroData data;
            if (owned.TryGetValue(id, out data))
            {
                mStates[data] = GetHeroState(data);
                icon.Init(this, id, true, mStates[data]);
            }
            else
                icon.Init(this, id, false);
            mIcons.Add(icon);
        }
        m_IconGrid.Reposition();
    }

    // Seconds a hero takes to heal from nothing to full hit points.
    public const int HeroFullRecoverSeconds = 3600;

    /// <summary>
    /// How far a wounded hero has healed: its hit points grow from those it had when the wound
    /// was taken (recoverStartTime) at full hit points per HeroFullRecoverSeconds.
    /// </summary>
    public static HeroState GetHeroState(HeroData hero)
    {
        HeroBasePredefinedData pre = EFUtility.GetHeroPreData().GetData((EFObjectID)hero.objectID);
        HeroUpgradePredefinedData up = pre != null ? pre.GetUpgradeData((int)hero.level - 1, hero.starValue) : null;
        int full = up != null ? (int)up.hitPoints + ((int)hero.level - 1) * (int)up.upHitPoints : 0;
        if (full <= 0 || (int)hero.recoverStartTime <= 0)
            return new HeroState(true, 0, 1f);
        float healed = (EFGlobal.ServerTimeStamp - (int)hero.recoverStartTime) * (float)full / HeroFullRecoverSeconds;
        float now = Mathf.Min(full, (int)hero.hp + Mathf.Max(0f, healed));
        if (now >= full)
            return new HeroState(true, 0, 1f);
        int left = Mathf.CeilToInt((full - now) * HeroFullRecoverSeconds / full);
        return new HeroState(false, left, now / full);
    }

    protected override void Update()
    {
        base.Update();
        mStateTime += Time.deltaTime;
        if (mStateTime < 1f)
            return;
        mStateTime = 0f;
        foreach (KeyValuePair<HeroData, HeroState> pair in mStates)
        {
            HeroState now = GetHeroState(pair.Key);
            pair.Value.isHealth = now.isHealth;
            pair.Value.recoverTime = now.recoverTime;
            pair.Value.ratio = now.ratio;
        }
    }

    void RefreshStatus()
    {
        for (int i = 0; i < mIcons.Count; i++)
        {
            if (mIcons[i] != null)
                mIcons[i].ChangeStatus();
        }
    }

    int MaxHeroCount()
    {
        XCBuildSceneManager build = EFCamera.instance.buildSceneManager;
        if (build == null || build.shrine == null)
            return 0;
        return build.shrine.GetHeroAttackCount();
    }

    HeroData Get(EFObjectID id)
    {
        HeroData data;
        XCPlayerManager.instance.Player.heroDict.TryGetValue(id, out data);
        return data;
    }

    public bool CheckHeroAlreadyFight(EFObjectID id)
    {
        HeroData data = Get(id);
        return data != null && data.slotAttackIndex != 0;
    }

    public bool CheckHeroAlreadyDefence(EFObjectID id)
    {
        HeroData data = Get(id);
        return data != null && data.slotIndex != 0;
    }

    public bool CheckOverMaxFightHero()
    {
        return CountSlots(true) >= MaxHeroCount();
    }

    public bool CheckOverMaxDefenceHero()
    {
        return CountSlots(false) >= MaxHeroCount();
    }

    int CountSlots(bool attack)
    {
        int n = 0;
        foreach (HeroData data in XCPlayerManager.instance.Player.heroDict.Values)
        {
            if ((attack ? data.slotAttackIndex : data.slotIndex) != 0)
                n++;
        }
        return n;
    }

    /// <summary>
    /// The lowest slot of the side that no hero holds, or 0 when the side is full.
    /// </summary>
    int FreeSlot(bool attack)
    {
        int max = MaxHeroCount();
        for (int slot = 1; slot <= max; slot++)
        {
            bool used = false;
            foreach (HeroData data in XCPlayerManager.instance.Player.heroDict.Values)
            {
                if ((attack ? data.slotAttackIndex : data.slotIndex) == slot)
                {
                    used = true;
                    break;
                }
            }
            if (!used)
                return slot;
        }
        return 0;
    }

    /// <summary>
    /// The hero joins the attacks; false when it cannot (not owned, or no slot left).
    /// </summary>
    public bool HireAttack(EFObjectID id)
    {
        HeroData data = Get(id);
        if (data == null)
            return false;
        if (data.slotAttackIndex != 0)
            return true;
        int slot = FreeSlot(true);
        if (slot == 0)
            return false;
        data.slotAttackIndex = slot;
        data.IsDirty = true;
        RefreshStatus();
        return true;
    }

    public void HireDefence(EFObjectID id)
    {
        HeroData data = Get(id);
        if (data == null || data.slotIndex != 0)
            return;
        int slot = FreeSlot(false);
        if (slot == 0)
            return;
        data.slotIndex = slot;
        data.IsDirty = true;
        RefreshStatus();
    }

    public void FireAttack(EFObjectID id)
    {
        HeroData data = Get(id);
        if (data == null)
            return;
        data.slotAttackIndex = 0;
        data.IsDirty = true;
        RefreshStatus();
    }

    public void FireDefence(EFObjectID id)
    {
        HeroData data = Get(id);
        if (data == null)
            return;
        data.slotIndex = 0;
        data.IsDirty = true;
        RefreshStatus();
    }

    /// <summary>
    /// The hero's own page.
    /// </summary>
    public void GoToSub(EFObjectID id)
    {
        m_ListPanel.SetActive(false);
        m_InfoUI.gameObject.SetActive(true);
        m_InfoUI.Init(id, m_HeroModel, this);
    }

    /// <summary>
    /// A hero has just been unlocked: the cards show it owned.
    /// </summary>
    public void UnlockAndRefresh(EFObjectID id)
    {
        Refresh();
    }

    /// <summary>
    /// The suit bonuses of what the hero on the page wears.
    /// </summary>
    public void ReInitHalo(List<EmpireForce.Item> equipment)
    {
        List<EmpireForce.Item.Benefit> suits = XCItemDataManager.Instance.GetSuitBenefitConfig(equipment);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < suits.Count; i++)
        {
            if (sb.Length > 0)
                sb.Append('\n');
            sb.Append(suits[i].att.ToString()).Append(" +").Append(suits[i].val);
        }
        m_Halo.text = sb.ToString();
    }

    /// <summary>
    /// The fighting strength of the hero on the page.
    /// </summary>
    public void UpdateGsValue(int gs)
    {
        m_GsValue.text = gs.ToString();
    }

    void OnCloseClick()
    {
        Close();
    }
}
