/*
 * Builds one clickable announcement title row. The background and box collider are sized to the
 * title's rendered height, and a click copies the announcement message into the shared board and
 * reports the row's ID to the log.
 */
using UnityEngine;
using EZProtocol;

public class AnnounceCardUI : MonoBehaviour
{
    public UILabel txtTitle;
    public UISlicedSprite backGround;
    public string ID;
    public float Height;

    UILabelEx mAnnBorad;
    Announcement mAnnounce;
    AnnounceLog mLog;

    public void InitAnnounce(Announcement announce, UILabelEx annBoard, AnnounceLog log)
    {
        txtTitle.text = announce.Title;

      

        Vector3 bgScale = backGround.transform.localScale;
        // The height is 20 plus the label's scaled text height; for example, a scale of 20 and a
        // relative height of 2 give 60.
        bgScale.y =  20 + Mathf.Abs(txtTitle.transform.localScale.y) * txtTitle.relativeSize.y;
        backGround.transform.localScale = bgScale;
        
        (GetComponent<Collider>() as BoxCollider).size = new Vector3((GetComponent<Collider>() as BoxCollider).size.x, bgScale.y, (GetComponent<Collider>() as BoxCollider).size.z);
        (GetComponent<Collider>() as BoxCollider).center = new Vector3(0,-bgScale.y / 2, 0);

        mAnnBorad = annBoard;
        mAnnounce = announce;
        mLog = log;
        Height = bgScale.y;
        ID = announce.ID;
    }

    void OnAnnounceClick()
    {
        mAnnBorad.text = mAnnounce.Message;
        mLog.OnClickChoice(ID);
    }

    public void SetActiveStatus(bool isSelect)
    {
        if (isSelect)
        {
            backGround.spriteName = "V2-ProgressYellow";
        }

        else
        {
            backGround.spriteName = "V2-ProgressGray";
        }
    }
}
