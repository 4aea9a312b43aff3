/// <summary>
/// The distribution site (store and sign-in SDK) a build is made for; sent to the server as an int.
/// </summary>
public enum SiteId
{
	ND91 = 1,
	QH360 = 2,
	XiaoMi = 3,
}
