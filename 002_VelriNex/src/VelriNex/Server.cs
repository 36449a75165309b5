/*
 * Parses the server's configuration text into a key/value table that the rest of the game reads
 * through GetBind, and picks the player's language files from it. SetBind must run before lookups
 * return anything; each GetBind tallies hits per key in useKeyCheck, which KeyCheck prints.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace VelriNex
{
    public static class Server{

	    /// <summary>
	    /// Static initialisers run in textual order, so SERVER_ROOT must stay above the fields
	    /// built from it.
	    /// </summary>
	    public static string SERVER_ROOT = "https://server.example/api";

	    public static string APP_ROOT_DIRECTORY = App.name;

	    public static string APP_ROOT = SERVER_ROOT + "/" + APP_ROOT_DIRECTORY;

	    public static string APP_SAVEPATH = "https://server.example/api/" + App.name;

	    public static string AMS_UPLOAD = "https://server.example/api/upload.php";
	    public static string AMS_DOWNLOAD = "https://server.example/api/download.php";
	    public static string AMS_TIME = "https://server.example/api/time.php";
	    public static string AMS_TIMEFORMAT = "https://server.example/api/time_format.php";
	    public static string AMS_CHIP_API = SERVER_ROOT + "/" +  APP_ROOT_DIRECTORY+ "Android/chip_api_v3.php";
	    public static string FILE_DOWNLOAD_API = SERVER_ROOT + "/" + APP_ROOT_DIRECTORY + "/download_file.php";


        public static Dictionary<string,string> bind;
        /// <summary>
        /// Per-key lookup count; a key requested but never bound holds a fixed negative value
        /// instead.
        /// </summary>
        public static Dictionary<string,int> useKeyCheck;

        public static void SetBind(string conf)
            {
			// An empty text keeps the previous tables.
			if(conf == string.Empty){
				return;
			}
		
			bind = new Dictionary<string,string>();
            useKeyCheck = new Dictionary<string,int>();
            // Each line is key,value; only the first two comma fields are used, so text after a
            // second comma is dropped.
            string[] lines = conf.Replace("\r",string.Empty).Split( '\n' );
		
			foreach(string line in lines){
				string[] val = line.Split(',');
				string key = val[0];
				if(key == string.Empty){
					continue;
				}

				if(val.Length < 2){
					continue;
				}
			
				//重複チェック
                if(bind.ContainsKey(key)){
							Debug.Log("Failed SetBind duplicate:" + key);
                            continue;
                        }

                // A backslash in a value becomes a line break.
                bind.Add(key,val[1].Replace("\\",System.Environment.NewLine));
                useKeyCheck.Add(key,0);
            }

   			// These three keys must be present, or the indexer throws. Example: use_language
   			// Japanese|English with User.language English gives index 1, so the second entries of
   			// language_file and language_dir are chosen; an unlisted language falls back to index
   			// 0.
   			string useLangCsv = bind["use_language"];
   			string useLangFileNameCsv = bind["language_file"];
   			string useLangPathCsv = bind["language_dir"];
   			string[] useLangs = useLangCsv.Split('|');
			int langNum = 0;
			for(langNum = 0 ; langNum < useLangs.Length ; langNum++){
				if(User.language == useLangs[langNum]){
					break;
				}
			}
			if(langNum == useLangs.Length){
				langNum = 0;
			}
			User.languageFile = useLangFileNameCsv.Split('|')[langNum];
			User.languageDir = useLangPathCsv.Split('|')[langNum];
		}
        
        public static string GetBind(string key,int n = 0)
            {
            // Called before SetBind, it creates empty tables, so later lookups just return empty
            // strings.
            if(bind == null){
                bind = new Dictionary<string,string>();
                useKeyCheck = new Dictionary<string,int>();
                Debug.Log("初期化される前に GetBindが呼び出されました");
                return string.Empty;
            }

			if(bind.ContainsKey(key)){
                useKeyCheck[key]++;
				return bind[key];
			}

			useKeyCheck[key] = -99999;

            return string.Empty;
		}

        public static void KeyCheck()
            {
            StringBuilder sb = new StringBuilder();

            // Keys bound but never read show 0.
            foreach (KeyValuePair<string,int> val in useKeyCheck){
                sb.AppendLine(val.Key+","+val.Value);
            }
        	Debug.Log(sb.ToString());
        }
    }
}
