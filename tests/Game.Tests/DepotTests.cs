using System.Text.RegularExpressions;
using Xunit;

/// <summary>The depot (footer OnClickDepot) of a returning user: cores, materials, accessories, enhancement items.</summary>
public class DepotTests
{
	/// <summary>
	/// The returned session already shows the depot; the caller owns it and disposes it with using,
	/// which shuts the program down and deletes its data folder before the next test.
	/// </summary>
	static GameSession OpenDepot()
	{
		GameSession game = new GameSession();
		game.LoginAsReturningUser();
		game.Run("tap FooterView.OnClickDepot");
		return game;
	}

	[Fact]
	public void CoreCreationUsesTheChosenBaseUnitAndShowsTheCreatedCore()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickCoreCreate");
			game.Run("tap UnitListGridItem.OnTapItem");	// unit 4 (★★★), in no deck
			game.Run("tap DepotCoreCreateMenu.OnClickCreateStart");
			game.Run("tap PlaneDialog.OnClickRight");

			// Request parameters come back as strings keyed by name, so ids are compared as text
			// such as "4".
			System.Collections.Generic.Dictionary<string, string> request = Program.Server.GetLastRequest("core/createCore");
			Assert.Equal("4", request["base_user_unit_id"]);
			Assert.Equal("3", request["mst_core_id"]);
			Assert.NotNull(game.Active<DepotCoreResultMenu>());
			Assert.Contains("m_lblCoreName \"core name 3\"", game.Run("show"));
		}
	}

	[Fact]
	public void CoreListOpensACoresDetailAndSellsTheChosenCore()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickCoreList");
			game.Run("tap CoreListGridItem.OnTapItem");
			// The first row opens its detail dialog, core 2, before sell mode is switched on.
			Assert.Contains("EquipCoreDialog/m_name \"core name 2\"", game.Run("show"));
			game.Run("tap EquipCoreDialog.OnClickClose");

			game.Run("tap DepotCoreListMenu.OnClickSellMode");
			game.Run("tap CoreListGridItem#2.OnTapItem");	// the second row: core 1
			game.Run("tap DepotCoreListMenu.OnClickSell");
			game.Run("tap TradeInDialog.OnClickOk");
			Assert.Equal("1", Program.Server.GetLastRequest("core/sellCore")["usr_user_core_ids"]);
			Assert.Contains("lbTitle \"Sold\"", game.Run("show"));
		}
	}

	[Fact]
	public void MaterialListShowsTheHeldMaterialsAndOpensOnesDetail()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickMaterial");
			// The escaped bracket matches each item entry that show prints, so three matches mean
			// three material rows are listed; the accessory and enhancement lists below are
			// counted the same way.
			Assert.Equal(3, Regex.Matches(game.Run("show"), @"\[MaterialListGridItem").Count);
			game.Run("tap MaterialListGridItem#2.OnTapItem");
			Assert.Contains("m_lblName \"material name 2\"", game.Run("show"));
			game.Run("tap MaterialDetail.OnClickSell");
			// The confirmation names the material from the second row, and the same id 2 must
			// reach material/sell.
			Assert.Contains("lbMessage \"Sell material name 2?\"", game.Run("show"));
			game.Run("tap PlaneDialog.OnClickRight");	// sell it
			Assert.Equal("2", Program.Server.GetLastRequest("material/sell")["sell_mst_material_ids"]);
		}
	}

	[Fact]
	public void AccessoryListShowsTheHeldAccessoriesAndOpensOnesDetail()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickAccessoryList");
			Assert.Equal(2, Regex.Matches(game.Run("show"), @"\[EquipListGridItem").Count);
			game.Run("tap EquipListGridItem#2.OnTapItem");
			Assert.Contains("m_lblName \"accessory name 2\"", game.Run("show"));
		}
	}

	[Fact]
	public void EnhancementItemListOpensAnItemsDetail()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickEnhancement");
			Assert.Equal(2, Regex.Matches(game.Run("show"), @"\[FoodListGridItem").Count);
			game.Run("tap FoodListGridItem#2.OnTapItem");
			Assert.Contains("m_lblName \"enhancement name 2\"", game.Run("show"));
			game.Run("tap EnhancementDetail.OnClickSell");
			Assert.Contains("lbMessage \"Sell enhancement name 2?\"", game.Run("show"));
			game.Run("tap PlaneDialog.OnClickRight");	// sell it
			// The second row's enhancement item is sold by its master id, sent under
			// sell_mst_enhance_ids.
			Assert.Equal("2", Program.Server.GetLastRequest("enhancement/sell")["sell_mst_enhance_ids"]);
		}
	}

	[Fact]
	public void MaterialBuildMapOpensTheOtherCreateConfirmAndCreatesIt()
	{
		using (GameSession game = OpenDepot())
		{
			game.Run("tap DepotMenu.OnClickAccessoryCreate");
			game.Run("tap GardenAccessoryCreateMenu.OnClockTutorialButtonSkip");	// the whole list, not only the tutorial's accessories
			game.Run("tap EquipCreateListGridItem#3.OnClickCreate");	// build map 3 makes material 3
			Assert.Contains("DepotOtherCreateConfirmMenu/m_LblName \"material name 3\"", game.Run("show"));

			game.Run("tap DepotOtherCreateConfirmMenu.OnClickCreate");
			Assert.Equal("3", Program.Server.GetLastRequest("garden/createAccessory")["mst_build_map_id"]);
			// After the creation the accessory creation menu is the active screen again.
			Assert.NotNull(game.Active<GardenAccessoryCreateMenu>());
		}
	}
}
