using System;
using UnityEngine;

/// <summary>
/// Island time of day: the clock decides (day from 6:00 to 17:59).
/// </summary>
public class DayNightManager : Singleton<DayNightManager>
{
	public enum DayNightMode { Day, Night }

	protected DayNightManager() { }

	public DayNightMode GetMode()
	{
		int hour = DateTime.Now.Hour;
		return (hour >= 6 && hour < 18) ? DayNightMode.Day : DayNightMode.Night;
	}
}
