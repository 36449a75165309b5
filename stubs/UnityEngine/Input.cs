// Stand-in for the Unity engine: Input (one finger / the mouse, fed by Player.Touch/Drag/PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended = 3 }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly Queue<(Vector2 pos, TouchPhase phase)> frames = new Queue<(Vector2, TouchPhase)>();
		internal static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		static bool touching;
		static Touch touch;
		static KeyCode? key;

		internal static void Queue(Vector2 p, TouchPhase phase) { frames.Enqueue((p, phase)); }
		internal static void Reset() { frames.Clear(); keys.Clear(); touching = false; touch = new Touch(); key = null; }
		internal static void NextFrame()
		{
			key = keys.Count > 0 ? keys.Dequeue() : (KeyCode?)null;
			if (frames.Count > 0)
			{
				var f = frames.Dequeue();
				touching = true;
				touch = new Touch { position = f.pos, phase = f.phase };
			}
			else touching = false;
		}

		public static Vector3 mousePosition { get { return touch.position; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touching && touch.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touching && touch.phase == TouchPhase.Ended; }
		public static bool GetMouseButton(int button) { return button == 0 && touching && touch.phase != TouchPhase.Ended; }
		public static int touchCount { get { return touching ? 1 : 0; } }
		public static Touch GetTouch(int index) { return touch; }
		/// <summary>
		/// A queued key counts for one frame; Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) { return key == k; }
	}
}
