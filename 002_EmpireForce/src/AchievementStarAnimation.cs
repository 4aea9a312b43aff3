using UnityEngine;

/// <summary>
/// The star an achievement step just earned pops in: it starts large and clear and shrinks to its
/// size while it fades in.
/// </summary>
public class AchievementStarAnimation : MonoBehaviour
{
    public float duration = 0.4f;
    public float startScale = 3f;

    private Vector3 mBaseScale;
    private bool mHasBase;
    private float mTime = -1f;
    private UIWidget[] mWidgets;

    public void Play()
    {
        if (!mHasBase)
        {
            mBaseScale = transform.localScale;
            mHasBase = true;
        }
        mWidgets = GetComponentsInChildren<UIWidget>(true);
        mTime = 0f;
        Apply(0f);
    }

    void Update()
    {
        if (mTime < 0f)
            return;
        mTime += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
        Apply(t);
        if (t >= 1f)
            mTime = -1f;
    }

    private void Apply(float t)
    {
        transform.localScale = mBaseScale * Mathf.Lerp(startScale, 1f, t);
        for (int i = 0; i < mWidgets.Length; i++)
        {
            mWidgets[i].alpha = t;
        }
    }
}
