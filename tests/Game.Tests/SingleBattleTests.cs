using UnityEngine;
using Xunit;

public class SingleBattleTests
{
	// From My Page, the front line's first stage: its setting dialog (singleBattle/getFrontLineDetail).
	static void OpenStage(GameSession game)
	{
		game.LoginAsReturningUser();
		game.Run("tap MyPageMenu.OnClickFrontLine");
		game.Run("tap FrontLineAreaMenuGridListItem.OnTapItem");
	}

	// The sortie: with fewer than three partners the dialog asks, and "no" starts as set (frontLineSetupStart).
	static void Sortie(GameSession game)
	{
		game.Run("tap SingleGuildBattleUnitSettingDialog.OnClickSally");
		game.Run("tap PlaneCloseDialog.OnClickLeft");
		game.Run("frames 120");
	}

	[Fact]
	public void AStageStartedWithTwoPartnersIsWonByAMoveAnAttackAndTheEnemyTurnAndShowsTheResult()
	{
		using (GameSession game = new GameSession())
		{
			OpenStage(game);
			game.Run("tap TapController#2.OnClick");	// the first partner slot
			game.Run("tap PartnerUserGridItem.OnTapItem");
			game.Run("tap PartnerUserGridItem#2.OnTapItem");
			game.Run("tap SingleBattlePartnerSelectMenu.OnOk");
			Sortie(game);

			Assert.Equal("2", Program.Server.GetLastRequest("singleBattle/frontLineSetupStart")["friend_user_id_2"]);
			Assert.Equal(1, PlayerPrefs.GetInt(OokamiConst.SINGLE_BATTLE_ROOM_ID, -1));	// the answered room, kept for a resume
			Assert.Equal("SingleBattle", Application.loadedLevelName);
			Assert.NotNull(game.Active<SingleBattleMenu>());
			Assert.Contains("\"user name 2\"", game.Run("show"));	// the team's second partner

			// the player's corps (C-2) moves to C-3 and attacks the enemy corps next to it on C-4
			game.Run("tap GuildBattleMapChip.OnClick C-3");
			Assert.Equal("20", Program.Server.GetLastRequest("singleBattle/teamReserveAction")["thip_no"]);
			game.Run("tap GuildBattleMapChip.OnClick C-4");
			game.Run("tap SingleBattleActionPanel.OnClickAttack");
			var attack = Program.Server.GetLastRequest("singleBattle/teamReserveAction");
			Assert.Equal(((int)GuildBattleConst.eActCd.NormalAtk).ToString(), attack["act_cd"]);
			Assert.Equal("21", attack["thip_no"]);

			// the turn ends; the enemy's last turn ends the battle, won on points
			game.Run("tap SingleBattleMyInfoPanelCenterItem.OnClickTurnEnd");
			game.Run("frames 120");

			Assert.NotNull(Program.Server.GetLastRequest("singleBattle/enemyReserveAction"));
			Assert.Equal("1", Program.Server.GetLastRequest("singleBattle/frontLineResults")["mst_front_line_id"]);
			Assert.NotNull(game.Active<SingleBattleBattleResult>());
			Assert.Null(Program.Server.GetLastRequest("singleBattle/frontLineContinueInfo"));
		}
	}

	[Fact]
	public void ABattleLostOnTurnsOffersContinueAndGivingUpFromTheMenuRetiresToTheFrontLine()
	{
		using (GameSession game = new GameSession())
		{
			OpenStage(game);
			Sortie(game);

			// no attack this turn: the enemy's last turn leaves the enemy ahead
			game.Run("tap SingleBattleMyInfoPanelCenterItem.OnClickTurnEnd");
			game.Run("frames 120");
			Assert.NotNull(Program.Server.GetLastRequest("singleBattle/frontLineContinueInfo"));
			Assert.Null(Program.Server.GetLastRequest("singleBattle/frontLineResults"));
			game.Run("tap SingleBattleContinueDialog.OnClickContinue");
			Assert.Equal("1", Program.Server.GetLastRequest("singleBattle/frontLineContinue")["battle_room_id"]);
			Assert.Contains("\"1/3\"", game.Run("show"));	// the battle goes on from the server's first turn

			game.Run("tap SingleBattleMenu.OnClickMenu");
			game.Run("tap SingleBattleMenuDialog.OnClickGiveUp");
			Assert.Null(Program.Server.GetLastRequest("singleBattle/frontLineRetire"));
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("1", Program.Server.GetLastRequest("singleBattle/frontLineRetire")["battle_room_id"]);
			Assert.NotNull(game.Active<FrontLineAreaMenu>());
		}
	}

	[Fact]
	public void SkippingAStageSendsTheSkipAndShowsItsRewardsInTheResultDialog()
	{
		using (GameSession game = new GameSession())
		{
			OpenStage(game);
			game.Run("tap SingleGuildBattleUnitSettingDialog.OnClickBattleSkip");
			game.Run("tap FrontLineBattleSkipDialog.OnClickSkip");

			Assert.Equal("1", Program.Server.GetLastRequest("singleBattle/frontLineSkip")["mst_front_line_id"]);
			Assert.NotNull(game.Active<SingleBattleBattleResult>());
			Assert.Null(game.Active<SingleGuildBattleUnitSettingDialog>());
		}
	}
}
