// Stand-in for Unity's animation types (UnityEngine.Animation, AnimationState, AnimationClip, WrapMode,
// Animator, AnimatorStateInfo, RuntimeAnimatorController). Legacy Animation keeps a state per added clip
// whose time advances each frame (EngineTicks); a clip the scene did not add is missing, as in Unity.
// Nothing is posed. Animator keeps its parameters and plays its controller's states: a state is entered
// (after a short transition) when its bool parameter is set, sends its clip's events as the clip passes
// them, and is left for the first state at its clip's end (a clip of length 0 loops).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		AnimationEvent[] clipEvents = new AnimationEvent[0];

		public AnimationEvent[] events { get { return (AnimationEvent[])clipEvents.Clone(); } set { clipEvents = (AnimationEvent[])value.Clone(); } }
	}

	// A message sent, with its int parameter, to the animated object's scripts when its clip passes time.
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public int intParameter;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time, speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { set { speed = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		// The default clip; like the inspector, it joins the list when it is not there yet.
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Starts the state from its current time and stops (rewinds) the others.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state) { s.enabled = false; s.time = 0f; }
			state.enabled = true;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		// Starts once nothing else plays.
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state != null && isPlaying) queued.Add(animation);
			else if (state != null) Play(animation);
			return state;
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = this[animation];
			if (state != null) state.enabled = targetWeight > 0f;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; }
			queued.Clear();
		}

		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string animation) { AnimationState s = this[animation]; if (s != null) s.time = 0f; }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		// Once clips stop and rewind at their end (at 0 when played backwards); the others run on.
		internal void Tick(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += s.speed * dt;
				bool once = s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once;
				if (once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) { s.enabled = false; s.time = 0f; }
			}
			if (queued.Count > 0 && !isPlaying)
			{
				string next = queued[0];
				queued.RemoveAt(0);
				Play(next);
			}
		}
	}

	// The controller asset: its states, the first being the default one.
	public class RuntimeAnimatorController : Object
	{
		public class State { public string name, tag, parameter; public AnimationClip clip; }
		public List<State> states = new List<State>();
	}

	public struct AnimatorStateInfo
	{
		internal string name, tag;

		public bool IsName(string name) { return this.name != null && (name == this.name || name == "Base Layer." + this.name); }

		public bool IsTag(string tag) { return this.tag != null && this.tag == tag; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state;
		int current, next = -1;
		float time;
		const float TransitionTime = 0.1f;

		List<RuntimeAnimatorController.State> States { get { return runtimeAnimatorController != null ? runtimeAnimatorController.states : new List<RuntimeAnimatorController.State>(); } }

		AnimatorStateInfo Info(int index)
		{
			if (index < 0 || index >= States.Count) return new AnimatorStateInfo { name = index == current ? state : null };
			return new AnimatorStateInfo { name = States[index].name, tag = States[index].tag };
		}

		// A transition runs TransitionTime; a state's clip runs its length times speed (0: it loops).
		internal void Tick(float dt)
		{
			List<RuntimeAnimatorController.State> states = States;
			if (states.Count == 0) return;
			float before = time, length = states[current].clip.length;
			time += dt * (next >= 0 ? 1f : speed);
			if (next < 0)
				foreach (AnimationEvent e in states[current].clip.events)
					if (before < e.time && e.time <= time) gameObject.SendMessage(e.functionName, e.intParameter, SendMessageOptions.DontRequireReceiver);
			if (next >= 0)
			{
				if (time >= TransitionTime) { current = next; next = -1; time = 0f; }
				return;
			}
			int to = states.FindIndex(s => s.parameter != null && GetBool(s.parameter));
			if (to == current || (to < 0 && length > 0f && time >= length)) to = to < 0 ? 0 : -1;
			if (to >= 0 && to != current) { next = to; time = 0f; }
		}

		public Vector3 deltaPosition { get { return Vector3.zero; } }

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }

		public void Play(string stateName)
		{
			state = stateName;
			int i = States.FindIndex(s => s.name == stateName);
			if (i >= 0) { current = i; next = -1; time = 0f; }
		}
		public bool IsInTransition(int layerIndex) { return next >= 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(current); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return next >= 0 ? Info(next) : new AnimatorStateInfo(); }
	}
}
