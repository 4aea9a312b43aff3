using System.Collections.Generic;
using UnityEngine;
using EmpireForce;

/// <summary>
/// Delivers state, attack and freeze messages between battle objects by uID. A message without
/// delay reaches the receiver at once; a delayed one waits in the queue and is counted down by
/// UpdateLogic, which the scene calls once per fixed step, so replays deliver at the same step.
/// </summary>
public class MessageRouter
{
    private static MessageRouter _instance;
    public static MessageRouter instance
    {
        get
        {
            if (_instance == null)
                _instance = new MessageRouter();
            return _instance;
        }
    }

    private List<Telegram> mDelayed = new List<Telegram>();

    public void SendMessage(EFMessageID msgID, int receiverUID, int senderUID, int info)
    {
        Post(new Telegram(msgID, receiverUID, senderUID, info, 0f));
    }

    public void SendSetStateMessage(EFStateID state, int receiverUID, int senderUID, float delay)
    {
        Post(new Telegram(EFMessageID.MSG_RESERVED_SetState, receiverUID, senderUID, state, delay));
    }

    public void SendSetStateIceMessage(int receiverUID, int senderUID, float duration, float delay)
    {
        Post(new Telegram(EFMessageID.MSG_Ice, receiverUID, senderUID, duration, delay));
    }

    public void SendAttackMessage(int damage, int receiverUID, int senderUID, bool isCritical, EFObjectID senderObjectID,
        int hitRate = 0, int shockBack = 0, float shockBackDistance = 0f, bool hitFly = false)
    {
        AttackMsg msg = new AttackMsg(damage, receiverUID, senderUID, isCritical, senderObjectID, hitRate, shockBack, shockBackDistance, hitFly);
        Post(new Telegram(EFMessageID.MSG_Attack, receiverUID, senderUID, msg, 0f));
    }

    /// <summary>
    /// Counts the held messages down by one fixed step and delivers those that are due, in the
    /// order they were sent.
    /// </summary>
    public void UpdateLogic()
    {
        if (mDelayed.Count == 0)
            return;
        float step = Time.fixedDeltaTime;
        List<Telegram> due = null;
        for (int i = 0; i < mDelayed.Count; i++)
        {
            Telegram t = mDelayed[i];
            t.delay -= step;
            if (t.delay <= 0f)
            {
                if (due == null)
                    due = new List<Telegram>();
                due.Add(t);
                mDelayed.RemoveAt(i);
                i--;
            }
        }
        if (due != null)
        {
            for (int i = 0; i < due.Count; i++)
                Dispatch(due[i]);
        }
    }

    /// <summary>
    /// Drops every held message, for a scene that is being left.
    /// </summary>
    public void Clear()
    {
        mDelayed.Clear();
    }

    void Post(Telegram t)
    {
        if (t.delay <= 0f)
            Dispatch(t);
        else
            mDelayed.Add(t);
    }

    void Dispatch(Telegram t)
    {
        if (EFCamera.instance == null)
            return;
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        if (scene == null)
            return;
        EFObject receiver = scene.GetObjectByUID(t.receiverUID);
        // A receiver that is gone (never existed, destroyed) just misses the message.
        if (receiver == null)
            return;
        receiver.OnMessage(t.msgID, t.senderUID, t.info);
    }
}
