/*
 * Shows one slot of the enemy log, where index num selects an entry of DataManager's enemy name
 * and damage logs. Update refreshes the slot's icon and damage text every frame, and a touch opens
 * a popup describing that enemy.
 */
using UnityEngine;
using VelriNex;

public class EnemyLogButton : MonoBehaviour
{
	DataManager DM;
	SpriteRenderer sr;
	SpriteRenderer bgSR;
	SoundManager SM;
	TextMesh tm;
	float damage;
	string status;
	string key = "";
	string title;
	public string explain;
	public int num;
	GameObject obj;
	// Use this for initialization
	void Start ()
	{
		DM = DataManager.Instance;
		SM = SoundManager.Instance;
		// Children named Icon and LogMes must exist; sr and tm are taken from them.
		foreach (Transform t in transform) {
			if (t.gameObject.name == "Icon") {
				sr = t.GetComponent<SpriteRenderer> ();
			} else if (t.gameObject.name == "LogMes") {
				tm = t.GetComponent<TextMesh> ();
			}
		}
		sr.sprite = null;
		bgSR = GetComponent<SpriteRenderer> ();
		tm.text = "";
	}

	// Update is called once per frame
	void Update ()
	{
		if (!UpdateLog ())
			return;
	}

	void OnLongTouch ()
	{
		bgSR.color = new Color (0.5f, 0.5f, 0.5f, 1);
	}

	void OnLongTouchEnd ()
	{
		bgSR.color = new Color (1, 1, 1, 1);
	}

	void OnTouch ()
	{
		OnLongTouchEnd ();
		if (key == "")
			return;
		status = DM.enemyStatusLog [num];
		damage = DM.enemyDamageLog [num];
		Debug.Log (key);
		title = DM.TableEnemyAt (key) [2];
		explain = DM.TableEnemyAt (key) [3];
		// Column 7 of the enemy table is split on a space and its second token is the percent
		// shown. Example: "x 30" gives 30.
		string[] param = new string[]{ title, "説明:" + explain + "\n" + "最大でお金の"
			+ double.Parse (DM.TableEnemyAt (key) [7].Split (" " [0]) [1])
			+ "%を削る\n", "", "false" };
		string spritePath = "ProdScene/EnemyManager/" + key + ".png";
		PopupInit.Instance.OnPopupUpdate (param, spritePath, gameObject, 0);
	}

	public bool UpdateLog ()
	{
		// Runs every frame, so the slot shows whatever enemy log entry num currently holds (a new log holds null: empty).
		key = DM.enemyNameLog [num] ?? "";
		if (key == "")
			return false;

		string path = "ProdScene/EnemyManager/" + key + ".png";
		sr.sprite = Util.GetSprite (path, Util.center);
		// Zero or negative damage shows the no-damage text.
		if (DM.enemyDestroyLog [num] <= 0) {
			tm.text = "被害なし";
		} else {
			double d = DM.enemyDestroyLog [num];
			string level = "";
			// Each step divides by 10000 and moves to the next unit. Example: 123456789 becomes
			// 12345.68, then 1.23, shown as "-1億お金" after N0 rounding.
			if (d >= 10000) {
				d /= 10000;
				level = "万";
			}
			if (d >= 10000) {
				d /= 10000;
				level = "億";
			}
			if (d >= 10000) {
				d /= 10000;
				level = "兆";
			}
			if (d >= 10000) {
				d /= 10000;
				level = "京";
			}
			tm.text = "-" + d.ToString ("N0") + level + "お金";
		}
		return true;
	}
}
