/// <summary>
/// Sends the api.loginSocial request with createnew 0 and reduces the reply's binding flags to one
/// SnsIdStatus value. It then records whether the login succeeded.
/// </summary>
public class EvtGCLogin : WWWMessage
{

    private string sns_uid;
    private string device_token_id;
    public bool isloginSuccessd;
    public int exp;
    public string sns_bind_uid;
    public int SnsIdStatus; //1 原本没绑定过sns_id,此次首次成功绑定
    //2 绑定过了，验证通过，直接登陆
    //3 原本没绑定过，但与其他玩家绑定（走新建流程）
    //4 这台设备绑定过，但是与该 sns_id 不符合（忽略）
    //5 本设备没绑定，但是与一个已有的游戏账户绑定（则走读取已有账号信息，重写到本地）
    private string api_name = "api.loginSocial";

    public EvtGCLogin()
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
        AddData("createnew", 0);
    }

    public void getData()
    {
        bool sns_bind = (bool)RecvData["sns_bind"];
        // sns_bind with same gives 2. sns_bind without same reads sns_bind_uid and gives 4 when
        // device_bind_sns is set, otherwise 5. Without sns_bind, device_bind_sns gives 3,
        // otherwise 1.
        if (sns_bind)
        {
            bool same = (bool)RecvData["same"];
            if (same)
            {
                SnsIdStatus = 2;
            }
            else
            {
                sns_bind_uid = (string)RecvData["sns_bind_uid"];
                bool device_bind_sns = (bool)RecvData["device_bind_sns"];
                if (device_bind_sns)
                    SnsIdStatus = 4;
                else
                    SnsIdStatus = 5;
            }
        }
        else
        {
            bool device_bind_sns = (bool)RecvData["device_bind_sns"];
            if (device_bind_sns)
                SnsIdStatus = 3;
            else
                SnsIdStatus = 1;
        }
        // Login success is read separately from the binding status, so any of the five statuses
        // can pair with either outcome.
        isloginSuccessd = (bool)RecvData["login"];
    }
}
