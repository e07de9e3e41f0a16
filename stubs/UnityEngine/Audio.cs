// Stand-in for UnityEngine's AudioClip and AudioSource (Unity engine, not in the repo): no sound is made;
// a source counts as playing until its clip's length (at its pitch) has elapsed in game time, or forever when looping.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		float[] data = new float[0];
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { objName = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples * channels)] };
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip _clip;
		bool playing, paused;
		float startedAt, startOffset, oneShotUntil = -1f;
		public AudioClip clip { get => _clip; set { _clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		float Rate => Math.Abs(pitch) > 1e-6f ? Math.Abs(pitch) : 1e-6f;
		// As in Unity: a source with playOnAwake starts when enabled, and disabling it stops it.
		void OnEnable() { if (playOnAwake && _clip != null) Play(); }
		void OnDisable() => Stop();
		public void Play() { playing = true; paused = false; startedAt = Time.time; startOffset = 0; }
		public void Stop() { playing = false; paused = false; oneShotUntil = -1f; }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotUntil = Math.Max(oneShotUntil, Time.time + c.length / Rate); }
	}
}
