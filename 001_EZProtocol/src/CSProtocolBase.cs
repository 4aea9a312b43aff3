/*
 * Declares the packets that client and server exchange. CS classes are requests tagged with an
 * OperationCode. SC classes are replies or broadcasts tagged with an OperationCode or an
 * EventCode. Each tag is a const, so it is static and is not written by Serialize: only instance
 * fields travel, and the serialized class tells the receiver which packet arrived. A request and
 * its reply share one OperationCode, as CSLogin and SCLogin do. Every class except CSRequestServer
 * and SCRequestServer is [Serializable], which BinaryFormatter needs before it writes an instance.
 */
using System;

namespace EZProtocol
{
    #region 第一步：定义一系列的操作收发包

    [Serializable]
    public class CSLogin // 0xfe
    {
        /// <summary>
        /// The 0xfe in the class comment is 254, the value of OperationCode.Login; the other hex
        /// notes match the same way, e.g. 0xfc is LevelUp (252) and 0xf3 is GVChat (243).
        /// </summary>
        public const OperationCode opCode = OperationCode.Login;
        public string KeyAccID; // 玩家账号
        public string KeyAccName; // 角色名字
        public short KeySiteID; // 站点
    }

    /// <summary>
    /// With no [Serializable] and no instance fields, this class only names code 255; passing an
    /// instance to Serialize makes BinaryFormatter throw SerializationException.
    /// </summary>
    public class CSRequestServer // 0xff 客户端请求服务器信息
    {
        public const OperationCode opCode = OperationCode.RequestServer;
    }

    [Serializable]
    public class CSJoin
    {
        public const OperationCode opCode = OperationCode.Join;
        public string KeyRoomID; // 加入的频道ID
        public string KeyRoomName; // 加入的频道名称
    }

    [Serializable]
    public class CSLevelUp // 0xfc 玩家升级包
    {
        public const OperationCode opCode = OperationCode.LevelUp;
        public int KeyExp; // 服务器端再算出一次经验
    }

    [Serializable]
    public class CSChat
    {
        public const OperationCode opCode = OperationCode.Chat;
        public string KeyMessage;
    }

    [Serializable]
    public class CSRequestArmy
    {
        public const OperationCode opCode = OperationCode.RequestArmy;
        /// <summary>
        /// Int16 limits both values to -32768..32767, and a wider int cast in unchecked context
        /// wraps: 40000 becomes -25536.
        /// </summary>
        public Int16 KeyCurSpace;
        public Int16 KeyMaxSpace;
    }

    [Serializable]
    public class CSGetGlobalChatLog // 世界聊天日志
    {
        public const OperationCode opCode = OperationCode.GetGolbalChatLog;
 
    }

    [Serializable]
    public class CSGChat // 0xf8
    {
        /// <summary>
        /// Several field names repeat those of GeneralMessage and GlobalMessage (b_sendTime,
        /// c0_player_id, c1_player_name, z_player_exp, f_union_id, g_union_name), but the classes
        /// are unrelated, so no cast turns one into the other; the banner id is h_banner_id here
        /// and i_banner_id in GlobalChatMessage.
        /// </summary>
        public const OperationCode opCode = OperationCode.GChat;
        public string KeyMessage;
        public int b_sendTime; // 时间
        public string c0_player_id;
        public string c1_player_name; // 名字
        public int z_player_exp; // 路人经验
        public string f_union_id;
        public string g_union_name;
        public int h_banner_id; // 帮徽ID
        public int reputation; // 声望

    }

    [Serializable]
    public class CSForceChat
    {
        /// <summary>
        /// Uses code GEhat (241) and the sender fields of CSGChat plus three force values; its text
        /// field is keyMessage with a lower-case k, so code using CSGChat.KeyMessage does not apply
        /// unchanged.
        /// </summary>
        public const OperationCode opCode = OperationCode.GEhat;
        public string keyMessage;
        public int b_sendTime; // 时间
        public string c0_player_id;
        public string c1_player_name; // 名字
        public int z_player_exp; // 路人经验
        public string f_union_id;
        public string g_union_name;
        public int h_banner_id; // 帮徽ID
        public int reputation; // 声望
        public int forceID;
        public int forceTitle;
        public int forceInfo;
    }

    [Serializable]
    public class CSPrivateChat
    {
        public const OperationCode opCode = OperationCode.PChat;
        public string KeyTargetID;
        public Int16 KeyMaxSpace;
    }

    [Serializable]
    public class CSGetVoiceChat
    {
        public const OperationCode opCode = OperationCode.GetVChat;
        public string KeyMessageID;
    }

    [Serializable]
    public class CSGVChat // 0xf3
    {
        public const OperationCode opCode = OperationCode.GVChat;
        public string KeyMessage;
        public int b_sendTime; // 时间
        public string c0_player_id;
        public string c1_player_name; // 名字
        public int z_player_exp; // 路人经验
        public string f_union_id;
        public string g_union_name;
        public int h_banner_id; // 帮徽ID
        public int reputation; // 声望
        /// <summary>
        /// The whole array is written into the payload, so its length sets the packet size; a null
        /// array is serialized as null.
        /// </summary>
        public byte[] voiceData;
    }

    [Serializable]
    public class CSJoinForce // 加入势力频道
    {
        public const OperationCode opCode = OperationCode.JoinForce;
        public int KeyForceID; 
    }


    #endregion


    #region 第二步：定义一系列的广播包

    [Serializable]
    public class SCLogin // 登陆返回
    {
        public const OperationCode opCode = OperationCode.Login;
        /// <summary>
        /// An Int16, not ErrorCode, so codes are cast to and from short; CustomError follows
        /// InvalidParameter and so is 3.
        /// </summary>
        public Int16 KeyRetCode;
    }

    [Serializable]
    public class SCJoin
    {
        public const OperationCode opCode = OperationCode.Join;
        /// <summary>
        /// Each list travels as one string rather than a typed collection.
        /// </summary>
        public string KeyChatList;
        public string KeyNotifList;
        public string KeyArmyList;
        public string KeyGlobalList;
        public string KeyPrivateList;
    }

    public class SCRequestServer // 返回服务器信息
    {
        public const OperationCode opCode = OperationCode.RequestServer;

        /// <summary>
        /// KeyParamString is (int)OperationCode.RequestServer, so this key is 255, and
        /// GameServerStringApp through KeyParamExtend is 254.
        /// </summary>
        public const OperationKey GameServerAddressStringKey = OperationKey.KeyParamString;
        public const OperationKey GameServerStringApp = OperationKey.KeyParamExtend;
    }

    [Serializable]
    public class SCLevelUp
    {
        public const OperationCode opCode = OperationCode.LevelUp;
    }

    [Serializable]
    public class SCChat
    {
        /// <summary>
        /// EventCode and OperationCode overlap in value (this event and RequestServer are both
        /// 255), so a code only means something together with whether it came as an operation or an
        /// event.
        /// </summary>
        public const EventCode evCode = EventCode.RoomBroadcastActorSpeak;
        public string KeyMessage;
    }

    [Serializable]
    public class SCNotify
    {
        public const EventCode evCode = EventCode.RoomBroadcastNotify;
        public string KeyMessage;
    }

    [Serializable]
    public class SCRequestArmy
    {
        public const EventCode evCode = EventCode.RoomBroadcastArmy;
        public string KeyMessage;
    }

    [Serializable]
    public class SCGlobalMessage
    {
        /// <summary>
        /// Shares BroadcastGlobal (246) with SCGlobalChatEvent, so the event code alone does not
        /// separate the two; the deserialized class does.
        /// </summary>
        public const EventCode evCode = EventCode.BroadcastGlobal;
        public string KeyMessage;
    }

    [Serializable]
    public class SCGuildLevelup
    {
        public const EventCode evCode = EventCode.GuildLevelup;
        public string guildID;
        public string guildName;
        public string playerID;
        public string playerName;
        public int exp;
        public int guildLevel;
        public string messageID;
        public int sendTime;
        public int job;
    }


    [Serializable]
    public class SCGuildRetask
    {
        public const EventCode evCode = EventCode.GuildRetask;
        public string playerID;
        public string playerName;
        public int exp;
        public int buyIndex;
        public string messageID;
        public int sendTime;
        public int job;
    }

    [Serializable]
    public class SCSendArmy
    {
        public const EventCode evCode = EventCode.SendArmy;
        public string KeyGuildID;
        public string KeyMessageID;
        public Int16 KeyArmySpace;
        public Int16 KeyArmyID;
        public Int16 KeyArmyLevel;
        public string KeySendName;
        public Int16 KeyCurVol;
        public Int16 KeyMaxVol;
    }

    [Serializable]
    public class SCInvite
    {
        public const EventCode evCode = EventCode.GuildInvite;
        public string KeyGuildID;
        public string KeyGuildName;
        public string KeyOpID;
        public string KeyOpName;
        public string KeyTargetID;
    }

    [Serializable]
    public class SCKick
    {
        public const EventCode evCode = EventCode.Kick;
        public Int16 KeyRetCode;
    }


    [Serializable]
    public class SCPayComplete
    {
        public const EventCode evCode = EventCode.PayComplete;
        public Int16 retCode;
        public string playerID;
        public int goodsID;
    }

    [Serializable]
    public class SCCityChangeEvent
    {
        public const EventCode evCode = EventCode.NorifyCityChange;
    }

    [Serializable]
    public class SCScrollMessageBase
    {
        /// <summary>
        /// Derived scroll classes declare no code and inherit this const, so each reports
        /// ScrollMessageEvent (100) and only the concrete type tells them apart.
        /// </summary>
        public const EventCode evCode = EventCode.ScrollMessageEvent;
        public Int16 serverID;
    }


    [Serializable]
    public class SCScrollMessageBCEvent : SCScrollMessageBase
    {
        public int access_type;
        public string city_id;
        /// <summary>
        /// Stays null unless the sender assigns it; when set, the nested unionInfo is written along
        /// with this object.
        /// </summary>
        public unionInfo union_info;
        /// <summary>
        /// These initializers apply only to an instance built with new; deserialization takes the
        /// values from the stream.
        /// </summary>
        public string attack_name = "";
        public string hold_name = "";
        public int hold_flag = -1;
    }


    [Serializable]
    public class SCScrollMessageGameEvent : SCScrollMessageBase
    {
        public string nickName;
        public string itemCode;
        public Int16 itemLevel;
        public Int16 type;
    }

    [Serializable]
    public class ScrollMessageGiftEvent : SCScrollMessageBase
    {
        public string nickName;
        public string itemCode;
        public string giftCode;
        public Int16 itemLevel;
        public Int16 type;
    }

    [Serializable]
    public class ScrollMessageGMEvent : SCScrollMessageBase
    {
        public string gmMessage;
    }

    [Serializable]
    public class ScrollMessagFreeEvent : SCScrollMessageBase
    {
        public string senderName;
        public string guildName;
        public string freeMessage;
    }

    [Serializable]
    public class SCGameEvent
    {
        public const EventCode evCode = EventCode.GameEvent;
        public Int16 serverID;
        public string userName;
        /// <summary>
        /// itemCode and giftCode are ints here but strings in the scroll-message classes, so values
        /// need converting between them.
        /// </summary>
        public int itemCode;
        public Int16 itemLevel;
        public Int16 type;
    }

    [Serializable]
    public class SCGiftEvent
    {
        public const EventCode evCode = EventCode.GiftEvent;
        public Int16 serverID;
        public string userName;
        public int itemCode;
        public Int16 itemLevel;
        public Int16 type;
        public int giftCode;
    }

    [Serializable]
    public class SCGetVoiceChat
    {
        /// <summary>
        /// Reply under the same GetVChat code (242) as CSGetVoiceChat, repeating its KeyMessageID
        /// next to the voice bytes.
        /// </summary>
        public const OperationCode opCode = OperationCode.GetVChat;
        public string KeyMessageID;
        public byte[] KeyChatData;
    }

    [Serializable]
    public class SCJoinForce  // 加入势力频道
    {
        public const OperationCode opCode = OperationCode.JoinForce;
        public string KeyForceChatList;
    }

    [Serializable]
    public class SCGlobalChatEvent
    { 
        /// <summary>
        /// Only the code, no fields: see SCGlobalMessage for the shared value 246.
        /// </summary>
        public const EventCode evCode = EventCode.BroadcastGlobal;
    }

    #endregion

}
