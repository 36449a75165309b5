/*
 * Builds and keeps alive one persistent object that owns the game's manager components. Awake
 * makes this the single instance, destroys any later copy before it creates anything, then adds
 * dialog and server managers as children, equips the main camera and instantiates two prefabs from
 * Resources. Start continues as a coroutine that creates the remaining managers one at a time with
 * short pauses, waits on the two ad components until each reports isInited, and finally sets
 * isInitedAllManager for other code to poll.
 */
using UnityEngine;
using System.Collections;
using RENBENEX;

public class ManagerManager : MonoBehaviour {
	public static ManagerManager instance = null;

	/// <summary>
	/// Pause in seconds between manager creations in Start; the ad components are also polled at
	/// this interval.
	/// </summary>
	const float WAIT_TIME = 0.05f;

	private void Awake()
	{
		if(instance != null)
            {
            Destroy(gameObject);
            return;
            }
        
        instance = this;
		DontDestroyOnLoad(gameObject);
		gameObject.name = GetType().ToString();

        GameObject go;

        if(DialogManager.instance == null)
            {
    		go = new GameObject();
    		go.transform.SetParent(transform);
    		go.AddComponent<DialogManager>();
        }

        if(ServerManager.instance == null)
            {
    		go = new GameObject();
    		go.transform.SetParent(transform);
    		go.AddComponent<ServerManager>();
        }

        // Needs an object tagged MainCamera in the scene; without one go is null and the
        // GetComponent call below throws.
        go = GameObject.FindGameObjectWithTag ("MainCamera");

        if(go.GetComponent<CameraUtility>() == null)
            {
    		go.AddComponent<CameraUtility>();
	       }

	      if(go.GetComponent<ScreenShotCamera>() == null)
	      	{
    		go.AddComponent<ScreenShotCamera>();
	       }

	go = GameObject.Instantiate(Resources.Load("Prefab/ManagerManager/SubCamera")) as GameObject;
	go.transform.SetParent(transform);
	go.name = "SubCamera";

	go = GameObject.Instantiate(Resources.Load("Prefab/ManagerManager/CoverManager")) as GameObject;
	go.transform.SetParent(transform);
	go.name = "CoverManager";

	
}

	/// <summary>
	/// Turns true only after every step and wait in Start has finished, so other code must poll
	/// this flag rather than rely on Awake.
	/// </summary>
	public bool isInitedAllManager = false;

	IEnumerator Start()
	{
		GameObject go;

		if (InputManager2.instance == null){
			go = new GameObject();
			go.transform.SetParent(transform);
			go.AddComponent<InputManager2>();
		}

		yield return new WaitForSeconds(WAIT_TIME);

		if (SNSManager.Instance == null){
			go = new GameObject();
			go.transform.SetParent(transform);
			go.AddComponent<SNSManager>();
		}
		
		yield return new WaitForSeconds(WAIT_TIME);

		if (ReviewManager.instance == null){
			go = new GameObject();
			go.transform.SetParent(transform);
			go.AddComponent<ReviewManager>();
		}
		
		yield return new WaitForSeconds(WAIT_TIME);

		// An ad component that already exists skips the isInited wait; only one created here is
		// polled.
		if (AD_AdMob.ins == null){
			go = new GameObject();
			go.transform.SetParent(transform);
			var admob = go.AddComponent<AD_AdMob>();
			while(!admob.isInited){
				yield return new WaitForSeconds(WAIT_TIME);
			}
		}
		
		if (AdManager.instance == null){
			go = new GameObject();
			go.transform.SetParent(transform);
			var admanager = go.AddComponent<AdManager>();
			while(!admanager.isInited){
				yield return new WaitForSeconds(WAIT_TIME);
			}
		}
		
		yield return new WaitForSeconds(WAIT_TIME);
		
        if (MemoryManager.instance == null){
            go = new GameObject();
            go.AddComponent<MemoryManager>();
            go.transform.SetParent(transform);
        }

        isInitedAllManager = true;
    }
}
