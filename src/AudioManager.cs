using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays named sound effects (clips from Resources "Audio/SFX/") and voice-over clips, one voice
/// clip at a time.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	private const string _sfxPath = "Audio/SFX/";
	private AudioSource _sfxSource;
	private AudioSource _voiceSource;
	private Dictionary<string, AudioClip> _sfxClips = new Dictionary<string, AudioClip>();

	protected AudioManager() { }

	private void Awake()
	{
		InitSources();
	}

	private void InitSources()
	{
		if (_sfxSource == null)
		{
			_sfxSource = gameObject.AddComponent<AudioSource>();
			_sfxSource.playOnAwake = false;
			_voiceSource = gameObject.AddComponent<AudioSource>();
			_voiceSource.playOnAwake = false;
		}
	}

	public void PlaySFX(string name)
	{
		PlaySFX(name, 1f);
	}

	/// <summary>
	/// volumeScale multiplies the effect's volume. A name without a clip plays nothing.
	/// </summary>
	public void PlaySFX(string name, float volumeScale)
	{
		InitSources();
		AudioClip clip;
		if (!_sfxClips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>(_sfxPath + name);
			_sfxClips[name] = clip;
		}
		if (clip != null)
		{
			_sfxSource.PlayOneShot(clip, volumeScale);
		}
	}

	/// <summary>
	/// Replaces the voice clip that is playing; null just stops it.
	/// </summary>
	public void PlayClip(AudioClip clip)
	{
		InitSources();
		_voiceSource.Stop();
		_voiceSource.clip = clip;
		if (clip != null)
		{
			_voiceSource.Play();
		}
	}

	public void Stop()
	{
		InitSources();
		_voiceSource.Stop();
		_sfxSource.Stop();
	}
}
