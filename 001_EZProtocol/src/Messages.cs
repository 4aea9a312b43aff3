/*
 * Declares message records that all derive from GeneralMessage, whose lettered fields every
 * subclass inherits. GlobalMessage adds union and experience fields, and the empire, global and
 * private chat messages build on it; GlobalVoiceMessage adds audio on top of GlobalChatMessage.
 * None carries an operation or event code, and each base type is [Serializable], which
 * BinaryFormatter needs for every class in a chain it writes.
 */
using System;
namespace EZProtocol
{
    [Serializable]
    public class ArmyMessage : GeneralMessage
    {
        public int e_current;
        public int f_max;
    }

    [Serializable]
    public class ChatMessage : GeneralMessage
    {
        public string e_message;
    }

    [Serializable]
    public class GlobalMessage : GeneralMessage
    {
        public int e_op_type; // op code
        public string f_union_id;
        public string g_union_name;
        public int h_exp; // 玩家经验
    }

    [Serializable]
    public class GeneralMessage
    {
        // 通用子结构
        public int a_type; // 消息类型
        public int b_sendTime; // 时间
        public string c0_player_id;
        public string c1_player_name; // 名字
        public int c2_player_rank;
        public string d_message_id; // GUID
        public int z_player_exp; // 路人经验
    }

    [Serializable]
    public class NotifyMessage : GeneralMessage
    {
        /// <summary>
        /// Only the values 0 to 3 are described; GlobalMessage reuses the name e_op_type for a
        /// different code.
        /// </summary>
        public int e_op_type; // 0: 入会  1：退会  2：踢出   3：邀请到会中
        public string f_target_id; // 目标者ID
        public string g_target_name; // 目标者名字
        public string h_op_id;
        public string i_op_name;
    }

    [Serializable]
    public class EmpireChatMessage : GlobalMessage
    {
        public int i_banner_id; // 帮徽ID
        public int empireID; // 势力ID
        public string chatMessage; // 聊天内容
        public int empireTitle; // 君主头衔
        public int empireReput; // 势力声望
        public int empireFlag; // 势力旗帜
    }

    [Serializable]
    public class GlobalChatMessage : GlobalMessage
    {
        public int i_banner_id; // 帮徽ID
        public string chatMessage; // 聊天内容
        public int reputation; // 声望
    }

    [Serializable]
    public class PrivateChatMessage : GlobalMessage
    {
        public string g_autor_id;
        public int i_banner_id; // 帮徽ID
        public string chatMessage; // 聊天内容
        public int reputation; // 声望
    }

    [Serializable]
    public class GlobalVoiceMessage : GlobalChatMessage
    {
        public int length;
        public byte[] voiceData; //声音数据
    }

    [Serializable]
    public class FreeNotifMessage : GeneralMessage
    {
        public string freeMessage;
        public string guildName;
    }
}
