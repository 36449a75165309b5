/*
 * Finds the object behind a uGUI button press, preferring the EventSystem's selected object and
 * falling back to an active object found by the given string. From that object it also gives the
 * parent, the name without a trailing "Button", or the number at the end of a name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// uGUI ボタンの押されたものを調べる. Action_*(string) に渡る文字列はボタンに書いた固定の値なので,
// 押されたもの自体は EventSystem の選択中オブジェクトから取る(無ければ文字列を名前/パスとして探す).
public static class ButtonUtility {

	public static GameObject GetObj(string message) {
		if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null) {
			return EventSystem.current.currentSelectedGameObject;
		}
		return GameObject.Find (message);
	}

	public static GameObject GetParentObj(string message) {
		return GetObj (message).transform.parent.gameObject;
	}

	// "aaaButton" なら "aaa".
	public static string GetObjName(string message) {
		string name = GetObj (message).name;
		return name.EndsWith ("Button") ? name.Substring (0, name.Length - "Button".Length) : name;
	}

	// 名前の最後の数字. "Bt_Item_3" -> 3, "Free2" -> 2, 無ければ 0.
	public static int GetID(string name) {
		int i = name.Length;
		// Steps back over trailing digits, so "Item12" stops at 4 and parses "12". With no digits
		// the substring is empty, TryParse fails and sets id to 0. Digits beyond int range also
		// fail and give 0.
		while (i > 0 && char.IsDigit (name [i - 1])) {
			i--;
		}
		int id = 0;
		int.TryParse (name.Substring (i), out id);
		return id;
	}

	// このフレームで押し始めたか.
	public static bool IsFirstTap() {
		return Input.GetMouseButtonDown (0);
	}
}
