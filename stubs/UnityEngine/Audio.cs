// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (Unity engine, not in the repo): no sound is made;
// a source counts as playing until its clip's length (at its pitch) has elapsed in game time, or forever when looping.
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public bool loadInBackground { get; set; }
		float[] data = new float[0];
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { objName = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples * channels)] };
		public bool SetData(float[] d, int offsetSamples) { Array.Copy(d, 0, data, offsetSamples * channels, Math.Min(d.Length, data.Length - offsetSamples * channels)); return true; }
		public bool GetData(float[] d, int offsetSamples) { Array.Copy(data, offsetSamples * channels, d, 0, Math.Min(d.Length, data.Length - offsetSamples * channels)); return true; }
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip _clip;
		bool playing, paused;
		float startedAt, startOffset, pausedTime, oneShotUntil = -1f;
		public AudioClip clip { get => _clip; set { _clip = value; } }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		float Rate => Math.Abs(pitch) > 1e-6f ? Math.Abs(pitch) : 1e-6f;
		float Elapsed => paused ? pausedTime : startOffset + (Time.time - startedAt) * Rate;
		bool MainPlaying => playing && !paused && _clip != null && (loop || Elapsed < _clip.length);
		public bool isPlaying => MainPlaying || Time.time < oneShotUntil;
		// Position in the clip, in seconds.
		public float time
		{
			get { if (!playing || _clip == null || _clip.length <= 0) return 0f; float e = Elapsed; return loop ? e % _clip.length : Math.Min(e, _clip.length); }
			set { startOffset = Math.Max(0f, value); startedAt = Time.time; pausedTime = startOffset; }
		}
		public int timeSamples { get => _clip != null ? (int)(time * _clip.frequency) : 0; set => time = _clip != null && _clip.frequency > 0 ? (float)value / _clip.frequency : 0f; }
		// As in Unity: a source with playOnAwake starts when enabled, and disabling it stops it.
		void OnEnable() { if (playOnAwake && _clip != null) Play(); }
		void OnDisable() => Stop();
		public void Play() { playing = true; paused = false; startedAt = Time.time; startOffset = 0; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) { Play(); startOffset = -delay * Rate; }
		public void Stop() { playing = false; paused = false; oneShotUntil = -1f; }
		public void Pause() { if (playing && !paused) { pausedTime = Elapsed; paused = true; } }
		public void UnPause() { if (paused) { paused = false; startOffset = pausedTime; startedAt = Time.time; } }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotUntil = Math.Max(oneShotUntil, Time.time + c.length / Rate); }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float vol = 1f) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
