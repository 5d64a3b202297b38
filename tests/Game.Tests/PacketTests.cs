// Tests of NetworkManager's packet format: a call read on the server's side, a reply decoded into the game's classes, and what the decoder refuses.
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The stand-in engine's loop and the game's statics are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class PacketTests
	{
		const long Big = 1L << 40;

		[NetSerializable]
		class NotAGameType
		{
			public int n;
		}

		// Same short name as a game class that has no [NetSerializable].
		[NetSerializable]
		class GameFriendInfo
		{
			public int n;
		}

		public PacketTests()
		{
			if (NetworkManager.nmr == null)
				new GameObject("NetworkManager").AddComponent<NetworkManager>();
		}

		[Fact]
		public void CallIsReadAndReplyDecodesIntoGameClasses()
		{
			Battle battle = new Battle { secret = "s", stageID = "w1s1_easy" };
			battle.SetFleet(new List<long> { Big, -1 });
			byte[] packet = NetworkManager.EncPacket("StageService.localSync", new object[] { "key", 4, battle, new List<string> { "potion", null }, new Dictionary<string, int> { { "gold", 3 } }, -7 });

			Call call = new Call(packet);
			Assert.Equal("StageService.localSync", call.Function);
			Assert.Equal("key", call.SessionKey);
			Assert.Equal(4, call.Sequence);
			Assert.Equal("w1s1_easy", call.Arg<Battle>(0).stageID);
			Assert.Equal(new[] { Big, -1L }, call.Arg<Battle>(0).GetKills().Keys);
			Assert.Equal(new[] { "potion", null }, call.Arg<List<string>>(1));
			Assert.Equal(3, call.Arg<Dictionary<string, int>>(2)["gold"]);
			Assert.Equal(-7, call.Arg<int>(3));

			ShipProperty sent = new ShipProperty(Big, "ship01") { XP = -3 };
			List<ShipProperty> ships = (List<ShipProperty>)NetworkManager.DecPacket(Packet.Reply("PlayerService.loadShips", new List<ShipProperty> { sent }), typeof(List<ShipProperty>));
			Assert.Equal(Big, ships[0].ID);
			Assert.Equal("ship01", ships[0].GetShipDataID());
			Assert.Equal(-3, ships[0].XP);
		}

		[Fact]
		public void DecoderGivesNullForWhatItCannotMapToAGameClass()
		{
			Assert.Null(NetworkManager.DecPacket(Packet.Reply("x", new NotAGameType()), typeof(object)));
			Assert.Null(NetworkManager.DecPacket(Packet.Reply("x", new GameFriendInfo()), typeof(object)));
			// Fixed-width floats, as the game's encoder writes them, are not accepted in a reply.
			Assert.Null(NetworkManager.DecPacket(NetworkManager.EncPacket("x", new object[] { new ShipProperty(1, "ship01") }), typeof(ShipProperty)));

			byte[] reply = Packet.Reply("UserService.load", new User { Name = "n" });
			Assert.NotNull(NetworkManager.DecPacket(reply, typeof(User)));
			reply[1] = 0xBF;
			Assert.Null(NetworkManager.DecPacket(reply, typeof(User)));
		}

		[Fact]
		public void ErrorReplyDecodesAsExceptionBridgeWhateverTypeIsAsked()
		{
			object result = NetworkManager.DecPacket(Packet.Reply("PlayerService.load", new ExceptionBridge { ErrorCode = 1, ErrorString = "wrong sequence" }), typeof(Player));
			Assert.Equal("wrong sequence", Assert.IsType<ExceptionBridge>(result).ErrorString);
		}
	}
}
