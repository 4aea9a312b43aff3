using EZProtocol;

/// <summary>
/// A chat row asking the empire for troops: the member's army request (an ArmyMessage with the
/// castle's filled and total room) that a send-soldiers answer refers to.
/// </summary>
public class MsgSendSoldier
{
    public GeneralMessage Message { get; private set; }

    public MsgSendSoldier(GeneralMessage message)
    {
        Message = message;
    }
}
