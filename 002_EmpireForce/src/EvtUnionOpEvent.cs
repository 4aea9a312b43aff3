/*
 * Sends union operations to one endpoint: each setData variant picks a command, and getData reads
 * the reply. Only the getMembers reply is processed. It fills the guild detail and member list,
 * then splits the union's reputation pool among members by recent activity and rank.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EvtUnionOpEvent: WWWMessage
{
	private string api_name = "union.unionOp";
	
	public UnionActType		ActType;
	public string			GuildId;
	
	public EvtUnionOpEvent()
	{
		
	}
	
	public void setDataAdd(string guild_id)
	{
		ActType = UnionActType.Add;
		AddData("api_name", api_name);
		AddData("cmd", "add");
		AddData("union_id", guild_id);
		GuildId = guild_id;
	}
	
	public void setDataKick(string kick_uid)
	{
		ActType = UnionActType.Kick;
		AddData("api_name", api_name);
		AddData("cmd", "kick");
		AddData("kick_uid", kick_uid);
	}
	
	public void setDataQuit()
	{
		ActType = UnionActType.Quit;
		AddData("api_name", api_name);
		AddData("cmd", "quit");
	}
	
	public void setDataGetNumbers(string guild_id)
	{
		ActType = UnionActType.Get;
		AddData("api_name", api_name);
		AddData("cmd", "getMembers");
		AddData("union_id", guild_id);
		GuildId = guild_id;
	}

	public bool getData ()
	{
		// A reply with a false "ret" fails; a reply with no "ret" key counts as success.
		if (RecvData.ContainsKey ("ret") && !GetBoolean ("ret")) {
			return false;
		}
		if (ActType == UnionActType.Get) {
			Hashtable msgTable = RecvData;
			long time = EFGlobal.ServerTimeStamp;
			if (msgTable != null) {
				GuildDetailData detail = XCPlayerManager.instance.guildDetail;
				int reputePool = Convert.ToInt32 (msgTable ["repute"]);
				detail.MaxCount = Convert.ToInt32 (msgTable ["max_num"]);
				detail.Description = (string)msgTable ["slogan"];
				detail.RequirementId = Convert.ToInt32 (msgTable ["restriction"]);
				detail.ReputationPoint = reputePool;
				detail.Level = Convert.ToInt32 (msgTable ["level"]);
				detail.Stars = Convert.ToInt32 (msgTable ["star"]);
                detail.ForceID = (EFObjectID)((int)EFObjectID.FCID_NONE + Convert.ToInt32(msgTable["power_id"]));
                detail.ForceMedalNum = (WorseInt)Convert.ToInt32(msgTable["power_score"]);
				ArrayList members = msgTable ["members"] as ArrayList;
				int membersCount = members.Count;
				List<GuildMemberDetailData> detailMemberList = detail.guildMemberDetail;
				detailMemberList.Clear ();
				for (int i = 0; i < membersCount; i++) {
					Hashtable member = (Hashtable)members [i];
					GuildMemberDetailData data = new GuildMemberDetailData ();
					
					long left = Convert.ToInt64 (member ["status"]);
					
					// Rank follows the server's member order, counted from 1.
					data.Rank = i + 1;
					data.NickName = (string)member ["nickname"];
					data.Exp = Convert.ToInt32 (member ["exp"]);
					data.UID = (string)member ["uid"];
					data.ReputationPoint = Convert.ToInt32 (member ["achieve_point"]);
					data.Job = Convert.ToInt32 (member ["role_grade"]);
					data.TroopsDonated = Convert.ToInt32 (member ["send_solider_num"]);
					data.TroopsReceived = WWWMessage.GetInteger (member ["receive_solider_num"]);
					data.Pep = Convert.ToInt32 (member ["star"]);
					data.LastLeftTime = (int)left;
					data.LogoID = (EFObjectID)WWWMessage.GetIntegerOrDefault (member ["head"], (int)EFObjectID.AVT_Normal01);
					data.Medal = Convert.ToInt32 (member ["power_score"]);
                    data.Donate = WWWMessage.GetIntegerOrDefault(member["contribute"], 0);

                    data.UnionID = GuildId;
					
					// Added to the list before its share is worked out; later steps change the
					// same object.
					detail.guildMemberDetail.Add (data);
					
					// With an empty pool every member gets 0 and the decay is skipped.
					if (reputePool == 0) {
						data.APc = 0;
						continue;
					}
					data.APc = data.ReputationPoint;
					// A status above 1 is read as a timestamp, and away time is measured against
					// the server clock. From 7 days away the points shrink by an eighth per day,
					// and from 14 days they drop to 0. For 800 points and 10 days away: 800 × (14
					// − 10) × 0.125 = 400.
					if (left > 1) {
						int awaySeconds = (int)(time - left);
						if (awaySeconds >= 14 * 86400) {
							data.APc = 0;
							continue;
						} else if (awaySeconds >= 7 * 86400) {
							data.APc = (int)Math.Round (data.APc * (14 - awaySeconds / 86400) * 0.125);
						}
					}
				}
				// Orders members by adjusted points, highest first.
				detailMemberList.Sort (
					delegate(GuildMemberDetailData u1, GuildMemberDetailData u2) {
						return u2.APc.CompareTo (u1.APc);
					});
				int index = 0;
				for (; index < membersCount; index++) {
					GuildMemberDetailData u = detailMemberList [index];
					if (u.APc == 0) {
						break;
					}
					double value = u.APc;
					// Places 1–10 earn 40% of their points, 11–20 earn 20%, 21–30 earn 10% and the
					// rest 5%, floored; 500 points in first place give 200.
					if (index < 10) {
						value *= 0.4;
					} else if (index < 20) {
						value *= 0.2;
					} else if (index < 30) {
						value *= 0.1;
					} else {
						value *= 0.05;
					}
					int count = (int)Math.Floor (value);
					
					// If a share would take the pool below zero, that member gets what is left and
					// everyone after gets 0.
					if (((reputePool = reputePool - count))
					< 0) {
						
						u.APc = reputePool + count;
						reputePool = 0;
						for (int j = index + 1; j < membersCount; j++) {
							detailMemberList [j].APc = 0;
						}
						break;
					} else {
						u.APc = count;
					}
				}
				// A leftover pool goes to the last member processed, but only when at least two
				// were processed.
				if (reputePool > 0 && index > 1) {
					detailMemberList [index - 1].APc += reputePool;
				}
				// Re-sorted with GuildMemberDetailData's own ordering.
				detailMemberList.Sort ();
			}
		}

		return true;
	}
	
	public Hashtable GetReveivedData ()
	{
		return RecvData;
	}
}
