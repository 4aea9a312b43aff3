/*
 * Holds scene references to the widgets, grids, UI cameras and popup root the tutorial points at.
 * It exposes them through a static instance that each Awake overwrites, so the last one to wake is
 * the one returned.
 */
using UnityEngine;
using EmpireForce;

public class TutWidgetReference : MonoBehaviour {
	public UIWidget 		m_SOR_BuildButtonSprite;
	public UIWidget 		m_SOR_DefenseButtonSprite;
	public Transform		m_SOR_2ndMenuGrid;
	public UIWidget 		m_SOR_BuildYesButtonSprite;
	public UIWidget 		m_SOR_BuildDiamondButtonSprite;
	public UIWidget 		m_SOR_TrainButtonSprite;
	public Transform		m_SOR_TrainTroopCardsGrid;
	public UIWidget 		m_SOR_TrainDiamondButtonSprite;
	public UIWidget 		m_SOR_BattleButtonSprite;
	public UIWidget 		m_SOR_BattleMatchButtonSprite;
	public Transform		m_SOR_BattleTroopCardsGrid;
	public UIWidget 		m_SOR_ResourceButtonSprite;
	public UIWidget 		m_SOR_EmpireButtonSprite;
	public UICamera[] 		m_SOR_UICamera;
	public UICamera 		m_SOR_ObjectUICamera;
	public Transform		m_RootPop;

	/// <summary>
	/// Null until an instance has run Awake.
	/// </summary>
	public static TutWidgetReference sInstance;

	void Awake() {
		sInstance = this;
	}
}
