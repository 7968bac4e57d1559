// Stand-in for Unity's UnityEngine (not the real engine): animation states by name whose time runs while they play; nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class TrackedReference {
		public static implicit operator bool(TrackedReference r) {
			return (object)r != null;
		}
	}

	public class AnimationClip : Object {
		/// <summary>
		/// Every clip here is one second long, whereas Unity's length is the clip's own duration.
		/// </summary>
		internal float length = 1f;
	}

	public class AnimationState : TrackedReference {
		internal Animation owner;
		internal string name;
		internal float length;
		internal bool enabled;
		float _time, lastTime;
		public float speed = 1f;

		// Time advances by game time times speed while the state plays.
		public float time {
			get {
				if (enabled && Time.time > lastTime)
					_time += (Time.time - lastTime) * speed;
				lastTime = Time.time;
				return _time;
			}
			set {
				_time = value;
				lastTime = Time.time;
			}
		}

		public float normalizedTime {
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed {
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		internal void Enable() {
			_ = time;
			enabled = true;
		}

		internal AnimationState Copy() {
			return (AnimationState)MemberwiseClone();
		}

		/// <summary>
		/// Every state stops at its end as if played once, since the stub has no wrap modes; in
		/// Unity a looping state keeps playing.
		/// </summary>
		internal bool Running() {
			float t = time;
			return enabled && (speed >= 0f ? t < length : t > 0f);
		}
	}

	public class Animation : Behaviour, IEnumerable {
		List<AnimationState> states;

		// A copied object starts with the same list; it takes its own copy of the states on first use.
		List<AnimationState> States() {
			if (states == null)
				states = new List<AnimationState>();
			else if (states.Count > 0 && states[0].owner != this) {
				List<AnimationState> copy = new List<AnimationState>();
				foreach (AnimationState s in states) {
					AnimationState c = s.Copy();
					c.owner = this;
					copy.Add(c);
				}
				states = copy;
			}
			return states;
		}

		public void AddClip(AnimationClip clip, string newName) {
			List<AnimationState> list = States();
			list.RemoveAll(s => s.name == newName);
			list.Add(new AnimationState { owner = this, name = newName, length = clip != null ? clip.length : 1f });
		}

		public AnimationState this[string name] {
			get { return States().Find(s => s.name == name); }
		}

		public IEnumerator GetEnumerator() {
			return States().GetEnumerator();
		}

		public bool isPlaying {
			get { return States().Exists(s => s.Running()); }
		}

		public bool Play() {
			return States().Count > 0 && Play(states[0].name);
		}

		public bool Play(string animation) {
			AnimationState st = this[animation];
			if (st == null)
				return false;
			foreach (AnimationState s in states)
				if (s != st)
					s.enabled = false;
			st.Enable();
			return true;
		}

		public void CrossFade(string animation) {
			Play(animation);
		}

		/// <summary>
		/// fadeLength is ignored and the switch is instant; Unity fades the weights over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) {
			Play(animation);
		}

		public void Blend(string animation) {
			AnimationState st = this[animation];
			if (st != null)
				st.Enable();
		}

		public void Stop() {
			foreach (AnimationState s in States()) {
				s.enabled = false;
				s.time = 0f;
			}
		}
	}

	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}
	}

	public class AnimationCurve {
		List<Keyframe> keys = new List<Keyframe>();

		// Keys stay sorted by time; a key at a time already taken is refused with -1, as in Unity.
		public int AddKey(Keyframe key) {
			if (keys.Exists(k => k.time == key.time))
				return -1;
			int i = keys.FindIndex(k => k.time > key.time);
			if (i < 0)
				i = keys.Count;
			keys.Insert(i, key);
			return i;
		}
	}
}
