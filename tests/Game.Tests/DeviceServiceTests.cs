// The device services the game asks for through the Android bridge: the return notifications booked at the title and
// the native quit alert of the back key.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DeviceServiceTests : IDisposable
	{
		readonly Session session;

		public DeviceServiceTests()
		{
			AndroidJavaObject.calls.Clear();
			session = new Session();
		}

		public void Dispose()
		{
			session.Dispose();
			Application.quitRequested = false;
		}

		[Fact]
		public void TheTitleBooksFiveReturnAlarms()
		{
			PlayerLoop.Run(5f);
			var alarms = AndroidJavaObject.calls.Where(c => c.methodName == "setOneTimeAlarm").ToList();
			Assert.All(alarms, c => Assert.Equal("com.jalsato.NativeCodeCommunicator.Alarm", c.className));
			Assert.Equal(new object[] { 1, 2, 3, 4, 5 }, alarms.Select(c => c.args[0]));
			Assert.Equal(new[] { L.GetReturnToUserText1(), L.GetReturnToUserText2(), L.GetReturnToUserText3(), L.GetReturnToUserText1(), L.GetReturnToUserText2() },
				alarms.Select(c => c.args[1]));
			Assert.Equal(new object[] { 2880, 4320, 7200, 10080, 20160 }, alarms.Select(c => c.args[2]));
		}

		[Fact]
		public void TheBackKeyAsksToQuitAndTheAnswerThreeQuits()
		{
			PlayerLoop.Frame();
			Input.SetKey(KeyCode.Escape, true);
			PlayerLoop.Frame();
			Input.SetKey(KeyCode.Escape, false);
			PlayerLoop.Frame();
			var alert = AndroidJavaObject.calls.Single(c => c.methodName == "showAlert");
			Assert.Equal((int)NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, alert.args[0]);
			Assert.Equal(L.GetApplicationQuitMessage(), alert.args[2]);
			Assert.False(Application.quitRequested);

			GameObject.Find("NativeCodeCommunicator").SendMessage("Callback_AlertWindow", "3");
			Assert.True(Application.quitRequested);
		}
	}
}
