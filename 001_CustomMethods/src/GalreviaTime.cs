/*
 * Returns whole seconds elapsed since the Unix epoch in UTC, with the fractional part truncated.
 */
using System;

public class GalreviaTime
{
	public static long GetTime()
	{
		return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}
}
