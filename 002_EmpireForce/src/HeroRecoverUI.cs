/*
 * Shows a hero's HP-recovery panel. Init passes the hero ID and state to each speed-up button,
 * stores them and schedules a delayed grid reposition. Update then refreshes the remaining-time
 * label about once a second from the stored state. The diamond option hides the panel and passes a
 * discounted gem cost to the gem prompt.
 */
using UnityEngine;
using System.Collections;

public class HeroRecoverUI : MonoBehaviour 
{
    public HeroRecoverButton[] btnSpeedUps;							// 加速按钮
    public UIGrid mGridRoot;                                        // 英雄容器
    public UILabel mLeftTime;                                       // 剩余时间

    private EFObjectID mHeroID;                                     // 英雄ID
    private HeroState mState;                                       // 英雄状态
    /// <summary>
    /// Seconds accumulated since the remaining-time label was last refreshed.
    /// </summary>
    private float time;                                             // 刷新时间

    // 初始化
    public void Init(EFObjectID heroID, HeroState state)
    {
        foreach (HeroRecoverButton m_HeroRecoverButton in btnSpeedUps)
        {
            m_HeroRecoverButton.Init(heroID, state);
        }
        StartCoroutine(WaitAndPrint());
        mHeroID = heroID;
        mState = state;
    }

    // UIGrid方法Reposition用来刷新UIGrid中的内容
    IEnumerator WaitAndPrint()
    {
        yield return new WaitForSeconds(0.3f);
        mGridRoot.Reposition();
    }

    // 关闭界面
    void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    void OnClickUseDiamond()
    {
        gameObject.SetActive(false);
        // The full gem price comes from the remaining recovery time, and the next line turns it
        // into the discounted price.
        int itemCount = EFUtility.ConvertTrainTimeToGem(mState.recoverTime);
        int iNeedGem = XCPlayerManager.instance.GetHeroRecoverDiscount(mHeroID, itemCount);
        XCGameManager.instance.gemPrompUI.RecoverHeroHP(mHeroID, iNeedGem, itemCount);
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if (time > 1.0f)
        {
            UpdateLeftTime();
            // Resetting to zero drops the overshoot past one second, so refreshes come slightly
            // more than a second apart.
            time = 0.0f;
        }
    }
    void UpdateLeftTime()
    {
        mLeftTime.text = EFUtility.ConvertToString(mState.recoverTime);
    }
}
