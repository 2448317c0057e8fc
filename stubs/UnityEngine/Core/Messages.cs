// Stands in for the Unity engine's script messages: finds Awake, Start, Update, OnTriggerEnter, ... by reflection
// (public or private, declared on the script's class or any base class) and calls them (engine internals).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The method named `name` with `parameters` parameters (or, for a message with one, none), nearest class first.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			if (s_Cache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters) { found = m; break; }
			if (found == null && parameters > 0) found = FindMethod(type, name, 0);
			s_Cache[key] = found;
			return found;
		}

		internal static bool Has(object target, string name, int parameters = 0)
		{
			return FindMethod(target.GetType(), name, parameters) != null;
		}

		// Calls the message if the object's class has it; an exception is logged, as the engine does, and the frame goes on.
		internal static object Send(object target, string name, params object[] args)
		{
			var m = FindMethod(target.GetType(), name, args.Length);
			return m == null ? null : Call(target, m, args);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				PlayerLoop.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
