/*
 * Builds a request that logs a level change from oldLevel to newLevel; setData always returns
 * false.
 */
using UnityEngine;

public class EvtLogLevelUp : WWWMessage
{
    private string api_name = "api.logLevelUp";

    public EvtLogLevelUp()
    {
    }
    
    public bool setData(int oldLevel, int newLevel)
    {
        bool ret = false;
        
        AddData("api_name", api_name);
        AddData("old_lv", oldLevel);
        AddData("new_lv", newLevel);

        return ret;
    }
}
