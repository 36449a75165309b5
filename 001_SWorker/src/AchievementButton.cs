/*
 * Handles one achievement button: a touch opens a popup with the entry's title and explanation,
 * and OnBuy handles the popup's button. Start takes the key from the parent object's name and the
 * image path from the icon that Achievement assigned; Init waits for data and reads columns 1 to 3
 * of the achievement table.
 */
using UnityEngine;
using System.Collections;
using VelriNex;
//Achievement.csで下に生成するボタンの奴に入れる

public class AchievementButton : MonoBehaviour
{
	DataManager DM;
	SoundManager SM;
	//キー
	string key;
	//タイトル
	string title;
	//説明
	string explain;
	//アイコンデータを入れるところ
	public GameObject Icon;
	string iconPath;
	bool isUpdate = false;
	int type;
	GameObject obj;

	// Use this for initialization
	void Start ()
	{
		SM = SoundManager.Instance;
		key = transform.parent.gameObject.name;
		DM = DataManager.Instance;
		iconPath = Icon.GetComponent<SpriteSetting> ().path;
		StartCoroutine (Init ());
	}

	IEnumerator Init ()
	{
		while (!DM.isLoadedAll) {
			yield return new WaitForSeconds (0.1f);
		}
		title = DM.tableAchievement [key] [1];
		explain = DM.tableAchievement [key] [2];
		type = int.Parse (DM.tableAchievement [key] [3]);
		isUpdate = true;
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
		// Touches before Init finishes do nothing, since title, explanation and type are not yet
		// read.
		if (!isUpdate)
			return;
		// The three story keys get an ok popup; all other keys get an achievement popup.
		if (key != "story0" && key != "story1" && key != "story2") {
			string[] strings = new string[]{ title + "", explain + "", "", "achievement" };
			PopupInit.Instance.OnPopupUpdate (strings, iconPath, gameObject, 0);
		} else {
			string[] strings = new string[]{ title + "", explain + "", "", "ok" };
			PopupInit.Instance.OnPopupUpdate (strings, iconPath, gameObject, 0);
		}
	}

	//ポップアップ中のボタンの処理を入れるメソッド
	//okとかnoが使える
	void OnBuy ()
	{
		// Type 4 entries switch to the story scene whose index is in column 4 and close the popup;
		// other types share instead.
		if (type == 4) {
			StoryManager.Instance.ChangeStoryScene (int.Parse (DM.tableAchievement [key] [4]));
			PopupInit.Instance.OnClose (false);
			SM.PlaySE (1);
		} else {
			App.isPostBoost = true;
			string text = DataManager.Instance.Rep (Server.GetBind ("share_text", 0), DataManager.Instance.Prod);
			string url = Server.GetBind ("share_url", 0);
			// shareType picks the image: a saved screenshot, the title image, or the achievement's
			// own image.
			if (PopupInit.Instance.shareType == "screenshot") {
				Intent.Share (text, url, Application.persistentDataPath + "/Img/src.png", Server.GetBind ("facebook_url", 0), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
			} else if (PopupInit.Instance.shareType == "server") {
				Intent.Share (text, url, Application.persistentDataPath + "/title.png", Server.GetBind ("facebook_url", 0), "line://msg/image/" + Application.persistentDataPath + "/title.png");
			} else if (PopupInit.Instance.shareType == "achievement") {
				// Tries a large variant first, so "a/icon.png" becomes "a/iconL.png"; if no sprite
				// loads from it, the popup's normal path is shared.
				string largePath = PopupInit.Instance.path.Replace (".png", "L.png");
				Debug.Log (largePath);
				Sprite sp = Util.GetSprite (largePath, new Vector2 (0.5f, 0.5f));
				if (sp != null) {
					Intent.Share (text, url, Application.persistentDataPath + "/Img/" + largePath, Server.GetBind ("facebook_url", 0), "line://msg/image/" + Application.persistentDataPath + "/Img/" + largePath);
				} else {
					Intent.Share (text, url, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path, Server.GetBind ("facebook_url", 0), "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
				}
			}
			SM.PlaySE (1);
		}
	}
}
