/*
 * Drives the training window for troops or spells. Init fills a grid with one trainable card per
 * unlocked type, and Update then works on two timers. Every m_UpdateInterval seconds the queue
 * cards are rebuilt from the army and magic trainings' slot lists, reusing card objects and
 * destroying the extras, and the time, gem price and capacity labels are refreshed. Every
 * m_ContinuesTapInterval seconds, cards held down through the begin and end handlers repeat their
 * train or cancel. Train and cancel go through the active build scene manager and then recheck
 * which cards are enabled against the left capacity.
 */
using System.Collections.Generic;
using UnityEngine;
using EmpireForce;

public class TrainingUI : MonoBehaviour {
	
	protected enum ContinuesTapMode {
		None,
		AddTrain,
		CancelTrain
	};
	
	/// <summary>
	/// A press-and-hold record. Its mode drops to None when the hold ends or the slot changes, but
	/// the record stays in mContinuesTaps until StopContinuesTap clears the list.
	/// </summary>
	protected class ContinuesTap {
		public ContinuesTapMode		mContinuesTapMode;
		public EFObjectID			mTappedId;
		public float				mTappedTime;
		public SoldierCard_Train	mTrainCard;
		public TrainingSoldierCard	mTrainingCard;
		// The queue slot a held queue card showed when the hold began.
		public System.Guid			mSlotID;
		
		/// <summary>
		/// A hold on a trainable card has no training card; the AddTrain branch of
		/// UpdateContinuesTap never reads mTrainingCard.
		/// </summary>
		public ContinuesTap(ContinuesTapMode m, SoldierCard_Train c) {
			mContinuesTapMode	= m;
			mTappedId			= c.GetItemId();
			mTappedTime			= Time.time;
			mTrainCard			= c;
			mTrainingCard		= null;
		}
		
		/// <summary>
		/// The slot id is copied now so that a later change in the card's slot can be detected.
		/// </summary>
		public ContinuesTap(ContinuesTapMode m, TrainingSoldierCard c) {
			mContinuesTapMode	= m;
			mTappedId			= c.GetItemId();
			mTappedTime			= Time.time;
			mTrainCard			= null;
			mTrainingCard		= c;
			mSlotID				= c.mSlotID;
		}
	}
	
	public UILabel				m_TotalTime;
	public UILabel				m_FinishNowDiamondCount;
	public UIGrid				m_SoldierCardsRoot;
	public TrainingSoldierCard	m_TrainingSoldierCardPrefab;
	public SoldierCard_Train	m_SoldierCardPrefab;
	
	// Updating
	public float				m_UpdateInterval;
	
	// Continues-Tap
	public float				m_ContinuesTapInterval;
	public float				m_ContinuesTapStartInterval;
	
	// Castle Capacity
	public UILabel				m_CapacityTip;
	
	// Misc.
	public UIDisabled2			m_FinishNowButton;
	
	protected EFObjectID		mBuilding;
	/// <summary>
	/// Both timestamps start at 0, so the first Update after each interval has passed triggers a
	/// refresh.
	/// </summary>
	protected float				mLastUpdateTime = 0.0f;
	protected float				mLastContinuesTapCheckTime = 0.0f;
	protected bool				mCanFinishNow = false;
	/// <summary>
	/// Pooled queue cards: SetCards overwrites them in order and TrimCards destroys the surplus, so
	/// the objects are reused between refreshes.
	/// </summary>
	protected List<TrainingSoldierCard>				mTrainingSoldierCards = new List<TrainingSoldierCard>();
	protected List<TrainingSoldierCard>				mBufferSoldierCards = new List<TrainingSoldierCard>();
	protected Dictionary<EFObjectID, SoldierCard_Train>	mSoldierCards = new Dictionary<EFObjectID, SoldierCard_Train>();
	protected List<ContinuesTap>					mContinuesTaps = new List<ContinuesTap>();
	
	// The window opened on the temple holds a card per spell the temple's level offers, on the
	// barracks one per troop the barracks' level offers.
	public void Init(EFObjectID building) {
		mBuilding = building;
		ClearSoldierCards();
		// Only the last added id is kept, so that one capacity check can run after every card
		// exists; if no card was added, no check runs.
		EFObjectID last = EFObjectID.ID_None;
		if(building == EFObjectID.BID_Temple) {
			int templeLevel = XCPlayerManager.instance.mMagicData.GetMaxBuildingLevel();
			foreach(TemplePre pre in EFUtility.GetTemplePreData().GetDict().Values) {
				if(pre.isOpen && templeLevel >= (int)pre.templeLevel) {
					last = AddSoldierCard(pre.magicID, pre.housingSpace, pre.iconName);
				}
			}
		} else {
			int barrackLevel = XCPlayerManager.instance.mArmyData.GetMaxBuildingLevel();
			foreach(AvatarBasePredefinedData pre in EFUtility.GetAvatarPredefinedData().GetData().Values) {
				if(pre.isOpen && barrackLevel >= (int)pre.barrackLevel) {
					last = AddSoldierCard(pre.id, pre.housingSpace, pre.name);
				}
			}
		}
		m_SoldierCardsRoot.Reposition();
		// UpdateCardEnable updates every card, so this id only chooses which queue's left capacity
		// applies.
		if(last != EFObjectID.ID_None) {
			UpdateCardEnable(last);
		}
	}
	
	/// <summary>
	/// Looks up the training cost through the build scene, then hands the cost, space and sprite to
	/// the new card's Init.
	/// </summary>
	EFObjectID AddSoldierCard(EFObjectID id, int space, string spriteName) {
		Resource resource;
		int cost;
		EFCamera.instance.buildSceneManager.GetTrainingCost(id, out resource, out cost);
		SoldierCard_Train card = CocUIUtility.CreateInstance<SoldierCard_Train>(m_SoldierCardPrefab, m_SoldierCardsRoot.transform);
		card.Init(this, id, space, cost, spriteName);
		mSoldierCards[id] = card;
		return id;
	}
	
	// Actions
	public void OnTrain(EFObjectID id){
		CocUIBase.State gemPromptState = XCGameManager.instance.gemPrompUI.UIState;
		// No training happens while the gem prompt is open or opening, and this applies to held
		// repeats too.
		if(gemPromptState == CocUIBase.State.Opened || gemPromptState == CocUIBase.State.Opening) {
			return;
		}
		
		// Outside the build scene the cast gives null, so nothing is trained and no card is
		// updated.
		XCBuildSceneManager sceneManager = (EFCamera.instance.activeSceneManager) as XCBuildSceneManager;
		if(sceneManager != null) {
			sceneManager.Train(id);
			UpdateCardEnable(id);
		}
	}
	
	public void UpdateCardEnable(EFObjectID id)
	{
		int leftTrainCapacity = 0;
		// Ids strictly between BID_Temple_Barbarian and BID_Temple_Count are spells and are
		// checked against the magic queue's left capacity. Every other id is checked against the
		// army queue's.
		if((int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count)
		{
			leftTrainCapacity = EFGameManager.instance.magicTrain.GetLeftTrainCapacity();
			foreach(SoldierCard_Train trainingSoldierCard in mSoldierCards.Values)
			{
				trainingSoldierCard.UpdateEnable(leftTrainCapacity);
			}
		}
		else
		{
			leftTrainCapacity = EFGameManager.instance.armyTrain.GetLeftTrainCapacity();
			foreach(SoldierCard_Train trainingSoldierCard in mSoldierCards.Values)
			{
				trainingSoldierCard.UpdateEnable(leftTrainCapacity);
			}
		}
	}
	
	public void OnCancelTrain(TrainingSoldierCard card) {
		XCBuildSceneManager sceneManager = (EFCamera.instance.activeSceneManager) as XCBuildSceneManager;
		if(sceneManager != null) {
			sceneManager.CancelTrain(card);			
			UpdateCardEnable(card.mId);
		}
	}
	
	public void OnBeginAddTrain(SoldierCard_Train card) {
		mContinuesTaps.Add( new ContinuesTap(ContinuesTapMode.AddTrain, card) );
	}
	
	public void OnEndAddTrain(EFObjectID id) {
		// Ends every AddTrain hold for this id, not just the latest one. The records stay in the
		// list with mode None.
		for(int i = 0; i != mContinuesTaps.Count; ++i) {
			ContinuesTap c = mContinuesTaps[i];
			if(c.mTappedId==id && c.mContinuesTapMode==ContinuesTapMode.AddTrain) { 
				c.mContinuesTapMode=ContinuesTapMode.None;
			}
		}
	}
	
	public void OnBeginCancelTrain(TrainingSoldierCard card) {
		mContinuesTaps.Add( new ContinuesTap(ContinuesTapMode.CancelTrain, card) );
	}	
	
	public void OnEndCancelTrain(EFObjectID id) {
		for(int i = 0; i != mContinuesTaps.Count; ++i) {
			ContinuesTap c = mContinuesTaps[i];
			if(c.mTappedId==id && c.mContinuesTapMode==ContinuesTapMode.CancelTrain) {
				c.mContinuesTapMode=ContinuesTapMode.None;
			}
		}
	}
	
	// Updating
	protected void ClearSoldierCards() {
		// Each card is deactivated before Destroy, which only takes effect at the end of the
		// frame, so it vanishes at once.
		foreach(KeyValuePair<EFObjectID, SoldierCard_Train> p in mSoldierCards) {
			GameObject o = p.Value.gameObject;
			o.SetActive(false);
			Destroy(o);
		}

		mSoldierCards.Clear();
	}
	
	void Update() {
		if(Time.time - mLastUpdateTime >= m_UpdateInterval) {
			mLastUpdateTime = Time.time;
			UpdateTrainingCards();
		}
		if(Time.time - mLastContinuesTapCheckTime >= m_ContinuesTapInterval) {
			mLastContinuesTapCheckTime = Time.time;
			UpdateContinuesTap();
		}
	}
	
	// One card per queue slot of the troops, then of the spells; the finish-now price follows the
	// time left of both queues.
	protected void UpdateTrainingCards() {
		Training army = EFGameManager.instance.armyTrain;
		Training magic = EFGameManager.instance.magicTrain;
		// Troop slots fill the list first, and spell slots continue from the returned index. For
		// example, 2 troop slots and 1 spell slot give a count of 3.
		int trainCount = SetCards(mTrainingSoldierCards, 0, army.trainList);
		trainCount = SetCards(mTrainingSoldierCards, trainCount, magic.trainList);
		int bufferCount = SetCards(mBufferSoldierCards, 0, army.bufferList);
		bufferCount = SetCards(mBufferSoldierCards, bufferCount, magic.bufferList);
		TrimCards(mTrainingSoldierCards, trainCount);
		TrimCards(mBufferSoldierCards, bufferCount);
		
		// The time and gem price follow the longer of the two queues; e.g. 120 and 300 seconds
		// left show 300.
		int leftTime = Mathf.Max(army.GetLeftTrainTime(), magic.GetLeftTrainTime());
		mCanFinishNow = leftTime > 0;
		m_TotalTime.text = EFUtility.ConvertToString(leftTime);
		m_FinishNowDiamondCount.text = EFUtility.ConvertTrainTimeToGem(leftTime).ToString();
		if(mCanFinishNow) {
			m_FinishNowButton.Enable();
		} else {
			m_FinishNowButton.Disable();
		}
		// The capacity tip shows only the army storage, in either window.
		m_CapacityTip.text = string.Format(COCLocalization.L.ITT_CAPACITY, army.GetCurStorageCapacity(), army.GetMaxStorageCapacity());
	}
	
	/// <summary>
	/// Slots with num at or below 0 get no card. The list grows by one card whenever index reaches
	/// its end, so cards[index] exists when Init runs. The method returns the next free index.
	/// </summary>
	int SetCards(List<TrainingSoldierCard> cards, int index, List<Training.Slot> slots) {
		foreach(Training.Slot slot in slots) {
			if(slot.num <= 0) {
				continue;
			}
			if(index == cards.Count) {
				cards.Add(CocUIUtility.CreateInstance<TrainingSoldierCard>(m_TrainingSoldierCardPrefab, m_SoldierCardsRoot.transform));
			}
			cards[index].Init(this, slot.id, slot.slotID, slot.num, IconOf(slot.id));
			++index;
		}
		return index;
	}
	
	void TrimCards(List<TrainingSoldierCard> cards, int count) {
		bool changed = false;
		// Cards are removed from the end, so the ones SetCards filled keep their places; the grid
		// is repositioned only if something was removed.
		while(cards.Count > count) {
			GameObject o = cards[cards.Count - 1].gameObject;
			o.SetActive(false);
			Destroy(o);
			cards.RemoveAt(cards.Count - 1);
			changed = true;
		}
		if(changed) {
			m_SoldierCardsRoot.Reposition();
		}
	}
	
	static string IconOf(EFObjectID id) {
		// Uses the same spell range as UpdateCardEnable, picking the temple data's icon name for
		// spells and the avatar data's name for everything else.
		if((int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count) {
			return EFUtility.GetTemplePreData().GetData(id).iconName;
		}
		return EFUtility.GetAvatarPredefinedData().GetData(id).name;
	}
	
	// A card held past the start interval repeats its add or cancel at each check.
	protected void UpdateContinuesTap() {
		for(int i = 0; i < mContinuesTaps.Count; ++i) {
			ContinuesTap c = mContinuesTaps[i];
			// A hold acts only after m_ContinuesTapStartInterval. For example, a start of 0.5 s
			// and checks every 0.1 s make a one-second hold repeat about five times.
			if(c.mContinuesTapMode == ContinuesTapMode.None || Time.time - c.mTappedTime < m_ContinuesTapStartInterval) {
				continue;
			}
			if(c.mContinuesTapMode == ContinuesTapMode.AddTrain) {
				OnTrain(c.mTappedId);
			} else if(c.mTrainingCard.mSlotID == c.mSlotID) {
				OnCancelTrain(c.mTrainingCard);
			} else {
				// The held slot ran out and its card now shows the next one: the hold ends there.
				c.mContinuesTapMode = ContinuesTapMode.None;
			}
		}
	}
	
	// Finish now: both queues end at once for the gems their time left costs.
	void OnFinishNow() {
		XCBuildSceneManager sceneManager = (EFCamera.instance.activeSceneManager) as XCBuildSceneManager;
		// Acts only if some queue had time left at the last refresh, since mCanFinishNow is set
		// there.
		if(mCanFinishNow && sceneManager != null) {
			sceneManager.FinishNow_Train();
		}
	}
	
	// Speed up: buys the two hours of four times faster training, of the spells in the temple's
	// window, of the troops in the barracks'.
	void OnSpeedUp() {
		EFGameManager.instance.TrainSpeedUp(mBuilding == EFObjectID.BID_Temple ? EvtSpeedup.SpeedUpType.Magic : EvtSpeedup.SpeedUpType.Army);
	}
	
	// Misc.
	public void StopContinuesTap() {
		// Drops every hold record, which ends any repeat at once.
		mContinuesTaps.Clear();
	}
}
