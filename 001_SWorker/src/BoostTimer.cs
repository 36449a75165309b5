/*
 * Shows a boost countdown on this object's TextMesh once the DataManager init coroutine finishes.
 * Each frame the boost value is formatted, and an empty result clears the text.
 */
using UnityEngine;
using System.Collections;
using System;

public class BoostTimer : MonoBehaviour {
	private TextMesh mesh;
	private DataManager DM;
	private bool isUpdate;
	void Start ()
	{
		mesh = GetComponent<TextMesh> ();
		DM = DataManager.Instance;
		isUpdate = false;
		StartCoroutine (Init ());
	}

	private IEnumerator Init ()
	{
		yield return StartCoroutine (DM.Inited ());
		isUpdate = true;
	}
		
	void Update ()
	{
		if (!isUpdate) {
			return;
		}
		// An empty formatted timer is treated as "no boost running", so the label is blanked
		// rather than showing an empty countdown.
		if (DM.FormalizeTimer (DM.boost, string.Empty) == string.Empty) {
			mesh.text = string.Empty;
		} else {
			mesh.text = "ブースト中!" + Environment.NewLine + "残り時間:" + DM.FormalizeTimer (DM.boost, string.Empty) + "!!";
		}
	}
}
