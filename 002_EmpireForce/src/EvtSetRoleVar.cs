/*
 * Sends the changed role variables of the player or the opponent in one request. setData checks
 * each NeedUpdate flag and each dirty hero, adds the value and clears the flag. Each change is
 * therefore sent once, and a second call with nothing new returns false. The static sReceived is
 * cleared when a message is encoded and set when one is decoded.
 */
using System.Collections;
using EmpireForce;

[AutoRecycle]
public class EvtSetRoleVar: WWWMessage
{
    private string api_name = "api.setRoleVar";

	public EvtSetRoleVar ()
	{

	}

	/// <summary>
	/// Shared by all instances, so it reflects the latest message of this type.
	/// </summary>
	public static bool sReceived = false;

	public override void encode ()
	{
		base.encode ();
		sReceived = false;
	}

	public override void decode ()
	{
		base.decode ();
		sReceived = true;
	}

	public bool setData (bool isPlayer)
	{
		bool isSet = false;
		AddData ("api_name", api_name);
		PlayerData player;
		if (isPlayer) {
			player = XCPlayerManager.instance.Player;
		} else {
			player = XCPlayerManager.instance.Opponent;
			// An opponent whose GUID is "-1" produces no request data beyond the api name.
			if (player.GUID == "-1") {
				return false;
			}
			AddData ("uid", XCPlayerManager.instance.Opponent.GUID);
		}
		if (player.NeedUpdateNickName) {
			AddData ("nickname", player.GetNickName ());
			player.NeedUpdateNickName = false;
			isSet = true;
		}

		if (player.NeedUpdateFood) {
			AddData ("oil", player.GetFood ());
			player.NeedUpdateFood = false;
			isSet = true;
		}
		if (player.NeedUpdateGold) {
			AddData ("gold", player.GetGold ());
			player.NeedUpdateGold = false;
			isSet = true;
		}
		if (player.NeedUpdateExp) {
			AddData ("exp", player.GetExp ());
			player.NeedUpdateExp = false;
			isSet = true;
		}
		if (player.NeedUpdateAcheivePoint) {
			AddData ("achieve_point", player.GetAcheivePoint ());
			player.NeedUpdateAcheivePoint = false;
			isSet = true;
		}
		if (player.NeedUpdateCastleStatus) {
			AddData ("castle", player.GetCastleStatus ());
			player.NeedUpdateCastleStatus = false;
			isSet = true;
		}
		if (player.NeedUpdateSoldierLevel) {

			// Joins the levels of consecutive soldier ids from AID_Footman with semicolons and
			// none after the last; levels 2, 1 and 4 give "2;1;4".
			string solider_levels = string.Empty;
			for (int i = 0; i < PlayerData.SoliderTypeCount; i++) {
				if (i == PlayerData.SoliderTypeCount - 1) {
					solider_levels += player.GetSoldierLevel ((EFObjectID)((int)EFObjectID.AID_Footman + i));
				} else {
					solider_levels += player.GetSoldierLevel ((EFObjectID)((int)EFObjectID.AID_Footman + i)) + ";";
				}
			}
			AddData ("solider_levels", solider_levels);
			player.NeedUpdateSoldierLevel = false;
			isSet = true;
		}
		
		if (player.NeedUpdateNatureUpdateTime) {
			AddData ("obstacle_update_ts", player.GetNatureTime ().ToString ());
			player.NeedUpdateNatureUpdateTime = false;
			isSet = true;
		}
		if (player.NeedUpdateTownCenterLevel) {
			AddData ("town", player.GetTownCenterLevel ().ToString ());
			player.NeedUpdateTownCenterLevel = false;
			isSet = true;
		}
		if (player.NeedUpdateTutorial) {
			AddData ("tutorial", player.GetTutorial ().ToString ());
			player.NeedUpdateTutorial = false;
			isSet = true;
		}
		
		ArrayList heroList = new ArrayList ();
		foreach (HeroData heroData in player.heroDict.Values) {
			// Only dirty heroes are sent; level, hp and recover start time are cast to int, and
			// the position is the defence position.
			if (heroData.IsDirty) {
				Hashtable data = new Hashtable ();
				data ["hero_id"] = heroData.objectID;
				data ["level"] = (int)heroData.level;
				data ["slot_index"] = heroData.slotIndex;
				data ["slot_attack_index"] = heroData.slotAttackIndex;
				data ["hp"] = (int)heroData.hp;
				data ["exp"] = heroData.exp;
				data ["recover_start_time"] = (int)heroData.recoverStartTime;
				data ["position"] = heroData.defencePos;
				
				heroList.Add (data);
				
				heroData.IsDirty = false;
			}
		}
		// The hero list is added only when it has an entry.
		if (heroList.Count != 0) {
			AddData ("hero_list", heroList);
			isSet = true;
		}
		return isSet;
		
	}

	public void getData ()
	{}

	public static void Clear ()
	{
		sReceived = false;
	}
}
