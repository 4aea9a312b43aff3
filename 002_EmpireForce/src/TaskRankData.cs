/// <summary>
/// One row of a daily event's ranking (event.getActivityRange).
/// </summary>
public class TaskRankData
{
    public int rank;
    public int score;
    public string nickName;
    public string unionId;
    public string unionName;
    public int unionFlag;
}
