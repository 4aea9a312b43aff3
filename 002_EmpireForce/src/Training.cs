using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A training queue: troops (Training.Army, in the barracks, stored in the camps) or spells
/// (Training.Magic, in the temple). Queued units (trainList) train one after the other; what does
/// not fit the queue waits in the buffer. A finished unit goes to the player's storage while the
/// storage has room. Each change is also queued for the server (EFGameManager.AddToTrainData) with
/// the slot it concerns.
/// </summary>
public abstract class Training
{
    /// <summary>
    /// One queue slot: a kind and how many of it.
    /// </summary>
    public class Slot
    {
        public Guid slotID;
        public EFObjectID id;
        public int num;

        public Slot(EFObjectID id, int num)
        {
            slotID = Guid.NewGuid();
            this.id = id;
            this.num = num;
        }
    }

    // How many slots the queue has; what does not fit waits in the buffer.
    public const int TRAIN_SLOTS = 8;

    protected List<Slot> mTrainList = new List<Slot>();
    protected List<Slot> mBufferList = new List<Slot>();
    // Seconds the first unit of the queue has trained.
    protected float mTimer;

    // A bought boost (EvtSpeedup) trains SPEEDUP_RATE times faster until this server time.
    public const int SPEEDUP_RATE = 4;
    public long speedUpEndTime;

    /// <summary>
    /// A new queue (the game scene's) starts from what the server keeps (getRoleVar's "tr"): its
    /// units queue again, the head having trained since the line's start time, and a bought boost
    /// runs on.
    /// </summary>
    protected Training()
    {
        TrainingData data = Storage;
        speedUpEndTime = data.speedUpEndTime;
        foreach (ArmyData queued in data.trainList)
        {
            List<Slot> list = mTrainList.Count < TRAIN_SLOTS ? mTrainList : mBufferList;
            list.Add(new Slot((EFObjectID)queued.avatar_id, queued.num));
        }
        if (data.trainList.Count > 0 && data.startTime > 0)
        {
            mTimer = Mathf.Max(0, EFGlobal.ServerTimeStamp - data.startTime);
        }
    }

    protected abstract TrainingData Storage { get; }

    protected abstract int HousingSpace(EFObjectID id);

    protected abstract int TrainingTime(EFObjectID id);

    protected abstract ArmyDataEx2.DataType AddType { get; }

    protected abstract ArmyDataEx2.DataType AddBufferType { get; }

    protected abstract ArmyDataEx2.DataType ToStorageType { get; }

    protected abstract ArmyDataEx2.DataType RemoveType { get; }

    protected abstract ArmyDataEx2.DataType RemoveBufferType { get; }

    /// <summary>
    /// The housing the stored units take.
    /// </summary>
    public int GetCurStorageCapacity()
    {
        int total = 0;
        foreach (ArmyData army in Storage.storageList)
        {
            total += army.num * HousingSpace((EFObjectID)army.avatar_id);
        }
        return total;
    }

    /// <summary>
    /// The housing the storage offers.
    /// </summary>
    public abstract int GetMaxStorageCapacity();

    /// <summary>
    /// How much housing the queue holds (the training building's capacity).
    /// </summary>
    protected abstract int GetTrainCapacity();

    /// <summary>
    /// The capacity of the highest-level building of a kind in the player's city (0 without one).
    /// </summary>
    protected static int HighestCapacity(EFObjectID id)
    {
        int best = 0;
        foreach (EFObject obj in EFCamera.instance.buildSceneManager.GetBuilding(id))
        {
            EFBuilding building = obj as EFBuilding;
            BuildingUpgradePredefinedData up = building != null ? building.GetUpgradeData() : null;
            if (up != null && (int)up.capacity > best)
            {
                best = up.capacity;
            }
        }
        return best;
    }

    int QueuedHousing(List<Slot> list)
    {
        int total = 0;
        foreach (Slot slot in list)
        {
            total += slot.num * HousingSpace(slot.id);
        }
        return total;
    }

    /// <summary>
    /// Housing still free in the queue: the queue holds what the training building takes, and no
    /// more than the storage (the camps, the temple) still has room for.
    /// </summary>
    public int GetLeftTrainCapacity()
    {
        int room = GetMaxStorageCapacity() - GetCurStorageCapacity();
        int capacity = GetTrainCapacity() < room ? GetTrainCapacity() : room;
        int left = capacity - QueuedHousing(mTrainList) - QueuedHousing(mBufferList);
        return left < 0 ? 0 : left;
    }

    /// <summary>
    /// The training slots (the training window shows them as cards).
    /// </summary>
    public List<Slot> trainList
    {
        get { return mTrainList; }
    }

    /// <summary>
    /// The waiting slots.
    /// </summary>
    public List<Slot> bufferList
    {
        get { return mBufferList; }
    }

    /// <summary>
    /// Seconds until everything queued is trained (at the boosted rate while a boost runs).
    /// </summary>
    public int GetLeftTrainTime()
    {
        float total = -mTimer;
        foreach (Slot slot in mTrainList)
        {
            total += slot.num * TrainingTime(slot.id);
        }
        foreach (Slot slot in mBufferList)
        {
            total += slot.num * TrainingTime(slot.id);
        }
        if (EFGlobal.ServerTimeStamp < speedUpEndTime)
        {
            total /= SPEEDUP_RATE;
        }
        return total > 0 ? Mathf.CeilToInt(total) : 0;
    }

    public int GetTrainListPos(Guid slotID)
    {
        for (int i = 0; i < mTrainList.Count; i++)
        {
            if (mTrainList[i].slotID == slotID)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetBufferListPos(Guid slotID)
    {
        for (int i = 0; i < mBufferList.Count; i++)
        {
            if (mBufferList[i].slotID == slotID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Drops the slots that ran empty (kept until their positions were sent to the server).
    /// </summary>
    public void ClearEmptyInList()
    {
        mTrainList.RemoveAll(IsEmpty);
        mBufferList.RemoveAll(IsEmpty);
    }

    static bool IsEmpty(Slot slot)
    {
        return slot.num <= 0;
    }

    /// <summary>
    /// Queues units of a kind: into the queue while it has room, the rest into the buffer. False
    /// when neither has room.
    /// </summary>
    public bool Add(EFObjectID id, int num)
    {
        int space = HousingSpace(id);
        if (GetLeftTrainCapacity() < space * num)
        {
            return false;
        }

        List<Slot> list = mTrainList.Count < TRAIN_SLOTS ? mTrainList : mBufferList;
        ArmyDataEx2.DataType type = list == mTrainList ? AddType : AddBufferType;
        Slot last = list.Count > 0 ? list[list.Count - 1] : null;
        if (last != null && last.id == id && last.num > 0)
        {
            last.num += num;
        }
        else
        {
            last = new Slot(id, num);
            list.Add(last);
        }
        EFGameManager.instance.AddToTrainData(id, type, last.slotID, num);
        return true;
    }

    /// <summary>
    /// Takes units out of a slot (queue or buffer). False when the slot has none.
    /// </summary>
    public bool Remove(Guid slotID, int num)
    {
        int pos = GetTrainListPos(slotID);
        List<Slot> list = mTrainList;
        ArmyDataEx2.DataType type = RemoveType;
        if (pos < 0)
        {
            pos = GetBufferListPos(slotID);
            list = mBufferList;
            type = RemoveBufferType;
        }
        if (pos < 0 || list[pos].num < num)
        {
            return false;
        }
        Slot slot = list[pos];
        slot.num -= num;
        if (pos == 0 && list == mTrainList && slot.num == 0)
        {
            mTimer = 0f;
        }
        // Empty slots stay until their position was sent (ClearEmptyInList).
        EFGameManager.instance.AddToTrainData(slot.id, type, slot.slotID, num);
        return true;
    }

    /// <summary>
    /// Trains on for this frame: the first unit of the queue finishes after its training time and
    /// goes to the storage, if the storage has room for it.
    /// </summary>
    public void UpdateTrain()
    {
        Slot head = null;
        foreach (Slot slot in mTrainList)
        {
            if (slot.num > 0)
            {
                head = slot;
                break;
            }
        }
        if (head == null)
        {
            MoveBufferToTrain();
            mTimer = 0f;
            return;
        }

        if (GetCurStorageCapacity() + HousingSpace(head.id) > GetMaxStorageCapacity())
        {
            // Waits (fully trained) until there is room.
            return;
        }

        mTimer += EFGlobal.ServerTimeStamp < speedUpEndTime ? Time.deltaTime * SPEEDUP_RATE : Time.deltaTime;
        if (mTimer < TrainingTime(head.id))
        {
            return;
        }

        // Time left over (a queue taken back after a while) goes on to the next unit.
        mTimer -= TrainingTime(head.id);
        head.num--;
        Storage.AddStorage(head.id, 1);
        EFGameManager.instance.AddToTrainData(head.id, ToStorageType, head.slotID, 1);
        MoveBufferToTrain();
        // A trained troop takes its place in a camp at once.
        if (this is Army)
        {
            EFCamera.instance.buildSceneManager.AssignArmyToCamps();
        }
    }

    /// <summary>
    /// Finish now: every queued and waiting unit goes to the storage at once (the server is told by
    /// the save's finish flag). False when nothing was queued.
    /// </summary>
    public bool FinishAll()
    {
        bool finished = false;
        foreach (List<Slot> list in new List<Slot>[] { mTrainList, mBufferList })
        {
            foreach (Slot slot in list)
            {
                if (slot.num > 0)
                {
                    Storage.AddStorage(slot.id, slot.num);
                    // Empty slots stay until their positions were sent (ClearEmptyInList).
                    slot.num = 0;
                    finished = true;
                }
            }
        }
        mTimer = 0f;
        return finished;
    }

    void MoveBufferToTrain()
    {
        while (mBufferList.Count > 0 && mTrainList.Count < TRAIN_SLOTS)
        {
            Slot slot = mBufferList[0];
            mBufferList.RemoveAt(0);
            if (slot.num > 0)
            {
                mTrainList.Add(slot);
            }
        }
    }

    /// <summary>
    /// The barracks' queue of troops; they are stored in the camps.
    /// </summary>
    public class Army : Training
    {
        protected override TrainingData Storage
        {
            get { return XCPlayerManager.instance.mArmyData; }
        }

        protected override int HousingSpace(EFObjectID id)
        {
            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData(id);
            return pre != null && pre.housingSpace > 0 ? pre.housingSpace : 1;
        }

        protected override int TrainingTime(EFObjectID id)
        {
            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData(id);
            return pre != null ? pre.trainingTime : 0;
        }

        protected override ArmyDataEx2.DataType AddType
        {
            get { return ArmyDataEx2.DataType.AddToTrain; }
        }

        protected override ArmyDataEx2.DataType AddBufferType
        {
            get { return ArmyDataEx2.DataType.AddToTrainBuf; }
        }

        protected override ArmyDataEx2.DataType ToStorageType
        {
            get { return ArmyDataEx2.DataType.TrainToStorage; }
        }

        protected override ArmyDataEx2.DataType RemoveType
        {
            get { return ArmyDataEx2.DataType.RemoveFromTrain; }
        }

        protected override ArmyDataEx2.DataType RemoveBufferType
        {
            get { return ArmyDataEx2.DataType.RemoveFromTrainBuf; }
        }

        protected override int GetTrainCapacity()
        {
            return HighestCapacity(EFObjectID.BID_Barracks);
        }

        public override int GetMaxStorageCapacity()
        {
            int total = 0;
            foreach (MilitaryCamp camp in EFCamera.instance.buildSceneManager.militaryCampList)
            {
                if (!(camp is EmpireCastle))
                {
                    total += camp.housingSpace;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// The temple's queue of spells.
    /// </summary>
    public class Magic : Training
    {
        protected override TrainingData Storage
        {
            get { return XCPlayerManager.instance.mMagicData; }
        }

        protected override int HousingSpace(EFObjectID id)
        {
            TemplePre pre = EFUtility.GetTemplePreData().GetData(id);
            return pre != null && pre.housingSpace > 0 ? pre.housingSpace : 1;
        }

        protected override int TrainingTime(EFObjectID id)
        {
            TemplePre pre = EFUtility.GetTemplePreData().GetData(id);
            return pre != null ? pre.trainingDur : 0;
        }

        protected override ArmyDataEx2.DataType AddType
        {
            get { return ArmyDataEx2.DataType.AddToTemple; }
        }

        protected override ArmyDataEx2.DataType AddBufferType
        {
            get { return ArmyDataEx2.DataType.AddToTempleBuf; }
        }

        protected override ArmyDataEx2.DataType ToStorageType
        {
            get { return ArmyDataEx2.DataType.TempleToStorage; }
        }

        protected override ArmyDataEx2.DataType RemoveType
        {
            get { return ArmyDataEx2.DataType.RemoveFromTemple; }
        }

        protected override ArmyDataEx2.DataType RemoveBufferType
        {
            get { return ArmyDataEx2.DataType.RemoveFromTempleBuf; }
        }

        protected override int GetTrainCapacity()
        {
            return HighestCapacity(EFObjectID.BID_Temple);
        }

        /// <summary>
        /// The temple holds as many spells as its level's capacity.
        /// </summary>
        public override int GetMaxStorageCapacity()
        {
            return HighestCapacity(EFObjectID.BID_Temple);
        }
    }
}
