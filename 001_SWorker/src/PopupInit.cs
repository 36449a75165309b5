/*
 * Fills and opens the shared notice popup, then routes its buttons: OnBuy goes to the object that
 * opened it, and OnClose hides it. Closing forgets that object, so a later OnBuy does nothing
 * until the next OnPopupUpdate.
 */
using UnityEngine;
using VelriNex;

// 共通のお知らせポップアップ(CommonScene/PopupInit). data は {タイトル, 説明, 予備, 種類}.
// 種類が "false" か呼び出し元が無いときは閉じるボタンだけ. それ以外は決定ボタンも出し,
// 押されると呼び出し元の OnBuy を呼ぶ. 種類は shareType に残す(screenshot / server / achievement など).
public class PopupInit : MonoBehaviour, IRecieverMessage {
	public static PopupInit Instance;

	public GameObject popup;
	public TextMesh tmTitle;
	public TextMesh tmExplain;
	public SpriteRenderer srIcon;
	public GameObject Bt_Buy;

	public string shareType = string.Empty;
	public string path = string.Empty;
	GameObject caller;

	void Awake() {
		Instance = this;
		// Starts hidden; Instance still lets other code reach it while hidden.
		popup.SetActive (false);
	}

	public void OnPopupUpdate(string[] data, string path, GameObject caller = null, int mode = 0) {
		this.path = path;
		this.caller = caller;
		// data needs at least four entries, or this line throws before anything is shown.
		shareType = data [3];
		tmTitle.text = data [0];
		tmExplain.text = data [1];
		srIcon.sprite = Util.GetSprite (path, Util.center);
		Bt_Buy.SetActive (caller != null && shareType != "false");
		popup.SetActive (true);
	}

	public void OnClose(bool playSE) {
		if (playSE) {
			SoundManager.Instance.PlaySE (0);
		}
		caller = null;
		popup.SetActive (false);
	}

	public void OnRecieve(string callFuncName, GameObject sender, string param) {
		if (callFuncName == "OnBuy" && caller != null) {
			caller.SendMessage ("OnBuy");
		} else if (callFuncName == "OnClose") {
			OnClose (true);
		}
	}
}
