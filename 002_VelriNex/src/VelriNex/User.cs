/*
 * Keeps the player's local save data as a key/value table in a Base64-encoded file, plus device
 * and language info. Init sets the frame rate, reads the device id and language, then calls Load;
 * SetData and GetData work on the table in memory, and only Save writes it back.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;

namespace VelriNex
{
    public static class User {
		
	    private static Dictionary<string,string> savedata;

        public static string confPath = string.Empty;
        public static string language = string.Empty;
        public static string languageFile = string.Empty;
        public static string languageDir = string.Empty;

        public static string uid = string.Empty;

        public static int chip = 0;

        public static bool isMyDevice;

        //コンストラクタのようなもの
        public static void Init(){
        // targetFrameRate only takes effect while vSyncCount is 0.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        
        confPath = Application.persistentDataPath + "/savedata.txt";
        uid = SystemInfo.deviceUniqueIdentifier;
        // The SystemLanguage enum name, such as English, is what Server.SetBind matches against
        // use_language.
        language = Application.systemLanguage.ToString();
        Debug.Log("now language:" + language);
        
        chip = 0;
        isMyDevice = false;
        Load();
    }


	    //セーブデータを読み込む
	    public static void Load()
            {
		    // A missing file is created empty before reading.
		    if(!File.Exists(confPath)) {
		    	File.WriteAllText(confPath,string.Empty);
		    }

		    string text = Base64.DecodeToString(File.ReadAllText(confPath));
		    savedata = new Dictionary<string,string>();
		
		    // Lines are key,value like the server config; short lines and repeated keys are
		    // skipped, the first value winning.
		    string[] lines = text.Split( '\n' );
		
            foreach(string line in lines){
			string[] val = line.Split(',');
			string key = val[0];
			if(key == string.Empty){
				continue;
			}

			if(val.Length < 2){
				Debug.Log("Failed SetBind length:" + key);
				continue;
			}
            
			if(savedata.ContainsKey(key))
                {
				Debug.Log("Failed SetBind duplicate:" + key);
				continue;
			}
			savedata.Add(key,val[1]);
		    }
	    }

	    public static void Save(bool fromSaveDataCheck = false)
            {
		    bool isSave = false;
		    StringBuilder sb = new StringBuilder();
		    // A normal save writes only when the table holds a check_data key; passing true writes
		    // unconditionally.
		    if(fromSaveDataCheck){
			    foreach (KeyValuePair<string,string> val in savedata){
				    sb.AppendLine(val.Key+","+val.Value);
			    }
			    isSave = true;
		    }else{
			    foreach (KeyValuePair<string,string> val in savedata){
				    if(val.Key=="check_data"){
					    isSave = true;
				    }
				    sb.AppendLine(val.Key+","+val.Value);
			    }
		    }

		    if(isSave){
		    	Base64.WriteAllText(confPath,sb.ToString());
		    }
	    }

        //セーブデータを削除する
        public static void Clear(){
            // Empties both the file and the table in memory.
            Base64.WriteAllText(confPath,string.Empty);
            savedata = new Dictionary<string,string>();
        }

		//	設定項目書き込み
        public static void SetData(string key,string val)
            {
    		// An existing key is left unchanged; only new keys are added.
    		if(savedata.ContainsKey(key)){
                }else{
                savedata.Add(key,val);
            }
        }

        //設定情報を返す
        public static string GetData(string key)
            {
    		if(savedata.ContainsKey(key)){
                return savedata[key];
            }
            // Missing keys log and return an empty string.
            Debug.Log("Failed GetData : "+key);
            return string.Empty;
        }

        public static string GetDeviceID()
        {
        // Android only: reaches the current activity's telephony service through Unity's Java
        // bridge, and the using blocks release each Java reference.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject telephonyMgr = activity.Call<AndroidJavaObject>("getSystemService", "phone"))
        {
        return telephonyMgr.Call<string>("getDeviceId");
        }
        }

    }
}
