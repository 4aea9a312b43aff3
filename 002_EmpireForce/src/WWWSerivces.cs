/*
 * Builds the request and parses the response for a set of game server API calls: daily activities
 * and their leaderboards and rewards, building layouts, shop items, mail, achievements with sales,
 * announcements and battle ids. Most classes derive from WWWMessage. Their setData puts "api_name"
 * and the call's parameters into the request through AddData, and their getData reads the parsed
 * RecvData hashtable into shared singletons such as XCPlayerManager.instance and
 * DailyTaskUI.instance. Because getData reads RecvData, it is only meaningful once a response has
 * arrived. EvtGetAnnouncement works differently: it fills its request in a private constructor,
 * handles the reply in response(code), and keeps announcements in a static in-memory dictionary
 * and in a JSON copy stored in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using CustomPlugins;
using System.Collections.Generic;
using System.Text;
using EmpireForce;
using System;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public class EvtGetActivities : WWWMessage
{
	private string api_name = "event.getActivities";
	
	public EvtGetActivities ()
	{
	}
	
	public void setData ()					
	{
		AddData ("api_name", api_name);
	}
	
	/// <summary>
	/// Returns false and leaves the list untouched when "code" is nonzero. On code 0 it clears
	/// XCPlayerManager.instance.mDailyTaskList in place and refills it with one DailyTaskPreData
	/// per entry of "data", so anyone holding that list sees the new contents.
	/// </summary>
	public bool getData ()
	{
		int code = System.Convert.ToInt32 (RecvData ["code"]);
		if (code == 0) {
			List<DailyTaskPreData> dataList = XCPlayerManager.instance.mDailyTaskList;
			dataList.Clear ();
			ArrayList info = RecvData ["data"] as ArrayList;
			for (int i = 0; i < info.Count; ++i) {
				System.Collections.Hashtable taskData = info [i] as System.Collections.Hashtable;
				DailyTaskPreData data = new DailyTaskPreData ();
				data.taskID = (EFObjectID)System.Convert.ToInt32 (taskData ["id"]);						
				data.endTime = System.Convert.ToInt32 (taskData ["end_time"]);
				data.curScore = System.Convert.ToInt32 (taskData ["score"]);
				data.lastScore = System.Convert.ToInt32(taskData["get_score"]);
				data.status = System.Convert.ToInt32(taskData["rank_status"]);
				data.rank = System.Convert.ToInt32(taskData["rank"]);
				
				// With no "rewards" table, rewardData becomes null. With rewards but no "item"
				// table, only mRewardItem becomes null. Consumers must check both.
				System.Collections.Hashtable rewards = taskData["rewards"] as Hashtable;
				if (rewards != null){
					data.rewardData.gem = System.Convert.ToInt32(rewards["gem"]);
					data.rewardData.red = System.Convert.ToInt32(rewards["event_score"]);

					Hashtable item = rewards["item"] as Hashtable;
					if (item != null){
						// Items arrive as three parallel comma-separated strings. For example,
						// item_code "a,b", level "1,2" and num "5,1" give two RewardItems, (a,1,5)
						// and (b,2,1). The loop runs over the item_code count, so level and num
						// need at least as many entries.
						string[] itemCode = (item["item_code"] as string).Split(',');
						string[] itemLevel = (item["level"] as string).Split(',');
						string[] itemNum = (item["num"] as string).Split(',');
						for(int itemIndex = 0; itemIndex != itemCode.Length; ++itemIndex){
							RewardItem rewardItem = new RewardItem();
							rewardItem.itemCode = itemCode[itemIndex];
							rewardItem.level = System.Convert.ToInt32(itemLevel[itemIndex]);
							rewardItem.num = System.Convert.ToInt32(itemNum[itemIndex]);
							data.rewardData.mRewardItem.Add(rewardItem);
						}
					}else{
						data.rewardData.mRewardItem = null;
					}
				}else{
					data.rewardData = null;
				}

				// Chest thresholds are two parallel arrays. For example, scores [100,300] and nums
				// [1,2] give one chest requiring 100 with 1 box and one requiring 300 with 2
				// boxes. Without a "chest" table, rewardChest is left as the new DailyTaskPreData
				// built it.
				System.Collections.Hashtable chest = taskData["chest"] as Hashtable;
				if (chest != null){
					data.rewardChest.Clear();
					ArrayList requireScores = chest["scores"] as ArrayList;
					ArrayList boxNumbers = chest["nums"] as ArrayList;
					for(int scoreIndex = 0; scoreIndex != requireScores.Count; ++scoreIndex)
					{
						DailyTaskRewardChest chestReward = new DailyTaskRewardChest();
						chestReward.requireValue = System.Convert.ToInt32(requireScores[scoreIndex]);
						chestReward.boxNum = System.Convert.ToInt32(boxNumbers[scoreIndex]);
						data.rewardChest.Add(chestReward);
					}
				}

				dataList.Add (data);
			}
			return true;
		}
		return false;
	}
}

public class EvtGetActivitiesRange : WWWMessage
{
	private string api_name = "event.getActivityRange";
	
	public EvtGetActivitiesRange ()
	{
	}
	
	public void setData (string id)
	{
		AddData ("api_name", api_name);
		AddData ("id", id);
	}
	
	/// <summary>
	/// Does not check "code". It clears DailyTaskUI.instance.taskRankData, refills it from "data",
	/// and then sets RankCount from "count", so the DailyTaskUI instance must already exist.
	/// </summary>
	public void getData ()
	{
		List<TaskRankData> rankData = DailyTaskUI.instance.taskRankData;
		rankData.Clear ();
		ArrayList info = RecvData ["data"] as ArrayList;
		for (int i = 0; i < info.Count; ++i) {
			System.Collections.Hashtable data = info [i] as System.Collections.Hashtable;
			TaskRankData userData = new TaskRankData ();
			userData.rank = System.Convert.ToInt32 (data ["rank"]);
			userData.score = System.Convert.ToInt32 (data ["score"]);
			userData.nickName = data ["nickname"] as string;
			// Only entries that carry union_id get a union name and flag. For the others, unionId
			// is set to null and the other union fields keep their defaults.
			if(data.ContainsKey("union_id")){
				userData.unionId = data["union_id"] as string;
				userData.unionName = data["name"] as string;
				userData.unionFlag = System.Convert.ToInt32(data["flag"]);
			}else{
				userData.unionId = null;
			}
			rankData.Add (userData);
		}
		
		DailyTaskUI.instance.RankCount = System.Convert.ToInt32 (RecvData ["count"]);
	}
}

public class EvtGetActivitiesRankReward : WWWMessage
{
	private string api_name = "event.getLeadboardReward";
	
	public EvtGetActivitiesRankReward ()
	{
	}
	
	public void setData (string taskID)
	{
		AddData ("api_name", api_name);
		AddData ("id", taskID);
	}
	
	/// <summary>
	/// On success, the id passed to GetRankRewardCallBack is the one the server echoes in
	/// RecvData["id"], not the string sent in setData.
	/// </summary>
	public bool getData ()
	{
		int code = System.Convert.ToInt32 (RecvData ["code"]);
		
		if (code == 0) {
			EFGlobal.instance.popupTips.PushTip (COCLocalization.L.DAILY_GetRankRewardTips, Color.green);
			DailyTaskUI.instance.GetRankRewardCallBack ((EFObjectID)System.Convert.ToInt32(RecvData["id"]));
			return true;
		} else {
			EFGlobal.instance.popupTips.PushTip (COCLocalization.L.DAILY_GetRankRewardFailureTips, Color.red);
			return false;
		}
	}
}

public class EvtGetActivitiesTaskReward : WWWMessage
{
	private string api_name = "event.getScoreReward";
	
	public EvtGetActivitiesTaskReward ()
	{
	}
	
	public void setData (string taskID)
	{
		AddData ("api_name", api_name);
		AddData ("id", taskID);
	}
	
	/// <summary>
	/// Only one reward kind per response is applied: the first key found in the order gem,
	/// event_score, oil, gold, items. In each branch "end" is the new total stored locally and the
	/// keyed value is the amount shown in the popup. For example, {gem:50, end:1250} sets the gem
	/// count to 1250 and shows +50 diamonds.
	/// </summary>
	public bool getData ()
	{
		int code = System.Convert.ToInt32 (RecvData ["code"]);
		if (code == 0) {
			int chestStatus = System.Convert.ToInt32(RecvData["left"]);
			
			EFObjectID taskID = (EFObjectID)System.Convert.ToInt32 (RecvData ["id"]);
			Hashtable data = RecvData ["data"] as Hashtable;

			if (data.ContainsKey("gem")) {
				int playerDiamond = System.Convert.ToInt32 (data ["end"]);
				int reward = System.Convert.ToInt32 (data ["gem"]);
				XCPlayerManager.instance.Player.InitGem (playerDiamond);
				EFGlobal.instance.popupItems.pushResource (EFObjectID.GID_DIAMOND, reward,
				                                           COCLocalization.L.DAILY_MailGet);
			}else if (data.ContainsKey("event_score")) {
				int playerScore = System.Convert.ToInt32 (data ["end"]);
				int reward = System.Convert.ToInt32 (data ["event_score"]);
				EmpireTaskExtraData.Instance.EventScore = playerScore;
				EFGlobal.instance.popupItems.pushResource (EFObjectID.GID_RED, reward,
				                                           COCLocalization.L.DAILY_MailGet);
			}else if (data.ContainsKey("oil")) {
				// The "oil" key is handled as food: it updates the food total and pops GID_FOOD.
				int playerFood = System.Convert.ToInt32 (data ["end"]);
				int reward = System.Convert.ToInt32 (data ["oil"]);
				XCPlayerManager.instance.Player.InitFood (playerFood);
				EFGlobal.instance.popupItems.pushResource (EFObjectID.GID_FOOD, reward,
				                                           COCLocalization.L.DAILY_MailGet);
			}else if (data.ContainsKey("gold")) {
				int playerGold = System.Convert.ToInt32 (data ["end"]);
				int reward = System.Convert.ToInt32 (data ["gold"]);
				XCPlayerManager.instance.Player.InitGold (playerGold);
				EFGlobal.instance.popupItems.pushResource (EFObjectID.GID_GOLD, reward,
				                                           COCLocalization.L.DAILY_MailGet);		
			}else if (data.ContainsKey("items")) {
				var items = XCItemDataManager.CollectLoots (data["items"] as ArrayList);
				EFGlobal.instance.popupItems.pushItems(items, COCLocalization.L.DAILY_MailGet);
			}

			// Runs on every successful response, even when "data" has none of the recognised keys.
			// "left" reaches the UI as the chest status.
			DailyTaskUI.instance.GetTaskRewardCallBack (taskID,chestStatus);
			return true;
		} else {
			EFGlobal.instance.popupTips.PushTip (COCLocalization.L.DAILY_GetRewardFail, Color.red);
			return false;
		}
	}
}

public class EvtGetAllBuildData : WWWMessage
{
	/// <summary>
	/// Picks the "li" parameter: Match sends "m" and CityWar sends "cw".
	/// </summary>
	public enum LayoutType
	{
		Match,
		CityWar
	}

	private string api_name = "api.getAllBuildData";
	
	public EvtGetAllBuildData ()
	{
	}
	
	/// <summary>
	/// The opponent's GUID is sent as "uid" only when isPlayer is false. Without it the request
	/// names no user.
	/// </summary>
	public void setData (bool isPlayer, LayoutType ltype)
	{
		AddData ("api_name", api_name);
		if (false == isPlayer) {
			AddData ("uid", XCPlayerManager.instance.Opponent.GUID);
		}
		switch (ltype) {
		case LayoutType.Match:
			AddData ("li", "m");
			break;
		case LayoutType.CityWar:
			AddData ("li", "cw");
			break;
		}
	}

	/// <summary>
	/// Requests the opponent's match layout and holds the friend troop array until the friend scene
	/// exists, so the troops can then be spread over its military camps.
	/// </summary>
	internal class FriendMap : EvtGetAllBuildData
	{
		private ArrayList _ftrs;

		internal FriendMap(ArrayList friendTroops)
		{
			_ftrs = friendTroops;
			setData (false, LayoutType.Match);
		}

		/// <summary>
		/// Returns early and keeps _ftrs when there is nothing stored or the active scene is not an
		/// XCFriendSceneManager, so a later call can still place the troops. After a successful
		/// run, _ftrs is cleared and further calls do nothing.
		/// </summary>
		internal void AddFriendTroops()
		{
			if (_ftrs == null)
			{
				return;
			}

			XCSceneManager scene = EFCamera.instance.activeSceneManager;
			if (!(scene is XCFriendSceneManager))
			{
				return;
			}
		
			List<MilitaryCamp> campList = scene.militaryCampList;
			int campCount = campList.Count;
			
			// The array is flat pairs: [typeId, count, typeId, count, ...]. Type ids are converted
			// with TID_S2C, and converted ids of 800 or more are skipped.
			ArrayList ftrs = _ftrs;
			int len = ftrs.Count;
			
			int campIndex = 0;
			PlayerData player = XCPlayerManager.instance.Opponent;
			for (int i = 0; i < len; i += 2)
			{
				EFObjectID soldierAvatarId = EFUtility.TID_S2C(System.Convert.ToInt32(ftrs[i]));
				if ((int)soldierAvatarId >= 800)
				{
					continue;
				}

				int soldierNum = System.Convert.ToInt32(ftrs[i + 1]);
				// Soldiers of a type are dealt round-robin in chunks of ceil(count / camps). For
				// example, 10 soldiers over 3 camps gives each = 4, and the camps get 4, 4 and 2.
				// campIndex carries over to the next type, so that type starts at the following
				// camp. At least one camp is required.
				int each = Mathf.CeilToInt((float)soldierNum / (float)campCount);
				do 
				{
					campList[campIndex++].militaryList.Add(new ArmyData()
					                                {
					                                	avatar_id = (int)soldierAvatarId,
					                                	level = player.GetSoldierLevel(soldierAvatarId),
					                                	num = (soldierNum > each) ? each : soldierNum
					                                });
					if (campIndex == campCount)
					{
						campIndex = 0;
					}
					soldierNum -= each;
				} while (soldierNum > 0);
			}
			for (int i = 0; i < campCount; ++i)
			{
				campList[i].Reset();
			}
			_ftrs = null;
		}
	}

	/// <summary>
	/// Overload that sends a numeric map number as "li" instead of a layout code.
	/// </summary>
	public void setData (bool isPlayer, int mapNo)
	{
		AddData ("api_name", api_name);
		if (false == isPlayer) {
			AddData ("uid", XCPlayerManager.instance.Opponent.GUID);
		}
		AddData ("li", mapNo);
	}
	
	/// <summary>
	/// Returns the raw response table; parsing is left to the caller.
	/// </summary>
	public Hashtable getData ()
	{
		return RecvData;
	}
}

public class EvtGetAllItems : WWWMessage
{
	private string api_name = "shop.getItems";
	
	public EvtGetAllItems ()
	{
	}
	
	public void setData (){
		AddData ("api_name", api_name);
	}
	
	/// <summary>
	/// itemData.Init() runs before "ret" is checked, so even a failed response resets item data.
	/// Afterwards, only entries whose shop_code matches a known item update lastBuyTime; unknown
	/// codes are ignored.
	/// </summary>
	public void getData (){
		ItemPredefinedData itemData = XCPlayerManager.instance.items;
		itemData.Init();
		if ((bool)RecvData ["ret"]) {
			ArrayList items = RecvData["items"] as ArrayList;
			
			for(int i = 0; i != items.Count; ++i){
				System.Collections.Hashtable item = items[i] as System.Collections.Hashtable;
				int shopCode = System.Convert.ToInt32 (item ["shop_code"]);
				EFItem efItem = itemData.GetItemData((EFObjectID)shopCode);
				
				if(null != efItem){
					efItem.lastBuyTime = GetInteger(item["last_buy_time"]);
				}
			}
		}
	}
}

public class EvtGetAllMail : WWWMessage
{
	private string api_name = "message.getUserMessages";

	public EvtGetAllMail ()
	{
	}
	
	/// <summary>
	/// Always sends the configured language name. A level-up request also sends lv=1.
	/// </summary>
	public void setData (bool isLevelUpMessage = false)
	{
        AddData("api_name", api_name);
		AddData("lang", ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language]);
		if(isLevelUpMessage == true)
		{
			AddData("lv", 1);
		}
	}
	
	public void getData ()
	{
		XCPlayerManager pm = XCPlayerManager.instance;
		List<EFMailData> mails = pm.mails;
		Hashtable element = RecvData;
		// The mailbox is emptied before "ret" is checked, so a missing or false "ret" leaves it
		// empty.
		mails.Clear ();
		if (element.ContainsKey ("ret") && (bool)element ["ret"]) {
			ArrayList mailData = element ["data"] as ArrayList;
			for (int i = 0; i < mailData.Count; i++) {
				Hashtable data = mailData [i] as Hashtable;
				int msgType = System.Convert.ToInt32 (data ["msg_type"]);
				string reason = (string)data["reward_reason"];
				// Type 4 is a union invite. It is dropped when union_id is an empty string, and
				// otherwise appended in server order without sorting.
				if (msgType == 4) {
					EFMailData.Invite mailInvite = new EFMailData.Invite ();
					mailInvite.MailId = (string)data ["msg_guid"];
					mailInvite.TimeStamp = System.Convert.ToInt32 (data ["sent_ts"]);
					mailInvite.InviterId = (string)data ["send_id"];
					mailInvite.InviterName = (string)data ["send_name"];
					mailInvite.InviterGuildId = (string)data ["union_id"];
					if (mailInvite.InviterGuildId != string.Empty) {
						mailInvite.InviterGuildName = (string)data ["name"];
						mailInvite.InviterExp = System.Convert.ToInt32 (data ["exp"]);
						mailInvite.InviterGuildBannerId = System.Convert.ToInt32 (data ["flag"]);
						mails.Add (mailInvite);
					}
				} else if (msgType == 2 || msgType == 3) {
					EFMailData.SystemGift mailGift = new EFMailData.SystemGift ();
					mailGift.MailId = (string)data ["msg_guid"];
					mailGift.TimeStamp = System.Convert.ToInt32 (data ["sent_ts"]);
					
					// Type 3 gifts with the reasons player_top100 or union_top3 show localized
					// rank-reward text instead of the server's content.
					if (msgType == 3 && reason == "player_top100")
						mailGift.Message = COCLocalization.L.WM_PLAYERRANKREWARD;
					else if (msgType == 3 && reason == "union_top3")
						mailGift.Message = COCLocalization.L.WM_EMPIRERANKREWARD;
					else
						mailGift.Message = (string)data ["content"];

					// Attachments fill the parallel GiftId and GiftCount arrays. Without "attach",
					// GiftId is set to null and GiftCount is not assigned.
					ArrayList attachesData = data["attach"] as ArrayList;
					if( attachesData!=null)
					{
						int attachCount = attachesData.Count;
						mailGift.GiftId = new EFObjectID[attachCount];
						mailGift.GiftCount = new WorseInt[attachCount];
						for(int attachIndex = 0; attachIndex != attachCount; ++attachIndex)
						{
							Hashtable attach = attachesData[attachIndex] as Hashtable;
							mailGift.GiftId[attachIndex] = (EFObjectID)System.Convert.ToInt32(attach["id"]);
							mailGift.GiftCount[attachIndex] = System.Convert.ToInt32(attach["num"]);
						}
					}
					else{
						mailGift.GiftId = null;
					}
	
					mailGift.Items = XCItemDataManager.Instance.deserializeItems(data["items"]).ToArray();
					
					// A gift goes in before the first mail with a smaller timestamp, so gifts stay
					// newest first. For example, with existing [300, 100], a gift at 200 lands at
					// index 1, giving [300, 200, 100]. Equal timestamps go after the existing
					// mail.
					bool isInsert = false;
					for (int j = 0; j < mails.Count; j++) {
						if (mailGift.TimeStamp > mails [j].TimeStamp) {
							mails.Insert (j, mailGift);
							isInsert = true;
							break;
						}
					}
					
					if (!isInsert)
						mails.Add (mailGift);
				}
			}
		}
	}
}

public class EvtGetAllMissions : WWWMessage
{
	private string api_name = "mission.getAchievements";
	
	public EvtGetAllMissions ()
	{
	}
	
	public void setData ()
	{
		AddData ("api_name", api_name);
	}
	
	public void getData ()
	{
		Hashtable element = RecvData;
		
		// The claimable count is rebuilt from zero. Each known achievement adds TouchedStep minus
		// CompletedStep when that is positive, e.g. touched 5 and completed 3 adds 2. Unknown ids
		// are skipped.
		if (element.ContainsKey ("ret") && (bool)element ["ret"]) {
			AchievementPreData.sClaimableCount = 0;
			var arr = element ["data"] as ArrayList;
			for(int i = 0; i != arr.Count; ++i){
				var data = arr[i] as Hashtable;
				int earnedValue = GetInteger(data["value"]);
				int completedStep = GetInteger(data["compelete_lv"]);
				AchievementBasePreData achievement = AchievementPreData.GetData(GetInteger(data["id"]));
				if (null != achievement) {
					achievement.RawCurrentValue = earnedValue;
					achievement.CompletedStep = completedStep;
					achievement.UpdateTouchedStep();
					int diff = achievement.TouchedStep - completedStep;
					if (diff > 0) {
						AchievementPreData.sClaimableCount += diff;
					}
				}
			}
			// After all entries are applied, the reputation maximum is refreshed from the player's
			// achievement points.
			AchievementPreData.UpdateAchievementMax((int)AchievementPreData.Key.MAX_REPUTATION, XCPlayerManager.instance.Player.GetAcheivePoint());
		}
			
		/* 促销数据 */
		
		XCPlayerManager.instance.eventDataList.Clear();
		// The discount list was cleared regardless of "ret", and it is refilled only when "sales"
		// is present.
		if(element.ContainsKey("sales")){
			var sales = element["sales"] as ArrayList;
			// Every field is read before the type is examined. Sales hit by a continue below are
			// not added. A type outside 1–6 matches no branch and is still added, without
			// eventType or targetID being set.
			foreach(Hashtable sale in sales){
				int type = System.Convert.ToInt32(sale["type"]);
				EFObjectID target = (EFObjectID)System.Convert.ToInt32(sale["tar"]);
				int vt = System.Convert.ToInt32(sale["vt"]);
				int value = System.Convert.ToInt32(sale["val"]);
				int start = System.Convert.ToInt32(sale["start"]);
				int end = System.Convert.ToInt32(sale["end"]);
				
				DiscntEventData data = new DiscntEventData();

				// Converted targets strictly between BID_Temple_Barbarian and BID_Temple_Count
				// count as magic cost discounts; any other target counts as army.
				if(type == 1){
					/* 军队和魔法费用打折，vt = 0, val = 折扣绝对值 */
					data.targetID = EFUtility.TID_S2C((int)target);
					if((int)data.targetID > (int)EFObjectID.BID_Temple_Barbarian && (int)data.targetID < (int)EFObjectID.BID_Temple_Count){
						data.eventType = DiscountEventType.MagicCostDiscount;
					}else{
						data.eventType = DiscountEventType.ArmyCostDiscount;
					}
				}else if(type == 2){
					/* 英雄、猎巫者、紫薇仙尊复活打折 vt = 0, val = 折扣绝对值 */ 
					data.eventType = DiscountEventType.HeroRecoverDiscount;
					// A revive discount aimed at the hut is stored with target ID_None.
					if(target == EFObjectID.BID_Hut){
						data.targetID = EFObjectID.ID_None;
					}else{
						data.targetID = target;
					}
				}else if(type == 3){
                    /** 万圣节 新增促销类型: 击败npc怪物的Boss后宝石获得会增加 */
					data.eventType = DiscountEventType.ChallengeDiscount;
				}else if(type == 4){
					/* 兵营训练， 法师塔侦查费用打折，vt = 0, val = 折扣绝对值 */
					/* 兵人的魔法科技费用打折  vt = 1, val = 折扣绝对值 */
					/* 士兵和魔法升级打折，vt = 2, val = 折扣绝对值 */
					if(target == EFObjectID.BID_Barracks){
						// Type 4 keeps only the barracks (army upgrade) and temple (magic upgrade)
						// targets; any other target skips the sale.
						data.eventType = DiscountEventType.ArmyUpDiscount;
					}else if(target == EFObjectID.BID_Temple){
						data.eventType = DiscountEventType.MagicUpDiscount;
					}else{
						continue;
					}
				}else if(type == 5){
					/* 商店的道具购买打折 其中资金限制上限 target = 0和vt为折扣绝对值-1
					 * 商店可购买打折道具 vt = 1, val = 折扣绝对值
					 * 商店可购买红钻打折 vt = 2, val = 折扣绝对值
					 * 商店可购买奖章打折 vt = 3, val = 折扣绝对值
					 * 商店可购买军队打折 vt = 4, val = 折扣绝对值
					 * 商店可购买魔法打折 vt = 5, val = 折扣绝对值
					 * 商店可购买升级打折 vt = 6, val = 折扣绝对值 */
					if(((int)target >= 6000 && (int)target <= 6050)
                        || target == EFObjectID.BID_Barracks){
						// Shop discounts are classed by target: 6000–6050 or the barracks gives
						// gem, 9000–9017 or the treasure house gives red, and 9500–9513 or the
						// laboratory gives medal.
						data.eventType = DiscountEventType.ShopGemDiscount;
					}else if(((int)target >= 9000 && (int)target <= 9017)
                        || target == EFObjectID.BID_TreasureHouse){
						data.eventType = DiscountEventType.ShopRedDiscount;
					}else if(((int)target >= 9500 && (int)target <= 9513)
                        || target == EFObjectID.BID_Laboratory){
						data.eventType = DiscountEventType.ShopMedalDiscount;
					}else{
						continue;
					}

					// A building target marks a shop-wide discount. It is kept as ID_None only
					// when vt is 1; other vt values skip the sale. Item targets keep their own id.
					if(target == EFObjectID.BID_Barracks
					   || target == EFObjectID.BID_TreasureHouse
					   || target == EFObjectID.BID_Laboratory){
						if(vt == 1){
							data.targetID = EFObjectID.ID_None;
						}else{
							continue;
						}
					}else{
						data.targetID = target;
					}
				}else if(type == 6){
					// Type 6 production boosts accept only the gold mine and the farm.
					if(target == EFObjectID.BID_GoldMine){
						data.eventType = DiscountEventType.GoldProductUp;
					}else if(target == EFObjectID.BID_Farm){
						data.eventType = DiscountEventType.FoodProductUp;
					}else{
						continue;
					}
				}
				// vt becomes discountType and val becomes discountValue for every sale that is
				// kept.
				data.startTime = start;
				data.endTime = end;
				data.discountType = vt;
				data.discountValue = value;
                XCPlayerManager.instance.eventDataList.Add(data);
			}
		}
	}
}

[AutoRecycle]
public class EvtGetAnnouncement : CommonWWWEvent
{
	/// <summary>
	/// Parses a raw {data, time} table into announcements sorted by DisplayWeight, highest first.
	/// It keeps the raw table so later responses can write into it and parse again.
	/// </summary>
	private class AnnouncementCacheData
	{
		public List<Announcement> mListAnnouncement = new List<Announcement>();
		public long mLastRequestTime;
		public long mLastRequestTimeLocal;
		public Hashtable mRawData;
		public AnnouncementCacheData(Hashtable htRawCacheData)
		{
			ArrayList announcements = htRawCacheData["data"] as ArrayList;
			for (int i = 0; i < announcements.Count; ++ i) {
				Hashtable element = announcements[i] as Hashtable;
				Announcement data = new Announcement();
				data.ID = Convert.ToString(element["msg_guid"]);
				data.Title = Convert.ToString(element["title"]);
				data.Message = Convert.ToString(element["content"]);
				data.Type = (Announcement.announceType)Convert.ToInt32(element["msg_type"]);
				data.TimeStamp = Convert.ToInt32(element["sent_ts"]);
				data.DisplayWeight = Convert.ToInt32(element["display_weight"]);
				this.mListAnnouncement.Add(data);
			}
			
			// Sorts descending, so weights 1, 5, 3 become 5, 3, 1. List.Sort is not stable, so
			// ties may come out in any order.
			this.mListAnnouncement.Sort(
				delegate(Announcement ac1, Announcement ac2)
            {
                return ac2.DisplayWeight.CompareTo(ac1.DisplayWeight);
            });
			// mLastRequestTime is the server's "time", which the next request sends back.
			// mLastRequestTimeLocal is the local clock used for the 1800-second refresh check.
			this.mLastRequestTime = Convert.ToInt64(htRawCacheData["time"]);
			this.mLastRequestTimeLocal = EFUtility.UnixTimeStamp;
			this.mRawData = htRawCacheData;
		}
		
		/// <summary>
		/// Also registers the entry in memory under "&lt;serverId&gt;-&lt;language&gt;", replacing
		/// any earlier entry for that key.
		/// </summary>
		public AnnouncementCacheData(Hashtable htRawCacheData, int serverId, string language) : this(htRawCacheData)
		{
			string key = serverId.ToString() + "-" + language;
			sDictAnnouncement[key] = this;
		}
	}
	
	/// <summary>
	/// Disk mirror shaped as serverId string → language → raw {data, time}. It stays null until
	/// InitAnnouncementCache loads "AnnoCache" from PlayerPrefs. sDictAnnouncement holds the parsed
	/// entries in memory.
	/// </summary>
	private static Hashtable sHtAnnouncement = null;
	private static Dictionary<string, AnnouncementCacheData> sDictAnnouncement = new Dictionary<string, AnnouncementCacheData>();

	/// <summary>
	/// Only GetFromCacheOrServer creates these. "time" is the last server time known for this
	/// server and language, or 0. The cache may be null, a raw Hashtable from disk, or an in-memory
	/// AnnouncementCacheData.
	/// </summary>
	private EvtGetAnnouncement(int serverId, long lastRequestTime, string language, object cache, System.Action callback) 
		: base("report.getSystemNews") 
	{
		this.mCache = cache;
		this.mServerId = serverId;
		this.mLanguage = language;
		this.mCallback = callback;
		
		AddData ("server_id", serverId);
		AddData ("lang", language);
		AddData ("time", lastRequestTime);
		AddData ("ver", Config.Version);
	}

	private object mCache;
	private int mServerId;
	private string mLanguage;
	private System.Action mCallback;
	/// <summary>
	/// Code 0 writes the new data and time into a raw table and parses it again. Code -1 reuses the
	/// cache. Any other code returns early, but the finally block still publishes an empty list and
	/// calls the callback. Thrown exceptions are swallowed the same way.
	/// </summary>
	protected override void response (int code)
	{
		List<Announcement> listAnnouncement = null;
		bool isUpdateCache = false;
		try
		{
			switch (code) {
			case 0:
				Hashtable htAnnouncement;
				AnnouncementCacheData acData;
				// 从服务器下载最新的公告
				if (null == this.mCache) {
					htAnnouncement = new Hashtable();
					htAnnouncement["data"]	 = this.RecvData["data"];
					htAnnouncement["time"]	 = this.RecvData["time"];
					acData = CreateEmptyCache(htAnnouncement, this.mServerId, mLanguage);
				} else if (this.mCache is Hashtable) {
					htAnnouncement = this.mCache as Hashtable;
					htAnnouncement["data"]	 = this.RecvData["data"];
					htAnnouncement["time"]	 = this.RecvData["time"];
					acData = new AnnouncementCacheData(htAnnouncement, this.mServerId, mLanguage);
				} else if (this.mCache is AnnouncementCacheData) {
					// Updates the raw hashtable that is already cached and parses it again into a
					// new entry, so the callback gets the new list.
					acData = this.mCache as AnnouncementCacheData;
					htAnnouncement = acData.mRawData;
					htAnnouncement["data"]	 = this.RecvData["data"];
					htAnnouncement["time"]	 = this.RecvData["time"];
					acData = new AnnouncementCacheData(htAnnouncement, this.mServerId, mLanguage);
				} else {
					throw new Exception("Unknown cache type: " + this.mCache.GetType().Name);
				}
				listAnnouncement = acData.mListAnnouncement;
				isUpdateCache = true;
				break;
			// Here only a null cache marks the disk copy for saving. A cached entry keeps its old
			// mLastRequestTimeLocal, so after 1800 seconds the next lookup asks the server again.
			case -1:	// 没有新的公告
				if (null == this.mCache) {
					listAnnouncement = CreateEmptyCache(new Hashtable(), this.mServerId, mLanguage).mListAnnouncement;
					isUpdateCache = true;
				} else if (this.mCache is Hashtable) {
					listAnnouncement = new AnnouncementCacheData(this.mCache as Hashtable, this.mServerId, this.mLanguage).mListAnnouncement;
				} else if (this.mCache is AnnouncementCacheData) {
					listAnnouncement = (this.mCache as AnnouncementCacheData).mListAnnouncement;
				} else {
					throw new Exception("Unknown cache type: " + this.mCache.GetType().Name);
				}
				break;
			default:	// 请求出错
				return;
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			// The whole table is saved as JSON only when new data was stored, and nothing is
			// written if the table is null at that point.
			if (isUpdateCache) {
				if (null != sHtAnnouncement) {
					string s = Json.Encode(sHtAnnouncement);
					PlayerPrefs.SetString("AnnoCache", s);
				}
			}
			OnAnnouncementReceived(listAnnouncement, this.mCallback);
		}
	}
	
	public override bool IsSequenced
	{
		get{return false;}
	}
	
	/// <summary>
	/// A null list is replaced by an empty one, so announcemnets is never set to null. The callback
	/// itself must not be null.
	/// </summary>
	private static void OnAnnouncementReceived(List<Announcement> listAnnouncement, System.Action callback)
	{
		if (null == listAnnouncement) {
			listAnnouncement = new List<Announcement>();
		}
		XCPlayerManager.instance.announcemnets = listAnnouncement;
		callback();
	}
	
	/// <summary>
	/// Looks in memory first. If 1800 seconds (30 minutes) or more have passed since that entry's
	/// local request time, it asks the server with the stored server time; otherwise it answers at
	/// once. Next it tries the disk copy, and last a full request with time 0.
	/// </summary>
	public static void GetFromCacheOrServer(int serverId, System.Action callback)
	{
		string language = ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language];
		AnnouncementCacheData acData = null;
		
		// 取内存中的缓存
		if (sDictAnnouncement.TryGetValue(serverId.ToString() + "-" + language, out acData)) {
			if (EFUtility.UnixTimeStamp - acData.mLastRequestTimeLocal >= 1800L) {	// 距离上一次请求超过指定时间，再次从服务器请求
				new EvtGetAnnouncement(serverId, acData.mLastRequestTime, language, acData, callback);
			} else {
				OnAnnouncementReceived(acData.mListAnnouncement, callback);
			}
			return;
		}
		
		// 初始化硬盘中的缓存
		if (null == sHtAnnouncement) {
			InitAnnouncementCache();
		}
		
		// 取硬盘中的缓存
		Hashtable htServerData = sHtAnnouncement[serverId.ToString()] as Hashtable;
		if (null != htServerData) {
			Hashtable htLanguageData = htServerData[language] as Hashtable;
			if (null != htLanguageData) {
				try {
					new EvtGetAnnouncement(serverId, Convert.ToInt64(htLanguageData["time"]), language, htLanguageData, callback);
					return;
				} catch {
				}
			}
		}
		
		// 如果没有任何缓存，则从服务端取
		new EvtGetAnnouncement(serverId, 0L, language, null, callback);
	}
	
	/// <summary>
	/// 初始化硬盘中的请求缓存
	/// </summary>
	private static void InitAnnouncementCache()
	{
		// A missing, undecodable or non-table value leaves an empty table, so later lookups never
		// see null.
		string json = PlayerPrefs.GetString("AnnoCache");
		if (false == string.IsNullOrEmpty(json)) {
			try {
				sHtAnnouncement = Json.Decode(json) as Hashtable;
				if (null != sHtAnnouncement) {
					return;
				}
			}
			catch (Exception) {
			}
		}
		
		sHtAnnouncement = new Hashtable();
	}
	
	private static AnnouncementCacheData CreateEmptyCache(Hashtable htRawAnnoData, int serverId, string language)
	{
		string sServerId = serverId.ToString();
		// Overwrites any stored raw data for this server and language, and creates the per-server
		// table when it is missing.
		Hashtable htServerData = sHtAnnouncement[sServerId] as Hashtable;
		if (null == htServerData) {
			htServerData = new Hashtable();
			sHtAnnouncement[sServerId] = htServerData;
		}
		htServerData[language] = htRawAnnoData;
		return new AnnouncementCacheData(htRawAnnoData, serverId, language);
	}
	
	/// <summary>
	/// 清除所有缓存
	/// </summary>
	public static void ClearCache()
	{
		// Only the in-memory state is dropped. The PlayerPrefs copy stays, so the next lookup
		// reloads it from disk.
		sHtAnnouncement = null;
		sDictAnnouncement.Clear();
	}
	
	/// <summary>
	/// 在用户更换账号时清除缓存
	/// </summary>
	public static void Clear()
	{
		// Same effect as ClearCache.
		sHtAnnouncement = null;
		sDictAnnouncement.Clear();
	}
}

public class EvtGetBattleIds : WWWMessage
{
	private string api_name = "api.getBattleIds";
	public List<string> BattleIDList = new List<string> ();
	
	public EvtGetBattleIds ()
	{
	}
	
	public void setData ()
	{
		AddData ("api_name", api_name);
	}
	
	/// <summary>
	/// On a true "ret" the list is replaced by each entry's "id". Otherwise the previous contents
	/// stay.
	/// </summary>
	public bool getData (){
		if ((bool)RecvData ["ret"]) {
			BattleIDList.Clear ();
			ArrayList idsData = RecvData ["ids"] as ArrayList;
			for (int i = 0; i < idsData.Count; i++) {
				Hashtable element = idsData [i] as Hashtable;
				BattleIDList.Add ((string)element ["id"]);
			}
			return true;
		}
		return false;
	}
}
