// Stand-in for UnityEngine's Animator, AnimatorStateInfo, RuntimeAnimatorController and StateMachineBehaviour.
// No controller graph is known here: the Animator keeps its parameters and its current state; a state that is
// played runs to its end at once. What a trigger, the entry, or the end of a state leads to is not known, so
// the first state name (or tag) asked about afterwards is taken as the state reached. A frozen (speed 0) or
// disabled animator runs nothing, so it reaches nothing new.
// Where a controller's data names its states (the graph Unity keeps in the controller asset), the animator follows
// it: entering a state calls its StateMachineBehaviours' OnStateEnter, each frame it plays calls their OnStateUpdate,
// a frame later (or once its "length" in seconds has played) it has run to its end and goes on to its "next" state
// (OnStateExit, then the next one's OnStateEnter). As in Unity, a trigger is only set by SetTrigger: at the animator's
// next frame it takes the transition that the state's "conditions" (in order, the first whose trigger is set and whose
// bools all hold), its "transitions" or "anyState" name for it, and is used up; a set trigger that leads nowhere stays
// set. A condition without a trigger is taken once the state has run to its end, before its "next". A state's
// "active" shows or hides the animator's children as its clip would.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public string entry;
		public AnimatorControllerState[] states;
		public Dictionary<string, string> anyState;		// trigger -> state, from any state

		internal AnimatorControllerState Find(string name)
		{
			if (states != null)
				foreach (var s in states)
					if (Animator.Same(s.name, name)) return s;
			return null;
		}
	}

	// A state of a controller's graph, as its data gives it.
	[System.Serializable]
	public class AnimatorControllerState
	{
		public string name;
		public string tag;
		public StateMachineBehaviour[] behaviours;
		public string next;								// where the state goes once it has run to its end
		public Dictionary<string, string> transitions;	// trigger -> state
		public AnimatorControllerCondition[] conditions;	// transitions that hang on bool parameters, tried in order
		public Dictionary<string, bool> active;			// child path -> shown, as the state's clip sets it
		public float length;							// seconds its clip plays before it has run to its end (0: the next frame)
	}

	// A transition of a state that hangs on its parameters: to "to", when "trigger" is set (none: once the state has run
	// to its end) and each bool named in "if" has the value given.
	[System.Serializable]
	public class AnimatorControllerCondition
	{
		public string trigger;
		public string to;
		public Dictionary<string, bool> @if;
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, string> names = new Dictionary<int, string>();	// the names hashed so far, for Play(hash)

		// Run-time state, not copied by Instantiate (a copy starts from its entry, as in Unity).
		[System.NonSerialized] string state;		// the state last played or reached; null before any
		[System.NonSerialized] string stateTag;
		[System.NonSerialized] bool open = true;	// what comes next is not known yet (entry, a fired trigger, a state run to its end)

		[field: System.NonSerialized] public float speed { get; set; } = 1f;
		[System.NonSerialized] bool entered;		// the graph's entry has been taken
		[System.NonSerialized] bool ended = true;	// the current state has run to its end
		[System.NonSerialized] float played;		// game time the current state has played
		[System.NonSerialized] Dictionary<AnimatorControllerState, StateMachineBehaviour[]> behaviours;

		static Animator()
		{
			PlayerLoop.FrameStarted += () =>
			{
				foreach (var a in FindObjectsOfType<Animator>())
					try { a.Tick(); } catch (System.Exception e) { Debug.LogException(e); }
			};
		}

		bool HasGraph => controller != null && controller.states != null && controller.states.Length > 0;

		// A new controller starts again from its entry.
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => controller;
			set { controller = value; state = null; stateTag = null; open = true; entered = false; ended = true; behaviours = null; }
		}

		public static int StringToHash(string name) => Crc32(name ?? "");

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Enter(stateName);

		public void SetTrigger(string name) => SetTrigger(Hash(name));
		public void SetTrigger(int id)
		{
			triggers.Add(id);
			open = true;
		}
		public void ResetTrigger(string name) => ResetTrigger(Hash(name));
		public void ResetTrigger(int id) => triggers.Remove(id);

		public void SetBool(string name, bool value) => bools[Hash(name)] = value;
		bool GetBool(string name) => bools.TryGetValue(Hash(name), out var v) ? v : triggers.Contains(Hash(name));

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(this, state, stateTag);

		bool Running => speed != 0f && isActiveAndEnabled;

		void Enter(string stateName)
		{
			if (HasGraph)
			{
				var from = controller.Find(state);
				var to = controller.Find(stateName);
				if (from != null) foreach (var b in Behaviours(from)) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
				state = to?.name ?? stateName;
				stateTag = to?.tag;
				entered = true;
				ended = false;
				played = 0f;
				if (to?.active != null)
					foreach (var pair in to.active)
						transform.Find(pair.Key)?.gameObject.SetActive(pair.Value);
				if (to != null) foreach (var b in Behaviours(to)) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
				return;
			}
			state = stateName;
			stateTag = null;
			open = true;
		}

		// Each animator has its own copies of a state's behaviours, as in Unity.
		StateMachineBehaviour[] Behaviours(AnimatorControllerState s)
		{
			if (s.behaviours == null) return new StateMachineBehaviour[0];
			behaviours ??= new Dictionary<AnimatorControllerState, StateMachineBehaviour[]>();
			if (!behaviours.TryGetValue(s, out var copies))
				behaviours[s] = copies = System.Array.ConvertAll(s.behaviours, b => Instantiate(b));
			return copies;
		}

		// Once a frame: the entry is taken, a set trigger takes its transition, or the current state runs to its end and
		// goes on by a condition that holds or to its next.
		void Tick()
		{
			if (!HasGraph || !Running) return;
			if (!entered)
			{
				entered = true;
				if (state == null && controller.entry != null) Enter(controller.entry);
				return;
			}
			var current = controller.Find(state);
			var to = Triggered(current);
			if (to != null) { Enter(to); return; }
			if (current == null) return;
			if (!ended)
			{
				foreach (var b in Behaviours(current)) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
				if (!Same(state, current.name)) return;	// a behaviour moved it on
				played += Time.deltaTime;
				if (played < current.length) return;
				ended = true;
			}
			to = AtEnd(current);
			if (!string.IsNullOrEmpty(to)) Enter(to);
		}

		// Where a set trigger leads from this state (its conditions, then its transitions) or from any state; the
		// trigger is used up.
		string Triggered(AnimatorControllerState current)
		{
			if (triggers.Count == 0) return null;
			if (current?.conditions != null)
				foreach (var c in current.conditions)
					if (!string.IsNullOrEmpty(c.trigger) && Holds(c) && triggers.Remove(Hash(c.trigger))) return c.to;
			foreach (var map in new[] { current?.transitions, controller.anyState })
				if (map != null)
					foreach (var pair in map)
						if (triggers.Remove(Hash(pair.Key))) return pair.Value;
			return null;
		}

		// Where the state goes once it has run to its end: its first condition without a trigger that holds, else its next.
		string AtEnd(AnimatorControllerState current)
		{
			if (current.conditions != null)
				foreach (var c in current.conditions)
					if (string.IsNullOrEmpty(c.trigger) && Holds(c)) return c.to;
			return current.next;
		}

		// Each bool the condition names has the value it gives.
		bool Holds(AnimatorControllerCondition c)
		{
			if (c.@if != null)
				foreach (var pair in c.@if)
					if (GetBool(pair.Key) != pair.Value) return false;
			return true;
		}

		// Asked whether it is in a state: yes if it is; or, while what comes next is open and the animator runs,
		// that state is taken as the one reached (the trigger that led there is used up).
		internal bool Reaches(string name, bool isTag)
		{
			if (isTag ? stateTag == name : Same(state, name)) return true;
			if (!open || !Running || HasGraph) return false;
			if (isTag) stateTag = name;
			else { state = name; stateTag = null; }
			open = false;
			triggers.Clear();
			return true;
		}

		// A state's short name or its path ("Base Layer.Idle") name the same state.
		internal static bool Same(string state, string name)
		{
			if (state == null || name == null) return false;
			if (state == name) return true;
			int dot = name.LastIndexOf('.');
			return dot >= 0 && name.Substring(dot + 1) == state;
		}

		int Hash(string name)
		{
			int h = StringToHash(name);
			names[h] = name;
			return h;
		}

		static uint[] table;

		static int Crc32(string s)
		{
			if (table == null)
			{
				var t = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint c = i;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					t[i] = c;
				}
				table = t;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s)) crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return (int)(crc ^ 0xFFFFFFFFu);
		}
	}

	// What GetCurrentAnimatorStateInfo saw; asking it about a name goes to its animator (see Animator).
	public struct AnimatorStateInfo
	{
		readonly Animator animator;
		readonly string name;
		readonly string stateTag;

		internal AnimatorStateInfo(Animator animator, string name, string stateTag)
		{
			this.animator = animator;
			this.name = name;
			this.stateTag = stateTag;
		}

		public bool IsName(string name) => Animator.Same(this.name, name) || (animator != null && animator.Reaches(name, false));
		public bool IsTag(string tag) => (stateTag != null && stateTag == tag) || (animator != null && animator.Reaches(tag, true));
		public int shortNameHash => name == null ? 0 : Animator.StringToHash(name);
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
