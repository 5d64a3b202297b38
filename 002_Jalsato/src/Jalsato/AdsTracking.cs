/*
 * Static wrappers that forward ad-tracking calls to an Android Java plugin. On Android, each call
 * creates a handle to the Java class, fetches the plugin object through its static getInstance,
 * invokes one Java method with string arguments or an enum's integer value, and disposes both
 * handles on leaving the using blocks. No state is kept between calls, so they can be made in any
 * order. On other platforms the methods only call GLog.d or GLog.w, whose bodies are empty, so
 * they have no effect.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Jalsato {
	public class AdsTracking {
		/// <summary>
		/// Fully qualified Java class name resolved by AndroidJavaClass; it has to match a class
		/// packaged in the Android build.
		/// </summary>
		private const string JAVA_CLASS = "net.jalsato.asdk.unity.ad.AdsTrackingPlugin";
		/// <summary>
		/// Name of the static factory on that Java class; every Android path calls it to obtain the
		/// plugin object.
		/// </summary>
		private const string GET_INSTANCE = "getInstance";
		/// <summary>
		/// The __Internal library name binds these entry points to native code linked into the iOS
		/// player.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void grAdTracking_SetConfig_(IOSDeviceId deviceId, bool isHash);
		[DllImport ("__Internal")]
		private static extern void grAdTracking_Track_(string urlScheme, string accessCode);
		[DllImport ("__Internal")]
		private static extern void grAdTracking_Event_(string accessCode, string actionKey, string memberId);
		[DllImport ("__Internal")]
		private static extern void grAdTracking_AddCourse_(string accessCode, string courseCode, string memberId);
		[DllImport ("__Internal")]
		private static extern void grAdTracking_ChangeCourse_(string accessCode, string courseCode, string memberId);
		[DllImport ("__Internal")]
		private static extern void grAdTracking_RemoveCourse_(string accessCode, string courseCode, string memberId);
		
		/// <summary>
		/// DialogType for Permission.
		/// Android only.
		/// </summary>
		public enum DialogType {
			/// <summary>
			/// These numbers reach the Java side as plain ints, so Button arrives as 0 and CheckBox
			/// as 1.
			/// </summary>
			Button = 0,
			CheckBox = 1,
		}
		
		/// <summary>
		/// DeviceId for Viewthrough.
		/// iOS only.
		/// </summary>
		public enum IOSDeviceId {
			All = 0,
			MacAddress = 1,
			UDID = 2,
			UUID = 3,
			OpenUDID = 4,
		}
		
		/// <summary>
		/// Set config.
		/// iOS only.
		/// </summary>
		public static void SetConfig(IOSDeviceId deviceId, bool isHash)
		{
			// Both GLog calls here have empty bodies, so this method produces no output on any
			// platform.
			GLog.d("Jalsato.AdsTracking.SetConfig");
			GLog.PrintOnlyIOS();
		}
		
		/// <summary>
		/// Track.
		/// Android only.
		/// </summary>
		public static void Track(string appId, string accessCode)
		{
			GLog.d("Jalsato.AdsTracking.Track");
			// The platform check keeps every Java call off non-Android players, where this method
			// returns without effect.
			if (Application.platform == RuntimePlatform.Android) {
				// The nested using blocks dispose the plugin object and then the class handle,
				// releasing both Java references after this single call.
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					pluginInstance.Call("track");
				}
			}
		}
		
		/// <summary>
		/// Sets up the permission.
		/// Android only.
		/// </summary>
		public static void SetupPermission(DialogType dialogType)
		{
			GLog.d("Jalsato.AdsTracking.SetupPermission");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					// The enum is cast to int because the Java method receives a primitive; e.g.
					// DialogType.CheckBox is sent as 1.
					pluginInstance.Call("setupPermission", (int)dialogType);
				}
			}
		}
		
		/// <summary>
		/// Repairs the permission.
		/// Android only.
		/// </summary>
		public static void RepairPermission(DialogType dialogType)
		{
			GLog.d("Jalsato.AdsTracking.RepairPermission");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					// Same call shape as SetupPermission, with the integer dialog type passed to
					// repairPermission.
					pluginInstance.Call("repairPermission", (int)dialogType);
				}
			}
		}
		
		/// <summary>
		/// Event.
		/// </summary>
		public static void Event(string accessCode, string eventCode, string memberId)
		{
			GLog.d("Jalsato.AdsTracking.Event");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					// Arguments bind to the Java method by position, so eventCode and memberId
					// must stay in the order its parameters expect.
					pluginInstance.Call("event", eventCode, memberId);
				}
			} 
		}
		
		/// <summary>
		/// Adds the course.
		/// </summary>
		public static void AddCourse(string accessCode, string courseCode, string memberId)
		{
			GLog.d("Jalsato.AdsTracking.AddCourse");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					// courseCode and memberId are passed positionally, in the same order used by
					// changeCourse and removeCourse.
					pluginInstance.Call("addCourse", courseCode, memberId);
				}
			} 
		}
		
		/// <summary>
		/// Changes the course.
		/// </summary>
		public static void ChangeCourse(string accessCode, string courseCode, string memberId)
		{
			GLog.d("Jalsato.AdsTracking.ChangeCourse");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					pluginInstance.Call("changeCourse", courseCode, memberId);
				}
			}
		}
		
		/// <summary>
		/// Removes the course.
		/// </summary>
		public static void RemoveCourse(string accessCode, string courseCode, string memberId)
		{
			GLog.d("Jalsato.AdsTracking.RemoveCourse");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(GET_INSTANCE)) {
					pluginInstance.Call("removeCourse", courseCode, memberId);
				}
			}
		}
	}
}
