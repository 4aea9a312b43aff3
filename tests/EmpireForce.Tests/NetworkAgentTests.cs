/*
 * Runs the game's network messages through WorseAgent to the GameServer at the address each test
 * sets in EF_SERVER_URL, and advances the agent by running Host frames until a reply arrives.
 * Messages are queued by PushMessage and sent only when frames run. Sequenced ones are answered in
 * push order, and unsequenced ones can overtake them. Listeners added with AddListener see each
 * answered message in turn. Sign-in, heartbeats, going offline, gift-code redemption and server
 * time are each checked against what the server records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// Each job goes through WorseAgent and the game's messages to the GameServer stand-in over HTTP.
public class NetworkAgentTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with the server started, its
    /// address set and the Host reset.
    /// </summary>
    public NetworkAgentTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Host.Reset(false);
    }

    // What EvtDTLogin sends; the agent signs in with it when the server answers 401.
    static void SignIn(string device)
    {
        Hashtable login = new Hashtable();
        login["api_name"] = WorseAgent.ApiConstant.kLoginDevice;
        login["device_id"] = device;
        login["site_id"] = Config.IntSite;
        login["server_id"] = 1;
        login["version"] = Config.Version;
        WorseAgent.LoginMethod(login);
    }

    /// <summary>
    /// Marked not sequenced, so the queue test expects its answer to arrive before a queued message
    /// pushed earlier.
    /// </summary>
    class UnqueuedServerTS : EvtGetServerTS
    {
        public override bool IsSequenced { get { return false; } }
    }

    /// <summary>
    /// Code starts at 255, a value the test never expects, so the test can tell whether response
    /// ran; response stores the code the server returned.
    /// </summary>
    class GiftEvent : CommonWWWEvent
    {
        public int Code = 255;
        public GiftEvent(string giftCode) : base("invite.getGift") { AddData("gift_code", giftCode); }
        protected override void response(int code) { Code = code; }
    }

    [Fact]
    public void ServerTimeIsTheServersClock()
    {
        // 400 days of seconds (400 × 86400 = 34,560,000) put the server clock well away from the
        // local one, so only a time read from the server can fall in the checked range; the
        // finally block resets the offset for other tests.
        GameServer.ClockOffset = 400 * 86400;
        try
        {
            EvtGetServerTS ts = new EvtGetServerTS();
            ts.setData();
            WorseAgent.PushMessage(ts);
            Host.RunUntil(() => ts.RecvData != null, 3000);
            ts.getData();
            // The 10-second window allows for the time between the server stamping its reply and
            // the test reading GameServer.Now.
            Assert.InRange(ts.server_time, GameServer.Now - 10, GameServer.Now);
        }
        finally
        {
            GameServer.ClockOffset = 0;
        }
    }

    [Fact]
    public void HeartbeatsAreAnsweredAndOfflineLeavesAtOnce()
    {
        SignIn("hb-device");
        WorseAgent.RegisterHeartBeat(true);
        // The second beat is due an interval after the reply to the first (OnHeartBeatReturn);
        // without it, three intervals later.
        float start = Time.time;
        Host.RunUntil(() => GameServer.FindByDevice("hb-device") != null && GameServer.FindByDevice("hb-device").Heartbeats >= 2, 3000);
        Assert.Equal(2, GameServer.FindByDevice("hb-device").Heartbeats);
        Assert.True(Time.time - start < 3 * WorseAgent.kHeartBeatInterval);

        new EvtOffline();
        // SpinUntil waits on the real clock without running any Host frames, so the server must
        // see the device go offline without further frames.
        Assert.True(SpinWait.SpinUntil(() => !GameServer.FindByDevice("hb-device").Online, 5000));
    }

    [Fact]
    public void GiftCodeTheServerHoldsIsRedeemedAndAnUnknownOneRefused()
    {
        // GiftCodes is server state, so it is changed under GameServer.Sync like every other
        // server read and write in these tests.
        lock (GameServer.Sync) { GameServer.GiftCodes["SPRING50"] = 50; }
        SignIn("gift-device");
        EvtGetGift known = new EvtGetGift();
        known.setData("SPRING50");
        WorseAgent.PushMessage(known);
        EvtGetGift unknown = new EvtGetGift();
        unknown.setData("NOSUCHCODE");
        WorseAgent.PushMessage(unknown);
        // Only the second reply is awaited: both are sequenced, so the first one's answer has
        // already arrived by then.
        Host.RunUntil(() => unknown.RecvData != null, 3000);
        // A zero result means the code was redeemed; the unknown code gets a non-zero one.
        Assert.Equal(0, known.getData());
        Assert.NotEqual(0, unknown.getData());
        // The gems wait in the player's mail.
        Dictionary<string, object> mail = Assert.Single(GameServer.FindByDevice("gift-device").Messages);
        Assert.Equal(50, ((List<Dictionary<string, object>>)mail["attach"])[0]["num"]);
    }

    [Fact]
    public void QueueOrderUnqueuedMessagesListenersAndResponseCode()
    {
        SignIn("order-device");
        List<WWWObject> seen = new List<WWWObject>();
        List<WWWObject> seenToo = new List<WWWObject>();
        WorseAgent.AddListener(seen, m => { seen.Add(m); return true; });
        WorseAgent.AddListener(seenToo, m => { seenToo.Add(m); return true; });

        EvtGetServerTS first = new EvtGetServerTS();
        first.setData();
        WorseAgent.PushMessage(first);
        GiftEvent gift = new GiftEvent("NOSUCHCODE");
        // Outside a battle this one cannot be put together (its encode throws): it is dropped, the queue goes on.
        WorseAgent.PushMessage(new EvtSetBeAttackedShield());
        EvtGetServerTS last = new EvtGetServerTS();
        last.setData();
        WorseAgent.PushMessage(last);
        UnqueuedServerTS unqueued = new UnqueuedServerTS();
        unqueued.setData();
        WorseAgent.PushMessage(unqueued);
        // PushMessage only queues, so no listener has seen anything before frames run.
        Assert.Empty(seen);

        // Four answers are expected (first, gift, last and unqueued); the shield message that
        // failed to encode never reaches the listeners.
        Host.RunUntil(() => seen.Count == 4, 3000);
        // Apart from the unqueued message, the answers come in push order.
        Assert.Equal(new WWWObject[] { first, gift, last }, seen.FindAll(m => m != unqueued));
        Assert.True(seen.IndexOf(unqueued) < seen.IndexOf(last));
        Assert.Equal(seen, seenToo);
        // The server's refusal of an unknown gift code reaches response as -1.
        Assert.Equal(-1, gift.Code);
    }
}
