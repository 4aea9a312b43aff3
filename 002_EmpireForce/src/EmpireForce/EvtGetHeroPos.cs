/*
 * Asks the server for the "hero_list" role variable of map number XCGameManager.FormMapNo. It then
 * copies each returned hero's position onto defenceEditPos of the player's hero with the same
 * objectID. setData fills the request; getData reads the reply.
 */
using System;
using System.Collections;

namespace EmpireForce
{
public class EvtGetHeroPos : WWWMessage
{
    private string api_name = "api.getRoleVar";

	public EvtGetHeroPos ()
    {

	}

	public void setData ()
	{
		AddData ("api_name", api_name);

		AddData ("var_name", "hero_list");
        AddData("li", XCGameManager.instance.FormMapNo);
	}

	public void getData ()
	{
        // A nonzero code leaves every hero's edit position as it was.
        int code = Convert.ToInt32(RecvData["code"]);
        if (code == 0)
        {
            ArrayList jo = RecvData["hero_list"] as ArrayList;
            for (int i = 0; i < jo.Count; i++)
            {
                Hashtable heroht = jo[i] as Hashtable;
                int hID = Convert.ToInt32(heroht["hero_id"]);
                foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
                {
                    if (hero.objectID == hID)
                    {
                        hero.defenceEditPos = Convert.ToInt32(heroht["position"]);
                    }
                }
            }
        }
	}
}
}
