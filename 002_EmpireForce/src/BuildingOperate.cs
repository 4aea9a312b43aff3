using UnityEngine;

/// <summary>
/// One button of the menu shown under a selected building (info, upgrade, train …). Its type
/// names the operation; CommomUI gives each type a bit (BuildingOperate.Type) so a building can
/// ask for a set of buttons. Buttons fly in (target 1) and out (target 0).
/// </summary>
public class BuildingOperate : MonoBehaviour
{
    /// <summary>
    /// The bit of each operation, set by CommomUI from the buttons present.
    /// </summary>
    public static class Type
    {
        public static int OPERATE_Info;
        public static int OPERATE_Upgrade;
        public static int OPERATE_MulUpgrade;
        public static int OPERATE_Rotate;
        public static int OPERATE_Collect;
        public static int OPERATE_Train;
        public static int OPERATE_Research;
        public static int OPERATE_SpeedUp;
        public static int OPERATE_Cancel;
        public static int OPERATE_Remove;
    }

    // Wired in the prefab.
    public string type;
    public float m_FlyTime = 0.15f;
    public float m_FlyDistance = 0.2f;

    // The windows the train, research and speed-up buttons open, made from their prefabs at the first press.
    private static TrainingUI sTrainingUI;
    private static ResearchUI sResearchUI;
    private static BuildSpeedUpUI sBuildSpeedUpUI;

    private EFBuilding mBuilding;
    private Vector3 mHome;
    private bool mHomeSet;
    private bool mPlaying;
    private float mWait;
    private float mLeft;
    private float mTarget;

    /// <summary>
    /// The building the button acts on.
    /// </summary>
    public void Init(EFBuilding building)
    {
        mBuilding = building;
    }

    /// <summary>
    /// The button back at its place, shown and still.
    /// </summary>
    public void Reset()
    {
        SetHome();
        mPlaying = false;
        transform.localPosition = mHome;
    }

    /// <summary>
    /// Flies in (target 1) or out (target 0) after wait seconds; CommomUI hears when it is done.
    /// </summary>
    public void Play(float wait, float target)
    {
        SetHome();
        mPlaying = true;
        mWait = wait;
        mLeft = m_FlyTime;
        mTarget = target;
    }

    /// <summary>
    /// The button pressed: a mine's or farm's collect button takes in what it produced; train opens
    /// the training window on the barracks' troops or the temple's spells, research the
    /// laboratory's window, speed-up the speed-up window on the building's upgrade.
    /// </summary>
    void OnClick()
    {
        XCBuildSceneManager home = EFCamera.instance.activeSceneManager as XCBuildSceneManager;
        if (home == null || mBuilding == null)
            return;
        if (type == "OPERATE_Collect" && mBuilding is ResourceCollector)
            home.Collect(mBuilding as ResourceCollector);
        else if (type == "OPERATE_Train")
        {
            if (sTrainingUI == null)
                sTrainingUI = CocUIUtility.CreateUI<TrainingUI>("TrainingUI");
            sTrainingUI.gameObject.SetActive(true);
            sTrainingUI.Init(mBuilding.objectID);
        }
        else if (type == "OPERATE_Research" && mBuilding is Laboratory)
        {
            if (sResearchUI == null)
                sResearchUI = CocUIUtility.CreateUI<ResearchUI>("ResearchUI");
            sResearchUI.Init(mBuilding as Laboratory);
            sResearchUI.gameObject.SetActive(true);
        }
        else if (type == "OPERATE_SpeedUp")
        {
            if (sBuildSpeedUpUI == null)
                sBuildSpeedUpUI = CocUIUtility.CreateUI<BuildSpeedUpUI>("BuildSpeedUpUI");
            sBuildSpeedUpUI.gameObject.SetActive(true);
            sBuildSpeedUpUI.Init(mBuilding);
        }
    }

    void SetHome()
    {
        if (!mHomeSet)
        {
            mHome = transform.localPosition;
            mHomeSet = true;
        }
    }

    void Update()
    {
        if (!mPlaying)
            return;
        if (mWait > 0f)
        {
            mWait -= Time.deltaTime;
            return;
        }
        mLeft -= Time.deltaTime;
        float t = Mathf.Clamp01(1f - mLeft / m_FlyTime);
        float shown = mTarget > 0f ? t : 1f - t;
        transform.localPosition = mHome - new Vector3(0f, (1f - shown) * m_FlyDistance, 0f);
        if (mLeft <= 0f)
        {
            mPlaying = false;
            XCGameManager.instance.commomUI.OnOperateFlyEnd(this, mTarget);
        }
    }
}
