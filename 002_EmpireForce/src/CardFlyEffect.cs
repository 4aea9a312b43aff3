/*
 * Moves this transform's local position toward a target at delta units per second. When it
 * arrives, it disables itself and invokes the callback once.
 */
using UnityEngine;
using System;

public class CardFlyEffect : MonoBehaviour
{
    Vector3 mTargetPosition;
    float mDelta;
    Transform mTransform;

    Action<CardFlyEffect> mCallback;

    public void Play(Vector3 to, float delta, Action<CardFlyEffect> callback)
    {
        if (mTransform == null)
        {
            mTransform = transform;
        }
        mTargetPosition = to;
        mDelta = delta;
        mCallback = callback;
        enabled = true;
    }

    void LateUpdate()
    {
        float d = mDelta * Time.deltaTime;

        Vector3 localPos = Vector3.MoveTowards(mTransform.localPosition, mTargetPosition, d);
        mTransform.localPosition = localPos;

        // MoveTowards returns the target exactly when it is within the step, so this equality
        // check does fire.
        if (localPos == mTargetPosition)
        {
            enabled = false;

            if (mCallback != null)
            {
                mCallback(this);
            }
        }
    }
}
