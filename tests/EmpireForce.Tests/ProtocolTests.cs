/*
 * Round-trips EZProtocol messages through Serialize and expects them back field for field, both as
 * a string and as bytes, nested unionInfo included. It also checks that deserializing refuses a
 * type outside the allowed set, with a SerializationException that names the type.
 */
using System.Collections;
using System.Runtime.Serialization;
using EZProtocol;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void MessagesComeBackEqualAsStringAndBytes()
    {
        CSGChat chat = new CSGChat { KeyMessage = "hello", b_sendTime = 42, c0_player_id = "p1", c1_player_name = "Ann", h_banner_id = 3, reputation = 7 };
        CSGChat back = (CSGChat)Serialize.FromString(Serialize.ToString(chat));
        Assert.Equal(new object[] { "hello", 42, "p1", "Ann", 3, 7 }, new object[] { back.KeyMessage, back.b_sendTime, back.c0_player_id, back.c1_player_name, back.h_banner_id, back.reputation });

        SCScrollMessageBCEvent ev = new SCScrollMessageBCEvent { serverID = 2, city_id = "c9", hold_flag = 10002 };
        ev.union_info = new unionInfo { union_id = "u1", union_name = "Lions", union_flag = 5 };
        SCScrollMessageBCEvent evBack = (SCScrollMessageBCEvent)Serialize.FromByteArray(Serialize.ToByteArray(ev));
        // serverID comes back as a short, so the expected value is cast to match.
        Assert.Equal(new object[] { (short)2, "c9", 10002, "u1", "Lions", 5 }, new object[] { evBack.serverID, evBack.city_id, evBack.hold_flag, evBack.union_info.union_id, evBack.union_info.union_name, evBack.union_info.union_flag });
    }

    [Fact]
    public void TypesOutsideTheAllowListAreRefused()
    {
        // The Uri is serialized without trouble inside the ArrayList; only reading it back is
        // refused.
        ArrayList list = new ArrayList { 1, new System.Uri("http://localhost/") };
        byte[] data = Serialize.ToByteArray(list);
        SerializationException e = Assert.Throws<SerializationException>(() => Serialize.FromByteArray(data));
        Assert.Contains("System.Uri", e.Message);
    }
}
