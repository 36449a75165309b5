/*
 * Holds app-wide static settings and state, and starts the save system. Init builds the config
 * path, removes any file already there, then hands over to User.Init, which loads the save data.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace VelriNex
{
    public static class App{
	    public static void Init(){
		    // confPath stays empty until Init runs.
		    confPath = Application.persistentDataPath + "/" + confFileName;

		    //デバッグ用動作 起動時に削除
		    if(File.Exists(confPath)){
				File.Delete(confPath);
            }
	
		    User.Init();
	    }

        // 言語ファイルの管理
        public static string GetLang(string key){
    		// Missing keys log and return an empty string.
    		if(lang.ContainsKey(key)){
    			return lang[key];
    		}

    		Debug.Log("Failed Get Lang:" + key);
    		return string.Empty;
    	}

        public static GameObject indicator = null;

	    /// <summary>
	    /// Static fields initialise in textual order, so name must stay above confFileName, which
	    /// is built from it.
	    /// </summary>
	    public static string name = "sougielement";

	    //	ゲーム番号
	    public static int gamecode = 495;
        // 表示名
		public static string displayName = "掃除少女 ～クリーンエレメンタル～";
		public static string bundleid = "com.example.sougielement";
		
	    //	コンフィグファイル名
	    public static string confFileName = name+".txt";

	    //	コンフィグ保存先
	    public static string confPath = string.Empty;

		public static bool isPostBoost = false;

	    public static bool isInit = false;

        // ヘビーユーザーの判別
        public static bool isHeavyUser = false;

        //ステータスデータ 
        public static int stockTapPoints = 0;
        public static double expUP = 0;
        public static double tapUP = 0;
        public static bool autoTap = false;

		public static bool enableSPAutoProd = false;
		public static bool enableSPAbility = false;

    //ゲーム用、時間差で動画広告をみたら、報酬アップするなら
        public static double rewardVideoBoostUP = 1;
        public static float rewardVideoBoostTime = 0;

        //言語情報を保持しておくところ
        public static Dictionary<string,string> lang = new Dictionary<string,string>();
    }
}
