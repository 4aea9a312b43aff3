// Stands in for the weapon-trail script the game uses (a community Unity plugin): a trail of sections left
// by the weapon's tip, each kept for the trail's lifetime, which tweens towards a target. The trail mesh is
// not built; the sections are what it would be built from.
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    struct Section
    {
        public Vector3 point;
        public float time;
    }

    readonly List<Section> mSections = new List<Section>();
    float mLifeTime;
    float mTargetLifeTime;
    float mTweenSpeed;

    // Starts the trail at trailTime seconds of lifetime, tweening to timeToTweenTo at tweenSpeed a second.
    public void SetTime(float trailTime, float timeToTweenTo, float tweenSpeed)
    {
        mLifeTime = trailTime;
        mTargetLifeTime = timeToTweenTo;
        mTweenSpeed = tweenSpeed;
        if (mLifeTime <= 0f)
            ClearTrail();
    }

    // Adds a section at the weapon's current position.
    public void Itterate(float itterateTime)
    {
        Section s;
        s.point = transform.position;
        s.time = itterateTime;
        mSections.Insert(0, s);
    }

    // Tweens the lifetime and drops the sections older than it.
    public void UpdateTrail(float currentTime, float deltaTime)
    {
        mLifeTime = Mathf.MoveTowards(mLifeTime, mTargetLifeTime, mTweenSpeed * deltaTime);
        while (mSections.Count > 0 && currentTime > mSections[mSections.Count - 1].time + mLifeTime)
            mSections.RemoveAt(mSections.Count - 1);
    }

    public void ClearTrail()
    {
        mSections.Clear();
    }
}
