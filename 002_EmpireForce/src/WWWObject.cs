/// <summary>
/// What WorseAgent needs of a message: the text to post, where the reply goes, whether it keeps
/// its place in the ordered queue, and how often a failed post is tried again.
/// </summary>
public abstract class WWWObject
{
	public const int kDefaultRetryTimes = 2;

	/// <summary>
	/// Posts that may be tried again after a network error.
	/// </summary>
	public int RetryTimes = kDefaultRetryTimes;

	/// <summary>
	/// Sequenced messages are sent one after another, each after the reply to the one before.
	/// Others go out at once.
	/// </summary>
	public virtual bool IsSequenced
	{
		get { return true; }
	}

	/// <summary>
	/// Runs when the message is sent, not when it is queued: a message adds here what it only
	/// knows then.
	/// </summary>
	public virtual void encode()
	{
	}

	/// <summary>
	/// The request body, read after encode.
	/// </summary>
	public abstract string Body { get; }

	/// <summary>
	/// Receives the reply text.
	/// </summary>
	public abstract void OnResponse(object o);
}
