/*
 * Clicking this object's collider hides the interstitial through AdManager.ins.
 */
using UnityEngine;

public class AMoAdIndicatorView : MonoBehaviour {

	public AMoAdIndicatorView(){}

	void OnMouseDown()
	{
		AdManager.ins.HideInterstitial ();
	}
}
