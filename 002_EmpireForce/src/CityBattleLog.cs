/*
 * Shows the player's fast battle log using a fixed pool of pre-built rows. Awake creates LogNum
 * hidden rows under FastLogInfoParent. Each time the panel is enabled, the rows are refilled from
 * XCPlayerManager's fastBattleLog. Closing hides the panel and clears EFGameManager's
 * NeedFastBattleLog flag.
 */
using UnityEngine;

public class CityBattleLog : MonoBehaviour {
	public GameObject FastLogInfoPrefab;

    public GameObject FastLogInfoParent;
    GameObject[] FastLogInfo;
    FastLogInfo[] infoScript;

    /// <summary>
    /// Only Awake reads this, to size the pool, so it must be set before the object wakes.
    /// </summary>
    public int LogNum = 10;

	// Use this for initialization
	private void Awake()
    {
        FastLogInfo = new GameObject[LogNum];
        infoScript = new FastLogInfo[LogNum];

        for (int i = 0; i < LogNum; ++i)
        {
            FastLogInfo[i] = (GameObject)GameObject.Instantiate(FastLogInfoPrefab);
            FastLogInfo[i].transform.parent = FastLogInfoParent.transform;
            // Rows stack downward 55 units apart starting at y 50: row 0 at 50, row 1 at -5, row 9
            // at -445.
            FastLogInfo[i].transform.localPosition = new Vector3(0, 50 - i * 55, 0);
            FastLogInfo[i].transform.localScale = new Vector3(1, 1, 1);
            infoScript[i] = FastLogInfo[i].GetComponent<FastLogInfo>();
            FastLogInfo[i].SetActive(false);
        }
    }

    void Start () 
    {
	
	}
	
    private void OnDestroy()
    {
        for (int i = 0; i < LogNum; ++i)
        {
            Destroy(FastLogInfo[i]);
        }
    }

    private void OnEnable()
    {
        DisplayFastLog();
    }

    private void DisplayFastLog()
    {
        int rp = 0;
        for (int i = 0; i < LogNum; ++i)
        {
            FastLogInfo[i].SetActive(false);
        }

        for (int i = 0; i < XCPlayerManager.instance.fastBattleLog.Count; ++i)
        {
            // Log entries past LogNum are skipped, so only the first LogNum entries are shown.
            if (i < LogNum)
            {
                FastLogInfo[i].SetActive(true);
                infoScript[i].SetFastLogInfo(XCPlayerManager.instance.fastBattleLog[i]);

                rp += XCPlayerManager.instance.fastBattleLog[i].ReputationPoint;
            }
        }

        if (XCPlayerManager.instance.fastBattleLog.Count > 0)
        {
        }
    }

    void OnClickClose()
    {
        gameObject.SetActive(false);
        EFGameManager.instance.NeedFastBattleLog = false;
    }
}
