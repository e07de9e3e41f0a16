using UnityEngine;

/// <summary>
/// Persistent key/value store for progress, kept in PlayerPrefs.
/// </summary>
public class StateManager : Singleton<StateManager>
{
	protected StateManager() { }

	public int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key, 0);
	}

	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// An unset key gives null.
	/// </summary>
	public string GetString(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	public void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}
}
