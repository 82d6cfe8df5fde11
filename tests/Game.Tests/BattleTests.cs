using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// From My Page, the footer's guild battle button: the battle scene reads battle/start, battle/info and battle/status.
	internal static void EnterGuildBattle(GameSession game)
	{
		game.LoginAsReturningUser();
		game.Run("tap FooterView.OnClickGuildBattle");
		game.Run("frames 120");
	}

	[Fact]
	public void EnteringTheGuildBattleBuildsTheMapFromTheServersDataAndShowsTheBattleWithItsLog()
	{
		using (GameSession game = new GameSession())
		{
			EnterGuildBattle(game);

			Assert.Equal("GuildBattle", Application.loadedLevelName);
			// the map stays under the log screen, which is the current one
			Assert.NotNull(game.Active<GuildBattleMenu>());
			Assert.NotNull(game.Active<GuildBattleLogMenu>());
			// battle/info asks for the guild that battle/start named
			Assert.Equal("1", Program.Server.GetLastRequest("battle/info")["trn_guild_id"]);
			string screen = game.Run("show");
			Assert.Contains("\"guild name 1\"", screen);	// battle/start's guilds in the header
			Assert.Contains("\"guild name 2\"", screen);
			Assert.Contains("\"F-9\"", screen);				// battle/status: 9 columns, 6 rows
			Assert.DoesNotContain("\"G-1\"", screen);
			Assert.Contains("\"C3\"", screen);				// battle/info: the user's unit on cell 20
			Assert.Equal(5, GuildBattleManager.Instance.GetUnitList().Count);
		}
	}

	[Fact]
	public void TakingGuildManaSendsTheManaChargeActionToBattleReserveAction()
	{
		using (GameSession game = new GameSession())
		{
			EnterGuildBattle(game);

			game.Run("tap GuildBattleManaChargeButton.OnClickGuildManaGet");
			game.Run("tap PlaneDialog.OnClickRight");

			var request = Program.Server.GetLastRequest("battle/reserveAction");
			Assert.NotNull(request);
			Assert.Equal(((int)GuildBattleConst.eActCd.ManaCharge).ToString(), request["act_cd"]);
			Assert.Equal("1", request["trn_guild_id"]);
			Assert.Equal("1", request["battle_room_id"]);
		}
	}

	[Fact]
	public void TheGuildMenusScheduleButtonListsTheServersSchedule()
	{
		using (GameSession game = new GameSession())
		{
			GuildBattleTests.OpenSchedule(game);

			Assert.NotNull(game.Active<GuildMenuGuildBattleSchedule>());
			Assert.NotNull(Program.Server.GetLastRequest("battle/schedule"));
			string screen = game.Run("show");
			Assert.Contains("\"guild name 2\"", screen);
			Assert.Contains("\"guild name 3\"", screen);
		}
	}

	[Fact]
	public void APartnerSlotOfTheFrontLineStageOpensThePartnerSelectionListingTheServersPartners()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickFrontLine");
			game.Run("tap FrontLineAreaMenuGridListItem.OnTapItem");
			Assert.NotNull(game.Active<SingleGuildBattleUnitSettingDialog>());

			// the first vanguard slot of the stage's team
			game.Run("tap TapController#2.OnClick");

			Assert.NotNull(game.Active<SingleBattlePartnerSelectMenu>());
			Assert.Equal("1", Program.Server.GetLastRequest("singleBattle/getFrontLineDetail")["mst_front_line_id"]);
			string screen = game.Run("show");
			Assert.Contains("\"user name 1\"", screen);
			Assert.Contains("\"user name 2\"", screen);
		}
	}
}
