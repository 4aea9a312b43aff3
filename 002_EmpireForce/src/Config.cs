using System;

/// <summary>
/// Build settings and server addresses. The base URL of the servers comes from the setting
/// EF_SERVER_URL; it is read at each use, so a changed setting takes effect on the next request.
/// </summary>
public class Config
{
	public const string Version = "2.1.0.1";

	public const SiteId Site = SiteId.XiaoMi;

	public static int IntSite
	{
		get { return (int)Site; }
	}

	/// <summary>
	/// The game server's API, to which WorseAgent posts every message.
	/// </summary>
	public static string ServerUrl
	{
		get { return BaseUrl + "/api"; }
	}

	/// <summary>
	/// Checks an SDK session (sign-in).
	/// </summary>
	public static string OpenIdUrl
	{
		get { return BaseUrl + "/openid"; }
	}

	/// <summary>
	/// Creates a payment order and answers its number.
	/// </summary>
	public static string OrderUrl
	{
		get { return BaseUrl + "/order"; }
	}

	private static string BaseUrl
	{
		get
		{
			// Unset, the URLs are relative and every request fails with an error the agent logs.
			string url = Environment.GetEnvironmentVariable("EF_SERVER_URL");
			return url == null ? string.Empty : url.TrimEnd('/');
		}
	}
}
