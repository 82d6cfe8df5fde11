/*
 * Checks a returning user's login from both sides: the requests the server saw, carrying the
 * stored id and hash, and the MainMenu scene with My Page, header and footer active.
 */
using System.Collections.Generic;
using Xunit;

public class LoginTests
{
	[Fact]
	public void AReturningUserLogsInDownloadsTheMastersAndReachesMyPage()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			Dictionary<string, string> login = Program.Server.GetLastRequest("user/login");
			Assert.Equal("10001", login["usr_user_id"]);
			Assert.Equal("stand-in-login-hash-10001", login["ulh"]);
			Assert.NotNull(Program.Server.GetLastRequest("download/downloadList"));
			Assert.Equal("10001", Program.Server.GetLastRequest("reMypage/index")["usr_user_id"]);
			Assert.Equal("MainMenu", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<MyPageMenu>());
			Assert.NotNull(game.Active<HeaderView>());
			Assert.NotNull(game.Active<FooterView>());
			Assert.Contains("\"Player\"", game.Run("show"));
		}
	}

	[Fact]
	public void OnTheNextStartTheDownloadedMastersAreKeptAndTheLoginGoesStraightToMyPage()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			// Booting again keeps the session's data folder, so the masters that the first login
			// downloaded are still on the device.
			Program.Shutdown();
			Program.Boot();

			game.Run("tap TitleMainMenu.OnClickGameStart");

			Assert.NotNull(Program.Server.GetLastRequest("user/login"));
			// No downloadList request is expected after the reboot, and game start alone reaches
			// My Page.
			Assert.Null(Program.Server.GetLastRequest("download/downloadList"));
			Assert.Equal("MainMenu", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}
}
