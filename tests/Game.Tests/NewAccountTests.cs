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

	[Fact]
	public void TheTutorialBattleLeadsThroughItsTipsToTheSlayersShot()
	{
		using (GameSession game = new GameSession())
		{
			PlayPrologue(game);
			game.Run("tap PlaneDialog.OnClickRight");	// play the tutorial
			for (int i = 0; i < 20 && game.Active<TutorialScenarioMenu>() != null; i++) game.Run("tap ScenarioEditor.OnClickText");
			game.Run("frames 120");
			// the first two tips, then the tutorial's flow in a dialog; its OK lets the battle go on
			game.Run("tap QuestMain.CallbackNextTutorial");
			game.Run("tap QuestMain.CallbackNextTutorial");
			game.Run("tap PlaneDialog.OnClickCenter");
			Assert.Equal(QuestConstants.eKindQuestTask.Battle, game.Active<QuestMain>().Task);

			// the bullet units ride along the rail until the slayer (the seventh) is in the centre: the battle stops for its tips
			game.Run("frames 60");
			Assert.Equal(QuestConstants.eKindQuestTask.Tutorial, game.Active<QuestMain>().Task);
			game.Run("tap QuestMain.CallbackNextTutorial");
			game.Run("tap QuestMain.CallbackNextTutorial");
			Assert.Equal((int)QuestMain.eTutorialIndex.BattleTutorial06, game.Active<QuestMain>().m_TutorialIndex);

			// tapping the slayer, as the tip asks, fires it and the battle goes on to its next tip
			game.Run("tap QuestMain.HideTutorialBattle06");
			Assert.Equal(QuestConstants.eKindQuestTask.Battle, game.Active<QuestMain>().Task);
			Assert.Equal((int)QuestMain.eTutorialIndex.BattleTutorial08, game.Active<QuestMain>().m_TutorialIndex);
		}
	}
}
