/// <summary>
/// Builds an api.loginSocial request from the player's SNS id, device token id and site id, with
/// createnew set to 1. EvtGCLogin sends the same fields with createnew 0.
/// </summary>
public class EvtCreateNewGame: WWWMessage 
{
    private string sns_uid;
    private string device_token_id;
    private string api_name = "api.loginSocial";

    public EvtCreateNewGame()
    {
    }

    public void setData()
    {
        device_token_id = XCPlayerManager.instance.Player.DT_ID;
        sns_uid = XCPlayerManager.instance.Player.SNS_ID;
        int stid = XCPlayerManager.instance.Player.SITE_ID;
        AddData("api_name", api_name);
        AddData("sns_uid", sns_uid);
        AddData("device_id", device_token_id);
        AddData("site_id", stid);
        AddData("createnew", 1);
    }
}
