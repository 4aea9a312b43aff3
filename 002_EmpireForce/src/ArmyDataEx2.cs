using System;

/// <summary>
/// One training change waiting to be sent to the server ("tr" of api.cmdsCall): what happened
/// (DataType), to which troop or spell and how many, and the queue slot it concerns. Types 12 to
/// 15 are removals from a queue slot: the command carries the slot's position.
/// </summary>
public class ArmyDataEx2
{
    public enum DataType
    {
        AddToTrain = 0,
        AddToTrainBuf = 1,
        AddToTemple = 2,
        AddToTempleBuf = 3,
        TrainToStorage = 4,
        TempleToStorage = 5,
        UseArmy = 6,
        UseMagic = 7,
        ChangeTrainLevel = 8,
        FinishArmy = 9,
        FinishMagic = 10,
        SpeedUp = 11,
        RemoveFromTemple = 12,
        RemoveFromTempleBuf = 13,
        RemoveFromTrain = 14,
        RemoveFromTrainBuf = 15
    }

    public EFObjectID avatar_id;
    public int num;
    public DataType mDateType;
    public Guid mSlotID;

    public ArmyDataEx2(EFObjectID objectID, Guid slotID, DataType dataType, int count)
    {
        avatar_id = objectID;
        mSlotID = slotID;
        mDateType = dataType;
        num = count;
    }
}
