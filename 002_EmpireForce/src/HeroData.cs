using System.Collections.Generic;

/// <summary>
/// A hero of a player: the server's hero_list entry (level, slot, star, hp, exp, recover start
/// time, defence position, PvP position and formation, equipment). IsDirty marks a hero whose hp
/// or position changed and must be sent with the next command call.
/// </summary>
public class HeroData : AvatarData
{
    public int slotIndex;
    public int slotAttackIndex;
    public int starValue;
    public WorseInt hp = 0;
    public int exp;
    public WorseInt recoverStartTime = 0;
    public int defencePos = -1;
    // The position being edited in the layout editor, sent with api.setLayout.
    public int defenceEditPos = -1;
    // The hero's place and formation in the PvP line-up: a change marks the hero to be saved.
    private int mPvPPos = -1;
    private int mPvPFormID;
    public int PvPPos
    {
        get { return mPvPPos; }
        set { IsDirty |= value != mPvPPos; mPvPPos = value; }
    }
    public int PvPFormID
    {
        get { return mPvPFormID; }
        set { IsDirty |= value != mPvPFormID; mPvPFormID = value; }
    }
    public bool IsDirty;
    public List<EmpireForce.Item> equipment_list = new List<EmpireForce.Item>();

    public HeroData()
    {
    }

    /// <summary>
    /// Copies the hero with its own equipment list, so a record keeps the state of the moment.
    /// </summary>
    public HeroData(HeroData data) : base(data)
    {
        slotIndex = data.slotIndex;
        slotAttackIndex = data.slotAttackIndex;
        starValue = data.starValue;
        hp = (int)data.hp;
        exp = data.exp;
        recoverStartTime = (int)data.recoverStartTime;
        defencePos = data.defencePos;
        defenceEditPos = data.defenceEditPos;
        PvPPos = data.PvPPos;
        PvPFormID = data.PvPFormID;
        IsDirty = data.IsDirty;
        equipment_list = new List<EmpireForce.Item>(data.equipment_list);
    }
}
