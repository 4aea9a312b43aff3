/*
 * Logs in by device id through WorseAgent.LoginMethod and interprets the reply. The shorter
 * setData overloads fill any omitted device, site or server id from the current player. getData
 * registers the reply's t and u with WorseAgent and maps the login field and error code to a
 * DT_RET value. Only on success does it store the player's GUID, nickname and three shop values.
 * IsSequenced is overridden to false, and every response also registers the heartbeat.
 */
using System.Collections;

[EmpireForce.AutoRecycle]
public class EvtDTLogin : WWWMessage
{
	private const int kCodeCheckServerError = 9007;

	public EvtDTLogin()
    {
    }
    
    public static bool IsLogined = false;
    
    public void setData()
    {
        setData(XCPlayerManager.instance.Player.DT_ID);
    }
    
    public void setData(string dtId)
    {
        setData(dtId, XCPlayerManager.instance.Player.SITE_ID);
    }
    
    public void setData(string dtId, int st_id)
    {
        setData(dtId, st_id, XCPlayerManager.instance.Player.SERVER_ID);
    }
    
    public void setData(string dtId, int st_id, int server_id)
    {
        AddData("api_name", WorseAgent.ApiConstant.kLoginDevice);        
        string version = Config.Version;

		AddData("site_id", st_id);
        AddData("device_id", dtId);
		AddData("server_id", server_id);
		AddData("version", version);
		AddData("phone_id", UnityEngine.SystemInfo.deviceUniqueIdentifier);
		// phone_type is one '#'-separated string of device model, graphics device name, app
		// version, graphics device version, graphics memory, shader level, OS, processor type and
		// system memory.
		AddData("phone_type", new System.Text.StringBuilder(UnityEngine.SystemInfo.deviceModel)
            .Append('#').Append(UnityEngine.SystemInfo.graphicsDeviceName)
            .Append('#').Append(version)
            .Append('#').Append(UnityEngine.SystemInfo.graphicsDeviceVersion)
            .Append('#').Append(UnityEngine.SystemInfo.graphicsMemorySize)
            .Append('#').Append(UnityEngine.SystemInfo.graphicsShaderLevel)
            .Append('#').Append(UnityEngine.SystemInfo.operatingSystem)
            .Append('#').Append(UnityEngine.SystemInfo.processorType)
            .Append('#').Append(UnityEngine.SystemInfo.systemMemorySize).ToString());
        WorseAgent.LoginMethod(SendData);
    }

    public Hashtable Data
    {
        get
        {
            return RecvData;
        }
    }
    public int t;
    public string u;
    public float OnAttackLeftTime;
    public DT_RET getData()
    {
        int login = System.Convert.ToInt32(RecvData["login"]);
        int errCode = GetInteger("code");
        t = System.Convert.ToInt32(RecvData["t"]);
        u = System.Convert.ToString(RecvData["u"]);

        // Registration happens before any status check, so it also runs for failed logins.
        WorseAgent.Register(t, u);

        // The login field is checked before the error code, so -1, -2 and -3 take priority over
        // code 9007. left_time is read only for -1, unboxed as double and then narrowed to float.
        if (login == -1)
        {
            OnAttackLeftTime = (float)(double)RecvData["left_time"];
            return DT_RET.UNDER_ATTACK;
        }
        else if (login == -2)
        {
            return DT_RET.VERSION_ERROR;
        }
        else if (login == -3)
        {
            return DT_RET.MD5_ERROR;
        }
        else if (errCode == kCodeCheckServerError)
        {
            return DT_RET.SERVER_ERROR;
        }
        
        XCPlayerManager.instance.Player.GUID = (string)RecvData["uid"];
		UnityEngine.Debug.Log(XCPlayerManager.instance.Player.GUID);
        XCPlayerManager.instance.Player.InitNickName((string)RecvData["nickname"]);
 		UnityEngine.Debug.Log(XCPlayerManager.instance.Player.GetNickName());
		// 折扣初始化
		if (RecvData.ContainsKey("dz1"))
			XCPlayerManager.instance.ShopDZGift = System.Convert.ToInt32(RecvData["dz1"]);
		else
			XCPlayerManager.instance.ShopDZGift = 100;
		
		// As with dz1 above, dz2 and dz3 fall back to 100 when their key is missing from the
		// reply.
		if (RecvData.ContainsKey("dz2"))
		{
			XCPlayerManager.instance.ShopDZExchangeRed = System.Convert.ToInt32(RecvData["dz2"]);
		}
		else
		{
			XCPlayerManager.instance.ShopDZExchangeRed = 100;
		}
		
		if (RecvData.ContainsKey("dz3"))
		{
			XCPlayerManager.instance.ShopDZExchangeMedal = System.Convert.ToInt32(RecvData["dz3"]);
		}
		else
		{
			XCPlayerManager.instance.ShopDZExchangeMedal = 100;
		}
        return DT_RET.LOGION_SUCCESS;
    }

	public enum DT_RET
	{
		UNDER_ATTACK = 0,
		VERSION_ERROR = 1,
		MD5_ERROR = 2,
        SERVER_ERROR = 3,
		LOGION_SUCCESS = 4,
	}

    public override bool IsSequenced
    {
        get
        {
            return false;
        }
    }

	public static void Clear()
	{
		IsLogined = false;
	}
    /// <summary>
    /// Calls the base handler first, then registers the heartbeat with true on every response.
    /// </summary>
    public override void OnResponse(object o)
    {
        base.OnResponse(o);
        WorseAgent.RegisterHeartBeat(true);
    }
}
