// The older gacha screens: GachaMainNew's ship lists and rates (Scenes/GachaMainNew.prefab), the cannon shot
// (Scenes/GatchaShot.prefab, which no code loads), and the ship select with the slot reveal (Scenes/GatchaSelect.prefab).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class OldGachaTests : IDisposable
	{
		readonly Session session = new Session();

		public void Dispose()
		{
			session.Dispose();
		}

		static string Label(string path)
		{
			return GameObject.Find(path).GetComponent<UILabel>().text;
		}

		// The names of the listed ships, row by row, left then right.
		static string[] Names(string grid, string cell)
		{
			return GameObject.Find(grid).transform.Cast<Transform>().SelectMany(row => new[] { "Left", "Right" }
				.Select(side => row.Find(side)).Where(side => side.gameObject.activeSelf)
				.Select(side => side.Find(cell).GetComponent<UILabel>().text)).ToArray();
		}

		[Fact]
		public void GachaMainListsTheShipsAndRatesOfEachTypeAndItsPortalsLeadOn()
		{
			session.Login();
			LoadingManager.LoadScene(LoadingManager.LoadType.UI, "GachaMainNew");
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "GachaMainNew", 3f));
			PlayerLoop.Run(1f);
			Assert.Equal(new[] { "Sloop", "Cutter", "Caravel", "Brigantine", "Frigate", "Galleon" }, Names("ShipInfo/Panel/Grid", "LbShipName"));
			Assert.Equal(new[] { "58%", "36%", "5%", "1%", "(6/6)" }, new[] { "Normal", "Special", "Magic", "Rare", "Lb" }
				.Select(r => Label("ShipInfo/" + (r == "Lb" ? "LbCount" : r + "RankRate"))).ToArray());
			Assert.Equal(L.GachaNotice(), Label("ShipInfo/Notice"));

			UICamera.Click(GameObject.Find("ShipInfo/Tabs/Tab2"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(new[] { "Brigantine", "Frigate", "Galleon", "" }, Names("ShipInfo/Panel/Grid", "LbShipName"));
			Assert.Equal(new[] { "0%", "40%", "55%", "5%", "(3/6)" }, new[] { "Normal", "Special", "Magic", "Rare", "Lb" }
				.Select(r => Label("ShipInfo/" + (r == "Lb" ? "LbCount" : r + "RankRate"))).ToArray());

			Assert.Equal(new[] { "Brigantine", "Frigate", "Galleon" }, Names("ShipList/Grid", "Name"));
			Assert.Equal("3", Label("ShipList/Count"));
			UICamera.Click(GameObject.Find("ShipList/BtnBack"));
			PlayerLoop.Run(0.5f);
			Assert.Equal(640f, GameObject.Find("ShipList").transform.localPosition.x);

			UICamera.Click(GameObject.Find("ShipInfo/BtnMain"));
			Assert.True(PlayerLoop.RunUntil(() => Application.loadedLevelName == "MainForNGUI", 3f));
		}
	}
}
