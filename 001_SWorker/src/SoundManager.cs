/*
 * Plays looping background music on one AudioSource and one-shot effects on another, both made in
 * Awake, so nothing can play before Awake runs. A clip is picked by using the enum's number as an
 * array index.
 */
using UnityEngine;

public enum eBGM {
	Defenitive,
}

public enum eSE {
	Confirm,
}

// BGMとSEを鳴らす. 鳴らしたものはログにも出す.
// 音源は bgmClips / seClips に番号順に入れておく(無ければ何も鳴らない).
public class SoundManager : SMonoBehaviour<SoundManager> {
	public AudioClip[] bgmClips = new AudioClip[0];
	public AudioClip[] seClips = new AudioClip[0];

	AudioSource bgmSource;
	AudioSource seSource;

	void Awake() {
		bgmSource = gameObject.AddComponent<AudioSource> ();
		bgmSource.loop = true;
		bgmSource.playOnAwake = false;
		seSource = gameObject.AddComponent<AudioSource> ();
		seSource.playOnAwake = false;
	}

	public void PlayBGM(eBGM bgm) {
		// An index past the array gives a null clip, so Play then sounds nothing but is still
		// logged.
		bgmSource.clip = (int)bgm < bgmClips.Length ? bgmClips [(int)bgm] : null;
		bgmSource.Play ();
		Debug.Log ("[sound] BGM " + bgm + (bgmSource.mute ? " (mute)" : ""));
	}

	public void PlaySE(eSE se) {
		PlaySE ((int)se);
	}

	public void PlaySE(int se) {
		// A missing or empty slot is skipped silently, yet the call is still logged.
		if (se < seClips.Length && seClips [se] != null) {
			seSource.PlayOneShot (seClips [se]);
		}
		Debug.Log ("[sound] SE " + se + (seSource.mute ? " (mute)" : ""));
	}

	public void MuteON() {
		bgmSource.mute = true;
		seSource.mute = true;
		Debug.Log ("[sound] mute on");
	}

	public void MuteOFF() {
		bgmSource.mute = false;
		seSource.mute = false;
		Debug.Log ("[sound] mute off");
	}
}
