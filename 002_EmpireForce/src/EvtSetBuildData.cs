/*
 * Saves the player's or the opponent's buildings by copying each Hashtable in the "map" list from
 * XCDataManager.SaveToString into the request's build_list.
 */
using System.Collections;


public class EvtSetBuildData:WWWMessage
{
    private string api_name = "api.setBuildDatas";

	public EvtSetBuildData ()
	{
	

	}


    public bool setData(bool isPlayer)
	{

        AddData("api_name", api_name);
        Hashtable data;
        if (isPlayer)
        {
            data = XCDataManager.instance.SaveToString(false, true);
        }
        else 
        {
            // Only the opponent's save carries a uid.
            AddData("uid", XCPlayerManager.instance.Opponent.GUID);
            data = XCDataManager.instance.SaveToString(false, false);
        }
		// With no saved data, setData returns false.
		if (data != null)
        {

			ArrayList build_list = data ["map"] as ArrayList;
			ArrayList bl = RequireArrayList ("build_list");
            for (int i = 0; i < build_list.Count; i++)
			{

				AddData (bl, build_list [i] as Hashtable);
			}
            return true;

        }
        return false;
    }
}
