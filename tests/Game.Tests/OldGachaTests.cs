// The older gacha screens: GachaMainNew's ship lists and rates (Game/Scenes/GachaMainNew.prefab), the cannon shot
// (Game/Scenes/GatchaShot.prefab, which no code loads), and the ship select with the slot reveal (Game/Scenes/GatchaSelect.prefab).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OldGachaTests : SessionTests
	{
		// The names of the listed ships, row by row, left then right.
		static string[] Names(string grid, string cell)
		{
			return GameObject.Find(grid).transform.Cast<Transform>().SelectMany(row => new[] { "Left", "Right" }
				.Select(side => row.Find(side)).Where(side => side.gameObject.activeSelf)
				.Select(side => side.Find(cell).GetComponent<UILabel>().text)).ToArray();
		}

		// The rank rates and the listed count.
		static string[] Rates()
		{
			return new[] { "NormalRankRate", "SpecialRankRate", "MagicRankRate", "RareRankRate", "LbCount" }.Select(l => Label("ShipInfo/" + l)).ToArray();
		}

		[Fact]
		public void GachaMainListsTheShipsAndRatesOfEachTypeAndItsPortalsLeadOn()
		{
			session.Login();
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "GachaMainNew");
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "GachaMainNew", 3f));
			PlayerLoop.Run(1f);
			Assert.Equal(new[] { "Sloop", "Cutter", "Caravel", "Brigantine", "Frigate", "Galleon" }, Names("ShipInfo/Panel/Grid", "LbShipName"));
			Assert.Equal(new[] { "58%", "36%", "5%", "1%", "(6/6)" }, Rates());
			Assert.Equal(L.GachaNotice(), Label("ShipInfo/Notice"));
			Assert.Equal(new[] { "Gold Gacha", "Friend Gacha", "Star Gacha" }, new[] { 1, 2, 3 }.Select(i => Label("ShipInfo/Tabs/Tab" + i + "/Label")));

			UICamera.Click(GameObject.Find("ShipInfo/Tabs/Tab2"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(new[] { "Brigantine", "Frigate", "Galleon", "" }, Names("ShipInfo/Panel/Grid", "LbShipName"));
			Assert.Equal(new[] { "0%", "40%", "55%", "5%", "(3/6)" }, Rates());

			Assert.Equal(new[] { "Brigantine", "Frigate", "Galleon" }, Names("ShipList/Grid", "Name"));
			Assert.Equal("3", Label("ShipList/Count"));
			UICamera.Click(GameObject.Find("ShipList/BtnBack"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(640f, GameObject.Find("ShipList").transform.localPosition.x);
			Assert.False(UICamera.Click(GameObject.Find("ShipList/BtnBack")));

			UICamera.Click(GameObject.Find("ShipInfo/BtnMain"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
		}

		static void Finger(float x, float y, TouchPhase phase)
		{
			Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
			PlayerLoop.Frame();
		}

		static bool Hidden(string path)
		{
			return GameObject.Find(path).GetComponent<PackedSprite>().hidden;
		}

		[Fact]
		public void APullPastTheThresholdFiresTheBombAndTheExplosionLeadsToTheSelectAndTheReveal()
		{
			session.Login();
			Application.LoadLevel("GatchaShot");
			PlayerLoop.Frame();
			// A finger on the left third pulls its cannon 150 down, held at the stretch's 100, then back to 5 down, short
			// of the threshold: it springs back unfired.
			Transform left = GameObject.Find("Shot/LeftCannon").transform;
			Finger(100f, 500f, TouchPhase.Began);
			Finger(100f, 350f, TouchPhase.Moved);
			Assert.Equal(new Vector3(-200f, -300f, 0f), left.localPosition);
			Finger(100f, 495f, TouchPhase.Moved);
			Assert.Equal(new Vector3(-200f, -205f, 0f), left.localPosition);
			Finger(100f, 495f, TouchPhase.Ended);
			PlayerLoop.Run(0.5f);
			Assert.Equal(new Vector3(-200f, -200f, 0f), left.localPosition);
			Assert.True(Hidden("Shot/Bomb"));

			// The middle cannon pulled 150 down and let go.
			Transform middle = GameObject.Find("Shot/MiddleCannon").transform;
			Assert.True(Program.Swipe(middle.gameObject, new Vector3(0f, -150f, 0f)));
			Assert.False(Hidden("Shot/Bomb"));
			Assert.True(PlayerLoop.RunUntil(() => !Hidden("Shot/Explosion"), 2f));
			Assert.True(Hidden("Shot/Bomb"));
			Assert.Equal(new Vector3(0f, 300f, 0f), GameObject.Find("Shot/Bomb").transform.position);
			Assert.Equal(new Vector3(0f, -200f, 0f), middle.localPosition);
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "GatchaSelect", 2f));

			// The left ship runs its path again and again; the reveal fades the shining ship and effect out and spins the effect.
			Transform ship = GameObject.Find("Select/LeftShip").transform;
			int laps = 0;
			for (float y = 0f, end = Time.time + 5f; Time.time < end; y = ship.position.y)
			{
				PlayerLoop.Frame();
				Assert.Equal(-200f, ship.position.x);
				if (ship.position.y < y - 50f)
					laps++;
			}
			Assert.Equal(2, laps);
			foreach (string faded in new[] { "ShiningShip", "ShiningEffect" })
				Assert.Equal(0f, GameObject.Find("Slot/" + faded).GetComponent<Renderer>().material.color.a);
			Transform effect = GameObject.Find("Slot/ShiningEffect").transform;
			float angle = effect.eulerAngles.z;
			PlayerLoop.Run(1f);
			Assert.Equal(5f, (angle - effect.eulerAngles.z + 360f) % 360f, 2);
		}
	}
}
