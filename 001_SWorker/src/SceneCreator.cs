using System;
using System.Collections.Generic;
using System.IO;
using VelriNex;
using UnityEngine;

/// <summary>
/// Builds scene hierarchies from prefabs listed in the DataFile/HierarchyList text, and caches
/// inactive scenes for reuse.
/// </summary>
public class SceneCreator : SMonoBehaviour<SceneCreator>
{
    public GameObject nowScene;
    public TextAsset dirList;
    private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
    private FilterManager FM;

    /// <summary>
    /// Switches scenes without an ad or indicator, always caching the old scene and deactivating
    /// it. nowScene must already be set, otherwise gameObject2 is null.
    /// </summary>
    public void BackDirectories(string scene)
    {
        if (nowScene != null && nowScene.name == scene)
        {
            return;
        }
        if (dirList == null)
        {
            dirList = (Resources.Load("DataFile/HierarchyList") as TextAsset);
        }
        GameObject gameObject;
        // CommonScene is built only once, the first time no object of that name exists.
        if (GameObject.Find("CommonScene") == null)
        {
            gameObject = new GameObject();
            gameObject.name = "CommonScene";
            this.CreateDirectories_("CommonScene", gameObject, dirList.text.Split("\n"[0]), string.Empty);
        }
        GameObject gameObject2 = this.nowScene;
        if (!this.cache.ContainsKey(scene))
        {
            gameObject = new GameObject();
            gameObject.name = scene;
            this.CreateDirectories_(scene, gameObject, this.dirList.text.Split("\n"[0]), string.Empty);
            this.nowScene = gameObject;
        }
        else
        {
            this.cache[scene].SetActive(true);
            this.nowScene = this.cache[scene];
        }
        // The outgoing scene is cached by name so that a later switch reactivates it instead of
        // rebuilding it.
        if (!this.cache.ContainsKey(gameObject2.name))
        {
            this.cache.Add(gameObject2.name, gameObject2);
        }
        gameObject2.SetActive(false);
    }

    public void CreateDirectories(string scene, int mode = 0)
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        int num = 1;
        Global.interstitial_cnt++;
        // The bound value sets how many transitions pass between interstitial ads. If the parse
        // fails, num becomes 0 and an ad shows on every transition.
        int.TryParse(VelriNex.Server.GetBind("trans_interstitial_cnt", 0), out num);
        if (Global.interstitial_cnt >= num)
        {
            Global.interstitial_cnt = 0;
            AdManager.ins.ShowInterstitial("trans_inter", null, null);
        }

        FM = FilterManager.Instance;
        FM.ShowIndicator(10);

        // Switching to the current scene returns early, and the indicator is hidden again.
        if (nowScene != null && nowScene.name == scene)
        {
            FM.HideIndicator();
            return;
        }
        if (dirList == null)
        {
            dirList = (Resources.Load("DataFile/HierarchyList") as TextAsset);
        }
        GameObject gameObject;
        if (GameObject.Find("CommonScene") == null)
        {
            gameObject = new GameObject();
            gameObject.name = "CommonScene";
            this.CreateDirectories_("CommonScene", gameObject, dirList.text.Split("\n"[0]), string.Empty);
        }
        GameObject gameObject2 = this.nowScene;
        if (!this.cache.ContainsKey(scene))
        {
            gameObject = new GameObject();
            gameObject.name = scene;
            this.CreateDirectories_(scene, gameObject, this.dirList.text.Split("\n"[0]), string.Empty);
            this.nowScene = gameObject;
        }
        else
        {
            this.cache[scene].SetActive(true);
            this.nowScene = this.cache[scene];
        }
        // Mode 0 leaves the old scene active, mode 1 caches and hides it, and mode 2 destroys it
        // and drops it from the cache, so a later switch rebuilds it.
        if (mode == 0)
        {
        }
        else if (mode == 2)
        {
            this.cache.Remove(gameObject2.name);
            UnityEngine.Object.Destroy(gameObject2);
        }
        else if (mode == 1)
        {
            if (!this.cache.ContainsKey(gameObject2.name))
            {
                this.cache.Add(gameObject2.name, gameObject2);
            }
            gameObject2.SetActive(false);
        }
        FM.HideIndicator();
    }


    /// <summary>
    /// Recursive. Entries containing "dir/" are stripped of that prefix, and only direct children
    /// that are not DataFile entries are handled at this level.
    /// </summary>
    private void CreateDirectories_(string dir, GameObject parent, string[] fileList, string relativePath = "")
    {
        if (relativePath == string.Empty)
        {
            relativePath = dir;
        }
        List<string> list = new List<string>();
        List<string> list2 = new List<string>();
        foreach (string text in fileList)
        {
            if (text.IndexOf(dir + "/") != -1)
            {
                string text2 = text.Replace(dir + "/", string.Empty);
                list2.Add(text2);
                if (text2.IndexOf("/") == -1)
                {
                    if (text2.IndexOf("DataFile") == -1)
                    {
                        list.Add(text2);
                    }
                }
            }
        }
        foreach (string text3 in list)
        {
            // A direct .prefab entry is instantiated. Any other name is treated as a subfolder and
            // rebuilt from the already-stripped list.
            if (text3.IndexOf("/") == -1 && text3.IndexOf(".prefab") >= 0)
            {
                string path = relativePath + "/" + text3.Replace(".prefab", string.Empty);
                GameObject gameObject = (Resources.Load(path) as GameObject);
                if (!(gameObject == null))
                {
                    // Prefabs saved inactive are skipped.
                    if (gameObject.activeSelf)
                    {
                        GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject);
                        gameObject2.transform.parent = parent.transform;
                        gameObject2.name = System.IO.Path.GetFileNameWithoutExtension((path));
                    }
                }
            }
            else
            {
                GameObject gameObject3 = new GameObject();
                gameObject3.transform.parent = parent.transform;
                gameObject3.name = text3;
                this.CreateDirectories_(text3, gameObject3, list2.ToArray(), relativePath + "/" + text3);
            }
        }
    }
}
