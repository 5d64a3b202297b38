using UnityEngine;

/// <summary>
/// This class controls the output of log messages.
/// </summary>
public class GLog {
	
	/// <summary>
	/// Print error.
	/// </summary>
	public static void e(string msg)
	{
		// Only errors reach the Unity console. w, i and d drop their messages.
		Debug.LogError(msg);
	}

	/// <summary>
	/// Warning log (not printed).
	/// </summary>
	public static void w(string msg)
	{
		
	}
	
	/// <summary>
	/// Information log (not printed).
	/// </summary>
	public static void i(string msg)
	{
		
	}
	
	/// <summary>
	/// Debug log (not printed).
	/// </summary>
	public static void d(string msg)
	{
		
	}

	/// <summary>
	/// Prints warning.
	/// This API is only on Android.
	/// </summary>
	public static void PrintOnlyAndroid()
	{
		// This goes through w, which discards its message, so nothing is printed on any platform.
		w("This API is only available on Android.");
	}
	
	/// <summary>
	/// Prints warning.
	/// This API is only on iOS.
	/// </summary>
	public static void PrintOnlyIOS()
	{
		w("This API is only available on iOS.");
	}

	/// <summary>
	/// Prints warning.
	/// This API is not available on this platform.
	/// </summary>
	public static void PrintNotSupported()
	{
		w("This API is not available on JALSATO Platform SDK for Unity.");
	}
}
