// Star packs: the purchase dialog from the HUD, a buy through the wallet stand-in, and the offer when stars are short.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StarPurchaseTests : SessionTests
	{
		public override void Dispose()
		{
			Jalsato.Wallet.PayNextPayment = false;
			base.Dispose();
		}

		static Transform Dialog()
		{
			return GameObject.Find("UI Camera/PurchaseStarDialog(Clone)").transform;
		}

		// The pack rows' price labels, and the buy button of the row with this label.
		static string[] Rows()
		{
			return Dialog().Find("StarList").Cast<Transform>().Select(r => r.Find("Cost").GetComponent<UILabel>().text).ToArray();
		}

		static void Buy(string label)
		{
			Transform row = Dialog().Find("StarList").Cast<Transform>().First(r => r.Find("Cost").GetComponent<UILabel>().text == label);
			UICamera.Click(row.Find("Buy").gameObject);
		}

		// Logs in and opens the dialog with the HUD's star button; the stars the player had.
		int Open()
		{
			session.Login();
			UICamera.Click(GameObject.Find("UI Camera/TopBar/BtnGalreviaStar"));
			PlayerLoop.Run(1f);
			return Player.GetPlayer().MC;
		}

		[Fact]
		public void HudStarButtonListsThePacksAndAnUnpaidBuyAddsNothing()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int stars = Open();
			Assert.Equal(0f, Dialog().localPosition.x);
			Assert.Equal(new[] { "120", "660[00ff00](+10%)", "1440[00ff00](+20%)" }, Rows());

			Buy("660[00ff00](+10%)");
			PlayerLoop.Run(1f);
			Assert.Equal(stars, Player.GetPlayer().MC);
			Assert.Equal(stars, stored.MC);

			UICamera.Click(Dialog().Find("Cancel").gameObject);
			PlayerLoop.Run(1f);
			Assert.False(PurchaseStarDialog.IsShow());
			Assert.Equal(-670f, Dialog().localPosition.x);
			// Slid out, off the screen, its rows take no touch.
			Assert.False(UICamera.Click(Dialog().Find("StarList").GetChild(0).Find("Buy").gameObject));
		}

		[Fact]
		public void PaidBuyAddsThePackAndItsBonusHereAndAtTheServer()
		{
			Player stored = session.Server.StoredPlayer(Session.Captain);
			int stars = Open();
			Jalsato.Wallet.PayNextPayment = true;
			Buy("1440[00ff00](+20%)");
			Assert.True(PlayerLoop.RunUntil(() => stored.MC == stars + 1440, 3f));
			Assert.Equal(stars + 1440, Player.GetPlayer().MC);
			PlayerLoop.Run(2f);
			Assert.Equal((stars + 1440).ToString(), GameObject.Find("UI Camera/TopBar/Star").GetComponent<UILabel>().text);
		}

		[Fact]
		public void ShortStarsAskFirstAndYesOpensTheDialog()
		{
			session.Login();
			// As the dock's add-page button calls it when stars are short (DockController.ClickedAddDockButton); the
			// town placement holds no working dock yet.
			int cancels = 0;
			GameData.PurchaseMC((type, value) => { }, () => cancels++);
			PlayerLoop.Run(0.5f);
			Transform popup = GameObject.Find("UI Camera/NotifyPopup").transform;
			Assert.Equal("Not enough stars.\nBuy more?", popup.Find("Contents").GetComponent<UILabel>().text);
			Assert.Null(GameObject.Find("UI Camera/PurchaseStarDialog(Clone)"));

			UICamera.Click(popup.Find("YES").gameObject);
			PlayerLoop.Run(1f);
			Assert.True(PurchaseStarDialog.IsShow());
			Assert.Equal(0f, Dialog().localPosition.x);
			UICamera.Click(Dialog().Find("Cancel").gameObject);
			Assert.Equal(1, cancels);
		}
	}
}
