/*
 * Once the DataManager init coroutine finishes, shows the current Prod value every frame. The
 * value is fully formatted and inserted into the "ProdText" table template, entry 1.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public class ProdText : MonoBehaviour
{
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
		mesh.text = System.String.Format (DM.tableSomething ["ProdText"][1], Math.FormatFull (DM.Prod));
	}
}
