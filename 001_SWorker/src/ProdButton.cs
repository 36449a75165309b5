/*
 * Button that opens ProdScene, with its colour and tap behaviour gated by tutorial explanation
 * steps. It starts dimmed and is turned white on the first Update. It dims again while step 7 is
 * explained but step 8 is not.
 */
using UnityEngine;
using VelriNex;

public class ProdButton : MonoBehaviour {
	private SpriteRenderer SR;
	private ExplainManager EM;
	private bool isInite;
	private CommonSetting CS;
	private bool isChangeActive;
	private string nextScene = "ProdScene";

	void Start ()
	{
		SR = GetComponent<SpriteRenderer> ();
		EM = ExplainManager.Instance;
		SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
	}

	void Update ()
	{
		// Runs once, after a sprite has been assigned: the collider is rebuilt so it sizes itself
		// to the sprite.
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
		if (isChangeActive) {
			return;
		}
		isChangeActive = true;
		SR.color = new Color (1f, 1f, 1f, 1f);
	}

	private void ChangeNotActive ()
	{
		if (EM.isExplained [7] && !EM.isExplained [8]) {
			isChangeActive = false;
			SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
		}
	}

	/// <summary>
	/// Taps are ignored between explanation steps 15 and 17.
	/// </summary>
	private void OnTouch ()
	{
		OnLongTouchEnd ();
		if (EM.isExplained [15] && !EM.isExplained [17]) {
			return;
		}
		// Explanation 18 fires before the active check, so it can appear even while the button is
		// dimmed.
		if (EM.isExplained [8] && !EM.isExplained [9]) {
			EM.Explain (18);
		}
		if (!isChangeActive) {
			return;
		}
		// An existing ProdScene object means the scene is already open, so it is not created
		// twice.
		if (GameObject.Find (nextScene)) {
			return;
		}
		SceneCreator.Instance.CreateDirectories (nextScene, 1);
		// The camera's bottom limit scales with the product rows, e.g. 10 rows give -150*10+160 =
		// -1340.
		MainCameraSetting.Instance.ChangeLimitBottom (-150 * DataManager.Instance.tableProdNum + 160f, 0);
		if (EM.isExplained [11] && !EM.isExplained [12]) {
			EM.DestroyExplain ();
		}
	}

	private void OnLongTouch ()
	{
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1f);
	}

	private void OnLongTouchEnd ()
	{
		SR.color = new Color (1f, 1f, 1f, 1f);
	}
}
