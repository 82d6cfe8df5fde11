/*
 * Checks what My Page shows after a returning login: the login bonus dialogs in their order, the
 * header's item button, the centre banners, and the messages that lead to other screens. Returning
 * to My Page brings its popups back, so they are closed again before the next tap.
 */
using Xunit;

public class MyPageTests
{
	[Fact]
	public void AReturningLoginShowsTheDaysLoginBonusThenTheEventBonuses()
	{
		using (GameSession game = new GameSession())
		{
			// The popups stay open so their order can be checked.
			game.LoginAsReturningUser(keepMyPagePopups: true);

			Assert.NotNull(Program.Server.GetLastRequest("user/loginBonus"));
			Assert.Contains("LoginBonusNormalDialog/m_NormalBonusGetMessage \"Day 1\"", game.Run("show"));
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			Assert.Contains("LoginBonusEventDialog/m_NormalBonusGetMessage \"Event day 1\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheHeadersItemButtonUsesAPotionAndEachBannerOpensItsOwnPage()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			// the header's item button: the AP potion the user holds is used
			game.Run("tap HeaderView.OnClickItem");
			Assert.Contains("ItemBoostDialog/m_lblItem1 \"AP potion\"", game.Run("show"));
			game.Run("tap ItemBoostDialog.OnClickBtn1");
			// The item popup's centre button confirms the use, which sends item 801.
			game.Run("tap ItemPopup.OnClickCenter");
			Assert.Equal("801", Program.Server.GetLastRequest("item/useItem")["mst_item_id"]);
			Assert.Contains("PlaneDialog/lbMessage \"You used an AP potion.", game.Run("show"));
			game.Run("tap PlaneDialog.OnClickCenter");

			Assert.Contains("[BannerCenterItem#2:", game.Run("show"));
			// After the next button, a tap on the first banner opens the first news page.
			game.Run("tap MyPageMenu.OnClickNextBtn");

			game.Run("tap BannerCenterItem.OnClick");

			Assert.NotNull(game.Active<WebViewMenu>());
			Assert.Contains("<https://www.game-info.example/news/1>", game.Run("show"));

			// back on My Page (the day's bonus and the messages again), the second banner opens its own page
			game.Run("tap WebViewMenu.OnClickReturn");
			game.CloseMyPagePopups();
			// The second banner opens the second news page.
			game.Run("tap BannerCenterItem#2.OnClick");
			Assert.Contains("<https://www.game-info.example/news/2>", game.Run("show"));
		}
	}

	[Fact]
	public void MyPagesMessagesOpenTheBeginnerMissionsAndTheWantedScreenWithItsRows()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser(keepMyPagePopups: true);
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			// The event bonus dialog is tapped twice, once for each of the two event bonuses that
			// show.
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");

			// The first message's right button opens the beginner missions.
			game.Run("tap PlaneDialog.OnClickRight");
			Assert.NotNull(game.Active<BiginerMissionMenu>());

			// back on My Page (the stand-in answers the day's bonus again), the other message waits
			game.Run("tap BiginerMissionMenu.OnClickReturn");
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			Assert.Contains("\"New wanted posters are out!\"", game.Run("show"));
			// Its right button opens the wanted screen, whose rows list the posters.
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.NotNull(game.Active<WantedScreenMenu>());
			string screen = game.Run("show");
			Assert.Contains("m_lblMission \"Wanted: the goblin chief\"", screen);
			Assert.Contains("m_lblMission \"Wanted: the wolf of the woods\"", screen);
		}
	}
}
