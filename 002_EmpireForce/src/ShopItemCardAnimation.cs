using UnityEngine;

/// <summary>
/// Turns a card over between its front and its info side: it narrows to nothing, the other side
/// comes up, and it widens again. Reset shows the front at once.
/// </summary>
public class ShopItemCardAnimation : MonoBehaviour
{
    public GameObject front;
    public GameObject back;
    public float duration = 0.3f;

    private Vector3 mBaseScale;
    private bool mHasBase;
    private bool mShowBack;
    private float mTime = -1f;

    public void PlayAnimation(bool showBack)
    {
        Remember();
        mShowBack = showBack;
        mTime = 0f;
    }

    public void Reset()
    {
        Remember();
        mShowBack = false;
        mTime = -1f;
        transform.localScale = mBaseScale;
        ShowSide();
    }

    void Update()
    {
        if (mTime < 0f)
            return;
        float half = duration * 0.5f;
        float before = mTime;
        mTime += Time.deltaTime;
        // The sides swap when the card is edge-on, half way through.
        if (before < half && mTime >= half)
            ShowSide();
        float width = half > 0f ? Mathf.Abs(mTime - half) / half : 1f;
        if (mTime >= duration || half <= 0f)
        {
            width = 1f;
            mTime = -1f;
            ShowSide();
        }
        transform.localScale = new Vector3(mBaseScale.x * Mathf.Min(width, 1f), mBaseScale.y, mBaseScale.z);
    }

    private void Remember()
    {
        if (!mHasBase)
        {
            mBaseScale = transform.localScale;
            mHasBase = true;
        }
    }

    private void ShowSide()
    {
        front.SetActive(!mShowBack);
        back.SetActive(mShowBack);
    }
}
