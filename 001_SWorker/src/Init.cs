/*
 * Keeps a boot object alive across scene loads, sets a 30 fps target with vsync off, and
 * initializes Global. Each frame it waits for the ZIP data, all data and the explain data, then
 * loads "Main" and destroys the splash. About one second after that load it starts the BGM, builds
 * the start scene's directories and destroys itself.
 */
using UnityEngine;

using VelriNex;


public class Init : MonoBehaviour {
	public GameObject Splash;

	FilterManager	FM;
	SceneCreator	SC;
	ServerManager	SM;
	float timer = 0.0f;

	bool isTransMain = false;
	bool isTransStory = false;

	string startScene = "ProdScene";

	void Start () {
		timer = 0;

		// Update must keep running after "Main" loads to count the delay, so this object has to
		// outlive the scene change.
		DontDestroyOnLoad (this.gameObject);

		// 垂直同期をオフにしておく.
		QualitySettings.vSyncCount	= 0;
		// ターゲットフレームレートを30fpsに設定.
		Application.targetFrameRate = 30;

		isTransMain = false;

		Global.Init ();
	}

	void OnApplicationPause(bool pause) {
		if (pause == false) {
		}
	}

	void Update () {
		if ( !ServerManager.Instance.isZIPInited ) { return; }

		// すべてのマネージャが初期化されたのなら.
		if (DataManager.Instance.isLoadedAll && !isTransMain) {
			if (ExplainManager.Instance.isLoaded) {
				// ストーリー説明がまだなら。
				if (!ExplainManager.Instance.isExplained [0] && !isTransStory) {
					Application.LoadLevel ("Main");
					// Setting this flag stops the block above from loading "Main" again on later
					// frames.
					isTransMain = true;
					Destroy (Splash);
					timer = 0;
				} else if (ExplainManager.Instance.isExplained [0]) {
					Application.LoadLevel ("Main");
					isTransMain = true;
					Destroy (Splash);
					timer = 0;
				}
			}
		}

		if ( isTransMain || isTransStory ) {
			timer += Time.deltaTime;
		}

		// The timer restarts at the transition, so this runs on the first frame at least 1.0 s
		// after LoadLevel was called.
		if ( Application.loadedLevelName == "Main" && timer >= 1.0f ) {
			SoundManager.Instance.PlayBGM (eBGM.Defenitive);
			SceneCreator.Instance.CreateDirectories (startScene);
			Destroy (this.gameObject);
		}

		if ( Application.loadedLevelName == "Story" && timer >= 1.0f ) {
			StoryManager.Instance.StartStory (0);
			Destroy (this.gameObject);
		}
	}



}
