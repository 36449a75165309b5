/*
 * Keeps this object alive until DataManager has loaded everything, polling every 0.1 seconds, then
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class OnAppIndicator : MonoBehaviour
{
	private DataManager DM;

	void Start ()
	{
		DM = DataManager.Instance;
		StartCoroutine (Init ());
	}

	private IEnumerator Init ()
	{
		while (!DM.isLoadedAll) {
			yield return new WaitForSeconds (0.1f);
		}
		Debug.Log ("AAAAAAAAAAAAAisLoaded");
		Destroy (gameObject);
	}

	void Update ()
	{
		
	}
}
