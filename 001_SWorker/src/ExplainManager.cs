/*
 * Tracks which tutorial steps and navigation hints have been shown, persisting each as "true"
 * under Explained or Navi plus its index through Memorizer. Init loads both flag arrays only when
 * the game starts in Main or Loading. In other scenes it just sets isLoaded and leaves the arrays
 * null. Explain spawns each step prefab once and keeps at most one alive in obj.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplainManager : SMonoBehaviour<ExplainManager> {


	public int MaxExplain = 30;
		
	public bool[] isExplained;
	public int isExplainedAfterTutorialMAX = 20;
	GameObject obj;
	public bool isLoaded;

	public bool[] isExplainedAfterTutorial;

	System.Action m_callback;

	void Start () {

		DontDestroyOnLoad(gameObject);

		if (Application.loadedLevelName == "Main"
			|| Application.loadedLevelName == "Loading"
			) {
			StartCoroutine(Init());
		} else {
			isLoaded = true;
		}
	}


	IEnumerator Init()
	{
		isExplained = new bool[MaxExplain];
		isExplainedAfterTutorial = new bool[isExplainedAfterTutorialMAX];

		for (int i = 0; i < MaxExplain; i++) {
			isExplained [i] = 
				Memorizer.HasKey ("Explained" + i)
				&& Memorizer.GetString ("Explained" + i) == "true";
		}
		for (int i = 0; i < isExplainedAfterTutorialMAX; i++) {
			isExplainedAfterTutorial [i] = 
				Memorizer.HasKey ("Navi" + i)
				&& Memorizer.GetString ("Navi" + i) == "true";
		}


		isLoaded = true;

		// A seen step 0 means the tutorial finished, so every step is marked explained in memory
		// only. Otherwise step 0 starts once Main is loaded, polled every 0.1 seconds.
		if (isExplained [0]) {
			for (int i = 0; i < isExplained.Length; i++) {
				isExplained [i] = true;
			}
		} else {
			while (Application.loadedLevelName != "Main") {
				yield return new WaitForSeconds (0.1f);
			}
			Invoke ("StartTutrial", 0);	
		}
	}

	void StartTutrial() {
		Explain (0);
	}

	public void Explain(int expNum) {
		if (isExplained [expNum]) {
			return;
		}

		isExplained [expNum] = true;
		Memorizer.SetString ("Explained" + expNum, "true");
		Destroy(obj);
		obj = Instantiate(Resources.Load("Lib/ExplainManager/Explain" + expNum)) as GameObject;
		obj.name = "Explain" + expNum;
		obj.transform.parent = transform;
	}

	/// <summary>
	/// A hint seen before runs callback at once. Otherwise the Navi prefab is spawned and callback
	/// runs only when OnClose or OnBuy is called.
	/// </summary>
	public void ExplainBeforePopup(int expNum, System.Action callback) {
		if (isExplainedAfterTutorial [expNum]) {
			callback();
			return;
		}

		isExplainedAfterTutorial [expNum] = true;
		Memorizer.SetString ("Navi" + expNum, "true");
		Instantiate(Resources.Load("Lib/ExplainManager/Navi" + expNum));
		m_callback = callback;
	}

	public void OnClose()
	{
		m_callback ();
	}

	public void OnBuy()
	{
		PopupInit.Instance.OnClose (false);
		m_callback ();
	}

	public void DestroyExplain () {
		Destroy (obj);
	}
		
}
