/*
 * Fills one union rank row with the score, flag sprite, 1-based rank number, name, server name and
 * level. The row style alternates with the parity of the index.
 */
using UnityEngine;
using EZProtocol;

public class CW2RankCardUI : EmpireDetailCardUI 
{
    public UISprite unionLogo;
    public UILabelEx lblUnionName;
    public UILabel lblNo;
    public UILabel lblMedalNum;
	public UILabelEx lblServerName;

    public void Init(UnionRankData data, int index)
    {
        lblMedalNum.text = data.unionScore.ToString();
        unionLogo.spriteName = "ES"+data.unionFlag;
        lblNo.text = (index + 1).ToString();
        lblUnionName.text = data.unionName;
        lblServerName.text = EFUtility.GetServerName(data.serverIndex);
        m_LblLevel.text = data.unionLevel.ToString();

        SetStyle(index % 2);
    }

}
