using Xunit;

public class MyPageTests
{
	[Fact]
	public void AReturningLoginShowsTheDaysLoginBonusThenTheEventBonuses()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser(keepMyPagePopups: true);

			Assert.NotNull(Program.Server.GetLastRequest("user/loginBonus"));
			Assert.Contains("LoginBonusNormalDialog/m_NormalBonusGetMessage \"Day 1\"", game.Run("show"));
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			Assert.Contains("LoginBonusEventDialog/m_NormalBonusGetMessage \"Event day 1\"", game.Run("show"));
		}
	}

	[Fact]
	public void ABannerTapOpensItsPageInTheWebScreen()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			Assert.Contains("[BannerCenterItem#2:", game.Run("show"));
			game.Run("tap MyPageMenu.OnClickNextBtn");

			game.Run("tap BannerCenterItem.OnClick");

			Assert.NotNull(game.Active<WebViewMenu>());
			Assert.Contains("<https://www.game-info.example/news/1>", game.Run("show"));
		}
	}

	[Fact]
	public void MyPagesMessagesOpenTheBeginnerMissionsAndTheWantedScreenWithItsRows()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser(keepMyPagePopups: true);
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");

			game.Run("tap PlaneDialog.OnClickRight");
			Assert.NotNull(game.Active<BiginerMissionMenu>());

			// back on My Page (the stand-in answers the day's bonus again), the other message waits
			game.Run("tap BiginerMissionMenu.OnClickReturn");
			game.Run("tap LoginBonusNormalDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			game.Run("tap LoginBonusEventDialog.OnClickCenter");
			Assert.Contains("\"New wanted posters are out!\"", game.Run("show"));
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.NotNull(game.Active<WantedScreenMenu>());
			string screen = game.Run("show");
			Assert.Contains("m_lblMission \"Wanted: the goblin chief\"", screen);
			Assert.Contains("m_lblMission \"Wanted: the wolf of the woods\"", screen);
		}
	}
}
