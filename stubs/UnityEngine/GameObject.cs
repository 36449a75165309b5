// Stand-in for the Unity engine: GameObject (hierarchy, components, active state, messages; no rendering).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true, keep, inScene;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag is set that
		/// is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name, true, typeof(Transform))
		{
			Player.objects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}
		internal GameObject(string name, bool scene, Type transformType)
		{
			this.name = name;
			inScene = scene;
			transform = (Transform)Activator.CreateInstance(transformType, true);
			transform.gameObject = this;
			components.Add(transform);
		}

		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy
		{
			get { return activeSelfRaw && (transform.parent == null ? inScene && !destroyed : transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (value == activeSelfRaw) return;
			Changing(this, () => activeSelfRaw = value);
		}

		// Applies a change, then sends Awake/OnEnable/OnDisable where activeInHierarchy changed.
		internal static void Changing(GameObject root, Action change)
		{
			var all = root.Tree().ToList();
			var was = all.Select(g => g.activeInHierarchy).ToList();
			change();
			for (int i = 0; i < all.Count; i++)
			{
				bool now = all[i].activeInHierarchy;
				if (now == was[i]) continue;
				if (now) all[i].Wake();
				else all[i].Sleep();
			}
		}
		internal static void Activate(GameObject root)
		{
			foreach (GameObject g in root.Tree().ToList()) if (g.activeInHierarchy) g.Wake();
		}
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in transform.children.ToArray())
				foreach (GameObject g in c.gameObject.Tree()) yield return g;
		}
		void Wake()
		{
			foreach (Component c in components.ToArray()) c.Wake();
		}
		void Sleep()
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b) b.Sleep();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t))
			{
				var nt = (Transform)Activator.CreateInstance(t, true);
				nt.gameObject = this;
				nt.CopyFrom(transform);
				components[0] = nt;
				transform = nt;
				return nt;
			}
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			Defaults(c);
			components.Add(c);
			c.Added();
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			bool rooted = path.StartsWith("/");
			var names = parts.Where(p => p != "").ToArray();
			if (names.Length == 0) return null;
			foreach (GameObject go in Player.objects)
			{
				if (!go.activeInHierarchy || go.name != names[names.Length - 1]) continue;
				Transform t = go.transform;
				int i = names.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == names[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!rooted || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Player.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public void SendMessage(string method, object arg = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(method, arg) && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void SendMessage(string method, SendMessageOptions o) { SendMessage(method, null, o); }

		bool Deliver(string method, object arg)
		{
			bool any = false;
			if (!activeInHierarchy) return false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.destroyed) continue;
				MethodInfo m = Messages.Find(c.GetType(), method, arg);
				if (m == null) continue;
				any = true;
				Messages.Call(mb, m, arg);
			}
			return any;
		}
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name with no parameter or one, the most derived first, those without a parameter before the others.
		static MethodInfo[] All(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out MethodInfo[] r)) return r;
			var l = new List<MethodInfo>();
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				l.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return cache[(t, name)] = l.OrderBy(m => m.GetParameters().Length).ToArray();
		}

		internal static MethodInfo Find(Type t, string name, object arg)
		{
			MethodInfo[] ms = All(t, name);
			if (arg != null)
				foreach (MethodInfo m in ms)
				{
					var ps = m.GetParameters();
					if (ps.Length != 1) continue;
					Type pt = ps[0].ParameterType;
					if (pt.IsByRef) pt = pt.GetElementType();
					if (pt.IsInstanceOfType(arg)) return m;
				}
			return ms.FirstOrDefault();
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object arg)
		{
			try
			{
				var ps = m.GetParameters();
				Type pt = ps.Length == 0 ? null : ps[0].ParameterType.IsByRef ? ps[0].ParameterType.GetElementType() : ps[0].ParameterType;
				object[] args = pt == null ? null : new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				object r = m.Invoke(target, args);
				if (r is System.Collections.IEnumerator e) return target.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
		}

		internal static object Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = Find(target.GetType(), name, arg);
			return m == null ? null : Call(target, m, arg);
		}
	}
}
