/*
 * Drives a returning user through the gacha and shop screens with tap commands. Each test then
 * checks what the screen prints and which requests the server recorded. The first test covers a
 * refused single draw and an accepted ten draw. The second covers the tutorial gacha reached from
 * My Page, and the third an item shop purchase and the event shop's list. Each PlaneDialog or
 * ShopPopup a tap opens is answered before the next screen is tapped.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Gacha draws and the item and event shops, from My Page of a returning user.</summary>
public class GachaShopTests
{
	[Fact]
	public void ADrawTheUserCantPayIsRefusedAndMultiDrawSendsTheContinuousDrawAndTheResultScreenOpensItsTenUnits()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickGacha");
			// the second gacha costs princess coins, 300 a draw: the user has 100
			game.Run("tap GachaExecBtn2#4.OnClickGachaStart");	// gacha 2's m_LeftBtns: 1 draw
			Assert.Contains("PlaneDialog/lbMessage \"Not enough Princess coins.\"", game.Run("show"));
			// The refusal happens on the device, so no gacha/exec request is recorded for the draw
			// the user cannot pay for.
			Assert.Null(Program.Server.GetLastRequest("gacha/exec"));
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("tap GachaExecBtn2#2.OnClickGachaStart");	// m_RightBtns: 10 draws
			game.Run("tap PlaneDialog.OnClickRight");

			// A ten draw sends continuity_flag 1, while the single tutorial draw in the next test
			// sends 0.
			Assert.Equal("1", Program.Server.GetLastRequest("gacha/exec")["continuity_flag"]);
			Assert.NotNull(game.Active<GachaResultMenu>());
			// The result screen needs frames to lay out its grid before the ten items can be
			// counted.
			game.Run("frames 120");
			Assert.Equal(10, Regex.Matches(game.Run("show"), @"GachaResultMenu/m_container/m_childItems\d \[UnitListGridItem").Count);

			game.Run("tap UnitListGridItem#3.OnTapItem");
			Assert.Contains("m_lblUnitName \"unit name 3\"", game.Run("show"));
		}
	}

	[Fact]
	public void TutorialGachaFromMyPageDrawsOnTheGachaMenu()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap MyPageMenu.OnClickTutorialGacha");
			Assert.NotNull(game.Active<GachaMenu>());
			game.Run("tap GachaExecBtn.OnClickGachaStart");
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("0", Program.Server.GetLastRequest("gacha/exec")["continuity_flag"]);
			Assert.Contains("GachaResultDetailMenu/m_unitName \"unit name 2\"", game.Run("show"));
		}
	}

	[Fact]
	public void ItemShopBuysTheChosenGoodAndTheEventShopListsItsGoods()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickShop");
			game.Run("tap SetShopMainItem#2.OnClickButton");	// shop_cd 2: the item shop
			game.Run("tap SetShopItem#2.OnClickButton");
			game.Run("tap ShopPopup.OnClickRight");
			// The second goods row of the item shop buys the goods with id 22, and the closing
			// message repeats that id.
			Assert.Equal("22", Program.Server.GetLastRequest("shop/buyItem")["mst_shop_id"]);
			Assert.Contains("\"You bought shop goods 22.\"", game.Run("show"));

			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap ShopMenuItem.OnClickReturn");
			game.Run("tap SetShopMainItem#3.OnClickButton");	// the event shop
			string screen = game.Run("show");
			Assert.Contains("m_ItemName \"event goods 31\"", screen);
			Assert.Contains("m_ItemName \"event goods 32\"", screen);
		}
	}
}
