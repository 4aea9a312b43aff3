using UnityEngine;

/// <summary>
/// Flip-book animation of the sprite on the same object: shows namePrefix + frame number, from 0
/// to frameCount - 1, at framesPerSecond, looping or once. Object UIs are pooled and handed from
/// one owner to the next, so the owner registers itself; the animation stops when its owner is
/// gone, and Reset starts it again from the first frame.
/// </summary>
public class UISpriteAnimationEx : MonoBehaviour
{
    public string namePrefix = "";
    public int frameCount;
    public int framesPerSecond = 30;
    public bool loop = true;

    private UISprite mSprite;
    private MonoBehaviour mOwner;
    private bool mHasOwner;
    private float mDelta;
    private int mIndex;
    private bool mPlaying = true;

    void Awake()
    {
        mSprite = GetComponent<UISprite>();
    }

    public void RegisterOwner(MonoBehaviour owner)
    {
        mOwner = owner;
        mHasOwner = owner != null;
    }

    public void Reset()
    {
        mIndex = 0;
        mDelta = 0f;
        mPlaying = true;
        ShowFrame();
    }

    void Update()
    {
        if (!mPlaying || frameCount <= 0 || framesPerSecond <= 0)
            return;
        if (mHasOwner && mOwner == null)
        {
            mPlaying = false;
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (mIndex + 1 < frameCount)
            {
                mIndex++;
            }
            else if (loop)
            {
                mIndex = 0;
            }
            else
            {
                mPlaying = false;
                break;
            }
        }
        ShowFrame();
    }

    private void ShowFrame()
    {
        if (mSprite != null && frameCount > 0)
        {
            mSprite.spriteName = namePrefix + mIndex;
        }
    }
}
