/*
 * Survives scene loads, and once the Main or Story level is active it destroys itself 2 seconds
 * later. isDisappear is never cleared, so the countdown continues even if another level loads
 * afterwards.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	private SpriteRenderer sr;
	private float a;
	private bool isDisappear;
	private float timer;
	void Start () {
		DontDestroyOnLoad (gameObject);
		isDisappear = false;
		a = 1f;
	}
	
	void Update () {
		if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Story") {
			isDisappear = true;
		}
		if (isDisappear) {
			timer += Time.deltaTime;
			if (timer > 2f) {
				Destroy (gameObject);
			}
		}
	}
}
