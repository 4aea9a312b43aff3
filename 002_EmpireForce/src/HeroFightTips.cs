/*
 * Shows floating combat tips above a unit (a miss, a critical-hit value, an attack-bonus notice or
 * free text), one at a time, and queues the rest. SetFightTips only enqueues a request. Each
 * Update, when no tip object is on screen (displayObject null or inactive), RunCheckBuffer takes
 * one request off the queue and passes it to DoFightTips. DoFightTips builds the object UI on
 * first use, caches the child objects by path, hides all of them, then activates the one for the
 * requested type and records it as displayObject. That object blocks further tips until it becomes
 * inactive again, and UpdateWorldPos keeps the tip at the owner's position raised by the stored
 * offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroFightTips : EFObjectUI
{
    public enum FightTipType
    {
        miss,         //闪避
        crtical,      //暴击
        AttackHeroUp, //head + Hero Critical Hit["13BA22"]! 
        AttackArmyUp, //head + Army Critical Hit["13BA22"]! 
        AttackFormUp, //head + Formation Critical Hit["13BA22"]!
        message,
        AttUp,
    }

    /// <summary>
    /// Tip child currently shown. While it is active, Update takes nothing from the queue and
    /// DoFightTips returns at once, so tips play one after another.
    /// </summary>
    protected GameObject displayObject;

    protected UILabelEx attackUpLabel;

    protected UILabelEx messageLabel;

    protected float mXOffset;

    GameObject miss = null;

    GameObject critical = null;

    GameObject attackUp = null;

    GameObject msg = null;

    /// <summary>
    /// First-in first-out store of pending tips. A burst of SetFightTips calls plays in call order,
    /// one each time the display slot frees up.
    /// </summary>
    Queue<FightTips> mBufferList = new Queue<FightTips>();

    /// <summary>
    /// Only queues the request, so several tips fired in one frame do not overwrite the one on
    /// screen.
    /// </summary>
    public void SetFightTips(FightTipType type, float yOffset, int value = 0, string message = "")
    {
        FightTips info = new FightTips();
        info.type = type;
        info.yOffset = yOffset;
        info.value = value;
        info.message = message;
        mBufferList.Enqueue(info);
    }

    protected override void Update() 
    {
        base.Update();
        if (displayObject != null)
        {
            if (!displayObject.activeSelf)
            {
                RunCheckBuffer();
            }
        }
        else
        {
            RunCheckBuffer();
        }
     }

    public void DoFightTips(FightTipType type, float yOffset, int value = 0, string message = "")
    {
        // A direct call made while a tip is visible is discarded, not queued. Going through
        // SetFightTips avoids that loss.
        if (displayObject != null && displayObject.activeSelf) return;
        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.FightTips);
        }

        mActiveNextFrame = true;

        mYOffset = yOffset;

        // Each child is looked up by path only while its cached field is null. A path missing from
        // the prefab makes the following member access throw.
        if (attackUpLabel == null)
        {
            Transform atkUp = mObjectUI.ui.transform.FindChild("root/ftAttackUp/lblAttUp");
            attackUpLabel = atkUp.GetComponent<UILabelEx>();
        }

        if (messageLabel == null)
        {
            Transform mesg = mObjectUI.ui.transform.FindChild("root/ftMessage/lblMessage");
            messageLabel = mesg.GetComponent<UILabelEx>();
        }

        if (miss == null)
        {
            Transform missT = mObjectUI.ui.transform.FindChild("root/ftMiss");
            miss = missT.gameObject;
        }
        if (critical == null)
        {
            Transform missC = mObjectUI.ui.transform.FindChild("root/ftCritcal");
            critical = missC.gameObject;
        }
        if (attackUp == null)
        {
            Transform atkUp = mObjectUI.ui.transform.FindChild("root/ftAttackUp");
            attackUp = atkUp.gameObject;
        }
        if (msg == null)
        {
            Transform msgT = mObjectUI.ui.transform.FindChild("root/ftMessage");
            msg = msgT.gameObject;
        }

        // Everything is hidden first so that only the matching branch below re-enables anything.
        // Every FightTipType value has a branch.
        attackUp.SetActive(false);
        critical.SetActive(false);
        miss.SetActive(false);
        msg.SetActive(false);
        attackUpLabel.gameObject.SetActive(false);
        messageLabel.gameObject.SetActive(false);


        if (type == FightTipType.message)
        {
            displayObject = msg;
            displayObject.SetActive(true);
            messageLabel.text = message;
            messageLabel.gameObject.SetActive(true);
        }
        else if (type == FightTipType.miss)
        {
            displayObject = miss;
            displayObject.SetActive(true);
        }
        else if (type == FightTipType.crtical)
        {
            displayObject = critical;
            displayObject.SetActive(true);
            // The label sits on the critical tip object itself. With value 250 the text becomes
            // the localized critical word, a space, then "250".
            displayObject.GetComponent<UILabelEx>().text = COCLocalization.L.HM_Crtical + " " + value;            
        }
        else if (type == FightTipType.AttackHeroUp)
        {
            // The three bonus types share the attackUp object and differ only in the localized
            // text. AttUp puts the caller's message string on the same label.
            displayObject = attackUp;
            displayObject.SetActive(true);
            attackUpLabel.text = COCLocalization.L.IBT_PVPHeroAddition;
            attackUpLabel.gameObject.SetActive(true);
        }
        else if (type == FightTipType.AttackArmyUp)
        {
            displayObject = attackUp;
            displayObject.SetActive(true);
            attackUpLabel.text = COCLocalization.L.IBT_PVPArmyAddition;
            attackUpLabel.gameObject.SetActive(true);
        }
        else if (type == FightTipType.AttackFormUp)
        {
            displayObject = attackUp;
            displayObject.SetActive(true);
            attackUpLabel.text = COCLocalization.L.IBT_PVPFormAddition;
            attackUpLabel.gameObject.SetActive(true);
        }
        else if (type == FightTipType.AttUp)
        {
            displayObject = attackUp;
            displayObject.SetActive(true);
            attackUpLabel.text = message;
            attackUpLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Consumes at most one queued tip per call. Together with Update's check, at most one tip
    /// starts per frame.
    /// </summary>
    private void RunCheckBuffer()
    {
        if (mBufferList.Count > 0)
        {
            FightTips tip = mBufferList.Dequeue();
            DoFightTips(tip.type, tip.yOffset, tip.value, tip.message);
        }
        else
        {
        }
    }

    /// <summary>
    /// Re-reads the owner's position on each call, so the tip follows a moving unit. The height
    /// comes from the mYOffset of the tip being shown.
    /// </summary>
    protected override void UpdateWorldPos()
    {
        mPos = transform.position;
        mPos.y += mYOffset;
    }

    public override void Clear()
    {
        base.Clear();
    }
}
