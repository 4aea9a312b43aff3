/*
 * Saves and loads map layouts and their numbers, and holds the diamond confirmation that buys
 * arena challenges. EvtSetLayout gathers editable building positions and each slotted hero's
 * defence position into two tables keyed by id, and sends them with the layout index.
 * EvtGetCurMapNo reads the current match and city-war map numbers into MePlayerData, and
 * EvtApplyMapNo sends those two fields back.
 */
using System;
using System.Collections;

namespace EmpireForce
{
	using CustomAttributes;
	/// <summary>
	/// Handed to gemPrompUI.ConfirmUseDiamond by EvtColosseoChallenge; payDiamondCount supplies the
	/// price and Confirm acts on acceptance.
	/// </summary>
	[PayByServerInterface]
	class FA_CConfirmUseDiamond_BuyEnergy : GemPromptBox.IConfirmUseDiamond
	{
		System.Action<bool> _callback;
		internal FA_CConfirmUseDiamond_BuyEnergy(System.Action<bool> callback)
		{
			_callback = callback;
		}
		
		public void Confirm ()
		{
			// The cost is passed as a negative amount. If the player lacks it, no request is made;
			// otherwise the mask is shown and the purchase event created, whose response hides the
			// mask.
			if ( EFCamera.instance.buildSceneManager.HasEnoughResource(Resource.RESOURCE_Diamond, -PvPPredefinedData.Instance.buyDiamondCount) ) {
                ProcessingMask.Show();
				new EvtPurchaseColosseoChallengeTicket(_callback);
			} 
		}
		
		#region IConfirmUseDiamond implementation
		public int payDiamondCount {
            get { return PvPPredefinedData.Instance.buyDiamondCount; }
		}
		#endregion
	}
	
	
	public class EvtSetLayout : CommonWWWEvent
	{
        System.Action mCallback;

        /// <summary>
        /// Maps each building's unique id to its top-left position, or to -1 for a building in the
        /// unplaced list.
        /// </summary>
        Hashtable _data = new Hashtable();
        Hashtable _heroPos = new Hashtable();

        public EvtSetLayout(System.Action callback, int index)
            : base("api.setLayout", 0)
		{
            mCallback = callback;

            foreach (BuildingData data in XCDataManager.instance.mEditBuildingData) {
                // Object ids 100 to 113 and the gem box are left out. A unique id already present
                // keeps its first value, so a building that is both placed and unplaced is sent as
                // placed.
                if ((data.objectID < 100 || data.objectID > 113) && data.objectID != (int)EFObjectID.BID_GemBox && !_data.ContainsKey(data.uniqueID)) {
                    _data.Add(data.uniqueID, data.leftTopPos);
                }
            }
            foreach (BuildingData data in XCDataManager.instance.mEditUnBuildingData) {
                if ((data.objectID < 100 || data.objectID > 113) && data.objectID != (int)EFObjectID.BID_GemBox && !_data.ContainsKey(data.uniqueID)) {
                    _data.Add(data.uniqueID, -1);
                }
            }

            foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values) {
                // Only heroes with a slot index above zero are sent, keyed by objectID.
                if (!_heroPos.ContainsKey(hero.objectID) && hero.slotIndex > 0) {
                    _heroPos.Add(hero.objectID, hero.defenceEditPos);
                }
            }

            AddData("li", index);
            AddData("layout", _data);
            AddData("hpos", _heroPos);
		}
        /// <summary>
        /// Hashtable.Add throws if the id is already in the layout table.
        /// </summary>
        public void Add(int id, int pos)
        {
            _data.Add(id, pos);
        }
        protected override void response(int code)
        {
            switch (code)
            {
                case 0://存储成功
                    mCallback();
                    EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_SaveEditMapSuccess, UnityEngine.Color.green);
                    break;
                case -12://物件ID非法
                case -11://英雄id非法
                case -10://英雄位置非法
                // Only code 0 invokes the callback. The listed error codes show a red failure tip,
                // and any other code shows nothing.
                case -3:
                case -2:
                case -1:
                    EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_SaveEditMapFailure, UnityEngine.Color.red);
                    break;
            }
        }
	}
	public class EvtGetLayout : CommonWWWEvent
	{
		public EvtGetLayout(int index)
            : base("api.getLayout")
		{
			AddData("li", index);
		}

		protected override void response (int code)
		{
			switch(code)
			{
			case 0:
				break;
			case -1://参数含有非法值
				break;
			case -2://没有上次布局，现在布局返回
				break;
			case -3://士兵无法放到明雷
				break;
			}
		}
	}
    public class EvtApplyMapNo : CommonWWWEvent
    {
        System.Action mCallback;
        public EvtApplyMapNo(System.Action callback)
            : base("api.cmdsCall")
        {
            AddData("lim", XCPlayerManager.instance.Player.mCurMatchMapNo);
            AddData("licw", XCPlayerManager.instance.Player.mCurCityWarMapNo);
            mCallback = callback;
        }
        protected override void response(int code)
        {
            // Runs the base handling first; the callback runs only on code 0.
            base.response(code);
            switch (code)
            {
                case 0:
                    mCallback();
                    break;
                default:
                    break;
            }
        }
    }
    public class EvtGetCurMapNo : CommonWWWEvent
    {
        System.Action mCallback;
        public EvtGetCurMapNo(System.Action callback)
            : base("api.getRoleVar")
        {
            // Requests both variables at once by naming them in one comma-separated string.
            AddData("var_name", "lim,licw");
            mCallback = callback;
        }
        protected override void response(int code)
        {
            switch (code)
            {
                case 0:
                    MePlayerData player = XCPlayerManager.instance.Player;
                    player.mCurMatchMapNo = this.GetIntegerOrDefaultForString("lim", 0);
                    player.mCurCityWarMapNo = this.GetIntegerOrDefaultForString("licw", 0);
                    mCallback();
                    break;
                default:
                    break;
            }
        }
    }
}
