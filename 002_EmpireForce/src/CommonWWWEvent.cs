using UnityEngine;

/// <summary>
/// A message that queues itself: the constructor pushes it to WorseAgent, so the subclass adds its
/// data in its own constructor, before the agent sends it on a later frame. The reply's code is
/// handed to response.
/// </summary>
public class CommonWWWEvent : WWWMessage
{
	public CommonWWWEvent(string apiName)
		: this(apiName, kDefaultRetryTimes)
	{
	}

	/// <summary>
	/// retryTimes: how often a post that failed on the network is sent again (0 for requests that
	/// must not reach the server twice).
	/// </summary>
	public CommonWWWEvent(string apiName, int retryTimes)
		: base(apiName)
	{
		RetryTimes = retryTimes;
		WorseAgent.PushMessage(this);
	}

	public override void OnResponse(object o)
	{
		base.OnResponse(o);
		response(GetInteger("code"));
	}

	/// <summary>
	/// Subclasses handle the reply here; this logs failure codes.
	/// </summary>
	protected virtual void response(int code)
	{
		if (code != 0)
		{
			Debug.LogWarning(GetString(SendData["api_name"]) + " answered code " + code);
		}
	}
}
