// Stand-in for Unity's Input: the keys, mouse and touches of the current frame, set by the player's typed commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Escape, Space, A, C, E, F, G, H, J, K, L, M, N, O, P, R, T, U, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, Home, LeftControl, LeftAlt, Menu, Mouse0
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<Touch> frameTouches = new List<Touch>();

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; private set; }
		public static bool anyKeyDown => down.Count > 0;
		public static int touchCount => frameTouches.Count;
		public static Touch[] touches => frameTouches.ToArray();

		public static Touch GetTouch(int index) => frameTouches[index];
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
		// No pointing device moves by itself here.
		public static float GetAxis(string axisName) => 0f;

		// The state of the next frame, as the player's commands set it: keys going down, kept down, or let go.
		internal static void Press(IEnumerable<KeyCode> keys)
		{
			foreach (var key in keys) { down.Add(key); held.Add(key); }
		}

		internal static void Hold(IEnumerable<KeyCode> keys) => held.UnionWith(keys);

		internal static void Lift(IEnumerable<KeyCode> keys) => up.UnionWith(keys);

		internal static void SetPointer(Vector2 position, TouchPhase phase)
		{
			mousePosition = new Vector3(position.x, position.y, 0f);
			frameTouches.Clear();
			frameTouches.Add(new Touch { position = position, phase = phase });
		}

		// Nothing is pressed any more: the frame after a command.
		internal static void Clear()
		{
			down.Clear();
			up.Clear();
			held.Clear();
			frameTouches.Clear();
		}
	}
}
