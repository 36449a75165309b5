using UnityEngine;

public static class GameObjectExtensions {

	// 自分と子孫の中から名前で探す(深さ優先, 最初に見つかったもの). includeInactive が false なら非アクティブなものは除く.
	public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false) {
		foreach (Transform t in self.GetComponentsInChildren<Transform> (includeInactive)) {
			if (t.name == name) {
				return t.gameObject;
			}
		}
		return null;
	}
}
