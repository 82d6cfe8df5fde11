using System.Linq;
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
		// the world buttons are copies of the prefab, one for each world the user has
		Object.FindObjectsOfType<WorldItem>().First(w => w.gameObject.activeInHierarchy && w.name.EndsWith("(Clone)")).OnClickItem();
		game.Run("frames 1");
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
}
