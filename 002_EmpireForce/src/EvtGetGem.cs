using System;

public class EvtGetGem : WWWMessage
{
    public int Gem = 0;
    
    private string api_name = "api.getRoleVar";

    public EvtGetGem() { }

    /// <summary>
    /// Sets the data.
    /// </summary>
    public void setData()
    {
        //add api_name
        AddData("api_name", api_name);

        //text
        AddData("var_name", "gem");
    }


    /// <summary>
    /// Gets the data.
    /// </summary>
    public void getData()
    {
        Gem = Convert.ToInt32(RecvData["gem"]);
        PlayerData data = XCPlayerManager.instance.Player;
        data.InitGem(Gem);
    }
}
