// Stand-in for the native side's UnitySendMessage: the plugins' answers arrive on a later frame, as on a device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeCallbacks : MonoBehaviour
{
	static NativeCallbacks runner;
	static readonly List<Action> queue = new List<Action>();

	public static void Post(Action answer)
	{
		if (runner == null)
		{
			queue.Clear();
			GameObject go = new GameObject("NativeCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<NativeCallbacks>();
		}
		queue.Add(answer);
	}

	// UnitySendMessage(objectName, method, arg): reaches the named object if it exists.
	public static void Send(string objectName, string method, string arg)
	{
		Post(() => {
			GameObject go = GameObject.Find(objectName);
			if (go != null) go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		});
	}

	void Update()
	{
		Action[] now = queue.ToArray();
		queue.Clear();
		foreach (Action a in now)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
