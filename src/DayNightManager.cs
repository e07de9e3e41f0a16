using System;
using UnityEngine;

/// <summary>
/// Island time of day: a saved override ("DayNightMode" set to "Day" or "Night") wins, otherwise
/// the clock decides (day from 6:00 to 17:59).
/// </summary>
public class DayNightManager : Singleton<DayNightManager>
{
	public enum DayNightMode { Day, Night }

	private const string _overrideKey = "DayNightMode";

	protected DayNightManager() { }

	public DayNightMode GetMode()
	{
		string saved = Singleton<StateManager>.Instance.GetString(_overrideKey);
		if (saved == "Day") return DayNightMode.Day;
		if (saved == "Night") return DayNightMode.Night;

		int hour = DateTime.Now.Hour;
		return (hour >= 6 && hour < 18) ? DayNightMode.Day : DayNightMode.Night;
	}
}
