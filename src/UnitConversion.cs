using UnityEngine;

public static class UnitConversion
{
	/// <summary>
	/// Whole seconds as "m:ss", e.g. 57.9 gives "0:57" and 75 gives "1:15"; negatives show "0:00".
	/// </summary>
	public static string SecondsToMinutes(float seconds)
	{
		int total = Mathf.Max(0, Mathf.FloorToInt(seconds));
		return string.Format("{0}:{1:00}", total / 60, total % 60);
	}
}
