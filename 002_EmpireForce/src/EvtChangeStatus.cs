/*
 * Sends api.endBattle with the active battle scene's star count and turns the reply's item list
 * into Item objects. The static sReceived flag is false from setData until getData has run, and
 * Clear resets it.
 */
using System.Collections;
using System.Collections.Generic;

[EmpireForce.AutoRecycle]
public class EvtChangeStatus : WWWMessage
{

	public EvtChangeStatus()
	{
	}

	public static bool sReceived = false;
	public void setData()
	{
		AddData("api_name", "api.endBattle");
		PlayerData playerData = XCPlayerManager.instance.Opponent;
		// No uid is sent when the opponent is the same object as the player.
		if (playerData == XCPlayerManager.instance.Player)
		{
			
		}
		else
		{
			AddData("uid", playerData.GUID);
		}
		XCBattleSceneManager scene = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
		AddData("star", scene.star);
		sReceived = false;
	}

	public List<EmpireForce.Item> getData()
	{
		ArrayList items = RecvData["items"] as ArrayList;
		List<EmpireForce.Item> itemList = XCItemDataManager.Instance.deserializeItems(items);
		
		sReceived = true;
		
		return itemList;
	}
	
	public static void Clear()
	{
		sReceived = false;
	}
}
