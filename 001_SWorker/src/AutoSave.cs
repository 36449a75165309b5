/*
 * Survives scene loads. Every 60 seconds of accumulated frame time it saves DataManager's save
 * data and then calls Memorizer.Save.
 */
using UnityEngine;

public class AutoSave : MonoBehaviour {

    float timer = 0;
    float time = 60f;

	void Awake () {
        DontDestroyOnLoad(gameObject);
	}
	
	void Update () 
    {
        timer += Time.deltaTime;

        if (timer >= time)
        {
            timer = 0;

            DataManager.Instance.SaveSaveData();
            Memorizer.Save();
        }
    }
}
