/*
 * Bridges the game and a native Android SDK. The static entry points find one persistent proxy
 * GameObject and forward to the subclass's Do methods. Init must run first, because only Init
 * creates that object, using the type from GetImplType. The other entry points do nothing while no
 * object exists. Subclasses receive SDK results as JSON strings through the Callback methods, and
 * use the protected helpers to call the Java class, decode results, show toasts, and schedule
 * quit, restart or reset.
 */
using System;
using System.Collections;
using CustomPlugins;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SDKProxy : MonoBehaviour {
	protected abstract void CallbackInit(string data);
	protected abstract void CallbackExit(string data);
	protected abstract void CallbackLogin(string data);
	protected abstract void CallbackLogout(string data);
	protected abstract void CallbackPay(string data);
	protected abstract void CallbackExtra(string data);

	protected abstract void DoInit(int err);
	protected abstract void DoExit(bool withUI);
	protected abstract void DoPay(ShopItemDatabase.ItemTreasure item);
	protected abstract void DoLogin();
	protected abstract void DoExtraData(string type);

	/*
	 * 按SDK类型来实例化gameObject
	 */
	private static Type GetImplType()
	{
		// Always gives SDKProxyXM.
		return typeof (SDKProxyXM);
	}
	
	/*
	 * 获取实例, 如果type为null则不创建
	 */
	protected static SDKProxy _GetInstance(Type type = null)
	{
		const string objname = "_SDKProxy3";
		
		// The object is found by its root-level name. Because it is created with
		// DontDestroyOnLoad, it is still found after scene changes.
		GameObject go = GameObject.Find("/" + objname);
		
		// 按需实例化自己
		if (go == null)
		{
			// Lookups without a type never create the object, so any call before Init returns
			// null.
			if (type == null)return null;
			go = new GameObject(objname, type);
			GameObject.DontDestroyOnLoad(go);
		}
		
		return go.GetComponent<SDKProxy>();
	}
	
	protected static int _CallDefaultMethod(string name, object data = null)
	{
		// Calls a static Java method named by name with one string argument and returns its int. A
		// non-empty Hashtable is JSON-encoded, an empty one becomes an empty string, and a string
		// is passed unchanged.
		using (AndroidJavaClass cls = new AndroidJavaClass("com.lanvenor.sdkproxy3.BaseProxy"))
		{
			object str;
			if (data == null)
				str = string.Empty;
			
			if (data is Hashtable)
				str = (data as Hashtable).Count == 0 ? string.Empty : Json.Encode(data);
			else
				str = data as string; 
			
			return cls.CallStatic<int>(name, str);
		}
	}
	
	protected static Hashtable _GetMetaData(params string[] names)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass("com.lanvenor.sdkproxy3.BaseProxy"))
		{
			// Expects a JSON object back. Anything that does not decode to a Hashtable gives null.
			return Json.Decode(cls.CallStatic<string>("GetMetaData", (object)names)) as Hashtable;
		}
	}
	
	protected static int _GetMetaDataInt(string name)
	{
		Hashtable ht = _GetMetaData(name);
		// A missing key gives 0 here and null in the string variant.
		return ht == null || !ht.ContainsKey(name) ? 0 : Convert.ToInt32(ht[name]);
	}
	
	protected static string _GetMetaDataString(string name)
	{
		Hashtable ht = _GetMetaData(name);
		return ht == null || !ht.ContainsKey(name) ? null : ht[name].ToString();
	}

	/// <summary>
	/// Returns the callback's "err" field. It returns -50 when the text is not a JSON object, has
	/// no "err" key, or fails to decode or convert. ht is null after an exception, but it may be a
	/// table without "err" in the other -50 cases.
	/// </summary>
	protected static int _GetCallbackResult(string data, out Hashtable ht)
	{
		try
		{
			ht = Json.Decode(data) as Hashtable;
			if (ht == null || !ht.ContainsKey("err"))
				return -50;
			
			return Convert.ToInt32(ht["err"]);
		}
		catch
		{
			ht = null;
			return -50;
		}
	}
	
	protected static void _Toast(string text)
	{
		using (AndroidJavaClass cls = new AndroidJavaClass("com.lanvenor.sdkproxy3.BaseProxy"))
		{
			cls.CallStatic("ShowToast", text);
		}
	}
	
	private static void _doWork(int method)
	{
		// Code 2 falls back to code 1 when the ResetApp toggle is on. Otherwise it sets both reset
		// flags before loading the Reset scene. Other codes do nothing.
		switch (method)
		{
		case 0:
			// 退出游戏
			EFGlobal.GameQuit(true);
			break;
		case 1:
			// 重启游戏
			using (AndroidJavaClass cls = new AndroidJavaClass("com.lanvenor.sdkproxy3.BaseProxy"))
			{
				cls.CallStatic("RestartApplication");
			}
			break;
		case 2:
			// 游戏重置
			if (GameSettingAssets.Instance.HasToggle(GameSettingAssets.ToggleConfig.TType.ResetApp))
			{
				// 直接重启
				_doWork(1);
				break;
			}
			
			EFGlobal.isInResetMode = true;
			EFGlobal.isLockReset = true;
			SceneManager.LoadScene("Reset");
			break;
		}
	}
	
	private static IEnumerator _waitAndRun(float delay, int method)
	{
		yield return new WaitForSeconds(delay);
		_doWork(method);
	}
	
	protected void _DelayWork(int method, float delay = 1)
	{
		if (delay <= 0)
		{
			_doWork(method);
		}
		else
		{
			// The wait runs as a coroutine on this component, which is why this method is an
			// instance method while _doWork is static.
			StartCoroutine(_waitAndRun(delay, method));
		}
	}

	/// <summary>
	/// The error helpers toast the given code. Login and pay errors also hide the processing mask,
	/// and login errors also cancel the login.
	/// </summary>
	protected static void _InitError(object err)
	{
		_Toast("初始化失败(代码" + err + "), 请重新启动游戏");
	}
	
	protected static void _LoginError(object err)
	{
		_Toast("平台登录失败(代码" + err + ")");
		ProcessingMask.Hide();
		EFGlobal.instance.CancelLogin(null);
	}
	
	protected static void _PayError(object err)
	{
		_Toast("创建订单失败(代码" + err + ")");
		ProcessingMask.Hide();
	}
	
	protected static void _OtherError(object type, object err)
	{
		_Toast("SDK错误(类型" + type + ",代码" + err + ")");
	}

	public static void Exit(bool withUI = true)
	{
		// Each entry point silently does nothing when Init has not yet created the proxy.
		SDKProxy proxy = _GetInstance();
		if (proxy != null)
			proxy.DoExit(withUI);
	}
	
	public static void Pay(ShopItemDatabase.ItemTreasure item)
	{
		SDKProxy proxy = _GetInstance();
		if (proxy != null)
			proxy.DoPay(item);
	}
	
	public static void Login()
	{
		SDKProxy proxy = _GetInstance();
		if (proxy != null)
			proxy.DoLogin();
	}
	
	public static void ExtraData(string type)
	{
		SDKProxy proxy = _GetInstance();
		if (proxy != null)
			proxy.DoExtraData(type);
	}
	
	public static void Init()
	{
		Type t = GetImplType();
		// Creates the proxy on the first call and reuses it later, then calls DoInit with 0.
		SDKProxy proxy = _GetInstance(t);
		
		proxy.DoInit(0);
	}
}
