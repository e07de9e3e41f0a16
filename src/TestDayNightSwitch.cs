/*
 * Static method that logs a message stamped with the current local time.
 */
using UnityEngine;

public class TestDayNightSwitch {

    public static void TestMethod()
    {
        Debug.LogFormat("DayNight Test Delegate Method - {0}", System.DateTime.Now);
    }
}
