/*
 * Collects pending local changes into one api.cmdsCall sync request and applies the server's
 * reply. setData adds each section only when its flag or pending list is set, clears it while
 * copying, and returns whether anything was added. api_name, client and ct go into every request.
 * getData checks the reply for a clock error, a training error, shield purchases and a gem
 * mismatch, and returns true only when a gem count was accepted.
 */
using System.Collections;
using AchievementData;

public class EvtCmdCall: WWWMessage
{

	private string api_name = "api.cmdsCall";

	/// <summary>
	/// Soldier levels are read for 10 consecutive object ids starting at AID_Footman, and magic
	/// levels for 2 ids starting at TMID_Metro.
	/// </summary>
	private const int kSoldierCount = 10;
	private const int kSoldierIdBase = (int)EFObjectID.AID_Footman;
	private const int kMagicCount = 2;
	private const int kMagicIdBase = (int)EFObjectID.TMID_Metro;
	/// <summary>
	/// Error codes passed to MessageNeedReset when the reply has code -1 or a gem count below the
	/// checked value.
	/// </summary>
	private const int kCodeTimeError = -10000;
	private const int kCodeGemCheckError = 3001;

	public EvtCmdCall()
	{
	}

	public bool setData(bool isQuit = false)
	{
		bool needPost = false;

		MePlayerData player = XCPlayerManager.Me;

		AddData("api_name", api_name);
		AddData("client", "1");

		if (isQuit)
		{
			AddData("quit", 1);
		}

		AddData("ct", (int)EFGlobal.ServerTimeStamp);

		if (player.deleteBuildingList.Count > 0)
		{
			ArrayList list = RequireArrayList("build_ids");
			for (int i = 0; i < player.deleteBuildingList.Count; i++)
			{
				AddData(list, player.deleteBuildingList[i]);
			}
			player.deleteBuildingList.Clear();
			needPost = true;
		}

		// A null result means there is no building data to send; otherwise each entry of its map
		// list is copied into build_list.
		Hashtable mapData = XCDataManager.instance.SaveToString(false,true);
		if (null != mapData)
		{
			ArrayList map = mapData["map"] as ArrayList;
			ArrayList list = RequireArrayList("build_list");
			for (int i = 0; i < map.Count; i++)
			{
				AddData(list, map[i] as Hashtable);
			}
			needPost = true;
		}

		ArrayList dataList = RequireArrayList("mission_list");
		foreach(AchievementBasePreData cd in AchievementPreData.sInstance.data)
		{
			// Each dirty achievement is sent as its id, completed step and raw value, and its
			// dirty flag is reset so it is sent once.
			if (cd.IsDirty)
			{
				Hashtable ht = new Hashtable();
				AddData(ht, "id", cd.Id);
				AddData(ht, "compelete_lv", cd.CompletedStep);
				AddData(ht, "value", cd.RawCurrentValue);
				AddData(dataList, ht);
				
				cd.IsDirty = false;
				needPost = true;
			}
		}
		CheckArrayList("mission_list");
		
		if (player.NeedUpdateShieldEndTime)
		{
			AddData("timestamp", player.GetShieldTime());
			player.NeedUpdateShieldEndTime = false;
			needPost = true;
		}

		ArrayList itemList = RequireArrayList("item_list");
		foreach (EFItem item in XCPlayerManager.instance.items.itemData)
		{
			if (item.isDirty)
			{
				AddData(itemList, (int)item.objectID);
				item.isDirty = false;
				needPost = true;
			}
		}
		CheckArrayList("item_list");

		if (player.NeedUpdateNickName)
		{
			AddData("nickname", player.GetNickName());
			player.NeedUpdateNickName = false;
			needPost = true;
		}
		
		if (player.NeedUpdateGem)
		{
			// Only a nonzero gem delta is sent, together with a SetCheckGem call and the geu value
			// from ResetDiamondUsage. NeedUpdateGem is cleared even when the delta is zero, and
			// that case leaves needPost unchanged.
			if (player.GetAddGem() != 0)
			{
				AddData("gem", player.GetAddGem());
				player.SetCheckGem();
				AddData("geu", player.ResetDiamondUsage());
				needPost = true;
			}
			player.NeedUpdateGem = false;
		}

		if (player.NeedUpdateFood)
		{
			AddData("oil", player.GetFood());
			player.NeedUpdateFood = false;
			needPost = true;
		}

		if (player.NeedUpdateGold)
		{
			AddData("gold", player.GetGold());
			player.NeedUpdateGold = false;
			needPost = true;
		}

		if (player.NeedUpdateExp)
		{
			AddData("exp", player.GetExp());
			player.NeedUpdateExp = false;
			needPost = true;
		}

		if (player.NeedUpdateAcheivePoint)
		{
			AddData("achieve_point", player.GetAcheivePoint());
			player.NeedUpdateAcheivePoint = false;
			needPost = true;
		}

		if (player.NeedUpdateCastleStatus)
		{
			AddData("castle", player.GetCastleStatus());
			player.NeedUpdateCastleStatus = false;
			needPost = true;
		}

		if (player.NeedUpdateSoldierLevel)
		{
			string str = string.Empty;
			// Levels are joined with ';' and no trailing separator, so ten levels such as
			// 3,1,...,2 become "3;1;...;2" with nine separators.
			for (int i = 0; i < kSoldierCount; i++)
			{
				if (i == kSoldierCount - 1)
				{
					str += player.GetSoldierLevel((EFObjectID)(kSoldierIdBase + i)).ToString();
				}
				else
				{
					str += player.GetSoldierLevel((EFObjectID)(kSoldierIdBase + i)).ToString() + ';';
				}
			}
			AddData("solider_levels", str);

			player.NeedUpdateSoldierLevel = false;
			needPost = true;
		}

		if (player.NeedUpdateMagicLevel)
		{
			string str = string.Empty;
			// The two magic levels are joined the same way; levels 2 and 1 give "2;1".
			for (int i = 0; i < kMagicCount; i++)
			{
				if (i == kMagicCount - 1)
				{
					str += player.GetMagicLevel((EFObjectID)(kMagicIdBase + i)).ToString();
				}
				else
				{
					str += player.GetMagicLevel((EFObjectID)(kMagicIdBase + i)).ToString() + ';';
				}
			}
            
            player.NeedUpdateMagicLevel = false;

			AddData("maglvs", str);
           
			needPost = true;
		}

		if (player.NeedUpdateNatureUpdateTime)
		{
			AddData("obstacle_update_ts", player.GetNatureTime().ToString());
			player.NeedUpdateNatureUpdateTime = false;
			needPost = true;
		}

		if (player.NeedUpdateTownCenterLevel)
		{
			AddData("town", player.GetTownCenterLevel().ToString());
			player.NeedUpdateTownCenterLevel = false;
			needPost = true;
		}

		if (player.NeedUpdateTutorial)
		{
			AddData("tutorial", player.GetTutorial().ToString());
			player.NeedUpdateTutorial = false;
			needPost = true;
		}

		// Unlike the lists above, hero_list is built locally and added only when at least one hero
		// is dirty.
		ArrayList heroList = new ArrayList();
		foreach (HeroData heroData in player.heroDict.Values)
		{
			if (true == heroData.IsDirty)
			{
				Hashtable ht = new Hashtable();
				ht["hero_id"] = heroData.objectID;
				ht["level"] = (int)heroData.level;
				ht["slot_index"] = heroData.slotIndex;
				ht["slot_attack_index"] = heroData.slotAttackIndex;
				ht["hp"] = (int)heroData.hp;
				ht["exp"] = heroData.exp;
				ht["recover_start_time"] = (int)heroData.recoverStartTime;
				ht["position"] = heroData.defencePos;
				ht["pvp_pos"] = heroData.PvPPos;
				ht["pvp_id"] = heroData.PvPFormID;
				heroList.Add(ht);
				heroData.IsDirty = false;
			}
		}
		if (heroList.Count != 0)
		{
			AddData("hero_list", heroList);
			needPost = true;
		}

		// The tr list first gets a bare type code for each set training flag, then one grouped
		// entry for each run of queued training changes.
		ArrayList trList = RequireArrayList("tr");

		if (EFGameManager.instance.mNeedUpdateTrainLevel)
		{
			trList.Add((int)ArmyDataEx2.DataType.ChangeTrainLevel);
			EFGameManager.instance.mNeedUpdateTrainLevel = false;
			needPost = true;
		}

		if (EFGameManager.instance.mNeedUpdateFinishArmy)
		{
			trList.Add((int)ArmyDataEx2.DataType.FinishArmy);
			EFGameManager.instance.mNeedUpdateFinishArmy = false;
			needPost = true;
		}
		if (EFGameManager.instance.mNeedUpdateFinishMagic)
		{
			trList.Add((int)ArmyDataEx2.DataType.FinishMagic);
			EFGameManager.instance.mNeedUpdateFinishMagic = false;
			needPost = true;
		}


		// Consecutive entries with the same mDateType merge into one list that starts with the
		// type. When the type changes at j, i becomes j - 1, so the loop's i++ resumes at j; at
		// the last entry i becomes j, which ends the loop. Example: types A, A, B give [A, a1, n1,
		// a2, n2] and [B, b1, n1].
		if (EFGameManager.instance.mTrainDataList.Count > 0)
		{
			for (int i = 0; i < EFGameManager.instance.mTrainDataList.Count; i ++)
			{
				ArmyDataEx2 t1 = EFGameManager.instance.mTrainDataList[i];
				ArrayList Al = new ArrayList();
				Al.Add((int)t1.mDateType);
				for (int j = i; j < EFGameManager.instance.mTrainDataList.Count; j ++)
				{
					ArmyDataEx2 t2 = EFGameManager.instance.mTrainDataList[j];
					if (t1.mDateType == t2.mDateType)
					{
						// This range test relies on the four removal types lying between
						// RemoveFromTemple and RemoveFromTrainBuf in the enum. Each removal entry
						// also gets a slot position: temple types read it from magicTrain and
						// train types from armyTrain, each from either its train list or its
						// buffer.
						if (t1.mDateType >= ArmyDataEx2.DataType.RemoveFromTemple && t1.mDateType <= ArmyDataEx2.DataType.RemoveFromTrainBuf)
						{
							if (t2.mDateType == ArmyDataEx2.DataType.RemoveFromTemple)
							{
								AddData(Al, EFGameManager.instance.magicTrain.GetTrainListPos(t2.mSlotID));
							}
							else if (t2.mDateType == ArmyDataEx2.DataType.RemoveFromTempleBuf)
							{
								AddData(Al, EFGameManager.instance.magicTrain.GetBufferListPos(t2.mSlotID));
							}
							else if (t2.mDateType == ArmyDataEx2.DataType.RemoveFromTrain)
							{
								AddData(Al, EFGameManager.instance.armyTrain.GetTrainListPos(t2.mSlotID));
							}
							else if (t2.mDateType == ArmyDataEx2.DataType.RemoveFromTrainBuf)
							{
								AddData(Al, EFGameManager.instance.armyTrain.GetBufferListPos(t2.mSlotID));
							}
							AddData(Al, EFUtility.TID_C2S(t2.avatar_id));
							AddData(Al, t2.num);
						}
						else
						{
							AddData(Al, EFUtility.TID_C2S(t2.avatar_id));
							AddData(Al, t2.num);
						}
						if (j == EFGameManager.instance.mTrainDataList.Count - 1)
						{
							trList.Add(Al);
							i = j;
						}
					}
					else
					{
						trList.Add(Al);
						i = j - 1;
						break;
					}
				}
			}
			// Start times are synced from the finished tr list. The queue and empty slots are
			// cleared only after every slot position above has been looked up.
			XCPlayerManager.instance.mArmyData.SyncStartTime(trList);
			XCPlayerManager.instance.mMagicData.SyncStartTime(trList);
			needPost = true;
			EFGameManager.instance.mTrainDataList.Clear();
			EFGameManager.instance.magicTrain.ClearEmptyInList();
			EFGameManager.instance.armyTrain.ClearEmptyInList();
		}


		return needPost;
	}

	/// <summary>
	/// Sends only the tutorial value and adds api_name only when there is something to send.
	/// Otherwise it adds nothing and returns false.
	/// </summary>
	public bool setDataDurTutorial()
	{
		PlayerData player = XCPlayerManager.instance.Player;
		
		if (player.NeedUpdateTutorial)
		{
			AddData("api_name", api_name);
			AddData("tutorial", player.GetTutorial());
			player.NeedUpdateTutorial = false;
			return true;
		}
		return false;
	}

	public bool getData()
	{
		bool changeData = false;

		MePlayerData player = XCPlayerManager.Me;

		// A code of -1 triggers MessageNeedReset with kCodeTimeError and skips all further
		// processing.
		if (System.Convert.ToInt32(RecvData["code"]) == -1)
		{
			EFGlobal.instance.MessageNeedReset(kCodeTimeError, kCodeTimeError.ToString());
			return false;
		}

		if (RecvData.ContainsKey("tr"))
		{
            Hashtable ht = RecvData["tr"] as Hashtable;
            // A training error code under "e" triggers MessageNeedReset and stops processing.
            // Otherwise an event_score, if present, updates the task event score.
            if (ht.ContainsKey("e"))
            {
                EFGlobal.instance.MessageNeedReset(System.Convert.ToInt32(ht["e"]), 
                    COCLocalization.L.MSG_TrainingCheckError);
                return false;
            }
            else if (ht.ContainsKey("event_score"))
            {
                EmpireTaskExtraData.Instance.EventScore = System.Convert.ToInt32(ht["event_score"]);
            }
		}
		
		if (RecvData["item"] != null)
		{
			ArrayList itemList = RecvData["item"] as ArrayList;
			for (int i = 0; i < itemList.Count; i++)
			{
				EFObjectID oid = (EFObjectID)System.Convert.ToInt32(itemList[i]);
				// For each of the three shield items in the reply, a success tip is shown, the gem
				// count is taken from the reply and the processing mask is hidden.
				if (oid == EFObjectID.IID_SHIELD_DAY ||
					oid == EFObjectID.IID_SHIELD_2DAY ||
					oid == EFObjectID.IID_SHIELD_WEEK)
				{
					EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IRT_CHK_SUCCESS, UnityEngine.Color.green);
					player.InitGem(System.Convert.ToInt32(RecvData["gem"]));
					if (ProcessingMask.IsActive)
					{
						ProcessingMask.Hide();
					}
				}
			}
		}
		// This flag is cleared on every reply that passes the error checks above.
		player.WaitUpdateShieldEndTimeUI = false;
		if (ProcessingMask.IsActive && RecvData["gem"] != null)
		{
			int gem = System.Convert.ToInt32(RecvData["gem"]);
			// While the processing mask is active, a reply gem count at or above GetCheckGem is
			// accepted, e.g. 120 against a check of 100. A lower count such as 90 triggers
			// MessageNeedReset with code 3001 and leaves changeData false.
			if(gem >= player.GetCheckGem())
			{
				player.InitGem(System.Convert.ToInt32(RecvData["gem"]));
				changeData = true;
			}
			else
			{
				EFGlobal.instance.MessageNeedReset(kCodeGemCheckError, kCodeGemCheckError.ToString());
			}
			
		}
		return changeData;
	}
}
