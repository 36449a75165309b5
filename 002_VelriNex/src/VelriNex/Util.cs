/*
 * Small helpers for loading prefabs and images. CreateGameObject and CreateIndicator instantiate
 * prefabs from Resources, and GetSprite builds sprites from image files under the persistent data
 * folder, caching them by file and pivot.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace VelriNex
{
    public static class Util{

	    //中心点はよく使うので
	    public static Vector2 center = new Vector2(0.5f,0.5f);
        
        public static GameObject CreateGameObject(string path,string name,Transform parent)
            {
    		GameObject go = Resources.Load<GameObject>(path);
            // A missing prefab returns null, so callers must check.
            if(go == null){
                Debug.Log("Not Found Prefab :"+path);
                return go;
            }
    		GameObject instance = GameObject.Instantiate(go) as GameObject;
    		instance.name = name;
    		instance.transform.parent = parent;
    		return instance;
	      }

        public static GameObject CreateIndicator()
        {
            // Only one indicator exists at a time; making a new one destroys the previous.
            if(App.indicator != null){
                GameObject.Destroy(App.indicator);
            }
            App.indicator = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Indicator")) as GameObject;
            App.indicator.name = "Indicator";
    		return App.indicator;
	    }

        public static Texture2D tex;

        static Dictionary<string,Sprite> sprites = new Dictionary<string,Sprite>();
        
        //テクスチャのロード
        public static Sprite GetSprite(string file,Vector2 pivot)
            {
            // Example key: a.png with pivot (0.5, 0.5) gives a.png:0.5_0.5, so one file used with
            // two pivots is cached twice.
            string key = file + ":" + pivot.x + "_" + pivot.y;
    		if(sprites.ContainsKey(key)){
                return sprites[key];
                }

    		string path = Application.persistentDataPath + "/Img/" + file;
    		// LoadImage replaces the 16x16 size with the image's own. The texture is destroyed if
    		// the file is missing, and misses aren't cached, so the file is checked again on the
    		// next call.
    		tex = new Texture2D(16, 16, TextureFormat.ARGB32, false);
    		if(!File.Exists(path)){
                Debug.Log("Failed GetSprite : not found file : "+path);
                Object.Destroy(tex);
	            return null;
		    }

		    tex.LoadImage(File.ReadAllBytes(path));
            tex.filterMode = FilterMode.Trilinear;

    		// src.png is never cached; each call builds a new texture and sprite.
    		if(file != "src.png")
    			{
                sprites.Add(key,Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot ));
    		}else{
                Debug.Log(file);
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot );
		    }
            return sprites[key];
	    }

    }
}
