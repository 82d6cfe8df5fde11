using Xunit;

public class NewAccountTests
{
	// A new device: game start, then the prologue tapped through until the download is done and the skip question shows.
	static void PlayPrologue(GameSession game)
	{
		game.Run("tap TitleMainMenu.OnClickGameStart");
		for (int i = 0; i < 80 && game.Active<PlaneDialog>() == null; i++) game.Run("tap PrologueMenu.OnClickNext");
	}

	[Fact]
	public void SkippingTheTutorialRegistersTheTypedNameAndKeepsTheLoginHash()
	{
		using (GameSession game = new GameSession())
		{
			PlayPrologue(game);
			game.Run("tap PlaneDialog.OnClickLeft");	// skip
			game.Run("tap PlaneDialog.OnClickRight");	// yes, skip for good
			game.Run("type InputTextDialog.m_Input Alice");
			game.Run("tap InputTextDialog.OnClickEntry");
			game.Run("tap TutorialSetHandsDialog.OnClickRight");
			Assert.Contains("Name: Alice", game.Run("show"));
			Assert.Null(Program.Server.GetLastRequest("user/regist"));

			game.Run("tap TutorialSettingConfirmDialog.OnClickRight");

			Assert.Equal("Alice", Program.Server.GetLastRequest("user/regist")["user_name"]);
			Assert.Equal("98", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);

			// The device keeps the account: started again, game start logs in with the hash that user/regist gave
			// and goes on past the tutorial (data download) to My Page.
			Program.Shutdown();
			Program.Boot();
			game.Run("tap TitleMainMenu.OnClickGameStart");
			Assert.Equal("stand-in-login-hash-10001", Program.Server.GetLastRequest("user/login")["ulh"]);
			for (int i = 0; i < 10 && game.Active<MyPageMenu>() == null; i++) game.Run("tap DataDownloadMenu.OnClickNextStep");
			Assert.NotNull(game.Active<MyPageMenu>());
			Assert.Null(Program.Server.GetLastRequest("user/check"));
		}
	}

	[Fact]
	public void PlayingTheTutorialRunsItsFirstScenarioIntoTheTutorialQuest()
	{
		using (GameSession game = new GameSession())
		{
			PlayPrologue(game);
			game.Run("tap PlaneDialog.OnClickRight");	// play the tutorial

			Assert.Equal("Story", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<TutorialScenarioMenu>());
			Assert.Equal("4", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
			Assert.Null(Program.Server.GetLastRequest("tutorial/questStart"));

			for (int i = 0; i < 20 && game.Active<TutorialScenarioMenu>() != null; i++) game.Run("tap ScenarioEditor.OnClickText");

			Assert.NotNull(Program.Server.GetLastRequest("tutorial/questStart"));
			Assert.Equal("TutorialQuest", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<TutorialQuestMenu>());
			// The tutorial battle starts: the step goes on to TutorialBattleStart.
			for (int i = 0; i < 10 && Program.Server.GetLastRequest("tutorial/step")["step_cd"] == "4"; i++) game.Run("frames 60");
			Assert.Equal("5", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
		}
	}
}
