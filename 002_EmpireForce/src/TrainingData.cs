using System;
using System.Collections;
using System.Collections.Generic;
using EZProtocol;

/// <summary>
/// The server's view of one training line (troops or spells): the queue, the levels of its
/// buildings, when the head of the queue started and what is stored ready for battle. The server
/// sends it in "tr" as flat id/count pairs under five keys (queue, building levels, start time,
/// storage, the end of a bought boost).
/// </summary>
public class TrainingData
{
    public List<ArmyData> trainList = new List<ArmyData>();
    public List<ArmyData> storageList = new List<ArmyData>();
    public List<int> buildingLevels = new List<int>();
    // Server time the head of the queue started training.
    public long startTime;
    // Server time a bought boost (api.speedUp) ends.
    public long speedUpEndTime;

    private bool mIsMagic;

    public TrainingData(bool isMagic)
    {
        mIsMagic = isMagic;
    }

    public void Init(Hashtable tr, string queueKey, string levelKey, string timeKey, string storageKey, string speedUpKey)
    {
        trainList.Clear();
        storageList.Clear();
        buildingLevels.Clear();
        startTime = 0;
        speedUpEndTime = 0;
        if (tr == null)
            return;
        ReadPairs(tr[queueKey] as ArrayList, trainList);
        ReadPairs(tr[storageKey] as ArrayList, storageList);
        ArrayList levels = tr[levelKey] as ArrayList;
        if (levels != null)
        {
            for (int i = 0; i < levels.Count; i++)
                buildingLevels.Add(Convert.ToInt32(levels[i]));
        }
        if (tr.ContainsKey(timeKey))
            startTime = Convert.ToInt64(tr[timeKey]);
        if (tr.ContainsKey(speedUpKey))
            speedUpEndTime = Convert.ToInt64(tr[speedUpKey]);
    }

    void ReadPairs(ArrayList pairs, List<ArmyData> into)
    {
        if (pairs == null)
            return;
        for (int i = 0; i + 1 < pairs.Count; i += 2)
        {
            EFObjectID id = EFUtility.TID_S2C(Convert.ToInt32(pairs[i]));
            int count = Convert.ToInt32(pairs[i + 1]);
            if (count > 0)
                Add(into, id, count);
        }
    }

    int LevelOf(EFObjectID id)
    {
        MePlayerData player = XCPlayerManager.instance.Player;
        return mIsMagic ? player.GetMagicLevel(id) : player.GetSoldierLevel(id);
    }

    void Add(List<ArmyData> list, EFObjectID id, int count)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].avatar_id == (int)id)
            {
                list[i].num += count;
                return;
            }
        }
        ArmyData data = new ArmyData();
        data.avatar_id = (int)id;
        data.level = LevelOf(id);
        data.num = count;
        list.Add(data);
    }

    public void AddStorage(EFObjectID id, int count)
    {
        Add(storageList, id, count);
    }

    /// <summary>
    /// One of id leaves the storage for the battlefield; the server is told with the next save.
    /// </summary>
    public void UseStorage(EFObjectID id)
    {
        for (int i = 0; i < storageList.Count; i++)
        {
            if (storageList[i].avatar_id == (int)id)
            {
                storageList[i].num--;
                if (storageList[i].num <= 0)
                    storageList.RemoveAt(i);
                EFGameManager.instance.AddToTrainData(id, mIsMagic ? ArmyDataEx2.DataType.UseMagic : ArmyDataEx2.DataType.UseArmy);
                return;
            }
        }
    }

    /// <summary>
    /// The highest level among this line's buildings (barracks or temples); 0 without any.
    /// </summary>
    public int GetMaxBuildingLevel()
    {
        int max = 0;
        for (int i = 0; i < buildingLevels.Count; i++)
        {
            if (buildingLevels[i] > max)
                max = buildingLevels[i];
        }
        return max;
    }

    /// <summary>
    /// The training commands just sent (their type first, as EvtCmdCall packs them) restart this
    /// line's clock when they moved the head of its queue.
    /// </summary>
    public void SyncStartTime(ArrayList trList)
    {
        for (int i = 0; i < trList.Count; i++)
        {
            int type;
            ArrayList cmd = trList[i] as ArrayList;
            if (cmd != null)
                type = cmd.Count > 0 ? Convert.ToInt32(cmd[0]) : -1;
            else
                type = Convert.ToInt32(trList[i]);
            if (MovesQueueHead((ArmyDataEx2.DataType)type))
            {
                startTime = EFGlobal.ServerTimeStamp;
                return;
            }
        }
    }

    bool MovesQueueHead(ArmyDataEx2.DataType type)
    {
        if (mIsMagic)
        {
            return type == ArmyDataEx2.DataType.AddToTemple || type == ArmyDataEx2.DataType.TempleToStorage
                || type == ArmyDataEx2.DataType.FinishMagic || type == ArmyDataEx2.DataType.RemoveFromTemple;
        }
        return type == ArmyDataEx2.DataType.AddToTrain || type == ArmyDataEx2.DataType.TrainToStorage
            || type == ArmyDataEx2.DataType.FinishArmy || type == ArmyDataEx2.DataType.RemoveFromTrain
            || type == ArmyDataEx2.DataType.SpeedUp;
    }
}
