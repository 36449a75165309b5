/*
 * Button that opens StatusScene. It stays dimmed and inert until explanation step 10 is done, and
 * it dims again while step 7 is explained but step 10 is not. A tap sets the camera's scroll limit
 * from the achievement count, then shows explanation popup 2 before creating the scene.
 */
using UnityEngine;
using VelriNex;

public class StatusButton : MonoBehaviour {
	private ExplainManager EM;
	private SpriteRenderer SR;
	private bool isInite;
	private CommonSetting CS;
	private bool isChangeActive;
	private string nextScene = "StatusScene";

	void Start ()
	{
		SR = GetComponent<SpriteRenderer> ();
		EM = ExplainManager.Instance;
		SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
	}

	void Update ()
	{
		// Runs once, after a sprite has been assigned: the collider is rebuilt to match the
		// sprite.
		if (!isInite && SR.sprite != null) {
			isInite = true;
			Destroy (gameObject.GetComponent<BoxCollider2D> ());
			gameObject.AddComponent<BoxCollider2D> ();
		}
		ChangeActive ();
		ChangeNotActive ();
	}

	private void ChangeActive ()
	{
		if (!EM.isExplained [10]) {
			return;
		}
		if (isChangeActive) {
			return;
		}
		isChangeActive = true;
		SR.color = new Color (1f, 1f, 1f, 1f);
	}

	private void ChangeNotActive ()
	{
		if (EM.isExplained [7] && !EM.isExplained [10]) {
			isChangeActive = false;
			SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
		}
	}

	private void OnTouch ()
	{
		OnLongTouchEnd ();
		// Taps are ignored between explanation steps 15 and 17.
		if (EM.isExplained [15] && !EM.isExplained [17]) {
			return;
		}
		if (!EM.isExplained [10]) {
			return;
		}
		if (!isChangeActive) {
			return;
		}
		// An existing StatusScene object means the scene is already open.
		if (GameObject.Find (nextScene)) {
			return;
		}
		// Achievements appear four per row, at 100 units each plus 200, e.g. 10 achievements give
		// ceil(2.5)=3 rows, so -500.
		MainCameraSetting.Instance.ChangeLimitBottom (- Mathf.CeilToInt (DataManager.Instance.tableAchivementNum / 4f) * 100f - 200, 0);
		ExplainManager.Instance.ExplainBeforePopup (2, delegate {
				SceneCreator.Instance.CreateDirectories (nextScene, 1);
		});
	}

	private void OnLongTouch ()
	{
		if (!EM.isExplained [10]) {
			return;
		}
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1f);
	}

	private void OnLongTouchEnd ()
	{
		if (!EM.isExplained [10]) {
			return;
		}
		SR.color = new Color (1f, 1f, 1f, 1f);
	}
}
