using EmpireForce;

/// <summary>
/// A message held by MessageRouter until its delay has run out.
/// </summary>
public class Telegram
{
    public EFMessageID msgID;
    public int receiverUID;
    public int senderUID;
    public object info;
    // Seconds left before delivery, counted down in fixed steps.
    public float delay;

    public Telegram(EFMessageID msgID, int receiverUID, int senderUID, object info, float delay)
    {
        this.msgID = msgID;
        this.receiverUID = receiverUID;
        this.senderUID = senderUID;
        this.info = info;
        this.delay = delay;
    }
}
