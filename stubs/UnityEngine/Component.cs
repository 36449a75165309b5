// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour, Transform (no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		/// <summary>
		/// Walks the parents whether or not they are active, unlike Unity, which by default returns
		/// only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform p = transform; p != null; p = p.parent)
			{
				T c = p.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		internal virtual void Wake() { awoken = true; }
		internal virtual void Added() { }
	}

	public class Behaviour : Component
	{
		internal bool enabledRaw = true;
		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (value == enabledRaw) return;
				enabledRaw = value;
				if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
				if (this is MonoBehaviour mb) Messages.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledRaw && gameObject.activeInHierarchy; } }
		internal void Sleep()
		{
			if (!(this is MonoBehaviour mb)) return;
			mb.StopAllCoroutines();
			if (awoken && enabledRaw) Messages.Call(mb, "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void Wake()
		{
			if (Player.deferred != null) { Player.deferred.Add(this); return; }
			if (destroyed || !gameObject.activeInHierarchy) return;
			if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
			if (enabledRaw && !destroyed && gameObject.activeInHierarchy) Messages.Call(this, "OnEnable");
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}
		public void StopAllCoroutines() { Coroutine.Stop(this); }

		public void Invoke(string method, float time)
		{
			Player.invokes.Add(new Player.Invocation { target = this, method = method, time = Time.time + time });
		}
		public void CancelInvoke() { Player.invokes.RemoveAll(i => i.target == this); }
		public void CancelInvoke(string method) { Player.invokes.RemoveAll(i => i.target == this && i.method == method); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = new Vector3(0, 0, 0);
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent { get { return parentRaw; } set { SetParent(value, true); } }
		public Transform root { get { return parentRaw == null ? this : parentRaw.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
		/// <summary>
		/// Transform has no rotation in this stub, so position composes with the parents only
		/// through a per-axis multiply by lossyScale; Unity's world position also applies the
		/// parents' rotation.
		/// </summary>
		public Vector3 position
		{
			get { return parentRaw == null ? localPosition : parentRaw.position + Mul(parentRaw.lossyScale, localPosition); }
			set { localPosition = parentRaw == null ? value : Div(value - parentRaw.position, parentRaw.lossyScale); }
		}
		public Vector3 lossyScale { get { return parentRaw == null ? localScale : Mul(parentRaw.lossyScale, localScale); } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentRaw) return;
			GameObject.Changing(gameObject, () => SetParentRaw(p, worldPositionStays));
		}
		internal void SetParentRaw(Transform p, bool stays)
		{
			Vector3 pos = position, scale = lossyScale;
			if (parentRaw != null) parentRaw.children.Remove(this);
			parentRaw = p;
			if (p != null) p.children.Add(this);
			if (!stays) return;
			position = pos;
			localScale = p == null ? scale : Div(scale, p.lossyScale);
		}
		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition; localScale = t.localScale;
			parentRaw = t.parentRaw;
			if (parentRaw != null) parentRaw.children[parentRaw.children.IndexOf(t)] = this;
			children.AddRange(t.children);
			foreach (Transform c in children) c.parentRaw = this;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public void SetSiblingIndex(int i)
		{
			if (parentRaw == null) return;
			parentRaw.children.Remove(this);
			parentRaw.children.Insert(Math.Max(0, Math.Min(i, parentRaw.children.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
	}
}
