/// <summary>
/// A task of the player's faction in the city war: what to do, how far it is and its reward.
/// </summary>
public class ForceTaskData
{
    public int id;
    public string desc;
    public int cur;
    public int max;
    public int reward;
}
