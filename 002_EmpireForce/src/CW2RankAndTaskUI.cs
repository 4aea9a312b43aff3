using UnityEngine;

/// <summary>
/// The window of the faction tasks and the factions' ranks (its content is CW2TaskMain).
/// </summary>
public class CW2RankAndTaskUI : CocUIBase
{
    // Wired in the prefab: the tasks and ranks it shows.
    public CW2TaskMain m_TaskMain;

    static CW2RankAndTaskUI _instance;
    public static CW2RankAndTaskUI instance
    {
        get
        {
            if (_instance == null)
                _instance = CocUIUtility.CreateUI<CW2RankAndTaskUI>("CW2RankAndTaskUIRoot", null);
            return _instance;
        }
    }

    public void Init()
    {
        Open(true);
    }

    void OnCloseClick()
    {
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Made anew on the next opening, which asks for the tasks again.
        Destroy(gameObject);
    }
}
