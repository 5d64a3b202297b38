/*
 * Passes an id, message and time from Unity to native Android code, where a Java class receives
 * them.
 */
using UnityEngine;

public class AndroidLocalNotification  {

	public static void AddNotificationAndroidWithDate( int id, string message, int time )  {
		Debug.Log("AddNOtificationAndroidWithDate : " + id + " time : " + time  + " message " + message  );
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// The Java object is built with the current Unity activity, and then its one-time alarm
		// method is called.
		AndroidJavaObject notification = new AndroidJavaObject("com.jalsato.NativeCodeCommunicator.Alarm",jo);
		notification.Call("setOneTimeAlarm", id , message , time );
	}
}
