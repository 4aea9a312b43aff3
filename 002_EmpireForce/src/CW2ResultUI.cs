/*
 * Drives the end-of-battle result screen. Init records the star count and both percentages once.
 * AfterInit adds the gold count, opens the screen with win or lose visuals and sound, and starts
 * the count-up animation. Update then grows the earned stars in one by one while the gold and
 * score labels count up from zero, and writes exact final values once time runs out. Returning
 * home fades clouds in; when the fade ends, the result flag is cleared, the screen closes and
 * destroys itself, and play goes back to the build scene.
 */
using UnityEngine;
public class CW2ResultUI : CocUIBase
{
    // Animated Values
    public UILabelEx m_LblResultText;
    public UISprite[] m_ArrSprStar;
    public UILabel m_LblNormalGotGold;
    public UILabel m_LblScoreNum;
    public GameObject m_ResultRoot;
    public Transform m_TsfBtnReturnHome;
    public UIWidget[] m_WinWidgets;
    public GameObject[] m_WinObjects;

    bool mResultUpdated = false;
    static CW2ResultUI _instance = null;
    /// <summary>
    /// Lazily creates the UI from the "CW2ResultUIRoot" prefab. It returns null, and creates
    /// nothing, while TutWidgetReference.sInstance is null.
    /// </summary>
    public static CW2ResultUI instance
    {
        get
        {
            if (null == _instance)
            {
                if (TutWidgetReference.sInstance == null)
                {
                    return null;
                }
                if (_instance == null)
                {
                    _instance = CocUIUtility.CreateUI<CW2ResultUI>("CW2ResultUIRoot", null);
                }
            }

            return _instance;
        }
    }
    /// <summary>
    /// Closing destroys the whole object, so a later access to instance builds a fresh copy.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        Destroy(gameObject);
    }

    /// <summary>
    /// Repeat calls are ignored until CloudFadeInEnd_BattleEnd clears hasResult, so the first
    /// reported result wins.
    /// </summary>
    public void Init(int starCount, float friendPercent, float enemyPercent)
    {
        if(hasResult)
        {
            return;
        }
        mStartCount = starCount;
        mFriendPercent = friendPercent;
        mEnemyPercent = enemyPercent;
        hasResult = true;
    }
    /// <summary>
    /// Must follow Init, because it reads the star count and percentages that Init stored.
    /// </summary>
    public void AfterInit(int GotCount)
    {
        mGotCount = GotCount;
        ProcessingMask.Hide();
        InternalInit(mStartCount);
        // The animation takes parallel value and label arrays; here there is a single gold entry,
        // so index i of gots feeds index i of Labels.
        int[] gots = new int[] { (int)mGotCount};
        UILabel[] Labels = new UILabel[] {m_LblNormalGotGold};
        InitAnimation(mStartCount,gots, Labels,mFriendPercent,mEnemyPercent);
        mResultUpdated = true;
        m_ResultRoot.SetActive(true);
    }
    
    void InternalInit(int starCount)
    {
        Open(true);

        // init play star
        if (mTsfPlayStars == null || mPlayStarFinalScale == null)
        {
            // The star transforms and scales are captured only on first use, before any animation
            // changes localScale. Recapturing later could record a half-grown scale as the target.
            mTsfPlayStars = new Transform[m_ArrSprStar.Length];
            mPlayStarFinalScale = new Vector3[m_ArrSprStar.Length];
            for (int i = 0; i != m_ArrSprStar.Length; ++i)
            {
                mTsfPlayStars[i] = m_ArrSprStar[i].transform;
                mPlayStarFinalScale[i] = mTsfPlayStars[i].localScale;
            }
        }
        // Every star starts hidden; InitAnimation and Update reveal only as many as were earned.
        for (int i = 0; i < m_ArrSprStar.Length; i++)
        {
            m_ArrSprStar[i].gameObject.SetActive(false);
        }

        XCMusicManager.instance.StopBGM();

        // A positive star count counts as a win, which clears grayscale and shows the win-only
        // objects. Zero stars grays them and hides those objects instead.
        if (starCount > 0)
        {
            XCMusicManager.instance.PlaySE("21-Win");

            // Win
            foreach(UIWidget widget in m_WinWidgets)
            {
                widget.grayScale = 0f;
            }
            foreach (GameObject go in m_WinObjects)
            {
                go.SetActive(true);
            }
            m_LblResultText.text = CalcScoreText(mStartCount, mEnemyPercent, mFriendPercent);
        }
        else
        {
            XCMusicManager.instance.PlaySE("22-Lose");

            // Lose
            foreach (UIWidget widget in m_WinWidgets)
            {
                widget.grayScale = 1f;
            }
            foreach (GameObject go in m_WinObjects)
            {
                go.SetActive(false);
            }
            m_LblResultText.text = CalcScoreText(mStartCount, mEnemyPercent, mFriendPercent);
        }

        m_LblResultText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops any running coroutines, then waits for the cloud fade to cover the screen before
    /// leaving.
    /// </summary>
    public void OnReturnHomeClick()
    {
        StopAllCoroutines();
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = CloudFadeInEnd_BattleEnd;
    }
    /// <summary>
    /// Clearing hasResult lets the next battle's Init be accepted.
    /// </summary>
    void CloudFadeInEnd_BattleEnd()
    {
        hasResult = false;
        Close();

        XCGameManager.instance.WarBattleToBuild();
    }

    /// <summary>
    /// Nothing animates until AfterInit sets mResultUpdated, so an Init without AfterInit leaves
    /// the screen static.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        base.enabled = true;
        if (!mResultUpdated)
        {
            return;
        }
        mTime += Time.deltaTime;

        if (mTime <= mTotalTime)
        {
            // animate stars
            if (mTsfPlayStar != null)
            {
                // Each star owns a window of m_AnimationDuration seconds. For example, with a
                // duration of 0.5, star index 1 at mTime 0.75 gives 0.75 / 0.5 − 1 = 0.5, which is
                // halfway through its curve.
                float t = Mathf.Clamp01(mTime / m_AnimationDuration - mPlayStarIndex);
                float scale = m_StarAnimation.Evaluate(t);
                mTsfPlayStar.localScale = new Vector3(scale * mPlayStarFinalScale[mPlayStarIndex].x,
                                                       scale * mPlayStarFinalScale[mPlayStarIndex].y,
                                                       1f);
                m_ArrSprStar[mPlayStarIndex].alpha = t;
                // Clamp01 makes t land exactly on 1 at the end of the window. The final scale is
                // then snapped in and the next star is shown, until the earned count or the array
                // length is reached.
                if (t == 1f)
                {
                    mTsfPlayStar.localScale = mPlayStarFinalScale[mPlayStarIndex];
                    ++mPlayStarIndex;
                    if (mPlayStarIndex < m_ArrSprStar.Length && mPlayStarIndex < mStarCount)
                    {
                        mTsfPlayStar = mTsfPlayStars[mPlayStarIndex];
                        mTsfPlayStar.gameObject.SetActive(true);
                        m_ArrSprStar[mPlayStarIndex].alpha = 0f;
                    }
                    else
                    {
                        mTsfPlayStar = null;
                    }
                }
            }

            // animated resource values
            float progress = mTime / mTotalTime;
            // Because this branch runs only while mTime ≤ mTotalTime, progress stays within 0..1.
            for (int i = 0; i != mResourceGots.Length; ++i)
            {
                mResourceGotLabels[i].text = LerpInt(mResourceGots[i], progress);
            }
            // Zero stars shows the enemy percentage; any win shows the friendly percentage.
            if (mStartCount == 0)
            {
                m_LblScoreNum.text = string.Format(COCLocalization.L.IBT_PVPResultScoreEnemy, LerpFloat(mEnemyPercent, progress).ToString("F2"));
            }
            else
            {
                m_LblScoreNum.text = string.Format(COCLocalization.L.IBT_PVPResultScoreFriend, LerpFloat(mFriendPercent, progress).ToString("F2"));
            }
        }
        else
        {
            // Runs once after the time is up and replaces the truncated count-up values with the
            // exact ones.
            if (!mAnimationFinished)
            {
                mAnimationFinished = true;
                for (int i = 0; i != mResourceGots.Length; ++i)
                {
                    mResourceGotLabels[i].text = mResourceGots[i].ToString();
                }
                if (mStartCount == 0)
                {
                    m_LblScoreNum.text = string.Format(COCLocalization.L.IBT_PVPResultScoreEnemy, mEnemyPercent.ToString("F2"));
                }
                else
                {
                    m_LblScoreNum.text = string.Format(COCLocalization.L.IBT_PVPResultScoreFriend, mFriendPercent.ToString("F2"));
                }
            }
        }
    }
    public AnimationCurve m_StarAnimation;
    public float m_AnimationDuration;

    Vector3[] mPlayStarFinalScale;
    Transform[] mTsfPlayStars;

    // used for animation
    int mStarCount;
    float mTotalTime;
    float mTime;
    int[] mResourceGots;
    UILabel[] mResourceGotLabels;
    int mPlayStarIndex;
    Transform mTsfPlayStar;
    bool mAnimationFinished;
    private int mStartCount;
    private WorseInt mGotCount;
    private bool hasResult = false;
    private float mFriendPercent;
    private float mEnemyPercent;

    /// <summary>
    /// Sets up the timer and the first star. With zero stars, mTsfPlayStar becomes null and only
    /// the labels animate.
    /// </summary>
    void InitAnimation(int starCount, int[] gots, UILabel[] labels, float friendPercent, float enemyPercent)
    {
        // The total time is at least 2 seconds. For example, a duration of 0.5 with 3 stars gives
        // 1.5, so 2 is used; a duration of 1 with 3 stars gives 3.
        mTotalTime = Mathf.Max(2f, m_AnimationDuration * starCount);
        mTime = 0f;
        mStarCount = starCount;
        mResourceGots = gots;
        mResourceGotLabels = labels;

        // old star related init
        mPlayStarIndex = 0;
        if (mPlayStarIndex < m_ArrSprStar.Length && mPlayStarIndex < mStarCount)
        {
            mTsfPlayStar = mTsfPlayStars[mPlayStarIndex];
            mTsfPlayStar.gameObject.SetActive(true);
            m_ArrSprStar[mPlayStarIndex].alpha = 0f;
        }
        else
        {
            mTsfPlayStar = null;
        }

        enabled = true;
        mAnimationFinished = false;
    }
    /// <summary>
    /// Truncates toward zero. For example, to 1000 at t 0.37 shows "370".
    /// </summary>
    string LerpInt(int to, float t)
    {
        return ((int)(to * t)).ToString();
    }
    float LerpFloat(float org, float to, float t)
    {
        float v = to - org;
        return v * t + org;
    }
    float LerpFloat(float to, float t)
    {
        return to * t;
    }
    /// <summary>
    /// Picks a headline from the gap between the two percentages.
    /// </summary>
    string CalcScoreText(int startCount, float enemyScroe, float friendScore)
    {
        string text = string.Empty; 
        if (startCount == 0)
        {
            // On a loss, the gap is enemy minus friend. For example, 80 − 20 = 60 is above 50 and
            // gives IBT_PVPLoss00, while a gap of 3 gives IBT_PVPLoss01.
            float score = enemyScroe - friendScore;
            if (score > 50)
            {
                text = COCLocalization.L.IBT_PVPLoss00;
            }
            else if (score < 5)
            {
                text = COCLocalization.L.IBT_PVPLoss01;
            }
            else
            {
                text = COCLocalization.L.IBT_PVPLoss;
            }
        }
        else
        {
            float score = friendScore - enemyScroe;
            // A friendly score of exactly 100 takes IBT_PVPWin00 before the gap is checked.
            // Otherwise a gap above 50 gives Win01, below 5 gives Win02, and anything else gives
            // IBT_PVPWin.
            if (friendScore == 100f)
            {
                text = COCLocalization.L.IBT_PVPWin00;
            }
            else if (score > 50)
            {
                text = COCLocalization.L.IBT_PVPWin01;
            }
            else if(score < 5)
            {
                text = COCLocalization.L.IBT_PVPWin02;
            }
            else
            {
                text = COCLocalization.L.IBT_PVPWin;
            }
        }
        return text;
    }
}
