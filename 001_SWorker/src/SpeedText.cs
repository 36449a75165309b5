/*
 * After the DataManager init coroutine finishes, shows sumSpeed in the "SpeedText" table template,
 * entry 1, formatted with FormatFourLength.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class SpeedText : MonoBehaviour {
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
		// While Speed is zero or negative the text is left unchanged, keeping whatever was shown
		// last.
		if (DM.Speed <= 0) {
			return;
		}
		mesh.text = System.String.Format (DM.tableSomething ["SpeedText"][1], Math.FormatFourLength (DM.sumSpeed));
	}
}
