using System;

public class EvtGetGift  : WWWMessage
{
    public int Gem = 0;

    private string api_name = "invite.getGift";
	
    public EvtGetGift() { }
	
    /// <summary>
    /// Sets the data.
    /// </summary>
    public void setData(string giftCode)
    {
        //add api_name
        AddData("api_name", api_name);

        //text
        AddData("gift_code", giftCode);
    }
	
	
    /// <summary>
    /// Gets the data.
    /// </summary>
    public int getData()
    {
		return Convert.ToInt32(RecvData["code"]);
    }
}
