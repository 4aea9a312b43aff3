/*
 * Counts down to the next online reward. Start reads the player's reward step and hides the object
 * once the step is past the reward table; otherwise it stores that step's required online time.
 * About twice a second, UpdateTimeTips compares the player's online time with that value and shows
 * either the ready tip or the remaining time.
 */
using UnityEngine;

public class OnlineBonusClick : MonoBehaviour
{

    public UILabelEx lblLeftTime;
    public GameObject tips;
    private int nextBounsTime;
    private int onlineNextStep;


    /// <summary>
    /// Use this for initialization
    /// </summary>
    public void Start()
    {
        onlineNextStep=(int)XCPlayerManager.instance.OnlineRewardStep;
        // A step equal to or beyond the table length means no further reward exists. The object is
        // then deactivated, which also stops Update.
        if (onlineNextStep < GameSettingAssets.Instance.onlineBounsData.Length)
        {

            this.gameObject.SetActive(true);
            GameSettingAssets.CSOnlineBouns next = GameSettingAssets.Instance.onlineBounsData[onlineNextStep];
            nextBounsTime = (int)next.bounsTime;
            UpdateTimeTips();

        }
        else
        {
            this.gameObject.SetActive(false);
        }

    }


    private float delatTime = 0;
    private void Update()
    {
        // Accumulated frame time limits the refresh to roughly every half second.
        delatTime += Time.deltaTime ;
        if (delatTime > 0.5f)
        {
            UpdateTimeTips();
            delatTime = 0;
        }
    }

    private void UpdateTimeTips()
    {
        if (XCPlayerManager.instance.GetOnlineTime() > nextBounsTime)
        {
            tips.SetActive(true);
            lblLeftTime.gameObject.SetActive(false);
        }
        else
        {
            tips.SetActive(false);
            lblLeftTime.gameObject.SetActive(true);
            // Shows the remaining amount. For example, a target of 600 with 540 already online
            // shows 60, formatted by EFUtility.
            lblLeftTime.text = EFUtility.ConvertToStringShort2(nextBounsTime - XCPlayerManager.instance.GetOnlineTime());
        }
    }


}
