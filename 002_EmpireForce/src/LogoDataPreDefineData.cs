using System;

/// <summary>
/// One player head (logo): its sprite, the text key of its description and the server time
/// window in which it can be unlocked.
/// </summary>
[Serializable]
public class LogoDataPreDefineData
{
	public EFObjectID	logoID;					// 编号
	public string		spriteIcon;				// 头像图标
	public string		desp;					// 说明(文字键)
	public long			startTime;				// 可解锁的开始时间(服务器时间, 秒)
	public long			endTime;				// 可解锁的结束时间
	public TipsType		tipType;				// 解锁失败的提示
}
