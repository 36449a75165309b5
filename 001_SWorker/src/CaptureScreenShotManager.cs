/*
 * Singleton that captures the screen, asks Android's media scanner to index the saved PNG and then
 * opens the share popup. CaptureScreenShot starts the chain: capture, wait one frame, scan, wait
 * one second, popup. CSButton must be set beforehand, which the screenshot button does in its
 * Start. isSave is shared between runs and is reset after each scan.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.IO;
using VelriNex;

public class CaptureScreenShotManager : SMonoBehaviour<CaptureScreenShotManager>
{
	public GameObject CSButton;
	private const string temporaryScreenshotFilename = "src.png";
	private bool isSave;
	/// <summary>
	/// These bind to natively linked functions through the "__Internal" library name.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _PlaySystemShutterSound();
	[DllImport("__Internal")]
	private static extern void _WriteImageToAlbum(string path);

	public void CaptureScreenShot ()
	{
        Debug.Log("CaptureScreenShot ()");
		StartCoroutine (AndroidCaptureScreenShot ());
	}

	private IEnumerator AndroidCaptureScreenShot ()
	{
		Application.CaptureScreenshot("/Img/src.png");
		// Waits one frame before scanning so the capture has a chance to be written.
		yield return 0;
		StartCoroutine(ScanMedia(temporaryScreenshotFilename));
	}

	private IEnumerator ScanMedia (string fileName)
    {
        // Each Java handle sits in a using block so its reference is released when the coroutine
        // leaves.
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
                {
                    using (AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                    {
                        using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
                        {
                            using (AndroidJavaObject joExtStrageDirectory = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                            {
                                string path = Application.persistentDataPath + "/Img/" + fileName;
                                Debug.Log("search path : " + path);
                                // Registers the PNG under persistentDataPath/Img with the media
                                // scanner as image/png, passing no completion callback.
                                jcMediaScannerConnection.CallStatic("scanFile", joContext, new string[] { path }, new string[] { "image/png" }, null);
                                // isSave is false on entry because it is reset at the end, so this
                                // loop waits exactly one second before the popup opens.
                                while (!isSave) {
                                    yield return new WaitForSeconds (1f);
                                    isSave = true;
                                }
                                // Popup parameters are SharePopup table entries 2 and 3, an empty
                                // third value and the "screenshot" share type that
                                // CaptureScreenShotButton.OnBuy switches on.
                                string[] param = { DataManager.Instance.tableSomething["SharePopup"][2], DataManager.Instance.tableSomething["SharePopup"][3], string.Empty, "screenshot" };
                                PopupInit.Instance.OnPopupUpdate (param, fileName, CSButton);
                            }
                        }
                    }
                }
            }
        }
        isSave = false;
    }

    /// <summary>
    /// Opens the same share popup as the end of ScanMedia, without capturing or scanning.
    /// </summary>
    private void ShareScreenShot()
    {
        
        string[] param = { DataManager.Instance.tableSomething["SharePopup"][2],
                           DataManager.Instance.tableSomething["SharePopup"][3],
                           "", "screenshot"};
        PopupInit.Instance.OnPopupUpdate(param,temporaryScreenshotFilename,CSButton);
    }

    private string TemporaryScreenshotPath ()
	{
		return "";
	}

	/// <summary>
	/// Polls once per frame until a file exists at TemporaryScreenshotPath, then invokes the
	/// callback.
	/// </summary>
	IEnumerator WaitUntilFinishedWriting (Action callback)
	{
		while (!File.Exists(TemporaryScreenshotPath())) {
			Debug.Log (">>>>> Temporary Screenshot have not been written yet.");
			yield return null;
		}
		Debug.Log (">>>> Temporary Screenshot have been Written.");
		callback ();
		yield break;
	}
}
