/*
 * Fades the alpha of every child widget, including inactive ones, toward a target over time, then
 * disables itself and invokes the callback once the target is reached.
 */
using UnityEngine;
using System;

public class CardFadeEffect : MonoBehaviour
{
    // Destination
    float mFadeTo;
    float mDelta;

    UIWidget[] mWidgets = null;
    float mCurrentValue;
    Action<CardFadeEffect> mCallback = null;

    public void Play(float to, float delta, Action<CardFadeEffect> callback)
    {
        if (mWidgets == null)
        {
            mWidgets = GetComponentsInChildren<UIWidget>(true);
        }
        mFadeTo = to;
        // Progress is tracked separately from the widgets' own alphas: it starts at 0 when the
        // target is 1, and at 1 for any other target.
        mCurrentValue = (to == 1) ? 0f : 1f;
        mDelta = delta;
        this.mCallback = callback;
        enabled = true;
    }

    void LateUpdate()
    {
        float d = mDelta * Time.deltaTime;

        foreach (UIWidget widget in mWidgets)
        {
            widget.alpha = Mathf.MoveTowards(widget.alpha, mFadeTo, d);
        }

        mCurrentValue = Mathf.MoveTowards(mCurrentValue, mFadeTo, d);

        // Completion is judged by that tracked value, not by the widget alphas.
        if (mCurrentValue == mFadeTo)
        {
            enabled = false;

            if (mCallback != null)
            {
                mCallback(this);
            }
        }
    }
}
