using UnityEngine;

// 画面の一部にウェブページを出す枠. 出すページは url に残し, ログに出す.
public class WebViewUtil : MonoBehaviour {
	public string url = string.Empty;
	public bool isShow;

	public void SetURL(string url) {
		this.url = url;
		isShow = true;
		Debug.Log ("[webview] " + url);
	}

	public void Hide() {
		isShow = false;
		Debug.Log ("[webview] hide");
	}
}
