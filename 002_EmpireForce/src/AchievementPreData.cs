/*
 * Holds the achievement definitions, loaded as one asset, and tracks each achievement's progress
 * at runtime. AchievementPreData.Init loads the asset, resets every entry and indexes the entries
 * by Id. The Update methods then change an entry's raw counter and set IsDirty, which moves
 * TouchedStep forward and raises the shared static sClaimableCount when a new target is reached.
 * Achievements 9 and 15 pack three 10-bit counters into one int, one counter per step. All other
 * achievements use the whole int as one counter, checked against three completeValue thresholds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COC.Data;
using COCLocalization;

[Serializable]
public class AchievementBasePreData
{
	[SerializeField]
	private CWorseInt mId = 1;
	public int Id { get { return (int)mId;}}
	
	[NonSerialized]
	private string mName = null;
	public string Name
	{
		get
		{
			if (mName == null)
			{
				// The name is looked up once, with a localization key built from the id, and then
				// cached. mName is non-serialized, so the cache starts empty on each load.
				mName = L.GetString("AM_NAME_" + mId);
			}
			return mName;
		}
	}
	
	[NonSerialized]
	string[] mDescription = null;
	/// <summary>
	/// Builds the description of every step on the first call and caches them. Ids 9 and 15 fill
	/// exactly three entries and pass a second format argument for each step. Other ids format one
	/// entry per completeValue element. A step out of range returns an empty string.
	/// </summary>
	public string GetDescription(int step)
	{
		if (mDescription == null)
		{
			mDescription = new string[completeValue.Length];
			switch(Id)
			{
			case 9:
				mDescription[0] = string.Format(L.GetString("AM_DESC_9"),completeValue[0],3);
				mDescription[1] = string.Format(L.GetString("AM_DESC_9"),completeValue[1],5);
				mDescription[2] = string.Format(L.GetString("AM_DESC_9"),completeValue[2],10);
				break;
				case 15:
				mDescription[0] = string.Format(L.GetString("AM_DESC_15"),completeValue[0],L.ITEM_Quality3);
				mDescription[1] = string.Format(L.GetString("AM_DESC_15"),completeValue[1],L.ITEM_Quality4);
				mDescription[2] = string.Format(L.GetString("AM_DESC_15"),completeValue[2],L.ITEM_Quality5);
				break;
			default:
				for(int i = 0 ; i != mDescription.Length ; i++)
				{
					mDescription[i] = string.Format(L.GetString("AM_DESC_" + mId),completeValue[i]);
				}
				break;
			}
		}
		if (step < 0 || step >= mDescription.Length)
	{
		return string.Empty;
	}
	return mDescription[step];
	}
	
	/// <summary>
	/// These hold the thresholds, experience rewards and gem rewards for steps 0 to 2.
	/// UpdateTouchedStep reads completeValue up to index 2, so it needs three entries.
	/// </summary>
	public CWorseInt[] completeValue = new CWorseInt[]{1,2,3};
	public CWorseInt[] rewardExp  = new CWorseInt[]{1,2,3};
	public CWorseInt[] rewardGem  = new CWorseInt[]{1,2,3};
	
	[NonSerialized]
	WorseInt mCurrentValue = 0;
	[NonSerialized]
	public WorseInt TouchedStep = 0;//步骤0，1，2，3，达成下一个目标x到0，1，2,3间跳动
	[NonSerialized]
	public WorseInt CompletedStep = 0;//已经完成步骤-1，0，1，2，从-1到3间跳动
	[NonSerialized]
	bool mIsDirty = false;
    [NonSerialized]
    public bool mIsChecked = false;
	public int CurrentValue
	{
		get{			
			switch(Id)
			{
				case 9:
				case 15:
				// For ids 9 and 15, the field read sits at bit offset CompletedStep*10. For
				// example, CompletedStep 1 gives shift 10, so a raw value of 0xC05 yields
				// (0xC05>>10)&0x3FF = 3.
				int shift = (int)CompletedStep*10;
				return (((int)mCurrentValue >> shift) & 0x3FF);//10bit mask 1024/2048/3072
			default:
				return (int)mCurrentValue;
			}		
		}
	}
	
	public int RawCurrentValue
	{
		get{
			return (int)mCurrentValue;
		}
		set{
			mCurrentValue = value;
		}
	}

	public bool IsDirty
	{
		get { return mIsDirty; }
		set
		{
			mIsDirty = value;
			// Setting the flag to true checks progress only while TouchedStep is below 3. Each
			// newly reached target adds one to the global claimable count and, when a game manager
			// exists, plays the popup and refreshes the build UI. Setting it to false only clears
			// the flag.
			if (value && (int)TouchedStep < 3 && UpdateTouchedStep())
			{
				AchievementPreData.sClaimableCount++;
				if (XCGameManager.instance != null)
				{
					EFGlobal.instance.popupAchievement.Play(this);
					XCGameManager.instance.buildUI.UpdateAchievementAndTaskClaimable();
				}
			}
		}
	}
	
	/// <summary>
	/// Returns true only when a new target was reached. For ids 9 and 15, only the step after
	/// CompletedStep is tested, against the packed field, so TouchedStep moves by one at most.
	/// Other ids scan from the highest threshold down to TouchedStep and jump to the highest one
	/// met. With thresholds {10,50,100}, TouchedStep 0 and a value of 60: i=2 fails, i=1 passes,
	/// and TouchedStep becomes 2.
	/// </summary>
	public bool UpdateTouchedStep()
	{
		int touchStep = (int)TouchedStep;
		int completedStep = (int)CompletedStep;
		switch(Id)
		{
		case 9:
		case 15:
			if (completedStep < 3 && CurrentValue >= completeValue[completedStep] && touchStep <= completedStep)
			{
				touchStep = completedStep+1;
				TouchedStep = touchStep;
				return true;
			}
			break;
		default:
			for(int i = 2 ; i >= touchStep;i--)
			{
				if ((int)mCurrentValue >= completeValue[i])
				{
					touchStep = i+1;
					TouchedStep = touchStep;
					return true;
				}
				
			}
			break;

		}
		//CompletedStep可能大于TouchedStep，如果从服务端读取成就，和Complete Step是一样的，等代码跑到TouchedStep < CompletedStep再修正		
		if (touchStep < completedStep)
		{
			TouchedStep = completedStep;
		}
		return false;
	}
	
	/// <summary>
	/// Clears runtime progress. AchievementPreData.Init calls it for every entry on load.
	/// </summary>
	public void Init()
	{
		mCurrentValue = 0;
		TouchedStep = 0;
		CompletedStep = 0;
		mIsDirty = false;
        mIsChecked = false;
	}
}

public partial class AchievementPreData : ScriptableObject
{
	public AchievementBasePreData[] data;
    Dictionary<int, AchievementBasePreData> mDictAchievementPreData = null;
	/// <summary>
	/// Counts the targets reached through IsDirty since the last Init. It is static, so all entries
	/// share it.
	/// </summary>
	public static int sClaimableCount = 0;


	public static AchievementPreData sInstance = null;
	/// <summary>
	/// Looks the id up in the map built by Init, so Init must run first. An unknown id gives null.
	/// </summary>
	public static AchievementBasePreData GetData(int id)
	{
		AchievementBasePreData achievement = null;
        if (AchievementPreData.sInstance.mDictAchievementPreData.TryGetValue(id, out achievement))
		{
			return achievement;
		}
		return null;
	}

	public static void Init()
	{
		// Reloads the asset, rebuilds the map and sets the claimable count to zero. If two entries
		// share an Id, the later one wins because the indexer overwrites.
		AchievementPreData.sInstance = GameDataLoader.Load<AchievementPreData>("Achievement");
        if (AchievementPreData.sInstance.mDictAchievementPreData == null)
		{
            AchievementPreData.sInstance.mDictAchievementPreData = new Dictionary<int, AchievementBasePreData>();
		}
		else
		{
            AchievementPreData.sInstance.mDictAchievementPreData.Clear();
		}
		foreach(AchievementBasePreData achievement in AchievementPreData.sInstance.data)
		{
			achievement.Init();
            AchievementPreData.sInstance.mDictAchievementPreData[achievement.Id] = achievement;
		}
		sClaimableCount = 0;
	}
	
	public static void UpdateAchievement(int id,int addValue)
	{
		AchievementBasePreData achievement = GetData(id);
		// Adds addValue to the whole raw int and flags the entry dirty, which may move TouchedStep
		// forward.
		achievement.RawCurrentValue += addValue;
		achievement.IsDirty = true;
	}
	public static void UpdateAchievementMax(int id,int maxValue)
	{
		AchievementBasePreData achievement = GetData(id);
		// Keeps the highest value seen. The counter is replaced, and the entry flagged, only when
		// maxValue is above CurrentValue; an equal or lower value changes nothing.
		if (achievement.CurrentValue < maxValue)
		{
			achievement.RawCurrentValue = maxValue;
			achievement.IsDirty = true;
		}
	}
	public static void UpdateAchievementSpecial(int id,int step,int maxValue = 0)
	{
		AchievementBasePreData achievement = GetData(id);
		// Steps outside 0 to 2 throw, and so does any id other than 9 or 15.
		if (step < 0 || step >= 3)
		{
			throw new ArgumentOutOfRangeException();
		}
		switch(id)
		{
		case 9:
			int shift9 = step*10;
			int value9 = (achievement.RawCurrentValue >> shift9) & 0x3FF;
			if (value9 < 1023)
			{
				value9++;
			}
			// For id 9, the field is incremented and stops at 1023. With step 1 and a raw value of
			// 0x805: the shift is 10, the field is 2 and becomes 3. The mask ~(1023<<10) keeps the
			// other fields, which gives 0xC05. The entry is flagged dirty even when the field was
			// already at 1023.
			achievement.RawCurrentValue = (value9 << shift9) | ( achievement.RawCurrentValue & ~(1023 << shift9));
			achievement.IsDirty = true;
			break;
		case 15:
			int shift15 = step*10;
			int value15 = (achievement.RawCurrentValue >> shift15) & 0x3FF;
			// For id 15, maxValue is stored only if it is larger than the stored field and below
			// 1023. Otherwise nothing changes and the entry is not flagged dirty.
			if (value15 < maxValue && maxValue < 1023)
			{
				value15 = maxValue;
				achievement.RawCurrentValue = (value15 << shift15) | (achievement.RawCurrentValue &~(1023 << shift15));
				achievement.IsDirty = true;
			}
			//枚数通过maxValue传入
			break;
		default:
			throw new ArgumentException();
		}
	}
}
