/*
 * The first test follows one raid boss, id 101, through a help request, a normal quest start, the
 * timed battle, the result and the reward. Each step is checked by the server's last request for
 * that endpoint. The second test opens the wild hunt map from the quest world's banner and starts
 * the forest quest.
 */
using Xunit;

public class RaidHuntTests
{
	[Fact]
	public void ARaidBossIsAttackedFromItsRowAndItsRewardIsTaken()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickRaidBattle");
			string rows = game.Run("show");
			// m_childItems0 is the first row; the boss's name and its owner's name sit in that
			// same row.
			Assert.Contains("m_childItems0/m_lblRaidName \"raid boss 1\"", rows);
			Assert.Contains("m_childItems0/m_lblUserName \"Carol\"", rows);

			// the own boss's status: ask for help
			game.Run("tap QuestRaidReliefListGridItem.OnClickStatus");
			game.Run("tap RaidDefeatStatusDialog.OnClickmHelp");
			// The same boss id "101" must reach helpRequest, start, result and getReward.
			Assert.Equal("101", Program.Server.GetLastRequest("raid/helpRequest")["trn_raid_boss_id"]);
			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap RaidDefeatStatusDialog.OnClickClose");

			game.Run("tap QuestRaidReliefListGridItem.OnTapItem");
			game.Run("tap RaidDefeatStatusDialog.OnClickClose");	// the prepare screen shows the boss's status first
			game.Run("tap QuestRaidPrepareMenu.OnClickNormalQuest");
			Assert.Equal("101", Program.Server.GetLastRequest("raid/start")["trn_raid_boss_id"]);
			Assert.Equal("Quest", UnityEngine.Application.loadedLevelName);

			// the deck hits the boss until the raid's time runs out on frames; its total damage is shown and sent, and a tap
			// goes back to the raid screen
			for (int i = 0; i < 90 && game.Active<QuestResultTotalDamage>() == null; i++) game.Run("frames 60");
			// The extra frames let the damage label fill in before the screen is read.
			game.Run("frames 120");
			string total = game.Run("show");
			game.Run("tap QuestResultTotalDamage.OnClickScreen");
			game.Run("frames 300");
			Assert.Equal("101", Program.Server.GetLastRequest("raid/result")["trn_raid_boss_id"]);
			// quest_result is sent as a JSON string. MiniJSON yields whole numbers as long, hence
			// the casts.
			var result = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(Program.Server.GetLastRequest("raid/result")["quest_result"]);
			long damage = (long)result["attack_damage"];
			Assert.True(damage > 0);
			// "#,##0" groups thousands, so 12345 must appear as "12,345". The shown total must
			// equal the damage sent.
			Assert.Contains(string.Format("m_TotalDamageLabel \"{0:#,##0}\"", damage), total);
			Assert.NotNull(game.Active<QuestRaidMainMenu>());

			game.Run("tap RaidDefeatSuccessFailureDialog.OnClickmReward");	// the boss fell: its reward
			Assert.Equal("101", Program.Server.GetLastRequest("raid/getReward")["trn_raid_boss_id"]);
			Assert.Contains("RaidRewardDialog/lbMessage \"unit name 1 for defeating raid boss 1\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheQuestWorldsBannerOpensTheWildHuntMapAndAHuntStarts()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickQuest");
			// The dialog that opens with the quest menu is answered with its left button before
			// the world menu's banner is tapped.
			game.Run("tap PlaneDialog.OnClickLeft");
			game.Run("tap QuestWorldMenu.OnClickBanner");

			Assert.NotNull(Program.Server.GetLastRequest("hunt/map"));
			string map = game.Run("show");
			// The mission and the event name shown on the map come from the hunt/map answer.
			Assert.Contains("m_lblMission \"wanted message 2\"", map);
			Assert.Contains("WildHuntMap/m_EventNameLabelList0 \"area event name 1\"", map);

			game.Run("tap WildHuntMap.OnClickGoToForest");
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
			// The forest leads to the quest with master id "1".
			Assert.Equal("1", Program.Server.GetLastRequest("quest/start")["mst_quest_id"]);
		}
	}
}
