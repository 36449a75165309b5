/*
 * Reports readiness through isInited, which TitleController polls. Start checks every 0.1 s until
 * ServerManager exists and is initialized, then runs Init, which waits one frame and sets the
 * flag. The download callbacks are set in Awake and cleared on disable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TitleModel : MonoBehaviour {
	
	public static string TITLE_MODEL_URL = "http://titles.example/app/Model/TitleModel.php";
	
	public bool isInited;

	Action<string> OnDownloadSuccess;
	Action<string> OnDownloadFailed;

	void Awake() {
		OnDownloadSuccess = onDownloadGameData;
		OnDownloadFailed = (string res)=>{
		};
	}
	
	IEnumerator Start () {
		isInited = false;

		while (ServerManager.instance == null) {
			yield return new WaitForSeconds(0.1f);
		}
		while ( !ServerManager.instance.isServerInited ) {
			yield return new WaitForSeconds(0.1f);
		}

		yield return StartCoroutine (Init ());
	}
	
	void OnDisable() {
		OnDownloadSuccess=null;
		OnDownloadFailed = null;
	}
	
	void DownloadGameData() {
	}
	
	IEnumerator Init() {

		yield return null;

		isInited = true;
	}
	
	
	void onDownloadGameData(string res) {
		// Splits only at the first "|", so "ok|{...}" gives the JSON text in index 1; the response
		// must contain at least one "|".
		string[] splitStr = res.Split("|".ToCharArray(),2);
		
		Dictionary<string, object> dic = MiniJSON.Json.Deserialize (splitStr [1]) as Dictionary<string, object>;
		
		isInited = true;
	}
}
