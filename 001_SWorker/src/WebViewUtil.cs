/*
 * Keeps the page address and logs it; Hide only logs and leaves url unchanged.
 */
using UnityEngine;

// 画面の一部にウェブページを出す枠. 出すページは url に残し, ログに出す.
public class WebViewUtil : MonoBehaviour {
	public string url = string.Empty;

	public void SetURL(string url) {
		this.url = url;
		Debug.Log ("[webview] " + url);
	}

	public void Hide() {
		Debug.Log ("[webview] hide");
	}
}
