/*
 * Shows a building's icon under the root at zero position and unit scale, with the count text as
 * given.
 */
using UnityEngine;
using EmpireForce;

public class UnlockBuildingCard : MonoBehaviour {
	
	public Transform	m_BuildingIconRoot;
	public UILabel		m_Count;
	
	public void Init(EFObjectID buildingId, string count) {
		CocUIUtility.CreateBuildingUI(buildingId, m_BuildingIconRoot, Vector3.zero, Vector3.one);
		m_Count.text = count;
	}
}
