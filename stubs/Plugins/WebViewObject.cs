// Stand-in for the native web view plugin (WebViewObject): logs the page it would open; destroying its object closes it.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public bool visible;
	public string url;

	public void Init(Action<string> cb = null, bool transparent = false, string ua = "")
	{
	}

	public void LoadURL(string url) { LoadURL(url, string.Empty); }
	public void LoadURL(string url, string domain)
	{
		this.url = url;
		Debug.Log("[webview] " + url);
	}

	public void SetVisibility(bool v) { visible = v; }
	public void SetMargins(int left, int top, int right, int bottom) { }
}
