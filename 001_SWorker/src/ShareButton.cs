/*
 * Opens a share popup on touch; when the popup's button calls OnBuy, it puts the formatted
 * production value into the server's share text and opens the platform share chooser with the
 * saved screenshot.
 */
using UnityEngine;
using SWorker;
using VelriNex;
using RENBENEX;

public class ShareButton : MonoBehaviour
{
	DataManager DM;
	SoundManager SM;
	bool isUpdate = false;
	GameObject obj;
	// Use this for initialization
	void Start ()
	{
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
	}

	void OnLongTouch ()
	{
		GetComponent<SpriteRenderer> ().color = new Color (0.5f, 0.5f, 0.5f, 1);
	}

	void OnLongTouchEnd ()
	{
		GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
	}

	void OnTouch ()
	{
		OnLongTouchEnd ();
		string[] strings = new string[]{ "シェアする", "SNSにシェアする", "", "ok" };
		string spritePath = "PurchaseScene/Share/Share/TwitterIcon.png";
		PopupInit.Instance.OnPopupUpdate (strings, spritePath, gameObject, 0);
	}

	void OnBuy ()
	{	
		App.isPostBoost = true;
		// Every "%prod%" in the text is replaced.
		string text = Server.GetBind ("share_text", 0).Replace ("%prod%", Math.FormatFourLength (DataManager.Instance.Prod));
		// A successful share is reported to SNSManager; the popup closes whatever the result.
		SocialWorker.CreateChooser (text, Application.persistentDataPath + "/Img/src.png", (result) => {
			if (result == SocialWorkerResult.Success) {
				SNSManager.Instance.OnPostFacebook("OK");
			}
		});
		SM.PlaySE (1);
		PopupInit.Instance.OnClose (false);
	}
}
