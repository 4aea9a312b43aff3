/*
 * Shows the battle of the city the player has joined as four grids of cards, all built from the
 * player data in CityWar2Data. Init first destroys every card from an earlier call. It then fills
 * the attack and defence grids with waiting cards, the fight grid with fight cards, and the choice
 * grid with the players waiting on the side opposite the player's own. UpdateMyHP later finds the
 * player's own waiting card by GUID and updates it in place.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle of the city the player has joined: the waiting players of both sides
/// (CW2WaitCard), the fights going on (CW2FightCard) and the enemies free to be attacked
/// (CW2ChoiceCard).
/// </summary>
public class CW2BattleSelect : MonoBehaviour
{
    public CW2WaitCard m_PrefabWaitCard;
    public CW2FightCard m_PrefabFightCard;
    public CW2ChoiceCard m_PrefabChoiceCard;
    public UIGrid m_AttackGrid;
    public UIGrid m_DefenceGrid;
    public UIGrid m_FightGrid;
    public UIGrid m_ChoiceGrid;
    public UILabel m_LblCityName;

    private List<CW2WaitCard> mWaitCards = new List<CW2WaitCard>();
    private List<CW2FightCard> mFightCards = new List<CW2FightCard>();
    private List<CW2ChoiceCard> mChoiceCards = new List<CW2ChoiceCard>();

    /// <summary>
    /// Init rebuilds everything, so calling it again for a refresh or for another city leaves no
    /// card from the previous call behind.
    /// </summary>
    public void Init(int cityID)
    {
        foreach (CW2WaitCard card in mWaitCards)
            Destroy(card.gameObject);
        mWaitCards.Clear();
        foreach (CW2FightCard card in mFightCards)
            Destroy(card.gameObject);
        mFightCards.Clear();
        foreach (CW2ChoiceCard card in mChoiceCards)
            Destroy(card.gameObject);
        mChoiceCards.Clear();

        m_LblCityName.text = BattleChooseUI.instance.m_CityWar2Root.GetCityName(cityID);

        // Both sides and the fights are read from the same player record, so the four grids always
        // show one snapshot of the battle.
        CW2PlayerData mine = CityWar2Data.Instance.mPlayerData;
        AddWaitCards(mine.mAttackCardList, m_AttackGrid, cityID);
        AddWaitCards(mine.mDefenceCardList, m_DefenceGrid, cityID);

        foreach (BattleFightData data in mine.mFightCardList)
        {
            CW2FightCard card = CocUIUtility.CreateInstance<CW2FightCard>(m_PrefabFightCard, m_FightGrid.transform);
            card.Init(data, cityID);
            mFightCards.Add(card);
        }

        // The other side's players are the ones the player may attack.
        List<BattleWaitData> enemies = mine.isAttackForce ? mine.mDefenceCardList : mine.mAttackCardList;
        foreach (BattleWaitData data in enemies)
        {
            CW2ChoiceCard card = CocUIUtility.CreateInstance<CW2ChoiceCard>(m_PrefabChoiceCard, m_ChoiceGrid.transform);
            card.Init(data, cityID);
            mChoiceCards.Add(card);
        }

        // The cards were only parented to the grids; asking each grid to reposition lays them out
        // on its next update instead of leaving them where they were created.
        m_AttackGrid.repositionNow = true;
        m_DefenceGrid.repositionNow = true;
        m_FightGrid.repositionNow = true;
        m_ChoiceGrid.repositionNow = true;
    }

    /// <summary>
    /// The waiting cards of both sides go into the one list, mWaitCards, which lets UpdateMyHP find
    /// the player's card whichever side it is on.
    /// </summary>
    void AddWaitCards(List<BattleWaitData> list, UIGrid grid, int cityID)
    {
        foreach (BattleWaitData data in list)
        {
            CW2WaitCard card = CocUIUtility.CreateInstance<CW2WaitCard>(m_PrefabWaitCard, grid.transform);
            card.Init(data, cityID);
            mWaitCards.Add(card);
        }
    }

    /// <summary>
    /// The player's own waiting card shows the health given (0..10000).
    /// </summary>
    public void UpdateMyHP(float hp)
    {
        foreach (CW2WaitCard card in mWaitCards)
        {
            // The card is matched by uid against the player's GUID, so a card on either grid can
            // match.
            if (card.mData.uid == XCPlayerManager.instance.Player.GUID)
            {
                // The health is written into the card's data as well as its display, so the two
                // stay in step.
                card.mData.HP = hp;
                card.UpdateHp(hp);
            }
        }
    }
}
