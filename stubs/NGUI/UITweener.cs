// Stands in for NGUI's UITweener: base of the Tween* components, which play while enabled, from 0 to 1 over
// duration seconds of real time (so they run while the game is paused), then disable themselves and send
// callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mFactor;
    float mLastTime = -1f;

    void OnEnable()
    {
        mLastTime = -1f;
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = mLastTime < 0f ? 0f : now - mLastTime;
        mLastTime = now;
        mFactor += duration > 0f ? delta / duration : 1f;
        if (mFactor >= 1f)
        {
            mFactor = 1f;
            OnUpdate(1f);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            OnUpdate(mFactor);
        }
    }

    // Back to the start, ready to play again.
    public void Reset()
    {
        mFactor = 0f;
        mLastTime = -1f;
        OnUpdate(0f);
    }

    // Applies the tween at factor 0..1.
    protected abstract void OnUpdate(float factor);
}
