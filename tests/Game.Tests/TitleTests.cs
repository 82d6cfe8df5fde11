using Xunit;

public class TitleTests
{
	[Fact]
	public void GameStartOnANewDeviceChecksTheUserAndGoesOnToThePrologue()
	{
		using (GameSession game = new GameSession())
		{
			Assert.Contains("TitleMainMenu: OnClickGameStart", game.Run("show"));

			game.Run("tap TitleMainMenu.OnClickGameStart");

			Assert.NotNull(Program.Server.GetLastRequest("user/check"));
			Assert.Equal("Tutorial", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<PrologueMenu>());
			Assert.Null(game.Active<TitleMainMenu>());
		}
	}

	// With an account on the device the title shows the help instead of the transfer entry.
	static void OpenHelpWithAnAccount(GameSession game)
	{
		game.LoginAsReturningUser();
		Program.Shutdown();
		Program.Boot();
		game.Run("tap TitleMainMenu.OnClickHelp");
	}

	[Fact]
	public void TheHelpsTransferCodeIsIssuedForTheTypedPasswordAndShown()
	{
		using (GameSession game = new GameSession())
		{
			OpenHelpWithAnAccount(game);
			game.Run("tap TitleHelpDialog.OnClickDataMigration");
			game.Run("type TitleIssuanceCodeDialog.m_Input ab");
			game.Run("tap TitleIssuanceCodeDialog.OnClickSendPass");
			Assert.Null(Program.Server.GetLastRequest("user/issuanceCode"));	// too short: the dialog says so and sends nothing
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("type TitleIssuanceCodeDialog.m_Input pass1234");
			game.Run("tap TitleIssuanceCodeDialog.OnClickSendPass");

			Assert.Equal("pass1234", Program.Server.GetLastRequest("user/issuanceCode")["user_password"]);
			Assert.Contains("TitleIssuanceCodeCompleteDialog/lbMessage \"Code: ST10001\\nPassword: pass1234\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheHelpsDataDownloadDeletesTheDataAndDownloadsItAgain()
	{
		using (GameSession game = new GameSession())
		{
			OpenHelpWithAnAccount(game);
			game.Run("tap TitleHelpDialog.OnClickDataDownload");
			Assert.NotNull(game.Active<TitleLocalDataDeleteDialog>());

			game.Run("tap TitleLocalDataDeleteDialog.OnClickDataDelete");

			// the download screen fetches the masters again (a plain start with the data kept asks no download list)
			for (int i = 0; i < 20 && game.Active<MyPageMenu>() == null; i++) game.Run("frames 60");
			Assert.NotNull(Program.Server.GetLastRequest("download/downloadList"));
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}
}
