// Stand-in for the native dialog plugin (DialogManager): logs each dialog and keeps it pending until the host or a test answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
	public static DialogManager instance;

	class Shown
	{
		public int id;
		public Action<bool> callback;
	}

	readonly List<Shown> shown = new List<Shown>();
	int lastId;

	public bool pending { get { return shown.Count > 0; } }

	void Awake()
	{
		instance = this;
	}

	// Button labels only change what a device would draw.
	public void SetLabel(string decide, string cancel, string close) { }

	public int ShowSelectDialog(string msg, Action<bool> del) { return ShowSelectDialog(string.Empty, msg, del); }
	public int ShowSelectDialog(string title, string msg, Action<bool> del) { return Show(title, msg, del); }
	public int ShowSubmitDialog(string msg, Action<bool> del) { return ShowSubmitDialog(string.Empty, msg, del); }
	public int ShowSubmitDialog(string title, string msg, Action<bool> del) { return Show(title, msg, del); }

	int Show(string title, string msg, Action<bool> del)
	{
		Shown d = new Shown { id = ++lastId, callback = del };
		shown.Add(d);
		Debug.Log("[dialog] " + title + " / " + msg + " (yes|no)");
		return d.id;
	}

	public void DissmissDialog(int id)
	{
		shown.RemoveAll(d => d.id == id);
	}

	// The player's answer to the dialog on top: yes = the decide (or close) button, no = cancel.
	public void Answer(bool yes)
	{
		if (shown.Count == 0) return;
		Shown d = shown[shown.Count - 1];
		shown.RemoveAt(shown.Count - 1);
		Debug.Log("[dialog] answered " + (yes ? "yes" : "no"));
		if (d.callback != null) d.callback(yes);
	}
}
