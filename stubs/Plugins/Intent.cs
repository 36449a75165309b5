// Stand-in for the native share intent plugin (Intent.Share): logs what would be shared.
using UnityEngine;

public static class Intent
{
	public static void Share(string text, string url, string imagePath, string facebookUrl, string lineUrl)
	{
		Debug.Log("[share] " + text + " " + url + " " + imagePath);
	}
}
