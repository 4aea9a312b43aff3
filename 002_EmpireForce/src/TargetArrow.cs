/*
 * Arrow marker over a target. Init builds the object UI and hooks up its sprite animation only the
 * first time. On every call it sets the height to 40% of the given offset.
 */
using UnityEngine;

public class TargetArrow : EFObjectUI
{
    private UISpriteAnimationEx mAnim;

    public void Init(float yOffset)
    {
        if (mObjectUI == null)
        {
            this.InitObjectUI(ObjectUIType.TargetArrow);
            Transform spriteRoot = mObjectUI.ui.transform.GetChild(0);

            mAnim = spriteRoot.GetComponent<UISpriteAnimationEx>();
            if (mAnim != null)
            {
                mAnim.RegisterOwner(this);
                mAnim.Reset();
            }
        }

        mActiveNextFrame = true;
        // For example, an offset of 5 gives a height of 2.
        mYOffset = yOffset * 0.4f;
    }
}
