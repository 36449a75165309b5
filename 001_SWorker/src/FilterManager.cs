/*
 * Keeps a single screen-sized cover in front of the camera to dim the view and block taps, and
 * fades the screen through a temporary cover. It also shows the shared indicator with a timeout.
 * Covers are parented to the main camera so they move with it. ShowFilter reuses the one filter
 * and only changes its z and color, while HideFilter destroys it.
 */
using UnityEngine;
using System.Collections;
using VelriNex;

public enum eFilterType {
	Green,
}

// 画面全体を覆うフィルタ(タップを止める), フェード, ローディング表示.
// フィルタは1枚だけで, 出ている間 filter が null でなくなる.
public class FilterManager : SMonoBehaviour<FilterManager> {
	public GameObject filter;

	public void ShowFilter(float z) {
		ShowFilter (z, new Color (0, 0, 0, 0.5f));
	}

	public void ShowFilter(eFilterType type) {
		ShowFilter (-79f, new Color (0, 1, 0, 0.3f));
	}

	void ShowFilter(float z, Color color) {
		if (filter == null) {
			filter = CreateCover ("Filter", z, true);
		}
		Vector3 pos = filter.transform.position;
		filter.transform.position = new Vector3 (pos.x, pos.y, z);
		filter.GetComponent<SpriteRenderer> ().color = color;
	}

	public void HideFilter() {
		if (filter != null) {
			Destroy (filter);
		}
		filter = null;
	}

	public void ShowFadeIn(Color from, Color to, float time) {
		StartCoroutine (FadeIn (from, to, time));
	}

	IEnumerator FadeIn(Color from, Color to, float time) {
		GameObject fade = CreateCover ("Fade", Global.TopZ + 1f, false);
		SpriteRenderer sr = fade.GetComponent<SpriteRenderer> ();
		// t adds up real frame time: with time 0.5 and 0.016 s frames the last frame shows about
		// 98% of the way to the end color, then the cover is destroyed. A time of 0 or less skips
		// the loop and removes it at once.
		for (float t = 0; t < time; t += Time.deltaTime) {
			sr.color = Color.Lerp (from, to, t / time);
			yield return null;
		}
		Destroy (fade);
	}

	// Indicator(Prefab/Indicator)を出す. seconds 秒たっても消されなければ自分で消す.
	public void ShowIndicator(int seconds) {
		if (Indicator.instance == null) {
			Util.CreateIndicator ();
		}
		Indicator.instance.isUse = true;
		// Cancelling first makes a repeated call restart the countdown rather than keep the
		// earlier one.
		CancelInvoke ("HideIndicator");
		Invoke ("HideIndicator", seconds);
	}

	public void HideIndicator() {
		CancelInvoke ("HideIndicator");
		if (Indicator.instance != null) {
			Indicator.instance.isUse = false;
		}
	}

	// カメラの前に画面サイズの板を置く. カメラが動いてもついていく.
	GameObject CreateCover(string name, float z, bool isBlock) {
		GameObject go = new GameObject (name);
		go.AddComponent<SpriteRenderer> ();
		if (isBlock) {
			// Only the filter gets a collider, 640/100 by 1136/100 = 6.4 x 11.36 units, so the
			// fade cover never catches taps.
			go.AddComponent<BoxCollider2D> ().size = new Vector2 (Global.BaseScreenWidth / Global.PixelToUnits, Global.BaseScreenHeight / Global.PixelToUnits);
		}
		Transform cam = Camera.main.transform;
		go.transform.position = new Vector3 (cam.position.x, cam.position.y, z);
		// Keeping the world position leaves the cover centred on the camera at the chosen z.
		go.transform.SetParent (cam, true);
		return go;
	}
}
