/*
 * Shows or hides the assigned weapon object and plays the charge particles with their children;
 * each call does nothing while its reference is unassigned.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    public GameObject weapon;
    public ParticleSystem chargeEffect;

	void Hide()
	{
		if(weapon == null)
			return;
		weapon.SetActive(false);
	}

	void Show()
	{
		if(weapon == null)
			return;
		weapon.SetActive(true);
	}

	void Charge()
	{
		if(chargeEffect == null)
			return;
		chargeEffect.Play(true);
	}
}
