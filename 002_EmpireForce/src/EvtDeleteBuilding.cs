/*
 * Builds an api.deleteBuilds request for either the player or the opponent, moving that side's
 * pending deleted-building ids into build_ids.
 */
using System.Collections;

public class EvtDeleteBuilding: WWWMessage
{

    private string api_name = "api.deleteBuilds";

    public EvtDeleteBuilding()
    {
    }

    public bool setData(bool isPlayer)
    {
        AddData("api_name", api_name);
        PlayerData player;
        if (isPlayer)
        {
            player = XCPlayerManager.instance.Player;
            AddData("uid", XCPlayerManager.instance.Player.GUID);
        }
        else
        {
            player = XCPlayerManager.instance.Opponent;
            AddData("uid", XCPlayerManager.instance.Opponent.GUID);
        }
        // Returns true only when ids were queued; api_name and uid are added either way. The list
        // is cleared after copying so the same ids are not sent twice.
        if (player.deleteBuildingList.Count > 0)
        {
            ArrayList list = RequireArrayList("build_ids");
            for (int i = 0; i < player.deleteBuildingList.Count; i++)
            {
                AddData(list, player.deleteBuildingList[i]);
            }
            player.deleteBuildingList.Clear();

            return true;
        }
        else
            return false;
    }
}
