/*
 * Button that opens PurchaseScene. It starts dimmed and becomes active once explanation step 5 is
 * done. It has no dimming path, so it stays active from then on.
 */
using UnityEngine;
using VelriNex;

public class PurchaseButton : MonoBehaviour
{
	private ExplainManager EM;
	private SpriteRenderer SR;
	private bool isInite;
	private CommonSetting CS;
	private bool isChangeActive;
	private string nextScene = "PurchaseScene";

	void Start ()
	{
		SR = GetComponent<SpriteRenderer> ();
		EM = ExplainManager.Instance;
		SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
	}

	void Update ()
	{
		if (!isInite && SR.sprite != null) {
			isInite = true;
			Destroy (gameObject.GetComponent<BoxCollider2D> ());
			gameObject.AddComponent<BoxCollider2D> ();
		}
		ChangeActive ();
	}

	private void ChangeActive ()
	{
		if (!EM.isExplained [5]) {
			return;
		}
		if (isChangeActive) {
			return;
		}
		isChangeActive = true;
		SR.color = new Color (1f, 1f, 1f, 1f);
	}

	private void OnTouch ()
	{
		OnLongTouchEnd ();
		if (!isChangeActive) {
			return;
		}
		if (GameObject.Find (nextScene)) {
			return;
		}
		// After step 18, explanation popup 1 is shown first and the scene is created in its
		// callback.
		if (EM.isExplained [18]) {
			ExplainManager.Instance.ExplainBeforePopup (1, delegate {
				SceneCreator.Instance.CreateDirectories (nextScene, 1);
			});
		} else {
			SceneCreator.Instance.CreateDirectories (nextScene, 1);
			// Opening the scene between steps 14 and 15 advances the tutorial to explanation 15.
			if (EM.isExplained [14] && !EM.isExplained [15]) {
				EM.Explain (15);
			}
		}
	}

	private void OnLongTouch ()
	{
		// The long-press tint and reset are suppressed until step 5, so the dimmed colour is not
		// overwritten.
		if (!EM.isExplained [5]) {
			return;
		}
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1f);
	}

	private void OnLongTouchEnd ()
	{
		if (!EM.isExplained [5]) {
			return;
		}
		SR.color = new Color (1f, 1f, 1f, 1f);
	}
}
