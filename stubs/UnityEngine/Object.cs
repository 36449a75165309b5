// Stand-in for the Unity engine: UnityEngine.Object (names, destroyed-is-null, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj) Player.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Only a root is kept (with its children); on a child Unity warns and it goes with its root.
			if (go != null && go.transform.parent != null) Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else if (go != null) go.keep = true;
		}

		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Only components are searched, so asking for GameObject gives nothing here; Unity also
		/// returns active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type t)
		{
			return Player.ActiveComponents().Where(t.IsInstanceOfType).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map.ToArray())
				if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
			foreach (var go in map.Values.OfType<GameObject>()) { go.inScene = true; Player.objects.Add(go); }
			GameObject.Activate(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, false, src.transform.GetType());
			go.tag = src.tag; go.activeSelfRaw = src.activeSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			// The root copy takes the original's local position as its own; Unity gives the clone
			// the original's world position.
			t.localPosition = st.localPosition; t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children) CopyTree(ch.gameObject, map).transform.SetParentRaw(t, false);
			return go;
		}

		static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			if (s is Behaviour sb) ((Behaviour)d).enabledRaw = sb.enabled;
			CopyObjectFields(s, d, map);
		}

		// The instance fields declared from the object's class up to the engine's core classes.
		static IEnumerable<FieldInfo> Fields(object o)
		{
			for (Type t = o.GetType(); t != null && !core.Contains(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}
		// A field Unity's serializer keeps: public or [SerializeField], not [NonSerialized] nor readonly.
		static bool Serialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;
		}

		static void CopyObjectFields(object s, object d, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(s))
				if (Serialized(f)) f.SetValue(d, Remap(f.GetValue(s), map));
		}

		// Unity's serializer leaves no serialized string, array, list or [Serializable] class field null.
		internal static void Defaults(object o, int depth = 0)
		{
			if (depth >= 7) return;
			foreach (FieldInfo f in Fields(o))
			{
				Type ft = f.FieldType;
				if (!Serialized(f) || f.GetValue(o) != null) continue;
				if (ft == typeof(string)) f.SetValue(o, "");
				else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
				else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
					&& !ft.Assembly.FullName.StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					object v = Activator.CreateInstance(ft);
					Defaults(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		internal static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Delegate) return v;
			if (v is Object o) return map.TryGetValue(o, out Object r) ? r : v;
			if (v is UnityEventBase e) return e.CloneRemapped(map);
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			// Unity does not serialize dictionaries, so its clone gets none of the original's
			// entries; here they are copied.
			if (v is IDictionary dic)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry kv in dic) n[kv.Key] = Remap(kv.Value, map);
				return n;
			}
			if (v is IList list && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in list) n.Add(Remap(x, map));
				return n;
			}
			if (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly.FullName.StartsWith("System")) return v;
			object c = Activator.CreateInstance(t, true);
			CopyObjectFields(v, c, map);
			return c;
		}
	}
}
