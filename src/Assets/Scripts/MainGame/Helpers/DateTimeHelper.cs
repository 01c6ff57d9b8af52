/*
 * Time helpers: a whole-second UTC clock, an elapsed duration scaled by the game's time scale, and
 * short duration text.
 */
using System;
using UnityEngine;

public static class DateTimeHelper
{
	public static long UtcNowInSeconds
	{
		get { return DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond; }
	}

	public static long DurationSince(long date)
	{
		// Real seconds are scaled, so 100 seconds at timeScale 0.5 count as 50.
		return Convert.ToInt64((UtcNowInSeconds - date) * Time.timeScale);
	}

    public static string SecondsToString(float duration)
    {
        TimeSpan t = TimeSpan.FromSeconds(duration);

        int minutes = (int)t.TotalMinutes;
        int secondes = t.Seconds;

        if (minutes > 0)
        {
            // There is no padding or trailing unit, so 125 seconds gives "2min5".
            return minutes + "min" + secondes;
        }
        else
        {
            return secondes + "s";
        }
    }
}
