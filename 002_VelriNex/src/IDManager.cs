/*
 * Keeps one object alive across scene loads, reachable through instance, and uses the device
 * identifier as both user and tracking ID.
 */
using UnityEngine;
using System;

// 端末とゲームの識別子. シーン "Start" に置き, ManagerManager より先に作ること
// (ServerManager の最初の通信が trackingID を読む).
public class IDManager : MonoBehaviour {
	public static IDManager instance = null;

	public static int gamecode = VelriNex.App.gamecode;
	public static int platform = 2;
	public static string platformName = "Android";

	public string trackingID = string.Empty;
	public string userID = string.Empty;

	void Awake() {
		instance = this;
		DontDestroyOnLoad (gameObject);
		userID = SystemInfo.deviceUniqueIdentifier;
		trackingID = userID;
	}

	// 成果地点(step, key)に着いたことを計測の終わりとして記録し, callback を呼ぶ.
	public void EndTracking(int step, string key, Action callback) {
		// Nothing is awaited: the step is only logged, and the callback runs at once in the same
		// call.
		Debug.Log ("[tracking] end " + step + " " + key + " " + trackingID);
		if (callback != null) {
			callback ();
		}
	}
}
