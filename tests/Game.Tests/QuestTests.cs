/*
 * These tests drive the quest flow through a GameSession with scripted taps and frame steps, then
 * check the scene, the active menu, the `show` text and the last request of each path recorded by
 * `Program.Server`. OpenFirstQuest takes each test from login to the quest list's chosen
 * difficulty. LoseTheTimedQuest builds on it to reach the continue popup. FramesUntil polls a
 * condition between 60-frame steps. Each test owns one session, disposed by its `using` block.
 */
using UnityEngine;
using Xunit;

public class QuestTests
{
	// From My Page to the quest's prepare screen: world, area, quest list, the quest's first difficulty (or another one).
	static void OpenFirstQuest(GameSession game, string difficulty = "OnClickEasy")
	{
		game.LoginAsReturningUser();
		game.Run("tap MyPageMenu.OnClickQuest");
		// The world menu is checked before the notice is dismissed, so a failure here shows that
		// the first tap never reached the world screen.
		Assert.NotNull(game.Active<QuestWorldMenu>());
		game.Run("tap PlaneDialog.OnClickLeft");	// the quest notice (quest/message): not now
		game.Run("tap WorldItem.OnClickItem");	// the first world
		game.Run("tap QuestAreaMenuGridListItem.OnTapItem");
		Assert.NotNull(game.Active<QuestListMenu>());
		// The difficulty string names the list item's handler, so passing "OnClickRanking" opens
		// the ranking instead of the prepare screen.
		game.Run("tap QuestListGridItem." + difficulty);
	}

	// Frames until the condition holds (at most a minute and a half of the game's time).
	static void FramesUntil(GameSession game, System.Func<bool> done)
	{
		// The condition is checked before each step, so the loop returns at once if it already
		// holds. It ends after 90 × 60 = 5400 frames and does not fail, so callers assert the
		// condition themselves afterwards.
		for (int i = 0; i < 90 && !done(); i++) game.Run("frames 60");
	}

	[Fact]
	public void ChoosingAQuestSendsQuestStartWithThatQuestsIdAndPlaysItsPrologue()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game);
			Assert.NotNull(game.Active<QuestPrepareMenu>());
			// The name is matched with its quotes, as `show` prints label text.
			Assert.Contains("\"quest name 1\"", game.Run("show"));

			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");

			// The easy difficulty of the first quest gives quest id 1. The normal difficulty gives
			// 2, as the continue and refusal tests expect.
			Assert.Equal("1", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
			// Without a flick the prepare screen keeps the first deck. The flick test expects 2.
			Assert.Equal("1", Program.Server.GetLastRequest("quest/start")["user_deck_no"]);
			Assert.Equal("Story", Application.loadedLevelName);
			Assert.NotNull(game.Active<StoryScenarioMenu>());
		}
	}

	[Fact]
	public void TheQuestPlaysOnFramesAndGivingUpSendsQuestGiveUpAndReturnsToMyPage()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game);
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
			game.Run("tap StoryScenarioMenu.OnClickSkip");
			// Skipping the prologue loads the Quest scene directly.
			Assert.Equal("Quest", Application.loadedLevelName);

			// Six hundred frames give the quest time to reach its battle task and bring on the
			// first wave.
			game.Run("frames 600");
			Assert.Equal(QuestConstants.eKindQuestTask.Battle, QuestMain.Instance.Task);
			Assert.Single(UnitManager.Instance.EnemyManagerClass.Enemys);	// the first wave's enemy has come on

			game.Run("tap QuestMain.OnClickPause");
			Assert.Contains("QuestPause/m_QuestName \"quest name 1\"", game.Run("show"));
			game.Run("tap QuestMain.OnClickEndQuest");
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("1", Program.Server.GetLastRequest("quest/giveUp")["mst_quest_id"]);
			// finish_cd is the enum's integer written as a string: GiveUp here, Boss when the lost
			// quest is refused.
			Assert.Equal(((int)QuestConstants.eKindFinishCd.GiveUp).ToString(), Program.Server.GetLastRequest("quest/giveUp")["finish_cd"]);
			game.Run("frames 300");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}

	[Fact]
	public void AQuestWonOnFramesSendsQuestResultAndTheResultScreenShowsTheServersScore()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game);
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
			game.Run("tap StoryScenarioMenu.OnClickSkip");

			// the units beat the wave and the boss on their own; the win sends quest/result and plays the epilogue
			for (int i = 0; i < 60 && Application.loadedLevelName == "Quest"; i++)
			{
				// Each step is 60 frames, and the loop stops as soon as the scene leaves Quest,
				// with at most 60 steps. The quest/result check below runs whether or not the
				// scene changed.
				game.Run("frames 60");
			}
			Assert.Equal("1", Program.Server.GetLastRequest("quest/result")["mst_quest_id"]);
			Assert.Equal("Story", Application.loadedLevelName);

			game.Run("tap StoryScenarioMenu.OnClickSkip");
			game.Run("frames 120");
			Assert.NotNull(game.Active<QuestResultScoreMenu>());
			string screen = game.Run("show");
			// The score and coins are shown as the server answered them, with a thousands
			// separator.
			Assert.Contains("QuestResultScoreMenu/m_totalScore \"2,000\"", screen);
			Assert.Contains("QuestResultScoreMenu/m_coin \"150\"", screen);
		}
	}

	[Fact]
	public void AFlickToTheNextDeckSendsQuestStartWithTheSecondDeck()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game);
			// RootNext moves the prepare screen to the next deck, so the start request carries
			// deck 2.
			game.Run("tap QuestPrepareMenu.RootNext");
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");

			Assert.Equal("2", Program.Server.GetLastRequest("quest/start")["user_deck_no"]);
		}
	}

	[Fact]
	public void TheRankingOfAQuestListsTheServersRows()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game, "OnClickRanking");

			// The ranking request is keyed by mst_quest_class_id, not by the quest id used by
			// start and give-up.
			Assert.Equal("1", Program.Server.GetLastRequest("quest/ranking")["mst_quest_class_id"]);
			string screen = game.Run("show");
			Assert.Contains("m_childItems0/m_userName \"Bob\"", screen);
			Assert.Contains("m_childItems0/m_score \"12,000\"", screen);
			Assert.Contains("m_childItems0/m_userName \"Player\"", screen);
		}
	}

	// The normal difficulty is timed: its boss outlasts the time, and the quest is lost on frames.
	static void LoseTheTimedQuest(GameSession game)
	{
		OpenFirstQuest(game, "OnClickNormal");
		game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
		// The timed quest's loss opens the continue popup. The wait returns as soon as it is up.
		FramesUntil(game, () => game.Active<ContinuePopup>() != null);
		Assert.NotNull(game.Active<ContinuePopup>());
	}

	[Fact]
	public void ContinuingTheLostQuestSendsQuestContinueAndTheWonQuestShowsUnitExpRewardsAndStars()
	{
		using (GameSession game = new GameSession())
		{
			LoseTheTimedQuest(game);
			game.Run("tap ContinuePopup.OnClickRight");
			// Continuing sends quest/questContinue at once, with the normal difficulty's quest id
			// 2.
			Assert.Equal("2", Program.Server.GetLastRequest("quest/questContinue")["mst_quest_id"]);

			FramesUntil(game, () => game.Active<RankUpDialog>() != null);	// the score counts up, the user's rank goes up
			game.Run("tap RankUpDialog.OnClickCenter");
			game.Run("tap QuestResultScoreMenu.OnTapScreen");
			game.Run("frames 120");	// the gained exp counts up
			Assert.Contains("QuestResultUnitExpMenu/m_totalExpLabel \"25\"", game.Run("show"));
			game.Run("tap QuestResultUnitExpMenu.OnClickDisplay");
			game.Run("tap QuestResultRewardMenu.OnClickSkip");
			string rewards = game.Run("show");
			Assert.Contains("m_itemContainer/m_NumLabel \"2\"", rewards);
			Assert.Contains("m_materialContainer/m_Grid/m_IconPrefab(Clone)/m_CountLabelPrefab(Clone) \"NEW ×4\"", rewards);
			game.Run("tap QuestResultRewardMenu.OnClickNext");
			FramesUntil(game, () => game.Active<PlaneDialog>() != null);	// the new stars complete the quest's three
			game.Run("tap PlaneDialog.OnClickCenter");
			Assert.Contains("QuestResultStarCompleteMenu/m_compItemName \"[F4DA00FF]item name 2[-]×3\"", game.Run("show"));
			game.Run("tap QuestResultStarCompleteMenu.OnClickNext");
			game.Run("frames 120");
			Assert.NotNull(game.Active<MyPageMenu>());	// the result's empty link opens My Page
		}
	}

	[Fact]
	public void RefusingToContinueTheLostQuestEndsIt()
	{
		using (GameSession game = new GameSession())
		{
			LoseTheTimedQuest(game);
			game.Run("tap ContinuePopup.OnClickLeft");
			game.Run("tap PlaneDialog.OnClickRight");	// end it for good

			// A refusal must not send the continue request, only the give-up.
			Assert.Null(Program.Server.GetLastRequest("quest/questContinue"));
			Assert.Equal("2", Program.Server.GetLastRequest("quest/giveUp")["mst_quest_id"]);
			Assert.Equal(((int)QuestConstants.eKindFinishCd.Boss).ToString(), Program.Server.GetLastRequest("quest/giveUp")["finish_cd"]);	// lost at the boss
			game.Run("frames 300");
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}
}
