/*
 * Skips the story: a touch loads the Main level, and the button survives the load so that, from
 * then on, each frame in Main restarts the BGM, builds the production scene and ends the story.
 */
using UnityEngine;

public class SkipButton : MonoBehaviour
{
	SpriteRenderer SR;
	SoundManager SM;
	bool isTransMain = false;

	void Start ()
	{
		SR = GetComponent<SpriteRenderer> ();
		SM = SoundManager.Instance;
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		if (!isTransMain)
			return;
		if (Application.loadedLevelName == "Main") {
			SoundManager.Instance.PlayBGM (0);
			SceneCreator.Instance.CreateDirectories ("ProdScene");
			StoryManager.Instance.OnEndStory ();
		}
	}

	void OnTouch ()
	{
		Debug.Log("SkipButtonタッチしました");
		SoundManager.Instance.PlaySE (0);
		Application.LoadLevel ("Main");
		isTransMain = true;
	}
	
	void OnLongTouch ()
	{
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1);
	}
	
	void OnLongTouchEnd ()
	{
		SR.color = new Color (1, 1, 1, 1);
	}
}
