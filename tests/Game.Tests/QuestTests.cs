using UnityEngine;
using Xunit;

public class QuestTests
{
	// From My Page to the quest's prepare screen: world, area, quest list, the quest's first difficulty.
	static void OpenFirstQuest(GameSession game)
	{
		game.LoginAsReturningUser();
		game.Run("tap MyPageMenu.OnClickQuest");
		Assert.NotNull(game.Active<QuestWorldMenu>());
		game.Run("tap PlaneDialog.OnClickLeft");	// the quest notice (quest/message): not now
		game.Run("tap WorldItem.OnClickItem");	// the first world
		game.Run("tap QuestAreaMenuGridListItem.OnTapItem");
		Assert.NotNull(game.Active<QuestListMenu>());
		game.Run("tap QuestListGridItem.OnClickEasy");
	}

	[Fact]
	public void ChoosingAQuestSendsQuestStartWithThatQuestsIdAndPlaysItsPrologue()
	{
		using (GameSession game = new GameSession())
		{
			OpenFirstQuest(game);
			Assert.NotNull(game.Active<QuestPrepareMenu>());
			Assert.Contains("\"quest name 1\"", game.Run("show"));

			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");

			Assert.Equal("1", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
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
			Assert.Equal("Quest", Application.loadedLevelName);

			game.Run("frames 600");
			Assert.Equal(QuestConstants.eKindQuestTask.Battle, QuestMain.Instance.Task);
			Assert.Single(UnitManager.Instance.EnemyManagerClass.Enemys);	// the first wave's enemy has come on

			game.Run("tap QuestMain.OnClickPause");
			Assert.Contains("QuestPause/m_QuestName \"quest name 1\"", game.Run("show"));
			game.Run("tap QuestMain.OnClickEndQuest");
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("1", Program.Server.GetLastRequest("quest/giveUp")["mst_quest_id"]);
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
				game.Run("frames 60");
			}
			Assert.Equal("1", Program.Server.GetLastRequest("quest/result")["mst_quest_id"]);
			Assert.Equal("Story", Application.loadedLevelName);

			game.Run("tap StoryScenarioMenu.OnClickSkip");
			game.Run("frames 120");
			Assert.NotNull(game.Active<QuestResultScoreMenu>());
			string screen = game.Run("show");
			Assert.Contains("QuestResultScoreMenu/m_totalScore \"2,000\"", screen);
			Assert.Contains("QuestResultScoreMenu/m_coin \"150\"", screen);
		}
	}
}
