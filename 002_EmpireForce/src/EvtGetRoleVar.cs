/*
 * Requests a role's full profile and writes it onto either the local player or the shared opponent
 * record. setData stores the query mode, which getData and GetFriendTroops later read, so the same
 * instance must handle both the request and the reply. Mode 0 fills the player, its item-manager
 * hero list, training storage and online reward state; modes 1 and 2 both fill the opponent and
 * replace its heroes. A nonzero "code" makes getData return with nothing changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EmpireForce;

public class EvtGetRoleVar : WWWMessage
{
    private string api_name = "api.getRoleVar";
    private string GUID;
    public string NickName;
    public int Gem;
    public int Gold;
    public int Food;
    public int Exp;
    public int AcheivePoint;
    /// <summary>
    /// Set by setData and read after the reply; if setData never ran, its default of 0 makes the
    /// reply count as the player's.
    /// </summary>
    private int _mode;

    public EvtGetRoleVar() { }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="mode">Query mode.</param>
    public void setData(int mode, bool isCityWar = false)
    {
        //mode is query mode: player, opponent, friend
        _mode = mode;
        //add api_name
        AddData("api_name", api_name);

        // Modes 1 and 2 send the current opponent's GUID, so Opponent must be set before the
        // request; any mode other than 0, 1 or 2 adds neither uid nor var_name.
        switch (mode)
        {
            case 0:
            {
                //text            
                AddData("var_name", "$p");                
                break;
            }

            case 1:
            {
                AddData("uid", XCPlayerManager.instance.Opponent.GUID);
                //text            
                AddData("var_name", "$o");
                break;
            }

            case 2:
            {
                AddData("uid", XCPlayerManager.instance.Opponent.GUID);
                //text            
                AddData("var_name", "$f");
                break;
            }
        }
        // A city-war query adds the extra "li" flag in every mode.
        if (isCityWar)
            AddData("li", "cw");
    }


    /// <summary>
    /// Gets the data.
    /// </summary>
    public void getData()
    {
        // Nothing is parsed or changed unless "code" is 0.
        if (GetInteger("code") != 0) return;
        PlayerData data;

        Hashtable message = RecvData;
        // Only mode 0 counts as the player; modes 1 and 2 both write into Opponent.
        bool isPlayer = _mode == 0;
        GUID = (string)RecvData["uid"];
        NickName = (string)RecvData["nickname"];
        Gem = Convert.ToInt32(RecvData["gem"]);
        AcheivePoint = Convert.ToInt32(RecvData["achieve_point"]);
        Exp = Convert.ToInt32(RecvData["exp"]);
        Gold = Convert.ToInt32(RecvData["gold"]);
        Food = Convert.ToInt32(RecvData["oil"]);
        if (isPlayer)
        {
            data = XCPlayerManager.instance.Player;
            // Tutorial progress, star and event score are stored only for the player.
            data.InitTutorial(GetInteger("tutorial"));
			
			EmpireTaskExtraData.Instance.m_Pep =GetInteger("star");
			EmpireTaskExtraData.Instance.EventScore = GetInteger("event_score");
        }
        else
        {
            data = XCPlayerManager.instance.Opponent;
            // The opponent's heroes are rebuilt from scratch; the player's are not cleared, so
            // player heroes missing from this reply remain.
            data.heroDict.Clear();
        }
        if (message.ContainsKey("s_rank"))
            data.sRank = Convert.ToInt32(RecvData["s_rank"]);
        if (message.ContainsKey("g_rank"))
            data.gRank = Convert.ToInt32(RecvData["g_rank"]);
        data.GUID = GUID;
        data.InitNickName(NickName);
        data.InitGem(Gem);
        data.InitGold(Gold);
        data.InitFood(Food);
        data.InitExp(Exp);
        data.InitAcheivePoint(AcheivePoint);
        data.InitShieldTime(Convert.ToInt32(RecvData["shield_end_time"]));
        
        // A string value for the obstacle timestamp takes the fixed large fallback instead of
        // being converted; every other value must convert to double.
        if(!(RecvData["obstacle_update_ts"] is string))
            data.InitNatureTime(Convert.ToDouble(RecvData["obstacle_update_ts"]));
        else
            data.InitNatureTime(9.223372036854776E+18);

        // A string or missing union clears the guild info; only a hashtable sets it.
        if (RecvData["union"] is string)
        {
            XCGuildManager.instance.ClearGuildInfo(data);
        }
        else
        {
            Hashtable newUnion = RecvData["union"] as Hashtable;
            if (newUnion != null)
            {
                XCGuildManager.instance.SetGuildInfo(data, newUnion);
            }
            else
            {
                XCGuildManager.instance.ClearGuildInfo(data);
            }
        }

        if (message.ContainsKey("union_left_ts"))
            data.GuildInfo.LeftTime = GetLongInteger("union_left_ts");

        //parse soldier level
        string strSoldierLevel = (string)RecvData["solider_levels"];
        // Levels come as one semicolon-separated string whose position picks the soldier, e.g.
        // "3;1" sets AID_Footman to 3 and the next ID to 1; "solider_levels" must be present and
        // every segment must be an integer, since int.Parse throws otherwise.
        string[] soldierLevelArray = strSoldierLevel.Split(';');
        data.PreInitSoldierLevel();
        for (int j = 0; j < soldierLevelArray.Length; ++j)
        {
            data.InitSoldierLevel((EFObjectID)((int)EFObjectID.AID_Footman + j), int.Parse(soldierLevelArray[j]));
        }
        //parse magic level
        data.PreInitMagicLevel();
        if (RecvData.ContainsKey("maglvs"))
        {
            string strMagicLevel = (string)RecvData["maglvs"];
            if (!String.IsNullOrEmpty(strMagicLevel))
            {
                string[] magicLevelArray = strMagicLevel.Split(';');
                for (int j = 0; j < magicLevelArray.Length; ++j)
                {
                    data.InitMagicLevel((EFObjectID)((int)EFObjectID.TMID_Metro + j), int.Parse(magicLevelArray[j]));
                }
            }
        }

        //add heros
		XCItemDataManager itemDataManager = XCItemDataManager.Instance;
		if (isPlayer)
		{
			// The item manager's own hero list is rebuilt only for the player, in the same order
			// as hero_list.
			itemDataManager.SelfData.heros.Clear();
		}

        ArrayList al = RecvData["hero_list"] as ArrayList;
        for (int i = 0; i < al.Count; i ++)
        {
            Hashtable o = al[i] as Hashtable;
            HeroData heroData = new HeroData();
            heroData.objectID = Convert.ToInt32(o["hero_id"]);
            heroData.level = Convert.ToInt32(o["level"]);
            heroData.slotIndex = Convert.ToInt32(o["slot_index"]);
            if(o.ContainsKey("slot_attack_index"))
                heroData.slotAttackIndex = Convert.ToInt32(o["slot_attack_index"]);
            else
                heroData.slotAttackIndex = Convert.ToInt32(o["slot_index"]);
            heroData.starValue = Convert.ToInt32(o["star"]);
            heroData.hp = Convert.ToInt32(o["hp"]);
            heroData.exp = Convert.ToInt32(o["exp"]);
            heroData.recoverStartTime = Convert.ToInt32(o["recover_start_time"]);
            heroData.defencePos = Convert.ToInt32(o["position"]);
            // A missing or empty "pvp_pos" becomes -1.
            if (o["pvp_pos"] != null && !o["pvp_pos"].Equals(string.Empty))
                heroData.PvPPos = Convert.ToInt32(o["pvp_pos"]);
            else
                heroData.PvPPos = -1;
            if (o["pvp_id"] != null && !o["pvp_id"].Equals(string.Empty))
            {
                heroData.PvPFormID = Convert.ToInt32(o["pvp_id"]);
                // A form ID past the end of the predefined form table falls back to 0, e.g.
                // "pvp_id" 5 with three forms gives 0; a missing or empty ID also gives 0.
                if (heroData.PvPFormID >= PvPPredefinedData.Instance.pvpForm.Length)
                    heroData.PvPFormID = 0;
            }
            else
                heroData.PvPFormID = 0;

            if(o.ContainsKey("equipment_list"))
            {
                List<EmpireForce.Item> equips = XCItemDataManager.Instance.deserializeItems(o["equipment_list"]);
                EmpireForce.Item _item = null;
                foreach (EmpireForce.Item eq in equips)
                {
                    // For the player, each equipment entry is swapped for the item manager's item
                    // with the same GUID, so the hero shares the inventory's objects; opponents
                    // keep the deserialized items.
                    if(isPlayer)
                    {
                        _item = XCItemDataManager.Instance.getItemByGuid(eq.item_guid, null);
                        heroData.equipment_list.Add(_item);
                    }else{
                        heroData.equipment_list.Add(eq);
                    }
                }
            }

            heroData.IsDirty = false;
            EFObjectID key = (EFObjectID)heroData.objectID;
            // The player's existing entry for this hero is removed first so Add receives a free
            // key; the opponent's dictionary was cleared above.
            if (isPlayer && data.heroDict.ContainsKey(key))
            {
                data.heroDict.Remove(key);
            }
            data.heroDict.Add(key, heroData);
            if (isPlayer)
			{
				itemDataManager.SelfData.heros.Add(heroData);
			}
        }

        if (message.ContainsKey("head"))
        {
            Hashtable logoInfo = RecvData["head"] as Hashtable;

            data.CurLogo = (EFObjectID)Convert.ToInt32(logoInfo["id"]);
            ArrayList unlockIDs = logoInfo["ids"] as ArrayList;
            // The unlocked logo list is replaced, not merged.
            data.LogoUnlockFlag.Clear();
            for(int i = 0; i < unlockIDs.Count; i ++)
            {
                data.LogoUnlockFlag.Add((EFObjectID)Convert.ToInt32(unlockIDs[i]));
            }
        }

        //tournament
        if(message.ContainsKey("league"))
        {
            data.mTournamentRank = Convert.ToInt32(message["league"]);
            if((int)data.mTournamentRank < 0)
                data.mTournamentRank = 0;
            // Old and new league ranks start equal, so loading a profile never shows a rank change
            // by itself; a negative value becomes 0 first.
            data.mTournamentOldRank = data.mTournamentRank;
        }
        //player force level
        if(message.ContainsKey("power"))
        {
            data.FORCE_ID = EFUtility.ConvertServerForce(Convert.ToInt32(message["power"]));
        }

        //medal
        if(message.ContainsKey("medal"))
        {
            ArrayList medal = RecvData["medal"] as ArrayList;
            // The medal array holds the total at index 0 and the current count at index 1.
            data.CurMedalNum = Convert.ToInt32(medal[1]);
            data.TotleMedalNum = Convert.ToInt32(medal[0]);
        }

        if (message.ContainsKey("skill"))
        {
            Hashtable player_skills = RecvData["skill"] as Hashtable;
            data.mSkillAvaterData.mArrangedSkillList.Clear();
            data.mSkillAvaterData.mSkillAvaterList.Clear();
            // Each "skills" entry is a two-item list of item code and experience; "use" must hold
            // strings, since the foreach casts each element to string.
            ArrayList skills = player_skills["skills"] as ArrayList;
            ArrayList used_skills = player_skills["use"] as ArrayList;
            foreach (object skill in skills)
            {
                ArrayList skill_data = skill as ArrayList;
                SkillAvaterExpData exp_data = new SkillAvaterExpData();
                exp_data.itemCode = skill_data[0] as string;
                exp_data.exp = Convert.ToInt32(skill_data[1]);
                data.mSkillAvaterData.mSkillAvaterList.Add(exp_data);                   
            }
            foreach (string avater_id in used_skills)
            {
                data.mSkillAvaterData.mArrangedSkillList.Add(avater_id);
            }

        }

        if (isPlayer)
        {
            if (message.ContainsKey("tr"))
            {
                XCPlayerManager playManager = XCPlayerManager.instance;
                TrainingData soldierData = playManager.mArmyData;
                TrainingData magicData = playManager.mMagicData;

                Hashtable tr = RecvData["tr"] as Hashtable;

                // Soldier and magic training read their data from the same table under the "a" and
                // "b" key families.
                soldierData.Init(tr, "a", "ar", "at", "as", "ae");
                magicData.Init(tr, "b", "br", "bt", "bs", "be");

                // extra storage
                if (tr.ContainsKey("c"))
                {
                    ArrayList array = tr["c"] as ArrayList;
                    // "c" is a flat list of server ID and count pairs, e.g. [id1, 4, id2, 7] adds
                    // 4 of id1 and 7 of id2; TID_S2C converts each ID, and IDs at or above
                    // ServerMagicBase go to magic storage, the rest to soldier storage.
                    for (int i = 0; i < array.Count; i += 2)
                    {
                        int serverID = Convert.ToInt32(array[i]);
                        EFObjectID objectID = EFUtility.TID_S2C(serverID);
                        int count = Convert.ToInt32(array[i + 1]);

                        if (serverID >= EFUtility.ServerMagicBase)
                        {
                            magicData.AddStorage(objectID, count);
                        }
                        else
                        {
                            soldierData.AddStorage(objectID, count);
                        }
                    }
                }
            }
            //Online reward info            
            if (message.ContainsKey("online"))
            {
                ArrayList timedInfo = RecvData["online"] as ArrayList;
                // The "online" array holds step, total time and timestamp at indexes 0, 1 and 2.
                XCPlayerManager.instance.OnlineRewardStep = (WorseInt)Convert.ToInt32(timedInfo[0]);
	            XCPlayerManager.instance.OnlineTotleTime = Convert.ToInt32(timedInfo[1]);
	            XCPlayerManager.instance.OnlineTimeStamp = Convert.ToInt32(timedInfo[2]);
            }
            else
                XCPlayerManager.instance.OnlineRewardStep = int.MaxValue;
        }
    }

    #region For World Map UI and Friend
	/// <summary>
	/// Returns the raw pair list under "tr" and "c" only for a mode 2 reply, otherwise null; it
	/// reads the last reply, so call it only after the response has arrived.
	/// </summary>
	internal ArrayList GetFriendTroops()
	{
		if (_mode == 2 && RecvData.ContainsKey("tr"))
		{
			Hashtable tr = RecvData["tr"] as Hashtable;
			if (tr.ContainsKey("c"))
			{
				return tr["c"] as ArrayList;

			}
		}
		return null;
	}
	#endregion
}
