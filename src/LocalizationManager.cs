using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Looks up localized text, URLs, textures, sprites and voice clips by key for the current locale.
/// Text comes from the locale's data file; assets come from Resources folders named after the locale.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	private const string _dataPath = "Localization/";
	private string _language = "en";
	private Dictionary<string, string> _strings;
	private Dictionary<string, string> _urls;

	protected LocalizationManager() { }

	private string _locale;

	/// <summary>
	/// Locale code such as "en_US", read from the data file.
	/// </summary>
	public string Locale
	{
		get { Load(); return _locale; }
	}

	/// <summary>
	/// Reads the data file on first use, so lookups work even before Awake.
	/// </summary>
	private void Load()
	{
		if (_strings != null) return;
		_strings = new Dictionary<string, string>();
		_urls = new Dictionary<string, string>();
		_locale = _language;

		TextAsset file = Resources.Load<TextAsset>(_dataPath + _language);
		if (file == null)
		{
			Debug.LogError("[LocalizationManager] Unable to read localization file for " + _language);
			return;
		}

		JSONNode data = JSON.Parse(file.text);
		if (data["locale"] != null)
		{
			_locale = data["locale"];
		}
		foreach (string key in data["strings"].Keys)
		{
			_strings[key] = data["strings"][key];
		}
		foreach (string key in data["urls"].Keys)
		{
			_urls[key] = data["urls"][key];
		}
	}

	/// <summary>
	/// A missing key gives null, which ends keyed sequences such as "...Intro1", "...Intro2".
	/// </summary>
	public string GetStringForKey(string key)
	{
		Load();
		string value;
		if (key != null && _strings.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}

	public string GetUrlForKey(string key)
	{
		Load();
		string value;
		return (key != null && _urls.TryGetValue(key, out value)) ? value : null;
	}

	public Texture GetTextureForKey(string key)
	{
		return Resources.Load<Texture2D>(_dataPath + _language + "/Textures/" + key);
	}

	public Sprite GetSpriteForKey(string key)
	{
		return Resources.Load<Sprite>(_dataPath + _language + "/Sprites/" + key);
	}

	/// <summary>
	/// Voice-over for the key, or null when the locale has none.
	/// </summary>
	public AudioClip GetAudioClipForKey(string key)
	{
		return Resources.Load<AudioClip>(_dataPath + _language + "/Audio/" + key);
	}
}
