// Stand-in for Unity's UnityEngine (not the real engine): audio keeps its values and plays for the clip's length in game time; nothing is heard.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float panLevel = 1f;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		bool playing;
		float startTime, setTime;

		public void Play() {
			startTime = Time.time - setTime;
			setTime = 0f;
			playing = clip != null;
		}

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public float time {
			get {
				if (!playing || clip == null)
					return setTime;
				float t = Time.time - startTime;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set {
				setTime = value;
				startTime = Time.time - value;
			}
		}
	}

	public enum AudioReverbPreset {
		Off = 0,
		Cave = 9,
		Plain = 20,
		Underwater = 23
	}

	public class AudioReverbZone : Behaviour {
		public float minDistance = 10f;
		public float maxDistance = 15f;
		public AudioReverbPreset reverbPreset;
	}
}
