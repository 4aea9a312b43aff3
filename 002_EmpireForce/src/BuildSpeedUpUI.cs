/*
 * Panel that hands one building to every speed-up button, re-lays out their grid 0.3 seconds
 * later, and hides itself on close.
 */
using UnityEngine;
using System.Collections;

public class BuildSpeedUpUI : CocUIBase {

	public BuildSpeedButton[] btnSpeedUps;
	public UIGrid mGridRoot;

	public void Init (EFBuilding build){
        foreach (BuildSpeedButton btn in btnSpeedUps)
        {
            btn.Init(build);
        }
		// Unity only runs coroutines on an active object, so the panel must be active when Init is
		// called.
		StartCoroutine (WaitAndPrint ());
	}

	void OnClickClose() {
        gameObject.SetActive(false);
	}

	IEnumerator WaitAndPrint() {
		yield return new WaitForSeconds(0.3f);
		mGridRoot.Reposition ();
	}
}
