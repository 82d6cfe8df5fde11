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

	// Taps the battle's tip (or the tutorial's dialog) that shows now; runs frames while neither shows and the battle goes on.
	static void NextTip(GameSession game)
	{
		for (int i = 0; i < 20 && game.Active<QuestMain>() != null && game.Active<QuestMain>().Task != QuestConstants.eKindQuestTask.Tutorial; i++) game.Run("frames 60");
		if (game.Active<QuestMain>() != null) game.Run(game.Active<PlaneDialog>() != null ? "tap PlaneDialog.OnClickCenter" : "tap QuestMain.CallbackNextTutorial");
	}

	// A tutorial quest from the quest list's tip: its story, the battle (its tip dialogs closed), the story after it and the result screens.
	static void PlayTutorialQuest(GameSession game)
	{
		foreach (string tip in new[] { "MyPageMenu.OnClickTutorialQuest", "QuestWorldMenu.OnClickTutorial", "QuestAreaMenu.OnClickTutorial", "QuestListMenu.OnClickTutorial" })
		{
			game.Run("tap " + tip);
			game.Run("frames 120");	// the next screen's tip shows
		}
		for (int i = 0; i < 15 && game.Active<StoryScenarioMenu>() != null; i++) game.Run("tap ScenarioEditor.OnClickText");
		for (int i = 0; i < 40 && UnityEngine.Application.loadedLevelName == "Quest"; i++) game.Run(game.Active<PlaneDialog>() != null ? "tap PlaneDialog.OnClickCenter" : "frames 60");
		for (int i = 0; i < 15 && game.Active<StoryScenarioMenu>() != null; i++) game.Run("tap ScenarioEditor.OnClickText");
		game.Run("frames 300");
		foreach (string tap in new[] { "RankUpDialog.OnClickCenter", "QuestResultScoreMenu.OnTapScreen", "frames 120", "QuestResultUnitExpMenu.OnClickDisplay", "QuestResultRewardMenu.OnClickSkip",
			"QuestResultRewardMenu.OnClickNext", "frames 120", "PlaneDialog.OnClickCenter", "QuestResultStarCompleteMenu.OnClickNext", "frames 300" }) game.Run(tap.StartsWith("frames") ? tap : "tap " + tap);
	}

	[Fact]
	public void TheTutorialIsPlayedFromItsBattleThroughItsQuestsGachaAndPartyToMyPage()
	{
		using (GameSession game = new GameSession())
		{
			PlayPrologue(game);
			game.Run("tap PlaneDialog.OnClickRight");	// play the tutorial
			for (int i = 0; i < 20 && game.Active<TutorialScenarioMenu>() != null; i++) game.Run("tap ScenarioEditor.OnClickText");

			// the first tips, the tutorial's flow (a dialog), the slayer's tips once it rides in the centre
			for (int i = 0; i < 5; i++) NextTip(game);
			Assert.Equal((int)QuestMain.eTutorialIndex.BattleTutorial06, game.Active<QuestMain>().m_TutorialIndex);
			// tapping the slayer, as the tip asks: its shot fells the first enemy, and the tips go on
			game.Run("tap QuestMain.HideTutorialBattle06");
			for (int i = 0; i < 13; i++) NextTip(game);
			// the boss is in: the tips lead to the pause screen and its leader skill, then the battle goes on to the win
			Assert.Equal((int)QuestMain.eTutorialIndex.BattleTutorial26, game.Active<QuestMain>().m_TutorialIndex);
			Assert.Equal(QuestConstants.eKindQuestBattleTask.Boss, game.Active<QuestMain>().BattleTask);
			game.Run("tap UnitManager.OnClickLeaderSkill1");
			for (int i = 0; i < 10 && game.Active<TutorialScenarioMenu>() == null; i++) NextTip(game);

			// the battle is won: scenario 1011 asks for the hand and the name, and registers them
			Assert.Equal("Story", UnityEngine.Application.loadedLevelName);
			for (int i = 0; i < 10 && game.Active<TutorialSetHandsDialog>() == null; i++) game.Run("tap ScenarioEditor.OnClickText");
			game.Run("tap TutorialSetHandsDialog.OnClickRight");
			for (int i = 0; i < 10 && game.Active<InputTextDialog>() == null; i++) game.Run("tap ScenarioEditor.OnClickText");
			game.Run("type InputTextDialog.m_Input Alice");
			game.Run("tap InputTextDialog.OnClickEntry");
			for (int i = 0; i < 10 && game.Active<TutorialSettingConfirmDialog>() == null; i++) game.Run("tap ScenarioEditor.OnClickText");
			game.Run("tap TutorialSettingConfirmDialog.OnClickRight");
			Assert.Equal("Alice", Program.Server.GetLastRequest("user/regist")["user_name"]);
			Assert.Equal("6", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
			for (int i = 0; i < 10 && game.Active<MyPageMenu>() == null; i++) game.Run("tap ScenarioEditor.OnClickText");

			// My Page's tips lead to the first quest (the knights')
			game.Run("tap MyPageMenu.OnClickTutorial");
			game.Run("tap MyPageMenu.OnClickTutorial");
			PlayTutorialQuest(game);
			Assert.Equal("1", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
			Assert.Equal("9", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);

			// then to the tutorial's gacha and its unit
			game.Run("tap MyPageMenu.OnClickTutorial");
			game.Run("tap MyPageMenu.OnClickTutorialGacha");
			game.Run("frames 120");
			game.Run("tap GachaMenu.OnClickTutorial");
			game.Run("tap GachaMenu.OnClickTutorial");
			game.Run("tap GachaMenu.OnClickTutorialGacha");
			game.Run("frames 300");
			Assert.NotNull(Program.Server.GetLastRequest("tutorial/gachaExec"));
			Assert.Equal("11", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
			game.Run("tap GachaResultDetailMenu.OnClickReturn");
			game.Run("frames 120");
			game.Run("tap UnitDetailMenu.OnClickReturn");
			game.Run("frames 120");

			// the second quest (the slayer's), which the first one opened
			for (int i = 0; i < 3; i++) game.Run("tap MyPageMenu.OnClickTutorial");
			PlayTutorialQuest(game);
			Assert.Equal("4", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
			Assert.Equal("14", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);

			// the party: a unit dragged from the list onto the first wall slot, then the auto edit of all units
			game.Run("tap MyPageMenu.OnClickTutorial");
			game.Run("tap MyPageMenu.OnClickTutorialUnit");
			game.Run("frames 120");
			game.Run("tap UnitMenu.OnClickTutorialParty");
			game.Run("frames 120");
			game.Run("tap UnitPartyMenu.OnClickTutorial");
			game.Run("tap UnitPartyMenu.OnClickTutorialEdit");
			game.Run("frames 120");
			game.Run("tap PlaneDialog.OnClickCenter");	// the party's picture tips
			game.Run("tap UnitPartyEditMenu.OnClickTutorial");
			game.Run("tap UnitPartyEditMenu.OnClickTutorial");
			string unit = System.Text.RegularExpressions.Regex.Match(game.Run("show"), @"m_creator/IconListGridItemRow/m_childItems2 \[(IconListGridItem#\d+)").Groups[1].Value;
			game.Run("tap UnitPartyWallUnit#3.OnDrop " + unit);
			for (int i = 0; i < 3; i++) game.Run("tap UnitPartyEditMenu.OnClickTutorial");
			game.Run("tap UnitPartyEditMenu.OnClickAutoEdit");
			game.Run("frames 120");
			game.Run("tap UIButton.OnClick All");
			game.Run("frames 120");	// the edit is saved after a second
			game.Run("tap PlaneDialog.OnClickCenter");
			Assert.Equal("15", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
			game.Run("tap UnitPartyEditMenu.OnClickTutorial");

			// the third quest (the attribute's), then the data download ends the tutorial: My Page as ever, its popups first
			game.Run("tap MyPageMenu.OnClickTutorial");
			PlayTutorialQuest(game);
			Assert.Equal("5", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
			Assert.Equal("18", Program.Server.GetLastRequest("tutorial/step")["step_cd"]);
			Assert.NotNull(game.Active<MyPageMenu>());
			Assert.NotNull(game.Active<LoginBonusNormalDialog>());
		}
	}
}
