/*
 * Floating resource-count number that rises and fades over one second. Init (build scene only)
 * colours the label by resource type and stores a fixed world point. UpdateWorldPos anchors to
 * that point rather than the owner. Update advances a 0–1 timer, moves the label upward, fades it
 * after ALPHA_TIME and calls Clear when the timer reaches 1.
 */
using UnityEngine;

public class ResourceCount : EFObjectUI
{
    private const float OFFEST_HEIGHT = 60f;
    private const float ALPHA_TIME = 0.8f;

    protected UILabel mCountLabel;

    protected Resource mResource;

    protected float mTime;

    protected Vector3 mOrginPos;

    public void Init(float yOffset, Resource resource, int count, Vector3 pos)
    {
        if (!(EFCamera.instance.activeSceneManager is XCBuildSceneManager)) return;
        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.ResourceCount);
        }
        mActiveNextFrame = true;

        mTime = 0;

        mYOffset = yOffset;

        mResource = resource;

        mOrginPos = pos;

        if (mCountLabel == null)
        {
            mCountLabel = mObjectUI.ui.transform.FindChild("Label").GetComponent<UILabel>();
        }

        // Gold is yellow, food is white, and any other resource is a dark yellow.
        if (resource == Resource.RESOURCE_Gold)
        {
            mCountLabel.color = Color.yellow;
        }
        else if (resource == Resource.RESOURCE_Food)
        {
            mCountLabel.color = Color.white;
        }
        else
        {
            mCountLabel.color = new Color(202.0f / 255.0f, 193.0f / 255.0f, 0.0f);
        }

        mCountLabel.text = count.ToString();
    }

    protected override void UpdateWorldPos()
    {
        // Uses the point passed to Init, not the owner's transform, plus 1.5 above mYOffset.
        mPos = mOrginPos;
        mPos.y += mYOffset + 1.5f;
    }

    protected override void Update()
    {
        base.Update();
        if (mObjectUI == null) return;
        mTime += Time.deltaTime;
        mTime = Mathf.Clamp(mTime, 0, 1);
        // The shift is added onto the current localPosition, scaled by the camera ratio. At mTime
        // 0.5, for example, it adds 30 units before scaling.
        Vector3 offeset = Vector3.Lerp(Vector3.zero, new Vector3(0, OFFEST_HEIGHT, 0), mTime);
        mObjectUI.ui.transform.localPosition += offeset * EFCamera.instance.GetOrthographicSizeRatio();

        if (mTime > ALPHA_TIME)
        {
            // Alpha falls linearly from 1 at 0.8 to 0 at 1. For example, mTime 0.9 gives 0.5.
            mCountLabel.alpha = 1.0f - (mTime - ALPHA_TIME) / (1.0f - ALPHA_TIME);
        }
        // The clamp makes the timer land exactly on 1, so this test ends the tip.
        if (Mathf.Abs(mTime - 1) < Mathf.Epsilon)
        {
            this.Clear();
        }
    }

    public override void Clear()
    {
        base.Clear();
        if (mCountLabel != null)
        {
            mCountLabel.text = string.Empty;
            mCountLabel = null;
        }
    }
}
