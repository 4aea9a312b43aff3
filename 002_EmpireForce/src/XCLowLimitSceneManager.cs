using UnityEngine;

/// <summary>
/// The base of the peaceful scenes (the player's own city, a friend's city): nothing fights,
/// workers and heroes wander (EFAvatar idles between random waits) and heroes pass walls. A tap
/// selects the object hit.
/// </summary>
public class XCLowLimitSceneManager : XCSceneManager
{
    public override void OnPress(GameObject obj, Vector3 hitPos)
    {
        EFObject last = mSelectedObject;
        base.OnPress(obj, hitPos);
        if (mSelectedObject != null && mSelectedObject != last && mSelectedObject.anim != null)
        {
            mSelectedObject.anim.ActionChange(AnimationType.StandBy, false);
        }
    }
}
