using UnityEngine;

public static class GameObjectExtensions {

	// 自分と子孫の中から名前で探す(深さ優先, 最初に見つかったもの). includeInactive が false なら非アクティブな子孫(activeSelf)は除く.
	// 自分自身が非アクティブでも探す: 呼び出し側は SetActive(false) の直後に子の Text を探す.
	public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false) {
		if (self.name == name) {
			return self;
		}
		foreach (Transform child in self.transform) {
			if (!includeInactive && !child.gameObject.activeSelf) {
				continue;
			}
			GameObject found = child.gameObject.FindDeep (name, includeInactive);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
