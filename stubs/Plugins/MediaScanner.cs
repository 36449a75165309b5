// Stand-in for Android's media scanner (android.media.MediaScannerConnection, reached through AndroidJavaClass): logs the files it would index.
using UnityEngine;

public class MediaScannerConnection
{
	public static void Register()
	{
		AndroidJavaObject.Register("android.media.MediaScannerConnection", args => new MediaScannerConnection());
	}

	public static void scanFile(object context, string[] paths, string[] mimeTypes, object callback)
	{
		Debug.Log("[media] scan " + string.Join(" ", paths));
	}
}
