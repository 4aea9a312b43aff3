/// <summary>
/// The saved state of one scene object: which object it is (EFObjectID as int), its unique id in
/// the player's city, its level and its left-top cell as a one-dimensional index on its grid
/// (EFUtility.TwoDimenToOneDimen).
/// </summary>
public class ObjectData
{
    public int uniqueID;
    public int objectID;
    public int leftTopPos;
    public WorseInt level = 1;

    public ObjectData()
    {
    }

    public ObjectData(ObjectData data)
    {
        uniqueID = data.uniqueID;
        objectID = data.objectID;
        leftTopPos = data.leftTopPos;
        level = (int)data.level;
    }
}
