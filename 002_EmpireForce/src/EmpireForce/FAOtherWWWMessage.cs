/*
 * Requests and responses for the arena: loading the leaderboard and recent battles, starting a
 * challenge, reporting its result, buying more challenges and searching for opponents. Each event
 * hands its endpoint name to CommonWWWEvent and handles the reply in response, writing results
 * into the static FAData fields before invoking the caller's callback. A challenge follows a fixed
 * order: EvtColosseoChallenge stores the battle id from the server, and
 * EvtColosseoChallengeComplete sends that id back and clears it. Several responses call
 * FALeaderboard.Unlock first, so it runs for every reply code.
 */
using System;
using System.Text;
using System.Collections;
using CustomPlugins;

namespace EmpireForce
{
	public class EvtRequireColosseoData: CommonWWWEvent
	{
        System.Action _callback;
        public EvtRequireColosseoData(System.Action callback)
            : base("leaderboard.getList")
        {
            _callback = callback;

            AddData("type", 3);	//type [Integer]
            // 操作类型。
            // 3为竞技场。（目前只做竞技场）
            AddData("start", 0);
            AddData("end", 9);
        }
        protected override void response(int code)
        {
            FALeaderboard.Unlock();
            switch (code)
            {
                case 0:
                    // Stores the remaining challenge count ("energy") and its refresh time from
                    // the reply.
                    FAData.sChallengeCount = this.GetInteger("energy");
                    FAData.sChallengeCountRefreshTime = this.GetLongInteger("time");

                    ArrayList leaders = this.GetArrayList("leaders");
                    FAData.sLeaderboardData = new FALeaderboardData[leaders.Count];
                    int i = 0;
                    // Each leader row is an array of five or seven values: rank, GUID, name, score
                    // and second rank, then optionally empire name and banner. Rows of any other
                    // length are skipped.
                    foreach (ArrayList e in leaders)
                    {
                        int length = e.Count;
                        if (length != 7 && length != 5) { continue; }
                        FALeaderboardData data = new FALeaderboardData()
                        {
                            mRank = WWWMessage.GetInteger(e[0]),
                            mPlayerGUID = WWWMessage.GetString(e[1]),
                            mPlayerName = WWWMessage.GetString(e[2]),
                            mScore = WWWMessage.GetInteger(e[3]),
							mSRank = WWWMessage.GetInteger(e[4]),
                        };
                        if (length == 7)
                        {
                            data.mEmpireName = WWWMessage.GetString(e[5]);
                            data.mEmpireBanner = WWWMessage.GetInteger(e[6]);
                        }
                        FAData.sLeaderboardData[i++] = data;
                    }

                    ArrayList recents = this.GetArrayList("recent");
                    FAData.sRecentBattleData = new FARecentBattleData[recents.Count];
                    i = 0;
                    // Unlike leader rows, each recent battle arrives as a JSON string that is
                    // decoded into an array. A -1 first value marks the player as defender, the
                    // fifth value is the battle time, and the optional sixth and seventh hold
                    // empire name and banner.
                    foreach (string e in recents)
                    {
                        ArrayList jo = (ArrayList)Json.Decode(e);
                        int length = jo.Count;
                        if (length != 7 && length != 5) { continue; }
                        FARecentBattleData data = new FARecentBattleData()
                        {
                            mIsDefender = (WWWMessage.GetInteger(jo[0]) == -1),
                            mPlayerGUID = WWWMessage.GetString(jo[1]),
                            mPlayerName = WWWMessage.GetString(jo[2]),
                            mScore = WWWMessage.GetInteger(jo[3]),
                            mTime = WWWMessage.GetLongInteger(jo[4])
                        };
                        if (length == 7)
                        {
                            data.mEmpireName = WWWMessage.GetString(jo[5]);
                            data.mEmpireBanner = WWWMessage.GetInteger(jo[6]);
                        }
                        FAData.sRecentBattleData[i++] = data;
                    }
                    // Reverses the server's order of recent battles; rows A, B, C received are
                    // cached as C, B, A.
                    System.Array.Reverse(FAData.sRecentBattleData);

                    _callback();
                    break;
                default:
                    // Any nonzero code goes to MessageNeedReset with a short tag, and the callback
                    // is not invoked.
                    EFGlobal.instance.MessageNeedReset(code, "GeL");
                    break;
            }
        }
	}
    [CustomAttributes.DiamondApiConsume]
	public class EvtColosseoChallenge: CommonWWWEvent
	{
		System.Action<bool> _callback;
		public EvtColosseoChallenge(System.Action<bool> callback): base("leaderboard.startbattle")
		{
			_callback = callback;
		}
		
		protected override void response (int code)
		{
			FALeaderboard.Unlock();
			switch(code)
			{
				case 0:
                    // Keeps the battle id so EvtColosseoChallengeComplete can send it back. The
                    // local count drops by one without waiting for a refresh, so 3 becomes 2.
                    FAData.sCurrentBattleId = this.GetString("b_id");
                    FAData.sChallengeCount--;
					_callback(true);
					break;
				case -1:
                    FAData.sCurrentBattleId = null;
                    FAData.sChallengeCount = 0;
					// Offers to buy challenges with diamonds; after a successful purchase,
					// FALeaderboard.Show is called with true.
					XCGameManager.instance.gemPrompUI.ConfirmUseDiamond(new FA_CConfirmUseDiamond_BuyEnergy(FALeaderboard.Show),
						string.Format ( COCLocalization.L.IBT_PURCHASEENERGYTIP, PvPPredefinedData.Instance.buyChallengeCount));
					_callback(false);
					break;
				case -3:	//能量不足
                    FAData.sCurrentBattleId = null;
                    FAData.sChallengeCount = 0;
					_callback(false);
					break;
				default:
                    FAData.sCurrentBattleId = null;
					EFGlobal.instance.MessageNeedReset (code, "StB");
					_callback(false);
					break;
			}
		}
	}
	public class EvtColosseoChallengeComplete: CommonWWWEvent
	{
        System.Action<bool, int> _callback;
        public EvtColosseoChallengeComplete(bool success, System.Action<bool, int> callback)
			: base("leaderboard.endbattle")
		{
            // The constructor reads and then clears FAData.sCurrentBattleId, so this event reports
            // each battle id at most once, along with the opponent's GUID and the win or loss
            // value from PvPPredefinedData.
            AddData("id", XCPlayerManager.instance.Opponent.GUID);
            AddData("result", success ? PvPPredefinedData.Instance.pvpWin : PvPPredefinedData.Instance.pvpFailed);
            AddData("b_id", FAData.sCurrentBattleId);
            FAData.sCurrentBattleId = null;
            _callback = callback;
		}
		
		protected override void response (int code)
		{
			switch(code)
			{
				case 0:
                    // On success the callback gets the reply's score; on failure it gets the error
                    // code in the same int argument.
                    _callback(true, this.GetInteger("score"));
					break;
				case -1:
					EFGlobal.instance.dialogUI.InitSimple(COCLocalization.L.FA_BATTLEERROR);
                    _callback(false, code);
					break;
				case -2:
					EFGlobal.instance.dialogUI.InitSimple(COCLocalization.L.FA_BATTLEERROR);
                    _callback(false, code);
					break;
				default:
					EFGlobal.instance.MessageNeedReset (code, "EnB");
                    _callback(false, code);
					break;
			}
            // Runs after every code, success or not.
            FALeaderboard.OnBattleFinished();
		}
        
	}
	public class EvtPurchaseColosseoChallengeTicket: CommonWWWEvent 
	{
        System.Action<bool> _callback;
        public EvtPurchaseColosseoChallengeTicket(System.Action<bool> callback) 
			: base("leaderboard.buyenergy")
		{
			_callback = callback;
		}
		
		protected override void response (int code)
		{
			switch(code)
			{
				case 0:
                    // Takes the challenge count and gem balance from the reply rather than
                    // adjusting them locally.
                    FAData.sChallengeCount = this.GetInteger("energy");
                    XCPlayerManager.instance.Player.InitGem(this.GetInteger("gem"));
					_callback(true);
					break;
				case -1:
					EFGlobal.instance.dialogUI.InitSimple(COCLocalization.L.SCM_NOTENOUGHDIOMAND);
                    XCPlayerManager.instance.Player.InitGem(this.GetInteger("gem"));
					break;
				default:
					EFGlobal.instance.MessageNeedReset (code, "BuE");
					break;
			}
			// Hides, for every reply code, the mask that FA_CConfirmUseDiamond_BuyEnergy.Confirm
			// shows before creating this event.
			ProcessingMask.Hide();
		}
	}
	
	public class EvtGetColosseoOpponents: CommonWWWEvent
	{
        System.Action _callback;
        public EvtGetColosseoOpponents(System.Action callback) 
			: base("leaderboard.searchHero")
		{
			_callback = callback;
		}
		
		protected override void response (int code)
		{
            FALeaderboard.Unlock();
            switch (code)
			{
				case 0:
					ArrayList jo = GetArrayList("list");
                    // The array is allocated at the full reply size and later trimmed. With an
                    // empty list it stays empty, and the player is told there is no opponent.
                    FAData.sOpponentsData = new FALeaderboardData[jo.Count];
                    if (jo.Count == 0)
                    {
                        EFGlobal.instance.dialogUI.InitSimple(COCLocalization.L.IRT_NO_OPPONENT);
                        _callback();
                        break;
                    }
                    int i = 0;
					// Opponent rows use the same five-or-seven-value layout as leaderboard rows.
					foreach (ArrayList e in jo)
					{
						int length = e.Count;
						if (length != 7 && length != 5) continue;
						FALeaderboardData data = new FALeaderboardData()
						{
							mRank = WWWMessage.GetInteger(e[0]),
							mPlayerGUID = WWWMessage.GetString(e[1]),
							mPlayerName = WWWMessage.GetString(e[2]),
							mScore = WWWMessage.GetInteger(e[3]),
							mSRank = WWWMessage.GetInteger(e[4]),
						};
						if (length == 7)
						{
							data.mEmpireName = WWWMessage.GetString(e[5]);
							data.mEmpireBanner = WWWMessage.GetInteger(e[6]);
						}
                        FAData.sOpponentsData[i++] = data;
					}
                    // Skipped malformed rows are trimmed off, so no null reaches the comparer.
                    System.Array.Resize(ref FAData.sOpponentsData, i);
                    // Sorted by rank ascending.
                    System.Array.Sort(FAData.sOpponentsData,
                        (FALeaderboardData a, FALeaderboardData b) =>
                        {
                            return a.mRank.CompareTo(b.mRank);
                        }
                    );

				    _callback();
					break;
				default:
					// On error, sOpponentsData keeps its previous contents and the callback is not
					// invoked.
					EFGlobal.instance.MessageNeedReset (code, "GeO");
					break;
			}
		}
	}
}
