/*
 * Screenshot button that stays dimmed and ignores taps until tutorial explanation steps 19 and 10
 * are both done. A tap then asks CaptureScreenShotManager to capture, and that manager opens the
 * share popup with this object. OnBuy posts the share, picking the image by the popup's share
 * type.
 */
using UnityEngine;
using VelriNex;

public class CaptureScreenShotButton : MonoBehaviour
{
	private CaptureScreenShotManager CM;
	private DataManager DM;
	private SpriteRenderer SR;
	private ExplainManager EM;
	private SoundManager SM;
	private bool isChangeActive;
	private bool isInite;
	private CommonSetting CS;

	void Start ()
	{
		CM = CaptureScreenShotManager.Instance;
		// Registers this button with the manager, which passes it on to the share popup after a
		// capture.
		CM.CSButton = gameObject;
		SR = GetComponent<SpriteRenderer> ();
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		EM = ExplainManager.Instance;
	}

	void Update ()
	{
		// Runs once, after a sprite has been assigned: replacing the BoxCollider2D lets the new
		// collider size itself to the sprite's bounds.
		if (!isInite && SR.sprite != null) {
			isInite = true;
			Destroy (gameObject.GetComponent<BoxCollider2D> ());
			gameObject.AddComponent<BoxCollider2D> ();
		}
		// ChangeActive runs first, so while either step is unexplained each frame ends dimmed.
		// Once both are explained, the white colour is set only once.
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
		if (!EM.isExplained [19] || !EM.isExplained [10]) {
			isChangeActive = false;
			SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
		}
	}

	/// <summary>
	/// Taps do nothing until both explanation steps are done. The colour is reset first because the
	/// long-press tint would otherwise stay on.
	/// </summary>
	private void OnTouch ()
	{
		if (!EM.isExplained [19]) {
			return;
		}
		if (!EM.isExplained [10]) {
			return;
		}
		OnLongTouchEnd ();
		CM.CaptureScreenShot ();
	}

	private void OnLongTouch ()
	{
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1f);
	}

	private void OnLongTouchEnd ()
	{
		SR.color = new Color (1f, 1f, 1f, 1f);
	}

	private void OnBuy ()
	{
		// The share text is the server-bound template with the current Prod value substituted in.
		App.isPostBoost = true;
		string shareText = DataManager.Instance.Rep(Server.GetBind("share_text"), DataManager.Instance.Prod);
		string url = Server.GetBind ("share_url");
		if (PopupInit.Instance.shareType == "screenshot") {
			Intent.Share (shareText, url, Application.persistentDataPath + "/Img/src.png", Server.GetBind ("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
		} else if (PopupInit.Instance.shareType == "server") {
			Intent.Share (shareText, url, Application.persistentDataPath + "/title.png", Server.GetBind ("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/title.png");
		} else if (PopupInit.Instance.shareType == "achievement") {
			// Achievement shares prefer a large variant, e.g. "a/b.png" becomes "a/bL.png". They
			// fall back to the plain path when Util.GetSprite cannot load it.
			string tempPath = PopupInit.Instance.path.Replace(".png", "L.png");
			Debug.Log(tempPath);
			Sprite sp = Util.GetSprite(tempPath, new Vector2 (0.5f, 0.5f));
			if (sp != null) {
				Intent.Share (shareText, url, Application.persistentDataPath + "/Img/" + tempPath, Server.GetBind ("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + tempPath);
			} else {
				Intent.Share (shareText, url, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path, Server.GetBind ("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
			}
		}
		// The sound plays even when shareType matches none of the three cases and nothing is
		// shared.
		SM.PlaySE (1);
	}
}
