using UnityEngine;

public class StartBehaviour : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Polled every frame until all managers report ready.
		if (ManagerManager.instance.isInitedAllManager) {
			Application.LoadLevel ("Title");
		}
	}
}
