// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent with persistent calls).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		internal class Call { public Object target; public string method; public object arg; public bool hasArg; }
		internal List<Call> persistent = new List<Call>();
		protected readonly List<Delegate> listeners = new List<Delegate>();

		internal void AddPersistent(Object target, string method, object arg, bool hasArg)
		{
			persistent.Add(new Call { target = target, method = method, arg = arg, hasArg = hasArg });
		}

		internal UnityEventBase CloneRemapped(Dictionary<Object, Object> map)
		{
			var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			e.persistent = persistent.Select(c => new Call { target = map.TryGetValue(c.target, out Object t) ? t : c.target, method = c.method, arg = c.arg, hasArg = c.hasArg }).ToList();
			return e;
		}

		protected void InvokeAll(params object[] args)
		{
			foreach (Call c in persistent.ToList())
			{
				if (!c.target) continue;
				MethodInfo m = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(x => x.Name == c.method && x.GetParameters().Length == (c.hasArg ? 1 : 0));
				if (m == null) throw new MissingMethodException(c.target.GetType().Name, c.method);
				object[] a = c.hasArg ? new[] { Convert(c.arg, m.GetParameters()[0].ParameterType) } : null;
				try { m.Invoke(c.target, a); }
				catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
			}
			foreach (Delegate d in listeners.ToList())
				try { d.DynamicInvoke(args); }
				catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
		}

		static object Convert(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (t.IsEnum) return Enum.Parse(t, v.ToString());
			return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { InvokeAll(); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(arg0, arg1); }
	}
}
