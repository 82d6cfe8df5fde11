using Xunit;

// The guild battle on its map, and the guild menu's battle schedule with the screens that its rows and buttons open.
public class GuildBattleTests
{
	// A returning user without a guild founds one, and opens the guild menu's battle schedule (battle/schedule: a battle in
	// positioning, one under way, one finished).
	internal static void OpenSchedule(GameSession game)
	{
		game.LoginAsReturningUser();
		game.Run("tap HeaderView.OnClickGuild");
		game.Run("tap GuildMenuGuildInfoOfficeGridItem.OnClickGuildCreate");
		game.Run("tap GuildMenuCreateGuild.OnClickEditGuildName");
		game.Run("type InputTextDialog.m_Input Wolves");
		game.Run("tap InputTextDialog.OnClickEntry");
		game.Run("tap GuildMenuCreateGuild.OnClickCreate");
		game.Run("tap PlaneDialog.OnClickRight");
		game.Run("tap PlaneDialog.OnClickCenter");
		Assert.NotNull(game.Active<GuildMenu>());
		game.Run("tap GuildMenu.OnClickSchedule");
	}

	[Fact]
	public void AnEnemyInReachIsAttackedAndAChosenCellIsMovedToThroughBattleReserveAction()
	{
		using (GameSession game = new GameSession())
		{
			BattleTests.EnterGuildBattle(game);
			game.Run("frames 120");	// the battle's opening, before the map takes taps

			// the enemy two cells right of the user's unit (cell 20, "C3"), in a strike unit's reach
			game.Run("tap GuildBattleMapChip.OnClick C-5");
			game.Run("tap GuildBattleActionSelectPanel.OnClickAttack");
			var request = Program.Server.GetLastRequest("battle/reserveAction");
			Assert.Equal(((int)GuildBattleConst.eActCd.NormalAtk).ToString(), request["act_cd"]);
			Assert.Equal("22", request["thip_no"]);
			game.Run("tap GuildBattleMapChip.OnClick C-5");
			Assert.Contains("\"800/1000\"", game.Run("show"));	// the enemy's hp in the answer

			game.Run("tap GuildBattleMapChip.OnClick D-3");	// the cell below the unit
			request = Program.Server.GetLastRequest("battle/reserveAction");
			Assert.Equal(((int)GuildBattleConst.eActCd.Move).ToString(), request["act_cd"]);
			Assert.Equal("29", request["thip_no"]);
			Assert.Contains("\"D3\"", game.Run("show"));	// the header's cell of the unit
		}
	}

	[Fact]
	public void TheBattleLogListsTheServersActivities()
	{
		using (GameSession game = new GameSession())
		{
			BattleTests.EnterGuildBattle(game);
			game.Run("frames 120");	// the battle's opening, before the log polls battle/activity

			Assert.Equal("1", Program.Server.GetLastRequest("battle/activity")["battle_room_id"]);
			game.Run("tap GuildBattleLogMenu.OnClickFullScreen");
			string screen = game.Run("show");
			Assert.Contains("[GuildBattleMenuLogListItem#2:", screen);
			Assert.Contains("\"user name 2 attacked\"", screen);
			Assert.Contains("\"user name 3 took guild mana\"", screen);
		}
	}

	[Fact]
	public void ABattleInPositioningOpensThePositionWithTheArcanaOfTheUsersUnit()
	{
		using (GameSession game = new GameSession())
		{
			OpenSchedule(game);

			game.Run("tap GuildMenuGuildBattleScheduleActivityGridItem.OnPosResClick");

			Assert.NotNull(game.Active<GuildMenuGuildBattlePosition>());
			Assert.Equal("1", Program.Server.GetLastRequest("battle/position")["battle_room_id"]);
			string screen = game.Run("show");
			Assert.Contains("\"guild name 2\"", screen);	// the enemy guild
			Assert.Contains("\"arcana name 1\"", screen);
			Assert.Contains("\"arcana name 3\"", screen);
		}
	}

	[Fact]
	public void AChangedRateSettingIsSentWhenTheScreenIsLeftAndTheTournamentShowsAChosenGroupsGuild()
	{
		using (GameSession game = new GameSession())
		{
			OpenSchedule(game);
			game.Run("tap GuildMenuGuildBattleSchedule.OnClickRate");
			Assert.Contains("\"match name 2\"", game.Run("show"));

			game.Run("tap GuildMenuGuildBattleRateSettingActivityGridItem#2.OnClickRateBtnLeft");	// Monday's first match
			Assert.Null(Program.Server.GetLastRequest("battle/changeRateSetting"));
			game.Run("tap GuildMenuGuildBattleRateSetting.OnClickReturn");

			var request = Program.Server.GetLastRequest("battle/changeRateSetting");
			Assert.Equal("1,1,1,0,1,0,0", request["rate_setting_2"]);
			Assert.Equal("0,1,0,1,0,1,0", request["rate_setting_3"]);
			Assert.NotNull(game.Active<GuildMenuGuildBattleSchedule>());
			// opened again after the save, the rate setting lists its rows
			game.Run("tap GuildMenuGuildBattleSchedule.OnClickRate");
			Assert.NotNull(game.Active<GuildMenuGuildBattleRateSetting>());
			Assert.Contains("\"match name 2\"", game.Run("show"));
			game.Run("tap GuildMenuGuildBattleRateSetting.OnClickReturn");

			// the tournament table: its group change lists the groups, group 2 shows its guilds, and a guild's frame its profile
			game.Run("tap GuildMenuGuildBattleSchedule.OnClickTournament");
			game.Run("tap GuildMenuTournamentTable.OnClickGroupChange");
			game.Run("tap UIButton.OnClick group name 2");
			Assert.Contains("GuildNameLabel \"guild name 6\"", game.Run("show"));
			game.Run("tap UIButton.OnClick guild name 5");
			Assert.Equal("5", Program.Server.GetLastRequest("guild/otherGuildInfo")["trn_guild_id"]);
			Assert.NotNull(game.Active<GuildMenuGuildProfile>());
		}
	}

	[Fact]
	public void AFinishedBattlesResultIsAggregatedForItsRoomAndShown()
	{
		using (GameSession game = new GameSession())
		{
			OpenSchedule(game);

			game.Run("tap GuildMenuGuildBattleScheduleActivityGridItem#3.OnPosResClick");
			game.Run("frames 180");

			Assert.Equal("3", Program.Server.GetLastRequest("battle/finish")["battle_room_id"]);
			Assert.NotNull(game.Active<GuildMenuGuildBattleResult>());
			string screen = game.Run("show");
			Assert.Contains("\"3rd\"", screen);
			Assert.Contains("\"reward name 1\"", screen);
			Assert.Contains("\"mvp title 2\"", screen);
		}
	}
}
