/*
 * Holds the reference screen size and pixel-to-unit scale used to turn pixel layouts into world
 * positions, plus platform and configuration flags. Init sets the platform flags from
 * Application.platform, and a later SetConfig overrides isEditor with whatever it is given.
 */
using UnityEngine;

// ゲーム全体の設定値. 画面は 640x1136 px を基準に 100 px = 1 unit, 左上が (-3.2, 5.68).
public static class Global {
	public static float PixelToUnits = 100f;
	public static float BaseScreenWidth = 640f;
	public static float BaseScreenHeight = 1136f;
	/// <summary>
	/// Static initializers run in text order, so these two must stay below the width, height and
	/// scale they read, or they would be computed from zeros.
	/// </summary>
	public static float BaseTopLeftX = -BaseScreenWidth / PixelToUnits / 2;
	public static float BaseTopLeftY = BaseScreenHeight / PixelToUnits / 2;
	// カメラの位置. ポップアップ(-79 前後)より手前.
	public static float TopZ = -100f;

	public static bool isIPhone;
	public static bool isAndroid;
	public static bool isEditor;

	public static bool isTwoParamater;
	public static bool isAnnotation;

	public static int interstitial_cnt = 0;

	public static void Init() {
		isIPhone = Application.platform == RuntimePlatform.IPhonePlayer;
		isAndroid = Application.platform == RuntimePlatform.Android;
		isEditor = Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
	}

	public static void SetConfig(bool twoParamater, bool annotation, bool editor) {
		isTwoParamater = twoParamater;
		isAnnotation = annotation;
		isEditor = editor;
	}
}
