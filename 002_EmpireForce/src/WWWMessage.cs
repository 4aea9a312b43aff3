using System;
using System.Collections;
using CustomPlugins;

/// <summary>
/// A request to the game server: SendData is posted as JSON, the JSON reply is decoded into
/// RecvData. JSON numbers arrive as double, so replies are read through the Get* helpers or
/// System.Convert.
/// </summary>
public class WWWMessage : WWWObject
{
	private Hashtable mSendData = new Hashtable();
	private Hashtable mRecvData;
	private string mReplyText;

	public WWWMessage()
	{
	}

	public WWWMessage(string apiName)
	{
		AddData("api_name", apiName);
	}

	public Hashtable SendData
	{
		get { return mSendData; }
	}

	/// <summary>
	/// The decoded reply; an empty table when the reply was not a JSON object, null before it.
	/// </summary>
	public Hashtable RecvData
	{
		get { return mRecvData; }
	}

	public void AddData(string key, object value)
	{
		mSendData[key] = value;
	}

	public void AddData(ArrayList list, object value)
	{
		list.Add(value);
	}

	public void AddData(Hashtable table, string key, object value)
	{
		table[key] = value;
	}

	/// <summary>
	/// The list sent under key, created empty on first use.
	/// </summary>
	public ArrayList RequireArrayList(string key)
	{
		ArrayList list = mSendData[key] as ArrayList;
		if (list == null)
		{
			list = new ArrayList();
			mSendData[key] = list;
		}
		return list;
	}

	/// <summary>
	/// Drops the list under key when nothing was added to it, so that it is not sent.
	/// </summary>
	public void CheckArrayList(string key)
	{
		ArrayList list = mSendData[key] as ArrayList;
		if (list != null && list.Count == 0)
		{
			mSendData.Remove(key);
		}
	}

	public override string Body
	{
		get { return Json.Encode(mSendData); }
	}

	public virtual void decode()
	{
		mRecvData = Json.Decode(mReplyText) as Hashtable;
		if (mRecvData == null)
		{
			mRecvData = new Hashtable();
		}
	}

	public override void OnResponse(object o)
	{
		mReplyText = o as string;
		decode();
	}

	public int GetInteger(string key)
	{
		return Convert.ToInt32(mRecvData[key]);
	}

	public static int GetInteger(object o)
	{
		return Convert.ToInt32(o);
	}

	public long GetLongInteger(string key)
	{
		return Convert.ToInt64(mRecvData[key]);
	}

	public static long GetLongInteger(object o)
	{
		return Convert.ToInt64(o);
	}

	public bool GetBoolean(string key)
	{
		return Convert.ToBoolean(mRecvData[key]);
	}

	public string GetString(string key)
	{
		return Convert.ToString(mRecvData[key]);
	}

	public static string GetString(object o)
	{
		return Convert.ToString(o);
	}

	public ArrayList GetArrayList(string key)
	{
		return mRecvData[key] as ArrayList;
	}

	/// <summary>
	/// The value under key, which the server may send as text, or def when it is missing or not a
	/// number.
	/// </summary>
	public int GetIntegerOrDefaultForString(string key, int def)
	{
		object o = mRecvData[key];
		if (o == null)
		{
			return def;
		}
		double d;
		if (double.TryParse(Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture),
		    System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
		{
			return Convert.ToInt32(d);
		}
		return def;
	}

	public static int GetIntegerOrDefault(object o, int def)
	{
		if (o == null)
		{
			return def;
		}
		return Convert.ToInt32(o);
	}
}
