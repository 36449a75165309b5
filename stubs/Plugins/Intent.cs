// Stand-in for the native share intent plugin (Intent.Share): logs what would be shared, and answers "OK" to the
// share callback SNSManager.OnPostTwitter as the native side does.
using UnityEngine;

public static class Intent
{
	public static void Share(string text, string url, string imagePath, string facebookUrl, string lineUrl)
	{
		Debug.Log("[share] " + text + " " + url + " " + imagePath);
		NativeCallbacks.Send("SNSManager", "OnPostTwitter", "OK");
	}
}
