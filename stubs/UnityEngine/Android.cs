// Stand-in for the Unity engine: AndroidJavaObject/AndroidJavaClass; a registered Java class name reaches its stand-in by reflection, others answer defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Func<object[], object>> factories = new Dictionary<string, Func<object[], object>>();
		public static void Register(string javaClassName, Func<object[], object> factory) { lock (factories) factories[javaClassName] = factory; }

		object target;
		AndroidJavaObject() { }
		/// <summary>
		/// Unlike Unity, which throws an AndroidJavaException when the Java class cannot be found,
		/// an unregistered name leaves no target here, and every call or field read on it answers
		/// the default value instead of failing.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			Func<object[], object> f;
			lock (factories) factories.TryGetValue(className, out f);
			if (f != null) target = f(args ?? new object[0]);
		}

		public void Call(string method, params object[] args) { Invoke(method, args); }
		public T Call<T>(string method, params object[] args) { return Answer<T>(Invoke(method, args)); }
		public void CallStatic(string method, params object[] args) { Invoke(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return Answer<T>(Invoke(method, args)); }
		public T GetStatic<T>(string field) { return Answer<T>(Read(field)); }
		/// <summary>
		/// Releases nothing here, whereas Unity's Dispose frees the underlying Java reference.
		/// </summary>
		public void Dispose() { }

		object Invoke(string name, object[] args)
		{
			if (target == null) return null;
			args = args ?? new object[] { null };
			MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			ParameterInfo[] ps = m.GetParameters();
			object[] a = args.Select((v, i) => v == null || ps[i].ParameterType.IsInstanceOfType(v) ? v
				: Convert.ChangeType(v, ps[i].ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			try { return m.Invoke(m.IsStatic ? null : target, a); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		object Read(string name)
		{
			if (target == null) return null;
			Type t = target.GetType();
			FieldInfo f = t.GetField(name);
			if (f != null) return f.GetValue(f.IsStatic ? null : target);
			PropertyInfo p = t.GetProperty(name);
			if (p != null) return p.GetValue(target);
			throw new MissingFieldException(t.Name, name);
		}

		// A Java object answer is wrapped; an unregistered class gives an empty object that answers defaults.
		static T Answer<T>(object r)
		{
			if (r is T t) return t;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject { target = r };
			if (r == null) return default(T);
			return (T)Convert.ChangeType(r, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
