/*
 * Builds scene hierarchies from a text list of Resources paths and switches between them. Each
 * scene gets a root GameObject named after it, under which the listed prefabs are instantiated
 * into matching folder objects. A shared CommonScene root is built once, when no object of that
 * name exists. Roots of scenes switched away from are cached and hidden or destroyed, and cached
 * roots are reactivated instead of rebuilt. CreateDirectories also counts transitions for
 * interstitial ads and shows a loading indicator while it works.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelriNex;
using UnityEngine;

public class SceneCreator : SMonoBehaviour<SceneCreator>
{
    public GameObject nowScene;
    public TextAsset dirList;
    private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
    private FilterManager FM;

    /// <summary>
    /// Switches scenes without an ad or indicator, always caching the old scene and deactivating
    /// it. nowScene must already be set, otherwise oldScene is null.
    /// </summary>
    public void BackDirectories(string scene)
    {
        if (nowScene != null && nowScene.name == scene)
        {
            return;
        }
        if (dirList == null)
        {
            // HierarchyList is loaded once; each line is one path, split on the newline character.
            dirList = Resources.Load("DataFile/HierarchyList") as TextAsset;
        }
        GameObject sceneRoot;
        if (GameObject.Find("CommonScene") == null)
        {
            sceneRoot = new GameObject();
            sceneRoot.name = "CommonScene";
            this.CreateDirectories_("CommonScene", sceneRoot, dirList.text.Split("\n"[0]), string.Empty);
        }
        // Only reactivating a cached root or building a new one follows, so building the
        // CommonScene above does not change nowScene.
        GameObject oldScene = this.nowScene;
        if (!this.cache.ContainsKey(scene))
        {
            sceneRoot = new GameObject();
            sceneRoot.name = scene;
            this.CreateDirectories_(scene, sceneRoot, this.dirList.text.Split("\n"[0]), string.Empty);
            this.nowScene = sceneRoot;
        }
        else
        {
            this.cache[scene].SetActive(true);
            this.nowScene = this.cache[scene];
        }
        if (!this.cache.ContainsKey(oldScene.name))
        {
            this.cache.Add(oldScene.name, oldScene);
        }
        oldScene.SetActive(false);
    }

    public void CreateDirectories(string scene, int mode = 0)
    {
        // Garbage collection and unloading of unreferenced assets run on every call, even when the
        // switch then returns early.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        int transInterstitialLimit = 1;
        // The transition counter is incremented before the early return, so switching to the
        // current scene still counts. With a limit of 3, the ad shows on every third call and the
        // counter resets to 0.
        Global.interstitial_cnt++;
        // The bound value sets how many transitions pass between interstitial ads. If the parse
        // fails, transInterstitialLimit becomes 0 and an ad shows on every transition.
        int.TryParse(VelriNex.Server.GetBind("trans_interstitial_cnt", 0), out transInterstitialLimit);
        if (Global.interstitial_cnt >= transInterstitialLimit)
        {
            Global.interstitial_cnt = 0;
            AdManager.ins.ShowInterstitial("trans_inter", null, null);
        }

        FM = FilterManager.Instance;
        // The indicator is hidden again on both exits below.
        FM.ShowIndicator(10);

        // Switching to the current scene returns early, and the indicator is hidden again.
        if (nowScene != null && nowScene.name == scene)
        {
            FM.HideIndicator();
            return;
        }
        if (dirList == null)
        {
            dirList = Resources.Load("DataFile/HierarchyList") as TextAsset;
        }
        GameObject sceneRoot;
        if (GameObject.Find("CommonScene") == null)
        {
            sceneRoot = new GameObject();
            sceneRoot.name = "CommonScene";
            this.CreateDirectories_("CommonScene", sceneRoot, dirList.text.Split("\n"[0]), string.Empty);
        }
        // oldScene is read before nowScene is replaced; modes 1 and 2 dereference it, so nowScene
        // must already be set for them.
        GameObject oldScene = this.nowScene;
        if (!this.cache.ContainsKey(scene))
        {
            sceneRoot = new GameObject();
            sceneRoot.name = scene;
            this.CreateDirectories_(scene, sceneRoot, this.dirList.text.Split("\n"[0]), string.Empty);
            this.nowScene = sceneRoot;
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
            this.cache.Remove(oldScene.name);
            UnityEngine.Object.Destroy(oldScene);
        }
        else if (mode == 1)
        {
            if (!this.cache.ContainsKey(oldScene.name))
            {
                this.cache.Add(oldScene.name, oldScene);
            }
            oldScene.SetActive(false);
        }
        FM.HideIndicator();
    }


    private void CreateDirectories_(string dir, GameObject parent, string[] fileList, string relativePath = "")
    {
        // On the first call, the scene name itself is the Resources path prefix.
        if (relativePath == string.Empty)
        {
            relativePath = dir;
        }
        List<string> children = new List<string>();
        List<string> subEntries = new List<string>();
        foreach (string entry in fileList)
        {
            // An entry matches when it contains "dir/" anywhere, not only at its start, and every
            // occurrence is stripped. Entries without a further slash and without "DataFile"
            // become direct children.
            if (entry.IndexOf(dir + "/") != -1)
            {
                string subEntry = entry.Replace(dir + "/", string.Empty);
                subEntries.Add(subEntry);
                // A subfolder is only created if the list also has a line for the folder itself.
                // For example, "ProdScene/UI" and "ProdScene/UI/Button.prefab" give a UI folder
                // holding Button loaded from "ProdScene/UI/Button". "ProdScene/UI/Button.prefab"
                // alone creates neither.
                if (subEntry.IndexOf("/") == -1)
                {
                    if (subEntry.IndexOf("DataFile") == -1)
                    {
                        children.Add(subEntry);
                    }
                }
            }
        }
        foreach (string child in children)
        {
            // A direct .prefab entry is instantiated. Any other name is treated as a subfolder and
            // rebuilt from the already-stripped subEntries.
            if (child.IndexOf("/") == -1 && child.IndexOf(".prefab") >= 0)
            {
                string path = relativePath + "/" + child.Replace(".prefab", string.Empty);
                GameObject prefab = Resources.Load(path) as GameObject;
                if (!(prefab == null))
                {
                    // Prefabs saved as inactive are skipped, and paths that fail to load are
                    // skipped.
                    if (prefab.activeSelf)
                    {
                        GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
                        instance.transform.parent = parent.transform;
                        // The instance takes the file name without the extension, so it has no
                        // "(Clone)" suffix and can be found by its resource name.
                        instance.name = System.IO.Path.GetFileNameWithoutExtension(path);
                    }
                }
            }
            else
            {
                GameObject folder = new GameObject();
                folder.transform.parent = parent.transform;
                folder.name = child;
                this.CreateDirectories_(child, folder, subEntries.ToArray(), relativePath + "/" + child);
            }
        }
    }
}
