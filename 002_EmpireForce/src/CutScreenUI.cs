/*
 * Plays a hero cut-in over a paused battle. The camera zooms toward a position, hero, skill,
 * banner and effect sprites appear on the friendly left or enemy right side, and after a wait the
 * camera returns. InitSkillCutIn and InitDeadCutIn set the sprites and state and pause time.
 * Update steps a small state machine through camera move, cut-in, wait and move-out, while
 * CutInFinish hides the sprites, resumes time and starts the wait.
 */
using UnityEngine;

public class CutScreenUI : MonoBehaviour
{
    private enum CutStep
    {
        None,
        Init,
        MoveCamera,
        CutIn,
        Waiting,
        MoveOutCamera,
        Finish,
    }
    /// <summary>
    /// Stage advanced by Update; None does nothing, and Finish hides this object.
    /// </summary>
    private CutStep currentSteps;

    public UISprite heroL;
    public UISprite heroR;
    public UISprite skillL;
    public UISprite skillR;
    public UISprite effectL;
    public UISprite effectR;
    public UISprite bannerL;
    public UISprite bannerR;
    public UISprite CutScreenBG;
    public UITweener[] tweensL;
    public UITweener[] tweensR;

    private Vector3 mTargetPosition;
    private Vector3 mOrgPosition;
    private float mOrgSize;
    /// <summary>
    /// Camera size the cut-in zooms to. Waiting also uses it to test whether the camera is still
    /// where the cut-in left it.
    /// </summary>
    private float mTargetSize=5.0f;

    private bool mIsFriend;

    /// <summary>
    /// Set while a cut-in runs. Both Init methods return early when it is true, so an overlapping
    /// request is dropped rather than queued.
    /// </summary>
    public bool inCutInEffect;

    /// <summary>
    /// Reused by each stage: a 0 to 1 interpolation factor while the camera moves, and elapsed
    /// seconds while waiting.
    /// </summary>
    private float MoveTime;

    void Awake()
    {
        currentSteps = CutStep.None;
    }

    /// <summary>
    /// Hides every sprite and calls Reset on the tweens of both sides, so the next cut-in starts
    /// from a clean state.
    /// </summary>
    void Reset()
    {
        heroL.gameObject.SetActive(false);
        heroR.gameObject.SetActive(false);
        skillL.gameObject.SetActive(false);
        skillR.gameObject.SetActive(false);
        bannerL.gameObject.SetActive(false);
        bannerR.gameObject.SetActive(false);
        effectL.gameObject.SetActive(false);
        effectR.gameObject.SetActive(false);
        CutScreenBG.gameObject.SetActive(false);
        for (int i = 0; i < tweensL.Length; i++)
        {
            tweensL[i].Reset();
        }
        for (int i = 0; i < tweensR.Length; i++)
        {
            tweensR[i].Reset();
        }
    }

    public void InitDeadCutIn(EFObjectID heroID, bool isFriend,Vector3 position)
    {
        if (inCutInEffect)
            return;

        inCutInEffect = true;

        mTargetPosition = position;
        mOrgPosition = XCGameManager.GetCameraPosition();
        mOrgSize = XCGameManager.GetCameraSize();

        mIsFriend = isFriend;

        // Only the side that will be shown gets its tweens enabled.
        if (mIsFriend)
        {
            for (int i = 0; i < tweensL.Length; i++)
            {
                tweensL[i].enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < tweensR.Length; i++)
            {
                tweensR[i].enabled = true;
            }
        }

        if (mIsFriend)
        {
            // Sprite names come from the enum name: a hero ID named HID_Foo becomes FooF, and the
            // skill sprite is CS_Defeat.
            heroL.spriteName = heroID.ToString().Replace("HID_", string.Empty) + "F";
            skillL.spriteName = "CS_" + "Defeat";
            heroL.gameObject.SetActive(false);
            skillL.gameObject.SetActive(false);
            bannerL.gameObject.SetActive(false);
            effectL.gameObject.SetActive(false);

            heroR.gameObject.SetActive(false);
            skillR.gameObject.SetActive(false);
            bannerR.gameObject.SetActive(false);
            effectR.gameObject.SetActive(false);
        }
        else
        {
            heroR.spriteName = heroID.ToString().Replace("HID_", string.Empty) + "F";
            skillR.spriteName = "CS_" + "Defeat";

            bannerR.gameObject.SetActive(false);
            effectR.gameObject.SetActive(false);

            heroR.gameObject.SetActive(false);
            skillR.gameObject.SetActive(false);

            heroL.gameObject.SetActive(false);
            skillL.gameObject.SetActive(false);
            bannerL.gameObject.SetActive(false);
            effectL.gameObject.SetActive(false);
        }

        // Pausing time freezes the battle. The camera stages use fixed steps because
        // Time.deltaTime is zero while timeScale is zero.
        Time.timeScale = 0;
        this.CutScreenBG.gameObject.SetActive(true);

        currentSteps = CutStep.Init;
    }

    /// <summary>
    /// Same flow as InitDeadCutIn, except the skill sprite is CS_ followed by the skill ID's enum
    /// name.
    /// </summary>
    public void InitSkillCutIn(EFObjectID heroID, bool isFriend, EFSkillID skillID, Vector3 position)
    {
        if (inCutInEffect)
            return;

        inCutInEffect = true;

        mTargetPosition = position;
        mOrgPosition = XCGameManager.GetCameraPosition();
        mOrgSize = XCGameManager.GetCameraSize();

        mIsFriend = isFriend;

        if (mIsFriend)
        {
            for (int i = 0; i < tweensL.Length; i++)
            {
                tweensL[i].enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < tweensR.Length; i++)
            {
                tweensR[i].enabled = true;
            }
        }
        
        if (mIsFriend)
        {
            heroL.spriteName = heroID.ToString().Replace("HID_", string.Empty) + "F";
            skillL.spriteName = "CS_" + skillID.ToString();
            heroL.gameObject.SetActive(false);
            skillL.gameObject.SetActive(false);
            bannerL.gameObject.SetActive(false);
            effectL.gameObject.SetActive(false);

            heroR.gameObject.SetActive(false);
            skillR.gameObject.SetActive(false);
            bannerR.gameObject.SetActive(false);
            effectR.gameObject.SetActive(false);
        }
        else
        {
             heroR.spriteName = heroID.ToString().Replace("HID_", string.Empty) + "F";
             skillR.spriteName = "CS_" + skillID.ToString();

             bannerR.gameObject.SetActive(false);
             effectR.gameObject.SetActive(false);

             heroR.gameObject.SetActive(false);
             skillR.gameObject.SetActive(false);

             heroL.gameObject.SetActive(false);
             skillL.gameObject.SetActive(false);
             bannerL.gameObject.SetActive(false);
             effectL.gameObject.SetActive(false);
        }
        

        Time.timeScale = 0;
        this.CutScreenBG.gameObject.SetActive(true);

        currentSteps = CutStep.Init;
    }

    void Update()
    {
        switch (currentSteps)
        {
            case CutStep.Init:
                // Init only resets MoveTime and advances, so movement starts on the next frame.
                currentSteps = CutStep.MoveCamera;
                MoveTime = 0;
                break;
            case CutStep.MoveCamera:
                // Adds 0.2 per frame whatever the frame time. Mathf.Lerp clamps the factor to 1,
                // so the camera lands on the target within about five or six frames before the
                // stage ends.
                MoveTime += 0.2f;
                XCGameManager.SetCameraPosition(new Vector3(Mathf.Lerp(mOrgPosition.x,mTargetPosition.x,MoveTime),
                    Mathf.Lerp(mOrgPosition.y,mTargetPosition.y,MoveTime),
                    Mathf.Lerp(mOrgPosition.z,mTargetPosition.z,MoveTime)));
                XCGameManager.SetCameraSize(Mathf.Lerp(mOrgSize,mTargetSize,MoveTime));

                if (MoveTime > 1.0f)
                {
                    MoveTime = 0;
                    currentSteps = CutStep.CutIn;
                }
                break;
            // CutIn re-activates the sprites every frame and never advances by itself; only
            // CutInFinish moves on to Waiting.
            case CutStep.CutIn:
                if (mIsFriend)
                {
                    heroL.gameObject.SetActive(true);
                    skillL.gameObject.SetActive(true);
                    bannerL.gameObject.SetActive(true);
                    effectL.gameObject.SetActive(true);
                }
                else
                {
                    bannerR.gameObject.SetActive(true);
                    effectR.gameObject.SetActive(true);

                    heroR.gameObject.SetActive(true);
                    skillR.gameObject.SetActive(true);
                }
                break;
            case CutStep.Waiting:
                // Counts real game time again, since CutInFinish has restored timeScale to 1.
                MoveTime += Time.deltaTime;
                if (MoveTime > PvPPredefinedData.Instance.CutWaitingTime)
                {
                    MoveTime = 0;
                    // The camera returns only if it is still exactly at the cut-in target and
                    // size. If it was moved meanwhile, it stays where it is and the cut-in ends.
                    if (XCGameManager.IsCameraPosition(mTargetPosition) && XCGameManager.GetCameraSize() == mTargetSize)
                    {
                        currentSteps = CutStep.MoveOutCamera;
                    }
                    else
                    {
                        currentSteps = CutStep.Finish;
                    }
                }
                break;
            case CutStep.MoveOutCamera:
                MoveTime += 0.2f;
                XCGameManager.SetCameraPosition(new Vector3(Mathf.Lerp(mTargetPosition.x, mOrgPosition.x, MoveTime),
                    Mathf.Lerp(mTargetPosition.y, mOrgPosition.y, MoveTime),
                    Mathf.Lerp(mTargetPosition.z, mOrgPosition.z, MoveTime)));
                XCGameManager.SetCameraSize(Mathf.Lerp(mTargetSize, mOrgSize, MoveTime));

                if (MoveTime > 1.0f)
                {
                    MoveTime = 0;
                    currentSteps = CutStep.Finish;
                }
                break;
            case CutStep.Finish:
                // Deactivating stops Update, and clearing the flag lets the next Init call
                // through; currentSteps stays Finish until then.
                this.gameObject.SetActive(false);
                inCutInEffect = false;
                break;
        }

    }

    void CutInFinish()
    {
        // Sprites are hidden and time resumed before Waiting starts counting Time.deltaTime.
        Reset();
        currentSteps = CutStep.Waiting;
        Time.timeScale = 1;
    }
}
