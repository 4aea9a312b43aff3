/*
 * Shows a hint label over an object in the build scene only. Init returns early outside
 * XCBuildSceneManager or when this hint is already in the shared sUIHintList, and adds itself to
 * that list once set up. Clear removes it from the list, so each object has at most one registered
 * hint at a time.
 */
using UnityEngine;

public class OperateHint : EFObjectUI
{
    protected UILabelEx mNameLabel;
    
    public void Init(float yOffset, string content)
    {
        if (!(EFCamera.instance.activeSceneManager is XCBuildSceneManager)) return;
        // This check, together with the Add at the end, prevents a second Init from re-setting a
        // hint that is already registered.
        if (sUIHintList.Contains(this)) return;
        
        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.OperateHint);
        }

        // Show UI for changing scene in next frame
        if (!EFCamera.instance.activeSceneManager.createBuildingFromUI)
        {
            mActiveNextFrame = true;
        }

        mYOffset = yOffset;

        if (mNameLabel == null)
        {
            Transform nameTransform = mObjectUI.ui.transform.FindChild("Name");
            mNameLabel = nameTransform.GetComponent<UILabelEx>();
        }

        // The literal "!!!" is shown as-is. Any other content is used as a localization key.
        if (content.Equals("!!!"))
        {
            mNameLabel.text = content;
        }
        else
        {
            mNameLabel.localizationId =content;
        }

        sUIHintList.Add(this);
    }

    protected override void UpdateWorldPos()
    {
        mPos = transform.position;
        // Always raised by a fixed 0.5 above mYOffset, whether or not a health bar is present.
        mPos.y += mYOffset + 0.5f;
    }

    public override void Clear()
    {
        if (sUIHintList.Contains(this))
        {
            // Unregistering before base.Clear lets a later Init register this hint again.
            sUIHintList.Remove(this);
        }
        base.Clear();
        mNameLabel = null;
    }
}
