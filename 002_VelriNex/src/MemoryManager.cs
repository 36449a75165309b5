/*
 * Persistent singleton. When DidReceiveMemoryWarning is called, it logs the message, forces a
 * garbage collection and unloads unused assets.
 */
using UnityEngine;

public class MemoryManager : MonoBehaviour {

	public static MemoryManager instance = null;

	public MemoryManager()
	{
	}

	// Use this for initialization
	public void Start () {
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
		name = "MemoryManager";
	}

	public void DidReceiveMemoryWarning(string message)
	{
		Debug.Log (""+message);
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
	}	
}
