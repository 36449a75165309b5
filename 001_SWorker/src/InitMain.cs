/*
 * Bootstraps the scene: initializes globals, fades in behind an indicator, turns vsync off so the
 * 30 fps target applies, builds ProdScene, then destroys itself.
 */
using UnityEngine;

public class InitMain : MonoBehaviour {
    FilterManager FM;
    SceneCreator SC;

	string startScene = "ProdScene";

    void Awake() {

        Global.Init();

        FM = FilterManager.Instance;
        SC = SceneCreator.Instance;

        FM.ShowFadeIn(new Color(0, 0, 0, 1), new Color(1, 1, 1, 0), 2);
        FM.ShowIndicator(10);

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;


        SC.CreateDirectories(startScene, 0);
        FM.HideIndicator();

		Destroy(gameObject);

    }
}
