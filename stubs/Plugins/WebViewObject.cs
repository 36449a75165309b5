// Stand-in for the native web view plugin (WebViewObject): logs the page it would open; destroying its object closes it.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void Init(Action<string> cb, bool transparent, string ua)
	{
	}

	public void LoadURL(string url, string domain)
	{
		Debug.Log("[webview] " + url);
	}

	public void SetVisibility(bool v) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
}
