/*
 * Open makes the window active and either shows it at full scale or, with the animation asked for,
 * sets Opening and lets Update grow it from 0.01 scale over m_AnimTime. Close sets Closing, Update
 * shrinks it back, and FinishClose deactivates it and then calls OnClose. Close does nothing while
 * the window is already closed or closing.
 */
using UnityEngine;

/// <summary>
/// Base of the game's windows: opening shows the window (with its open animation when asked),
/// closing hides it and then calls OnClose.
/// </summary>
public class CocUIBase : MonoBehaviour
{
    public enum State
    {
        Closed,
        Opening,
        Opened,
        Closing
    }

    // Length of the open and close animations.
    public float m_AnimTime = 0.2f;

    private State mState = State.Closed;
    private float mAnimLeft = 0f;

    public State UIState
    {
        get { return mState; }
    }

    public void Open(bool withAnim = false)
    {
        gameObject.SetActive(true);
        enabled = true;
        // The animation runs only for a positive time, since Update divides by m_AnimTime.
        if (withAnim && m_AnimTime > 0f)
        {
            mState = State.Opening;
            mAnimLeft = m_AnimTime;
            transform.localScale = Vector3.one * 0.01f;
        }
        else
        {
            mState = State.Opened;
            transform.localScale = Vector3.one;
        }
    }

    public void Close()
    {
        if (mState == State.Closed || mState == State.Closing)
            return;
        mState = State.Closing;
        mAnimLeft = m_AnimTime;
        // With no animation time the window hides and OnClose runs before Close returns.
        if (m_AnimTime <= 0f)
            FinishClose();
    }

    void FinishClose()
    {
        mState = State.Closed;
        gameObject.SetActive(false);
        OnClose();
    }

    /// <summary>
    /// The window has been hidden.
    /// </summary>
    protected virtual void OnClose()
    {
    }

    protected virtual void Update()
    {
        if (mState == State.Opening)
        {
            mAnimLeft -= Time.deltaTime;
            // Example: m_AnimTime 0.2 with 0.05 left gives t = 0.75, so the scale is about 0.75.
            float t = Mathf.Clamp01(1f - mAnimLeft / m_AnimTime);
            transform.localScale = Vector3.one * Mathf.Lerp(0.01f, 1f, t);
            if (mAnimLeft <= 0f)
                mState = State.Opened;
        }
        else if (mState == State.Closing)
        {
            mAnimLeft -= Time.deltaTime;
            // The same interpolation runs backwards here: 0.05 left of 0.2 gives t = 0.25.
            float t = Mathf.Clamp01(mAnimLeft / m_AnimTime);
            transform.localScale = Vector3.one * Mathf.Lerp(0.01f, 1f, t);
            if (mAnimLeft <= 0f)
                FinishClose();
        }
    }
}
