/*
 * Sends chosen soldiers in answer to a union member's request message, taking the receiver and
 * message id from the ArmyMessage inside mss. Mss and Card stay available to callers. After the
 * base response handling, the callback receives the reply's "ret" flag whatever the code.
 */
using EZProtocol;
using System;

public class EvtSendSoldier : CommonWWWEvent
{
    private Action<bool> _callback;

    public EvtSendSoldier(MsgSendSoldier mss, SendSelectSoldier card, Action<bool> callback) : base("union.sendSoldier")
    {
        ArmyMessage armyMsg = mss.Message as ArmyMessage;
        
        AddData("receive_id", armyMsg.c0_player_id);
        AddData("message_id", armyMsg.d_message_id);
        AddData("soldier_data", card.SendData);

        Mss = mss;
        Card = card;

        _callback = callback;
    }

    public MsgSendSoldier Mss{ get; private set; }

    public SendSelectSoldier Card{ get; private set; }

    protected override void response(int code)
    {
        base.response(code);

        _callback((bool)RecvData["ret"]);
    }
}
