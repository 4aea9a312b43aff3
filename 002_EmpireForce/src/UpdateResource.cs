/*
 * Every frame, hides the resource bar on the TopView and TopQTrain screens. On any other screen it
 * shows the bar and refreshes the event score, food and gem counts.
 */
using UnityEngine;
using EmpireForce;

public class UpdateResource : MonoBehaviour {

    public UILabel txtRed;
    public UILabel txtFood;
    public UILabel txtGem;
	
	public GameObject resourcePart;
	
	public string curName;
	
	
	void Update()
	{
		if(curName == "TopView" || curName == "TopQTrain")
		{
			resourcePart.SetActive(false);
		}
		else
		{
			resourcePart.SetActive(true);
			txtRed.text = EmpireTaskExtraData.Instance.EventScore.ToString();
	        txtFood.text = XCPlayerManager.instance.Player.GetFood().ToString();
	        txtGem.text = XCPlayerManager.instance.Player.GetGem().ToString();
		}
	}
}
