// Stand-in for the device's screen and touch: runs the engine's frame loop and the player's typed commands
// (tap, call, key, swipe, type, wait, screen, quit), one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Player
	{
		public const int FramesPerSecond = 30;

		// The device's locale, whatever the host's: the invariant formats, with money in US dollars (a phone always
		// has a currency, which the store's prices are shown and read in).
		static Player()
		{
			var device = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			device.NumberFormat.CurrencySymbol = "$";
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = device;
		}

		// What `screen` lists, top first: by default the active root objects, newest first. The game's start may set it.
		public static Func<IEnumerable<GameObject>> ScreenRoots = AllRoots;

		static IEnumerable<GameObject> AllRoots() => Roots().Reverse();

		// Starts afresh: every object gone, time at zero, the random numbers from their start, nothing loaded or pressed.
		public static void Restart()
		{
			PlayerLoop.Reset();
			Random.InitState(Random.DefaultSeed);
			ScreenRoots = AllRoots;
			Resources.Clear();
			Input.Clear();
			Application.ResetQuit();
		}

		// Runs the commands read from input until it ends, `quit` is typed or the game quits; then the game is told it quits.
		public static void Run(TextReader input, TextWriter output)
		{
			Frames(1);
			string line;
			while (!Application.isQuitting && (line = input.ReadLine()) != null)
				if (!Execute(line, output)) break;
			PlayerLoop.Broadcast("OnApplicationQuit");
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Application.isQuitting; i++)
				PlayerLoop.RunFrame();
		}

		// One command; false once the player quits.
		public static bool Execute(string line, TextWriter output)
		{
			var words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			var rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "tap": Say(output, Guarded(() => Tap(rest))); break;
				case "call": Say(output, Guarded(() => Call(rest))); break;
				case "key": Key(rest.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true))); break;
				case "swipe": Swipe(rest); break;
				case "type": Say(output, Guarded(() => Type(rest))); break;
				case "wait": Frames(Math.Max(1, (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) * FramesPerSecond))); break;
				case "screen": Screen(output); Frames(1); break;
				case "quit": return false;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
			return true;
		}

		// An exception in what the game does for a tap, a call or a typed text is logged and the game goes on, as with
		// Unity's event system.
		static string Guarded(Func<string> command)
		{
			try { return command(); }
			catch (Exception e)
			{
				PlayerLoop.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
				Frames(1);
				return null;
			}
		}

		static void Say(TextWriter output, string problem)
		{
			if (problem != null) output.WriteLine(problem);
		}

		static IEnumerable<GameObject> Roots() =>
			Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

		// Active objects, the one drawn on top first: later siblings and children cover earlier ones.
		static IEnumerable<GameObject> TopFirst(GameObject go)
		{
			if (!go.activeSelf) yield break;
			for (int i = go.transform.childCount - 1; i >= 0; i--)
				foreach (var child in TopFirst(go.transform.GetChild(i).gameObject))
					yield return child;
			yield return go;
		}

		// Every active object, the screen's first, the one on top first.
		static IEnumerable<GameObject> Shown() => ScreenRoots().Concat(Roots().Reverse()).Distinct().SelectMany(TopFirst);

		static IEnumerable<GameObject> Named(string name) => Shown().Where(go => go.name == name);

		static string Tap(string name)
		{
			foreach (var go in Named(name))
			{
				var handlers = go.GetComponents<MonoBehaviour>().Where(c => c.isActiveAndEnabled
					&& (c is IPointerClickHandler || c is IPointerDownHandler)
					&& !(c is UI.Selectable s && !s.interactable)).ToList();
				if (handlers.Count == 0) continue;
				var data = new PointerEventData { position = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) };
				foreach (var h in handlers.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
				foreach (var h in handlers.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
				foreach (var h in handlers.OfType<IPointerClickHandler>()) h.OnPointerClick(data);
				Frames(1);
				return null;
			}
			// Else what is shown as NAME, a text or a link in a text: the tap lands on it, and the click goes to the first
			// object up from the text that takes one.
			foreach (var text in Shown().Select(go => go.GetComponent<TMPro.TMP_Text>()))
			{
				if (text == null || !text.isActiveAndEnabled) continue;
				int link = Array.FindIndex(text.textInfo.linkInfo, l => l.GetLinkText() == name);
				if (link < 0 && text.text != name) continue;
				var data = new PointerEventData
					{ position = link >= 0 ? text.LinkPoint(link) : new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) };
				for (var t = text.transform; t != null; t = t.parent)
				{
					var handlers = t.GetComponents<MonoBehaviour>().Where(c => c.isActiveAndEnabled && !(c is UI.Selectable s && !s.interactable))
						.OfType<IPointerClickHandler>().ToList();
					if (handlers.Count == 0) continue;
					foreach (var h in handlers) h.OnPointerClick(data);
					break;
				}
				Frames(1);
				return null;
			}
			Frames(1);
			return "nothing to tap named " + name;
		}

		static string Call(string text)
		{
			var parts = text.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			var dot = parts[0].LastIndexOf('.');
			var typeName = parts[0].Substring(0, dot);
			var methodName = parts[0].Substring(dot + 1);
			var target = ComponentTypes(typeName).Select(t => Object.FindObjectOfType(t)).FirstOrDefault(o => o != null);
			if (target == null) { Frames(1); return "no active " + typeName; }
			var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
			if (method == null) { Frames(1); return "no method " + parts[0]; }
			var args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : new object[0];
			var result = method.Invoke(target, args);
			if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			Frames(1);
			return null;
		}

		static IEnumerable<System.Type> ComponentTypes(string name) =>
			Resources.AllTypes().Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));

		static object Argument(string text, System.Type type)
		{
			if (type.IsEnum) return int.TryParse(text, out var n) ? Enum.ToObject(type, n) : Enum.Parse(type, text, true);
			if (type == typeof(string)) return text;
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		static void Key(IEnumerable<KeyCode> keys)
		{
			var list = keys.ToList();
			var centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			if (list.Contains(KeyCode.Mouse0)) Input.SetPointer(centre, TouchPhase.Began);
			Input.Press(list);
			Frames(1);
			Input.Clear();
			Input.Lift(list);
			if (list.Contains(KeyCode.Mouse0)) Input.SetPointer(centre, TouchPhase.Ended);
			Frames(1);
			Input.Clear();
		}

		// One finger drawn a third of the screen's width across, over six frames.
		static void Swipe(string direction)
		{
			var dir = direction switch
			{
				"left" => Vector2.left,
				"right" => Vector2.right,
				"up" => Vector2.up,
				"down" => Vector2.down,
				_ => throw new ArgumentException("swipe left|right|up|down")
			};
			const int steps = 4;
			var mouse = new[] { KeyCode.Mouse0 };
			var start = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			var step = dir * (UnityEngine.Screen.width / 3f / steps);
			Input.SetPointer(start, TouchPhase.Began);
			Input.Press(mouse);
			Frames(1);
			for (int i = 1; i <= steps; i++)
			{
				Input.Clear();
				Input.Hold(mouse);
				Input.SetPointer(start + step * i, TouchPhase.Moved);
				Frames(1);
			}
			Input.Clear();
			Input.Lift(mouse);
			Input.SetPointer(start + step * steps, TouchPhase.Ended);
			Frames(1);
			Input.Clear();
		}

		static string Type(string text)
		{
			var parts = text.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			var value = parts.Length > 1 ? parts[1] : "";
			foreach (var go in Named(parts[0]))
			{
				var field = go.GetComponent<UI.InputField>();
				if (field == null) continue;
				field.text = value;
				field.onEndEdit.Invoke(value);
				Frames(1);
				return null;
			}
			Frames(1);
			return "no input field named " + parts[0];
		}

		static void Screen(TextWriter output)
		{
			foreach (var root in ScreenRoots())
			{
				if (!root.activeInHierarchy) continue;
				output.WriteLine("[" + root.name + "]");
				Print(root, 1, output);
			}
		}

		static void Print(GameObject go, int depth, TextWriter output)
		{
			for (int i = 0; i < go.transform.childCount; i++)
			{
				var child = go.transform.GetChild(i).gameObject;
				if (!child.activeSelf) continue;
				var line = Describe(child);
				if (line != null) output.WriteLine(new string(' ', depth * 2) + line);
				Print(child, line != null ? depth + 1 : depth, output);
			}
		}

		// An object worth showing: one with text, or one that takes a tap.
		static string Describe(GameObject go)
		{
			var text = go.GetComponent<UI.InputField>()?.text ?? go.GetComponent<UI.Text>()?.text ?? go.GetComponent<TMPro.TMP_Text>()?.text;
			var toggle = go.GetComponent<UI.Toggle>();
			var tappable = go.GetComponents<MonoBehaviour>().Any(c => c.enabled && (c is IPointerClickHandler || c is IPointerDownHandler));
			if (text == null && !tappable) return null;
			var mark = toggle != null ? (toggle.isOn ? "[x] " : "[ ] ") : tappable ? "> " : "";
			return mark + go.name + (string.IsNullOrEmpty(text) ? "" : ": " + text.Replace("\n", " "));
		}
	}
}
