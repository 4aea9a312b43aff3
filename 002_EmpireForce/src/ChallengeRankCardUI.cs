using UnityEngine;

/// <summary>
/// A row of the cross-server challenge board: rank, name, union, server and achievement points. A
/// press on a row the server marks attackable challenges that player.
/// </summary>
public class ChallengeRankCardUI : EmpireDetailCardUI
{
    public UILabel lblNo;
    public UILabelEx lblName;
    public UILabelEx lblUnionName;
    public UILabelEx lblServerName;
    public UILabel lblPoint;

    ChallengeRankData mData;

    public void Init(ChallengeRankData data, int index)
    {
        mData = data;
        lblNo.text = data.Rank.ToString();
        lblName.text = data.NickName;
        lblUnionName.text = data.GuildName;
        lblServerName.text = EFUtility.GetServerName(data.ServerId);
        lblPoint.text = data.ReputationPoint.ToString();
        SetStyle(index % 2);
    }

    void OnClick()
    {
        if (mData.CanBeAttacked)
            EFGameManager.instance.StartChallengeBattle(mData.UID, false);
    }
}
