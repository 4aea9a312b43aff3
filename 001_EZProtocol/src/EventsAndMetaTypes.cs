namespace EZProtocol
{
    /// <summary>
    /// List of operations that the client can send. This must be equal to the server's version. Unique OpCodes per operations are mandatory.
    /// 2013.7.25重写约定：服务器端十六个以下的event code 都预先定义好；16~128的event留给系统广播；128~256留给玩家
    /// 所谓服务器广播event包，指的是客户端监听包，会在服务器广播，但不会来自于玩家，玩家的事件应由operation开始
    /// </summary>
    public enum OperationCode : int
    {
        /// <summary>
        /// Codes count down from 255. Each must be unique and must match the server's table.
        /// </summary>
        RequestServer = 255,
        Login = 254,
        Join = 253,
        LevelUp = 252,
        Chat = 251,
        RequestArmy = 250,
        GetGolbalChatLog = 249,
        GChat = 248,
        PChat = 247,
        OpenCityMap = 246,
        CloseCityMap = 245,
        FNotif = 244,
        GVChat = 243,
        GetVChat = 242,
        GEhat = 241,
        JoinForce = 240,
    }

    /// <summary>
    /// Codes for Custom Operations. Must also be known at the client. Codes have to be unique per type, so OpKeyC... and EvKeyC... have to be different.
    /// </summary>
    public enum OperationKey : int
    {
        /// <summary>
        /// KeyParamString and RequestServerAdress are both 255, and KeyParamExtend and
        /// RequestServerApp are both 254. Duplicate values are aliases, so ToString on such a value
        /// may return either name.
        /// </summary>
        KeyParamString = (int)OperationCode.RequestServer,
        KeyParamExtend = (int)OperationCode.Login,
        RequestServerAdress = (int)OperationCode.RequestServer,
        RequestServerApp = (int)OperationCode.Login,
    }

    /// <summary>
    /// Error codes for the OperationResponse. Must be available at the client to evaluate the ReturnCode.
    /// </summary>
    public enum ErrorCode : int
    {
        Ok = 0,
        InvalidOperation = 1,
        InvalidParameter = 2,
        /// <summary>
        /// Implicitly 3.
        /// </summary>
        CustomError
    }

    /// <summary>
    /// List of events that the client can receive. This must be equal to the server's version. Unique event codes per event are mandatory. Current Exitgames server uses 0...255 for internal events.
    /// 2013.7.25重写约定：服务器端十六个以下的event code 都预先定义好；16~128的event留给系统广播；128~256留给玩家
    /// 所谓服务器广播event包，指的是客户端监听包，会在服务器广播，但不会来自于玩家，玩家的事件应由operation开始
    /// </summary>
    public enum EventCode : int
    {
        // 房间广播用
        RoomBroadcastActorSpeak = 255,

        RoomBroadcastNotify = 254,

        RoomBroadcastArmy = 253,

        /// <summary>
        /// 246 sits between the room codes and GuildInvite. SCGlobalMessage and SCGlobalChatEvent
        /// both use it.
        /// </summary>
        BroadcastGlobal = 246,

        GuildInvite = 252,

        SendArmy = 251,

        Kick = 250,

        GiftEvent = 249,

        GameEvent = 248,

        PayComplete = 247,

        GuildRetask = 245,

        GuildLevelup = 244,

        NorifyCityChange = 243,

        BroadcastForce = 242,

        /// <summary>
        /// 100 lies in the 16~128 range the header reserves for system broadcasts, while the codes
        /// above it fall in the player range.
        /// </summary>
        ScrollMessageEvent = 100,
        HttpEvent = 0,
    }

    /// <summary>
    /// 消息类型（20130903）
    /// 
    /// 邀请：1.加入部队
    /// 邀请：2.加入战场（任务）
    /// 询问：1.帮助打副本（组队）
    /// 询问：2.
    /// 询问：3.协助脱离战斗
    /// 询问：4.
    /// 挑战：1.联合部队来打
    /// 挑战：2.联合军队来打
    /// 
    /// 20130905加入世界消息类型
    /// </summary>
    public enum GlobalMessageType : int
    {
        GlobalInvite = 0, // 邀请
        GlobalAsk = 1, // 询问
        GlobalChallenge = 2, // 挑战
        GlobalFree = 3, // 广告
        GlobalPrivate = 4, // 私聊
    }
}
