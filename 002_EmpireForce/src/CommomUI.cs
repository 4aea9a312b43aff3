/*
 * Drives the shared city HUD: gold and food counters that count toward new values in small steps,
 * and a row of building operation buttons that fly out and in when a building is selected. Start
 * gathers the BuildingOperate children of m_OperateGrid and gives each one a bit flag based on
 * sorted name order. OnSelect turns a flag mask into a list of button indices and flies out the
 * current buttons. CheckReadyFlyin shows the new set only after OnOperateFlyEnd has counted every
 * fly-out back. Update polls dirty flags on PlayerData and animates the numbers on a fixed tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CommomUI : MonoBehaviour
{
    private PlayerData ptrPlayerData;
    public UILabel GoldNumTxt;
    public UILabel GoldMaxNumTxt;
    public UISlider GoldBar;
    public Animation GoldAnim;
    public UILabel FoodNumTxt;
    public UILabel FoodMaxNumTxt;
    public UISlider FoodBar;
    public Animation FoodAnim;
    public UICenterGrid m_OperateGrid;
    public UILabel m_SelectionName;
    public float m_BOLowPosition;
    public float m_BOHighPosition;
    public float m_BOFlyDeltaValue;
    /// <summary>
    /// Number of buttons still flying out; the new selection flies in only when this is back to
    /// zero.
    /// </summary>
    private int mWaitingOperateUIFlyoutCount;
    private EFBuilding mSelectedBuilding;
    private BuildingOperate[] mOperates;
    private CardFadeEffect m_SelectionNameAnimation;
    public AnimationCurve m_BOAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public AnimationCurve m_BOAlphaAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    public float m_WaitingTimeInterval = 0.2f;
    /// <summary>
    /// Indices into mOperates for the current selection, in ascending order because OnSelect scans
    /// bits from the lowest.
    /// </summary>
    private List<int> mOperateUIList = new List<int>();

    /// <summary>
    /// A change of at least StepMax is split into StepMax equal steps; smaller changes move by one
    /// per tick.
    /// </summary>
    private const float StepMax = 10.0f;
    /// <summary>
    /// Seconds between counter steps. Update applies at most one step per frame and drops any
    /// leftover time, so low frame rates slow the count.
    /// </summary>
    private const float UpdateTime = 0.03f;
    private float deltaTime = 0;
    private float targetGold = 0;
    private float curGold = 0;
    private float stepGold = 0;
    private bool updateGold = false;
    private float targetFood = 0;
    private float curFood = 0;
    private float stepFood = 0;
    private bool updateFood = false;
    private float oldGold;
    private float oldFood;

    /// <summary>
    /// Write-only: shows or hides the buttons of the current selection but leaves the
    /// OPERATE_MulUpgrade and OPERATE_Rotate buttons unchanged.
    /// </summary>
    public bool showBuildingOperate
    {
        set
        {
            if (mOperateUIList.Count > 0)
            {
                foreach (int i in mOperateUIList)
                {
                    if (mOperates[i].type == "OPERATE_MulUpgrade"||
                        mOperates[i].type=="OPERATE_Rotate")
                    {
                        continue;
                    }
                    mOperates[i].gameObject.SetActive(value);
                }
            }
        }
    }
    public void ResetBuildingOperate()
    {
        if (mOperateUIList.Count > 0)
        {
            foreach (int i in mOperateUIList)
            {
                mOperates[i].Reset();
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        ptrPlayerData = XCPlayerManager.instance.Player;

        Transform trans = m_OperateGrid.transform;
        int operateCnt = trans.childCount;
        mOperates = new BuildingOperate[operateCnt];
        for (int i = 0; i != operateCnt; ++i)
        {
            Transform child = trans.GetChild(i);
            mOperates[i] = child.GetComponent<BuildingOperate>();
        }

        // Sorting by GameObject name with an ordinal compare fixes each button's index, and so its
        // bit, whatever the child order in the hierarchy.
        Array.Sort(mOperates, SortBuildingOperate);
        Type type = typeof(BuildingOperate.Type);
        for (int i = 0; i != operateCnt; ++i)
        {
            // Reflection writes 1 << i into the static field of BuildingOperate.Type named by the
            // button's type string, and masks are built from those fields. Each type string must
            // name such a field, or GetField returns null and SetValue throws. Example: sorted
            // names A, B, C get 1, 2, 4, and a mask of 5 selects A and C. C# masks int shift
            // counts to five bits, so a 33rd button would reuse bit 1.
            type.GetField(mOperates[i].type).SetValue(null, 1 << i);
        }

        m_SelectionNameAnimation = m_SelectionName.GetComponent<CardFadeEffect>();

        GoldBar.sliderValue = 0.0f;
        FoodBar.sliderValue = 0.0f;
    }

	// Update is called once per frame
    void Update()
    {
        // Only one of the four flags is handled per frame, in this order, so a pending food or max
        // update waits until the gold flag has been cleared.
        if (ptrPlayerData.NeedUpdateGoldUI)
        {
            targetGold = ptrPlayerData.GetGold();
            ptrPlayerData.NeedUpdateGoldUI = false;

            oldGold = ptrPlayerData.GetOldGold();
            // Example: a value of 250 gives a step of 25, so the counter reaches the target in
            // about ten ticks; a value of 4 gives a step of 1 and four ticks. Zero, or any small
            // negative value, gives a step of -1.
            if (Mathf.Abs(oldGold) < StepMax)
            {
                if (oldGold > 0.0f)
                {
                    stepGold = 1;
                }
                else
                {
                    stepGold = -1;
                }
            }
            else
            {
                stepGold = oldGold / StepMax;
            }
            updateGold = true;

            // Starting the clip only when it is idle keeps a burst of updates from restarting it.
            if (!GoldAnim.isPlaying)
            {
                GoldAnim.clip.wrapMode = WrapMode.Once;
                GoldAnim.Play();
            }
        }
        else if (ptrPlayerData.NeedUpdateFoodUI)
        {
            targetFood = ptrPlayerData.GetFood();
            ptrPlayerData.NeedUpdateFoodUI = false;

            oldFood = ptrPlayerData.GetOldFood();
            if (Mathf.Abs(oldFood) < StepMax)
            {
                if (oldFood > 0.0f)
                {
                    stepFood = 1;
                }
                else
                {
                    stepFood = -1;
                }
            }
            else
            {
                stepFood = oldFood / StepMax;
            }
            updateFood = true;

            if (!FoodAnim.isPlaying)
            {
                FoodAnim.clip.wrapMode = WrapMode.Once;
                FoodAnim.Play();
            }
        }
        else if (ptrPlayerData.NeedUpdateGoldMaxUI)
        {
            GoldMaxNumTxt.text = ptrPlayerData.GetGoldMax().ToString();
            ptrPlayerData.NeedUpdateGoldMaxUI = false;
            // A max of zero or less leaves the bar unchanged instead of dividing by zero.
            if (ptrPlayerData.GetGoldMax() > 0)
            {
                GoldBar.sliderValue = (float)ptrPlayerData.GetGold() / (float)ptrPlayerData.GetGoldMax();
            }
        }
        else if (ptrPlayerData.NeedUpdateFoodMaxUI)
        {
            FoodMaxNumTxt.text = ptrPlayerData.GetFoodMax().ToString();
            ptrPlayerData.NeedUpdateFoodMaxUI = false;
            if (ptrPlayerData.GetFoodMax() > 0)
            {
                FoodBar.sliderValue = (float)ptrPlayerData.GetFood() / (float)ptrPlayerData.GetFoodMax();
            }
        }

        deltaTime += Time.deltaTime;
        if (deltaTime > UpdateTime)
        {
            deltaTime = 0;
            if (updateGold)
            {
                curGold += stepGold;
                oldGold -= stepGold;
                // A rising count stops on reaching or passing the target, and a falling count
                // stops on dropping below it. In both cases the value snaps to the target and the
                // step state is cleared.
                if (stepGold > 0)
                {
                    if (curGold >= targetGold)
                    {
                        oldGold = 0;
                        ptrPlayerData.ClearOldGold();
                        curGold = targetGold;
                        updateGold = false;
                        stepGold = 0;
                        targetGold = 0;
                    }
                }
                else
                {
                    if (curGold < targetGold)
                    {
                        oldGold = 0;
                        ptrPlayerData.ClearOldGold();
                        curGold = targetGold;
                        updateGold = false;
                        stepGold = 0;
                        targetGold = 0;
                    }
                }

                // The label shows the truncated whole number, while the bar uses the fractional
                // value.
                GoldNumTxt.text = ((int)curGold).ToString();
                if (ptrPlayerData.GetGoldMax() > 0)
                {
                    GoldBar.sliderValue = curGold / (float)ptrPlayerData.GetGoldMax();
                }
            }

            if (updateFood)
            {
                curFood += stepFood;
                oldFood -= stepFood;
                if (stepFood > 0)
                {
                    if (curFood >= targetFood)
                    {
                        oldFood = 0;
                        ptrPlayerData.ClearOldFood();
                        curFood = targetFood;
                        updateFood = false;
                        stepFood = 0;
                        targetFood = 0;
                    }
                }
                else
                {
                    if (curFood< targetFood)
                    {
                        oldFood = 0;
                        ptrPlayerData.ClearOldFood();
                        curFood = targetFood;
                        updateFood = false;
                        stepFood = 0;
                        targetFood = 0;
                    }
                }

                FoodNumTxt.text = ((int)curFood).ToString();
                if (ptrPlayerData.GetFoodMax() > 0)
                {
                    FoodBar.sliderValue = curFood / (float)ptrPlayerData.GetFoodMax();
                }
            }

        }
    }


    public void OnSelect(int operateList, EFBuilding building)
    {
        // Calls made in edit mode, or before Start has filled mOperates, are ignored.
        if (EFGlobal.instance.isEditMode || mOperates == null)
        {
            return;
        }

        // Flying out the previous buttons first also clears mOperateUIList and the pending count,
        // so the list built next holds only this selection.
        OnUnSelect();
        mSelectedBuilding = building;

        for (int i = 0; i != mOperates.Length; ++i)
        {
            // Bit i of operateList matches mOperates[i], whose bit Start assigned. A mask of 0
            // just flies out the old buttons.
            if ((operateList & (1 << i)) != 0)
            {
                mOperateUIList.Add(i);
            }
        }
        CheckReadyFlyin();
    }

    public void OnUnSelect()
    {
        if (EFGlobal.instance.isEditMode || mOperates == null)
        {
            return;
        }

        mWaitingOperateUIFlyoutCount = 0;
        mOperateUIList.Clear();
        // Each active button starts its fly-out m_WaitingTimeInterval after the one before: 0,
        // 0.2, 0.4 seconds with the default.
        float waitingTime = 0;
        for (int i = 0; i != mOperates.Length; ++i)
        {
            GameObject go = mOperates[i].gameObject;
            if (go.activeSelf)
            {
                mOperates[i].Play(waitingTime, 0);
                waitingTime += m_WaitingTimeInterval;
                ++mWaitingOperateUIFlyoutCount;
            }
        }
        m_SelectionNameAnimation.Play(0.0f, m_BOFlyDeltaValue, this.OnSelectionNameFadeEnd);
    }


    public void OnOperateFlyEnd(BuildingOperate bo, float target)
    {
        // Only fly-outs (target 0) are counted back; the last one triggers the fly-in of the
        // pending selection.
        if (target == 0)
        {
            --mWaitingOperateUIFlyoutCount;
            bo.gameObject.SetActive(false);

            CheckReadyFlyin();
        }
    }

    private void OnSelectionNameFadeEnd(CardFadeEffect fx)
    {
        m_SelectionName.gameObject.SetActive(false);
    }

    private void CheckReadyFlyin()
    {
        if ( mWaitingOperateUIFlyoutCount > 0)
        {
            return;
        }
        // All listed buttons are activated before Reposition so the grid lays them out together.
        // Each is then initialised for the building and flies in with the same staggered delays as
        // the fly-out.
        if (mOperateUIList.Count > 0)
        {
            foreach (int n in mOperateUIList)
            {
                mOperates[n].gameObject.SetActive(true);

            }
            m_OperateGrid.Reposition();
            XCGameManager.instance.buildUI.CloseStretchButton();
            float waitingTime = 0;
            foreach (int n in mOperateUIList)
            {
                BuildingOperate bo = mOperates[n];
                bo.Init(mSelectedBuilding);
                bo.Play(waitingTime, 1);
                waitingTime += m_WaitingTimeInterval;
            }

            if (mSelectedBuilding!= null)
            {
                m_SelectionName.gameObject.SetActive(true);
                UpdateObjectNameLabel uOL = m_SelectionName.GetComponent<UpdateObjectNameLabel>();
                // Naturals and decorations show no level and store -1. Buildings show the level
                // only above 0, as the localized name followed by the localized level word and the
                // number in parentheses. If the lookup returns null, the label keeps its previous
                // text.
                if (mSelectedBuilding is EFNatural)
                {
                    NaturalBasePredefinedData pd = EFUtility.GetNaturalPreData().GetData(mSelectedBuilding.objectID);
                    if (pd != null)
                    {
                        m_SelectionName.text = COCLocalization.L.GetString(pd.name);
                        uOL.name = pd.name;
                        uOL.level = -1;
                    }
                }
                else if (mSelectedBuilding is EFDecoration)
                {
                    DecorationBasePreData pd = EFUtility.GetDecorationPreData().GetData(mSelectedBuilding.objectID);
                    if (pd != null)
                    {
                        m_SelectionName.text = COCLocalization.L.GetString(pd.name);
                        uOL.name = pd.name;
                        uOL.level = -1;
                    }
                }
                else
                {
                    BuildingBasePredefinedData pd = EFUtility.GetBuildingPredefinedData().GetData(mSelectedBuilding.objectID);
                    if (pd != null)
                    {
                        if (mSelectedBuilding.level == 0)
                        {
                            m_SelectionName.text = COCLocalization.L.GetString(pd.name);
                        }
                        else
                        {
                            m_SelectionName.text = COCLocalization.L.GetString(pd.name) + " (" + COCLocalization.L.IBI_LEVEL + " " + mSelectedBuilding.level + ")";
                        }
                        uOL.name = pd.name;
                        uOL.level = mSelectedBuilding.level;
                    }
                }
                m_SelectionNameAnimation.Play(1.0f, m_BOFlyDeltaValue, null);
            }
        }
    }

    /// <summary>
    /// Comparer used by Start: ordinal order of GameObject names.
    /// </summary>
    int SortBuildingOperate(BuildingOperate bo1, BuildingOperate bo2)
    {
        return string.CompareOrdinal(bo1.name, bo2.name);
    }
}
