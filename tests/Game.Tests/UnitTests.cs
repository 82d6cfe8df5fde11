using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The unit menu's jobs of a returning user: sort, grade-up, trade-in, food trade-in, core equipping.</summary>
public class UnitTests
{
	// The labels of the list rows' unit icons, in the order the screen shows them.
	static List<string> RowLabels(string screen)
	{
		return Regex.Matches(screen, @"Row/m_childItems\d+/m_updateLabel/m_label ""([^""]*)""").Select(m => m.Groups[1].Value).ToList();
	}

	static GameSession AtTheUnitMenu()
	{
		GameSession game = new GameSession();
		game.LoginAsReturningUser();
		game.Run("tap FooterView.OnClickUnitList");
		return game;
	}

	[Fact]
	public void SortingTheUnitListByHpOrdersItsRowsAscendingAndThenDescending()
	{
		using (GameSession game = AtTheUnitMenu())
		{
			game.Run("tap UnitMenu.OnClickUnitList");
			game.Run("tap UnitListMenu.OnClickSort");
			game.Run("tap SortDialog.OnClickIsAsc");
			game.Run("tap SortDialog.OnClickHp");
			Assert.Null(game.Active<SortDialog>());
			Assert.Equal(new[] { "HP 1", "HP 2", "HP 2", "HP 3", "HP 3", "HP 3" }, HpLabels(game));

			game.Run("tap UnitListMenu.OnClickSort");
			game.Run("tap SortDialog.OnClickIsDesc");
			game.Run("tap SortDialog.OnClickClose");	// only the order changed
			Assert.Equal(new[] { "HP 3", "HP 3", "HP 3", "HP 2", "HP 2", "HP 1" }, HpLabels(game));
		}
	}

	// The rows' icons show the sort key and the level in turn: the HP values, once the icons show them.
	static IEnumerable<string> HpLabels(GameSession game)
	{
		List<string> labels = RowLabels(game.Run("show"));
		for (int i = 0; i < 5 && !labels.All(l => l.StartsWith("[FFFFFFFF]")); i++) labels = RowLabels(game.Run("show"));
		return labels.Select(l => Regex.Replace(l, @"\[[^\]]*\]", ""));
	}

	[Fact]
	public void GradeUpFeedsAUnitOfTheBasesClassToTheChosenBaseAndShowsTheResult()
	{
		using (GameSession game = AtTheUnitMenu())
		{
			game.Run("tap UnitMenu.OnClickGradeUp");
			// The leader is the base at first, and it has no grade to gain: no material can be chosen.
			game.Run("tap UnitGradeUpMenu.OnClickSelect");
			Assert.NotNull(game.Active<PlaneDialog>());
			Assert.Null(game.Active<UnitSelectMultiGradeUpMenu>());
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("tap UnitGradeUpMenu.OnClickBase");
			Assert.Equal(5, RowLabels(game.Run("show")).Count);	// all but the leader, whose grade is full
			game.Run("tap UnitListGridItem#2.OnTapItem");
			game.Run("tap PlaneDialog.OnClickCenter");	// the grade-up tips
			game.Run("tap UnitGradeUpMenu.OnClickSelect");
			game.Run("tap UnitListGridItem.OnTapItem");
			Assert.Contains("UnitGradeUpMenu/m_coin \"300\"", game.Run("show"));
			game.Run("tap UnitGradeUpMenu.OnClickRunGradeUp");	// 300 of the 5000 coins held (the base sells for 6000)

			Dictionary<string, string> request = Program.Server.GetLastRequest("composite/soulup");
			Assert.Equal("6", request["base_user_unit_id"]);
			Assert.Equal("4", request["user_unit_id"]);
			Assert.NotNull(game.Active<UnitPreResultGradeUpMenu>());
			game.Run("tap BaseEffectController#11.OnClickSkip");
			Assert.Contains("m_afterStatus.m_hp \"-> [FFCC66FF]33[-]\"", game.Run("show"));
		}
	}

	[Fact]
	public void TradeInSellsTheChosenSpareUnits()
	{
		using (GameSession game = AtTheUnitMenu())
		{
			game.Run("tap UnitMenu.OnClickTradeIn");
			game.Run("tap UnitTradeInMenu.OnClickSellMode");
			game.Run("tap UnitTradeInMenu.OnClickTradeIn");	// nothing chosen
			Assert.Null(game.Active<TradeInDialog>());
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("tap UnitListGridItem.OnTapItem");
			game.Run("tap UnitListGridItem#2.OnTapItem");
			game.Run("tap UnitListGridItem#3.OnTapItem");	// in a party: not chosen
			Assert.Contains("UnitTradeInMenu/m_lblSelectCount \"2/100\"", game.Run("show"));
			game.Run("tap UnitTradeInMenu.OnClickTradeIn");
			game.Run("tap TradeInDialog.OnClickOk");

			Assert.Equal("4,6", Program.Server.GetLastRequest("unit/sellUnit")["usr_user_unit_ids"]);
			Assert.Contains("UnitTradeInMenu/m_lblCount \"4/100\"", game.Run("show"));
		}
	}

	[Fact]
	public void FoodTradeInSellsTheChosenFood()
	{
		using (GameSession game = AtTheUnitMenu())
		{
			game.Run("tap UnitMenu.OnClickFoodTradeIn");
			game.Run("tap UnitFoodTradeInMenu.OnClickTradeIn");	// nothing chosen
			Assert.Null(game.Active<TradeInDialog>());
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("tap FoodListGridItem.OnTapItem");
			game.Run("tap FoodListGridItem#4.OnTapItem");
			game.Run("tap UnitFoodTradeInMenu.OnClickTradeIn");
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(game.Run("show"), @"TradeInDialog/m_creator/FoodListGridItemRow/m_childItems\d \[").Count);
			game.Run("tap TradeInDialog.OnClickOk");

			Assert.Equal("2,1", Program.Server.GetLastRequest("enhancement/sell")["sell_mst_enhance_ids"]);
			Assert.Contains("UnitFoodTradeInMenu/m_lblCount \"4/100\"", game.Run("show"));

			// a long tap shows a food's detail, which sells that one
			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap FoodListGridItem#2.OnLongTapItem");
			game.Run("tap EnhancementDetail.OnClickSell");
			Assert.Contains("lbMessage \"Sell enhancement name 2?\"", game.Run("show"));
			game.Run("tap PlaneDialog.OnClickRight");	// sell it
			Assert.Equal("2", Program.Server.GetLastRequest("enhancement/sell")["sell_mst_enhance_ids"]);
		}
	}

	[Fact]
	public void CoreEquippingSendsTheChosenUnitAndCore()
	{
		using (GameSession game = AtTheUnitMenu())
		{
			game.Run("tap UnitMenu.OnClickUnitCoreEquipSelectUnit");
			game.Run("tap UnitListGridItem.OnTapItem");
			game.Run("tap EquipUnitDialog.OnclickOutCoreClick1");
			Assert.Null(game.Active<EquipUnitDialog>());
			Assert.NotNull(game.Active<UnitCoreEquipSelectCore>());
			game.Run("tap CoreListGridItem#2.OnTapItem");
			game.Run("tap EquipCoreDialog.OnClickEquip");

			Dictionary<string, string> request = Program.Server.GetLastRequest("core/equip");
			Assert.Equal("4", request["base_user_unit_id"]);
			Assert.Equal("1", request["usr_user_core_id"]);
			Assert.Equal("1", request["slot_num"]);
			game.Run("tap PlaneDialog.OnClickCenter");	// equipped: the unit's dialog shows its core
			Assert.Contains("EquipUnitDialog/m_setCoreSetSkillLayout1/m_name \"core name 1\"", game.Run("show"));
		}
	}
}
