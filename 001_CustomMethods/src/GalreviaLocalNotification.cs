/*
 * Schedules five Android return-user notifications, with ids 1 to 5, by running a coroutine on the
 * Title3DController found on the GameObject named "Title". Each step registers one notification
 * with its text and a delay value that grows with the id, then waits one second before the next
 * step.
 */
using System.Collections;
using UnityEngine;

public class GalreviaLocalNotification
{
	public static void SetLocalNotificationForReturnUser()
	{
		RegisterAndroidReturnUser();
	}

	private static void RegisterAndroidReturnUser()
	{
		// The coroutine needs a live MonoBehaviour to run on, so a "Title" object with a
		// Title3DController must exist when this is called.
		Title3DController requestComponent = GameObject.Find("Title").GetComponent<Title3DController>();

		requestComponent.StartCoroutine(AddAdroidNotification());
	}

	private static IEnumerator AddAdroidNotification()
	{
		// The loop index is also the notification id. Ids 4 and 5 reuse texts 1 and 2 with larger
		// values.
		for (int i = 1; i < 6; ++i)
		{
			switch (i)
			{
			case 1:
				NativeCodeCommunicator.Instance.AddNotificationAndroidWithDate(i, L.GetReturnToUserText1(), 2880);
				break;
			case 2:
				NativeCodeCommunicator.Instance.AddNotificationAndroidWithDate(i, L.GetReturnToUserText2(), 4320);
				break;
			case 3:
				NativeCodeCommunicator.Instance.AddNotificationAndroidWithDate(i,
					L.GetReturnToUserText3(),
					7200);
				break;
			case 4:
				NativeCodeCommunicator.Instance.AddNotificationAndroidWithDate(i,
					L.GetReturnToUserText1(),
					10080);
				break;
			case 5:
				NativeCodeCommunicator.Instance.AddNotificationAndroidWithDate(i,
					L.GetReturnToUserText2(),
					20160);
				break;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

	private static void RegisterIOSReturnUser()
	{
	}

	private static void AddNotificationIOSWithDate(int min, string message)
	{
	}
}
