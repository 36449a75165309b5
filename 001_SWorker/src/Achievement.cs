/*
 * Builds the achievement grid: one button and icon for each entry of DataManager.achievement whose
 * value is non-zero. Init waits for loading, counts those entries and calls PutOn; Update recounts
 * every frame and rebuilds only when the count changes. Each pair sits under a child object named
 * after its key, which AchievementButton reads back as its lookup key.
 */
using UnityEngine;
using System.Collections;
//実績を表示するクラス

public class Achievement : MonoBehaviour
{
	DataManager DM;
	CommonSetting CS;
	bool isUpdate = false;
	public GameObject button;
	//実績の絵
	public GameObject icon;
	//ボタンをおくフォルダ
	GameObject[] folder;
	//いくつ実績できてるか
	public int achieved = 0;
	int oldPutCnt = 0;
	int oldType = 0;
	void Start ()
	{
		DM = DataManager.Instance;
		CS = GetComponent<CommonSetting> ();
		StartCoroutine (Init ());
	}

	IEnumerator Init ()
	{
		while (!DM.isLoadedAll) {
			yield return new WaitForSeconds (0.1f);
		}
		int cnt = 0;
		foreach (var p in DM.achievement) {
			if (p.Value == 0)
				continue;
			cnt++;
		}
		isUpdate = true;
		achieved = cnt;
		folder = new GameObject[DM.achievement.Count];
		PutOn ();
	}

	void Update ()
	{
		if (!isUpdate)
			return;
		int cnt = 0;
		foreach (var p in DM.achievement) {
			if (p.Value == 0)
				continue;
			cnt++;
		}
		if (achieved != cnt) {
			achieved = cnt;
			PutOn ();
		}
	}

	void PutOn ()
	{
		float ofx = 30;
		// Grid of 4 columns with 110-unit cells. Example: typeCnt 6 gives column 5 % 4 = 1 and row
		// 5 / 4 = 1, so x = 30 + 110 = 140 and y = ofy + 110; the icon is offset 45 further in
		// each axis.
		float ofy = CS.y - 110;
		float z = -10;
		int xMax = 4;
		float uv = 110.0f;
		float bv = 110.0f;
		int putCnt = 0;
		int type = 0;
		int typeCnt = 0;
		oldType = 0;
		//実績に権限が次ので除外
		string[] keys = new string[] {"AutoProd15Manager","AutoProd16Manager","AutoProd17Manager","AutoProd18Manager","AutoProd19Manager"
			,"AutoProd15","AutoProd16","AutoProd17","AutoProd18","AutoProd19"
			,"AutoProd15UP1","AutoProd16UP1","AutoProd17UP1","AutoProd18UP1","AutoProd19UP1"
			,"AutoProd15UP2","AutoProd16UP2","AutoProd17UP2","AutoProd18UP2","AutoProd19UP2"
			,"AutoProd15UP3","AutoProd16UP3","AutoProd17UP3","AutoProd18UP3","AutoProd19UP3"
			,"story0","story1","story2"
		};
		foreach (var p in DM.achievement) {
			if (p.Value == 0)
				continue;
			// On a rebuild, the previous pass's folder at this index is destroyed before it is
			// replaced.
			if (oldPutCnt > putCnt) {
				Destroy (folder [putCnt]);
			}
			folder [putCnt] = new GameObject ();
			folder [putCnt].transform.parent = gameObject.transform;
			folder [putCnt].name = p.Key;
			type = int.Parse (DM.tableAchievement [p.Key] [3]);
			// Column 3 of the achievement table groups entries; a new non-zero group moves ofy
			// past the previous group's rows plus one. Example: a group of 6 adds (6 - 1) / 4 *
			// 110 + 110 = 220.
			if (type != oldType && type != 0) {
				oldType = type;
				ofy += (typeCnt - 1) / xMax * bv + 110.0f;
				typeCnt = 1;
			} else {

				typeCnt++;
			}
			bool isBreak = false;
			for (int i = 0; i < keys.Length; i++) {
				if (p.Key == keys [i]) {
					isBreak = true;
					break;
				}
			}
			if (isBreak)
				continue;
			GameObject iconObj = Instantiate (icon) as GameObject;
			iconObj.transform.parent = folder [putCnt].transform;
			iconObj.name = p.Key;
			iconObj.GetComponent<CommonSetting> ().x = ofx + uv * ((typeCnt - 1) % xMax) + 45.0f;
			iconObj.GetComponent<CommonSetting> ().y = ofy + bv * ((typeCnt - 1) / xMax) + 45.0f;
			iconObj.GetComponent<CommonSetting> ().z = z - 1.0f;
			string path = "PurchaseScene/TuneUpItem/TuneUpItem/" + iconObj.name + ".png";
			// Group 0 entries take their image from the enemy folder instead.
			if (type == 0) {
				path = "ProdScene/EnemyManager/" + iconObj.name + ".png";
			}
			iconObj.GetComponent<SpriteSetting> ().isDynamicSprite = true;
			iconObj.GetComponent<SpriteSetting> ().path = path;
			iconObj.SetActive (true);

			GameObject buttonObj = Instantiate (button) as GameObject;
			buttonObj.transform.parent = folder [putCnt].transform;
			buttonObj.name = "AchieveButton";
			buttonObj.GetComponent<CommonSetting> ().x = ofx + uv * ((typeCnt - 1) % xMax);
			buttonObj.GetComponent<CommonSetting> ().y = ofy + bv * ((typeCnt - 1) / xMax);

			buttonObj.GetComponent<CommonSetting> ().z = z;
			// Icon is assigned here so AchievementButton.Start can read its sprite path.
			buttonObj.GetComponent<AchievementButton> ().Icon = iconObj;
			buttonObj.SetActive (true);
			putCnt++;
		}
		oldPutCnt = putCnt;
	}
}
