using System;
using System.Collections;
using System.Collections.Generic;
using CustomPlugins;
using UnityEngine;

/// <summary>
/// The client's link to the game server. Each message's SendData is posted as JSON (encode) to
/// Config.ServerUrl with the session of the last login in the headers. Pushed messages that are
/// sequenced go out one at a time in queue order, each after the reply to the one before; others,
/// and everything given to SendMessage, go out at once. No reply is handled inside the call that
/// sends: replies arrive on later frames, go to the message's OnResponse, then to every listener.
/// The agent is created on first use and lives across scene loads.
/// </summary>
public class WorseAgent : MonoBehaviour
{
	public class ApiConstant
	{
		public const string kLoginDevice = "api.loginDevice";
		public const string kGetVirtualServers = "api.getVirtualServers";
		public const string kPostHeartBeat = "api.postHeartBeat";
	}

	/// <summary>
	/// Seconds between heartbeats, counted from the last reply to one.
	/// </summary>
	public const float kHeartBeatInterval = 30f;

	private const string kSessionHeader = "EF-U";
	private const string kSessionNoHeader = "EF-T";

	private static WorseAgent sInstance;

	private class Listener
	{
		public object owner;
		public Func<WWWObject, bool> callback;
	}

	private Queue<WWWObject> mQueue = new Queue<WWWObject>();
	private List<WWWObject> mUnsequenced = new List<WWWObject>();
	private bool mSequencedInFlight;
	private List<Listener> mListeners = new List<Listener>();
	private Dictionary<string, WorseInt> mMemory = new Dictionary<string, WorseInt>();

	private int mSessionNo;
	private string mSession;
	private Hashtable mLoginData;

	private bool mHeartBeatOn;
	private bool mHeartBeatPending;
	private float mHeartBeatTimer;

	private static WorseAgent instance
	{
		get
		{
			if (sInstance == null)
			{
				GameObject go = new GameObject("WorseAgent");
				DontDestroyOnLoad(go);
				sInstance = go.AddComponent<WorseAgent>();
			}
			return sInstance;
		}
	}

	public static bool IsCreated
	{
		get { return sInstance != null; }
	}

	/// <summary>
	/// Queues a message. Sequenced messages wait for the replies to those queued before them.
	/// </summary>
	public static void PushMessage(WWWObject msg)
	{
		if (msg.IsSequenced)
		{
			instance.mQueue.Enqueue(msg);
		}
		else
		{
			instance.mUnsequenced.Add(msg);
		}
	}

	/// <summary>
	/// Posts a message now, past the queue; its reply comes on a later frame.
	/// </summary>
	public static void SendMessage(WWWObject msg)
	{
		instance.Post(msg);
	}

	/// <summary>
	/// Posts every waiting message now, in queue order, without waiting for replies (on quit).
	/// </summary>
	public static void FlushAllMessages()
	{
		if (!IsCreated)
		{
			return;
		}
		WorseAgent agent = instance;
		while (agent.mQueue.Count > 0)
		{
			agent.Post(agent.mQueue.Dequeue());
		}
		agent.FlushUnsequenced();
	}

	/// <summary>
	/// The listener gets every reply after the message's own OnResponse; one that returns false is
	/// removed.
	/// </summary>
	public static void AddListener(object owner, Func<WWWObject, bool> callback)
	{
		Listener l = new Listener();
		l.owner = owner;
		l.callback = callback;
		instance.mListeners.Add(l);
	}

	public static void RemoveListener(object owner)
	{
		instance.mListeners.RemoveAll(l => l.owner == owner);
	}

	/// <summary>
	/// Keeps the login request, so that the agent can sign in again by itself when the server no
	/// longer knows the session (HTTP 401), and then resend the refused message.
	/// </summary>
	public static void LoginMethod(Hashtable loginData)
	{
		instance.mLoginData = loginData;
	}

	/// <summary>
	/// The session the login reply gave (t, u); it goes with every later request.
	/// </summary>
	public static void Register(int sessionNo, string session)
	{
		instance.mSessionNo = sessionNo;
		instance.mSession = session;
	}

	public static void RegisterHeartBeat(bool on)
	{
		WorseAgent agent = instance;
		agent.mHeartBeatOn = on;
		agent.mHeartBeatTimer = 0f;
	}

	/// <summary>
	/// A heartbeat was answered: the next one is due an interval from now.
	/// </summary>
	public static void OnHeartBeatReturn()
	{
		WorseAgent agent = instance;
		agent.mHeartBeatPending = false;
		agent.mHeartBeatTimer = 0f;
	}

	public static void SetMemoryInt(string key, int value)
	{
		instance.mMemory[key] = value;
	}

	/// <summary>
	/// 0 for a key never set.
	/// </summary>
	public static int GetMemoryInt(string key)
	{
		WorseInt value;
		if (instance.mMemory.TryGetValue(key, out value))
		{
			return value;
		}
		return 0;
	}

	void Update()
	{
		FlushUnsequenced();
		if (!mSequencedInFlight && mQueue.Count > 0)
		{
			mSequencedInFlight = true;
			StartCoroutine(Exchange(mQueue.Dequeue(), true));
		}
		if (mHeartBeatOn)
		{
			// A heartbeat left unanswered is sent again after three intervals.
			mHeartBeatTimer += Time.deltaTime;
			if (mHeartBeatTimer >= (mHeartBeatPending ? 3f * kHeartBeatInterval : kHeartBeatInterval))
			{
				mHeartBeatPending = true;
				mHeartBeatTimer = 0f;
				new EvtHeartbeat();
			}
		}
	}

	void OnDestroy()
	{
		if (sInstance == this)
		{
			sInstance = null;
		}
	}

	private void FlushUnsequenced()
	{
		if (mUnsequenced.Count == 0)
		{
			return;
		}
		List<WWWObject> list = mUnsequenced;
		mUnsequenced = new List<WWWObject>();
		foreach (WWWObject msg in list)
		{
			Post(msg);
		}
	}

	private void Post(WWWObject msg)
	{
		StartCoroutine(Exchange(msg, false));
	}

	/// <summary>
	/// Posts the message, tries again after network errors while it has retries left, signs in
	/// again once on 401, then hands the reply on. The request leaves before the first yield.
	/// </summary>
	private IEnumerator Exchange(WWWObject msg, bool sequenced)
	{
		try
		{
			msg.encode();
		}
		catch (Exception e)
		{
			// A message that cannot be put together is dropped; the queue goes on with the next.
			Debug.LogException(e);
			if (sequenced)
			{
				mSequencedInFlight = false;
			}
			yield break;
		}
		string body = msg.Body;
		int retries = msg.RetryTimes;
		bool signedInAgain = false;
		while (true)
		{
			WWW www = Request(body, true);
			yield return www;
			string error = www.error;
			if (string.IsNullOrEmpty(error))
			{
				Deliver(msg, www.text);
				break;
			}
			if (error.StartsWith("401") && mLoginData != null && !signedInAgain)
			{
				signedInAgain = true;
				WWW login = Request(Json.Encode(mLoginData), false);
				yield return login;
				Hashtable reply = string.IsNullOrEmpty(login.error) ? Json.Decode(login.text) as Hashtable : null;
				if (reply != null && reply.ContainsKey("u"))
				{
					Register(Convert.ToInt32(reply["t"]), Convert.ToString(reply["u"]));
					continue;
				}
				Debug.LogError("WorseAgent: sign-in again failed: " + login.error);
				break;
			}
			if (retries > 0 && !error.StartsWith("4"))
			{
				retries--;
				continue;
			}
			Debug.LogError("WorseAgent: " + msg.GetType().Name + " failed: " + error);
			break;
		}
		if (sequenced)
		{
			mSequencedInFlight = false;
		}
	}

	private WWW Request(string body, bool withSession)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		if (withSession && mSession != null)
		{
			headers[kSessionHeader] = mSession;
			headers[kSessionNoHeader] = mSessionNo.ToString();
		}
		return new WWW(Config.ServerUrl, System.Text.Encoding.UTF8.GetBytes(body), headers);
	}

	private void Deliver(WWWObject msg, string text)
	{
		try
		{
			msg.OnResponse(text);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		Listener[] listeners = mListeners.ToArray();
		foreach (Listener l in listeners)
		{
			bool keep = true;
			try
			{
				keep = l.callback(msg);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			if (!keep)
			{
				mListeners.Remove(l);
			}
		}
	}
}
