/*
 * Plays a star reveal for the battle screen, one star at a time. Play places this object over one
 * of BattleUI's star sprites and starts three timed tracks (zoom, shine and fade), and Update
 * drives each track from its curve. A request that arrives mid-run only raises mMaxStar, and when
 * the run ends Update chains to mPlayStar + 1, so queued stars play one after another. When the
 * zoom track finishes, BattleUI.StarAnimationEnd is told which star it was.
 */
using UnityEngine;

public class BattleStarAnimation : MonoBehaviour {
    public UISprite m_Star;
    public UISprite m_Shine;
    public UISprite m_Shine2;
    
    public AnimationCurve m_ZoomCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public float m_ZoomDuration;
    public AnimationCurve m_ShineCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public float m_ShineDuration;
    public float m_ShineOffset;
    public AnimationCurve m_FadeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
    public float m_FadeDuration;
    public float m_FadeOffset;

    public BattleUI mBattleUI;
    Transform mTsfStar;
    /// <summary>
    /// Elapsed time of the current run. Any value above zero means a run is in progress; 0 means
    /// idle.
    /// </summary>
    float mTime;

    float mTotalTime;
    Vector3 mTargetStarScale;
    bool mReported;
    int mMaxStar;
    int mPlayStar;

    public void Init() {
        mPlayStar = -1;
        mMaxStar = -1;
        gameObject.SetActive(false);
        mTime = 0;
    }

    public bool Play(int whichStar) {
        // While a run is in progress nothing restarts. The call only queues a higher star, and it
        // returns true just when it raises the queue, so BattleUI counts each queued star once.
        if (mTime > 0.0f) {
            if (whichStar > mMaxStar) {
                mMaxStar = whichStar;
                return true;
            } else {
                return false;
            }
        } else {
            // When idle, a star at or below mPlayStar has already played and is refused.
            if (whichStar <= mPlayStar) {
                return false;
            }
            if (whichStar > mMaxStar) {
                mMaxStar = whichStar;
            }
        }
        Transform tsfParent = mBattleUI.m_OverallDamageStars[whichStar].transform;
        gameObject.SetActive(true);
        mTsfStar = m_Star.transform;
        // The star starts almost invisible in size and grows to the target sprite's scale during
        // the zoom track.
        mTsfStar.localScale = new Vector3(0.01f, 0.01f, 1);
        m_Shine.alpha = 0;
        m_Shine2.alpha = 0;
        m_Star.alpha = m_FadeCurve.Evaluate(0);
        m_Star.brightness = m_ShineCurve.Evaluate(0);
        mTargetStarScale = tsfParent.localScale;
        transform.localPosition = tsfParent.localPosition;
        // A small nonzero start marks the run as in progress before the first Update, so a Play in
        // the same frame is queued instead of restarting.
        mTime = 0.001f;
        mReported = false;
        mPlayStar = whichStar;
        // The run lasts until the latest track ends. For example, zoom 0.5, shine 0.3 after 0.4
        // (ending at 0.7) and fade 0.2 after 0.6 (ending at 0.8) give 0.8.
        mTotalTime = Mathf.Max(m_ZoomDuration, Mathf.Max(m_ShineDuration + m_ShineOffset, m_FadeDuration + m_FadeOffset));
        return true;
    }

    void Update() {
        mTime += Time.deltaTime;
        if (mTime <= m_ZoomDuration) {
            float rate = m_ZoomCurve.Evaluate(Mathf.Clamp01(mTime / m_ZoomDuration));
            if (rate == 0) {
                rate = 0.01f;   // grean scale x == 0 will pervent UIPanel dealy draw
            }
            mTsfStar.localScale = new Vector3(rate * mTargetStarScale.x, rate * mTargetStarScale.y, 1.0f);
        } else {
            // mReported makes the end-of-zoom report happen once per run, even though this branch
            // is reached on every later frame.
            if (!mReported) {
                mReported = true;
                mBattleUI.StarAnimationEnd(mPlayStar);
            }
        }
        // Outside its window, a track keeps the last value it set.
        if (mTime >= m_ShineOffset && mTime <= m_ShineOffset + m_ShineDuration) {
            float rate = m_ShineCurve.Evaluate(Mathf.Clamp01((mTime - m_ShineOffset) / m_ShineDuration));
            m_Shine.alpha = rate;
            m_Shine2.alpha = rate;
            m_Star.brightness = rate;
        }
        if (mTime >= m_FadeOffset && mTime <= m_FadeOffset + m_FadeDuration) {
            float rate = m_FadeCurve.Evaluate(Mathf.Clamp01((mTime - m_FadeOffset) / m_FadeDuration));
            m_Star.alpha = rate;
        }
        // At the end of the run, a star queued above the current one is played next; Play's return
        // value is ignored here because the queue request was already counted. With nothing
        // queued, the object is hidden and Update stops.
        if (mTotalTime <= mTime) {
            mTime = 0;
            if (mMaxStar > mPlayStar) {
                Play(mPlayStar + 1);
            } else {
                gameObject.SetActive(false);
            }
        }
        
    }
}
