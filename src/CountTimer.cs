using System;
using UnityEngine;

public class CountTimer : MonoBehaviour
{
	public static string DateTimeString = "SaveDateTime";
	public static string RemainTime;
	public static void SaveCurrentTime()
	{
		PlayerPrefs.SetString(DateTimeString, DateTime.Now.ToString());
	}
	public static float TimeDifferenceInHours()
	{
		// Parse throws if no time was ever saved.
		TimeSpan timeDifference = DateTime.Now.Subtract(DateTime.Parse(PlayerPrefs.GetString(DateTimeString)));
		// Fields are the parts of the elapsed span, so 1h 10m 5s gives "22:49:54".
		RemainTime = (23 - timeDifference.Hours) + ":" + (59 - timeDifference.Minutes) + ":" + (59 - timeDifference.Seconds);
		return (float)timeDifference.TotalHours;
	}
}
