/*
 * Handles incentive events through an Android Java plugin and parses the JSON it returns.
 * SubmitEvents, LoadEvents and the instance method UpdateEvent each register a success lambda and
 * a failure lambda with JalsatoReceiver. They then pass the receiver's name and the key returned
 * by AddCallback to the plugin method. Responses are decoded with MiniJSON: LoadEvents turns an
 * array of objects into instances through DeserializeList and Deserialize, and UpdateEvent sends
 * the id captured during that parsing. On other platforms every method does nothing except call an
 * empty debug log.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

using Jalsato;

namespace Jalsato
{
	/// <summary>
	/// Incentive event object.
	/// </summary>
	public class IncentiveEvent {
		/// <summary>
		/// The max value of the number of acquires the event.
		/// </summary>
		public const int MAX_EVENT_COUNT = 100;

		//for Android
		private const string JAVA_PLUGIN_CLASS = "net.jalsato.asdk.unity.IncentivePlugin";
		/// <summary>
		/// Static factory invoked on the plugin class before each Java call to obtain the plugin
		/// object.
		/// </summary>
		private const string JAVA_GET_INSTANCE = "getInstance";

		/// <summary>
		/// The constructor is private, so instances come only from Deserialize and this id is
		/// always one read from loaded JSON.
		/// </summary>
		private string _incentiveEventId;
		private string _fromUserId;
		private string _toUserId;
		private PayloadType _payloadType;
		private bool _delivered;
		private string _payload;

		/// <summary>
		/// Prevents a default instance of the <see cref="Jalsato.IncentiveEvent"/> class from being created.
		/// </summary>
		private IncentiveEvent() {}

		/// <summary>
		/// Type of the payload.
		/// </summary>
		public enum PayloadType {
			/// <summary>Request</summary>
			Request = 1,
			/// <summary>Invite</summary>
			Invite = 2,
		}

		/// <summary>
		/// Submits the event.
		/// </summary>
		/// <param name='onSuccess'>Success callback. (event count)</param>
		/// <param name='onFailure'>Failure callback. (error message)</param>
		public static void SubmitEvents(string[] userIds, PayloadType payloadType, string paramJson, Action<int> onSuccess, Action<string> onFailure)
		{
			GLog.d("Jalsato.Incentive.SubmitEvents");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_PLUGIN_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(JAVA_GET_INSTANCE)) {
					// Callbacks are registered before the Java call so that the key exists when it
					// is handed to the plugin.
					JalsatoReceiver receiver = JalsatoReceiver.Receiver;
					string callkey = receiver.AddCallback(
						result => {
							if (onSuccess != null) {
								// The result is decoded twice: first from a JSON string literal to
								// its inner text, then from that text to an object whose 'entry'
								// holds the count as text, e.g. "3" becomes 3.
								string resJsonString = MiniJSON.JsonDecode(result) as string;
								Hashtable resJson = MiniJSON.JsonDecode(resJsonString) as Hashtable;
								// Stays 0 when the response has no 'entry' key or its inner text
								// is not a JSON object.
								int eventCount = 0;
								if (resJson != null && resJson.ContainsKey("entry")) {
									string numStr = resJson["entry"] as string;
									eventCount = Convert.ToInt32(numStr);
								}
								onSuccess(eventCount);
							}
						},
						json => {
							if (onFailure != null) {
								// The error payload is a JSON string literal, so decoding yields
								// the plain message, or null if it is not a string.
								string errorMessage = MiniJSON.JsonDecode(json) as string;
								onFailure(errorMessage);
							}
						}
					);
					// userIds goes to Java as an array, and payloadType goes as its int value:
					// Request is 1, Invite is 2.
					pluginInstance.Call("submitEvents", receiver.name, callkey, userIds, (int)payloadType, paramJson);
				}
			}
		}

		/// <summary>
		/// Gets the events.
		/// </summary>
		/// <param name='onSuccess'>Success callback. (array of incentive event)</param>
		/// <param name='onFailure'>Failure callback. (error message)</param>
		public static void LoadEvents(PayloadType payloadType, int startIndex, int count, Action<IncentiveEvent[]> onSuccess, Action<string> onFailure)
		{
			GLog.d("Jalsato.Incentive.LoadEvents");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_PLUGIN_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(JAVA_GET_INSTANCE)) {
					JalsatoReceiver receiver = JalsatoReceiver.Receiver;
					string callkey = receiver.AddCallback(
						json => {
							if (onSuccess != null) {
								// Each array element becomes one event in the same position, and
								// JSON null elements become null entries.
								IncentiveEvent[] events = DeserializeList(json);
								onSuccess(events);
							}
						},
						json => {
							if (onFailure != null) {
								string errorMessage = MiniJSON.JsonDecode(json) as string;
								onFailure(errorMessage);
							}
						}
					);
					// startIndex and count are forwarded unchanged; the parsed array keeps
					// whatever length the plugin returns.
					pluginInstance.Call("loadEvents", receiver.name, callkey, (int)payloadType, startIndex, count);
				}
			}
		}
		
		/// <summary>
		/// Updates the events.
		/// </summary>
		/// <param name='onSuccess'>Success callback.</param>
		/// <param name='onFailure'>Failure callback. (error message)</param>
		public void UpdateEvent(Action onSuccess, Action<string> onFailure)
		{
			GLog.d("Jalsato.Incentive.UpdateEvents");
			if (Application.platform == RuntimePlatform.Android) {
				using (var pluginClass = new AndroidJavaClass(JAVA_PLUGIN_CLASS))
				using (var pluginInstance = pluginClass.CallStatic<AndroidJavaObject>(JAVA_GET_INSTANCE)) {
					JalsatoReceiver receiver = JalsatoReceiver.Receiver;
					string callkey = receiver.AddCallback(
						json => {
							if (onSuccess != null) {
								// The success payload is ignored; only completion is reported.
								onSuccess();
							}
						},
						json => {
							if (onFailure != null) {
								string errorMessage = MiniJSON.JsonDecode(json) as string;
								onFailure(errorMessage);
							}
						}
					);
					// The single id is wrapped in a one-element array for updateEvents.
					string[] eventids = new string[]{_incentiveEventId};
					pluginInstance.Call("updateEvents", receiver.name, callkey, eventids);
				}
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("fromUserId                = " + fromUserId);
			sb.AppendLine("toUserId                  = " + toUserId);
			sb.AppendLine("payloadType               = " + payloadType);
			sb.AppendLine("delivered                 = " + delivered);
			sb.AppendLine("payload                   = " + payload);
			return sb.ToString();
		}

		public string fromUserId {
			get {return _fromUserId;}
		}
		public string toUserId {
			get {return _toUserId;}
		}
		public PayloadType payloadType {
			get {return _payloadType;}
		}
		public bool delivered {
			get {return _delivered;}
		}
		public string payload {
			get {return _payload;}
		}

		/// <summary>
		/// Copies only the keys that are present; missing ones keep their defaults of null, false,
		/// or PayloadType 0, which matches no named value.
		/// </summary>
		private static IncentiveEvent Deserialize(Hashtable table)
		{
			if (table != null) {
				IncentiveEvent incentiveEvent = new IncentiveEvent();
				if (table.ContainsKey("incentiveEventId")){incentiveEvent._incentiveEventId = table["incentiveEventId"] as string;};
				if (table.ContainsKey("fromUserId")){incentiveEvent._fromUserId = table["fromUserId"] as string;};
				if (table.ContainsKey("toUserId")){incentiveEvent._toUserId = table["toUserId"] as string;};
				if (table.ContainsKey("payloadType")){
					// The unbox to double requires the number to arrive as a double before it is
					// truncated; e.g. 2.0 becomes 2, which is Invite.
					int payloadType = (int)(((double)table["payloadType"]));
					incentiveEvent._payloadType = (PayloadType)payloadType;
				};
				// Unboxed directly, so this key has to hold a boolean.
				if (table.ContainsKey("delivered")){incentiveEvent._delivered = (bool)table["delivered"];};
				if (table.ContainsKey("payload")){incentiveEvent._payload = table["payload"] as string;};
				return incentiveEvent;
			}
			else {
				return null;
			}
		}

		private static IncentiveEvent Deserialize(string json)
		{
			Hashtable table = MiniJSON.JsonDecode(json) as Hashtable;
			return Deserialize(table);
		}

		private static IncentiveEvent[] DeserializeList(string json)
		{
			ArrayList tables = MiniJSON.JsonDecode(json) as ArrayList;
			// The array is sized to the element count so that each event's index matches its
			// position in the JSON.
			IncentiveEvent[] incentiveEvents = new IncentiveEvent[tables.Count];
			int index = 0;
			foreach(var table in tables){
				// A JSON null element casts to null and takes the else branch, which logs an error
				// and leaves a null entry.
				Hashtable tbl = (Hashtable)table;
				if (tbl != null) {
					incentiveEvents[index] = Deserialize(tbl);
				}
				else {
					GLog.e("Invalid json string.");
					incentiveEvents[index] = null;
				}
				index += 1;
			}
			return incentiveEvents;
		}
	}
}
