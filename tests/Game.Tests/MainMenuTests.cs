/*
 * Each test logs in as a returning user, opens one main-menu screen from the footer, header or My
 * Page, and checks both the request that screen sent and what it prints. The server's answers fix
 * the expected values: six units, gacha 1, present 1, mission 2 and user 10001. The moon purchase
 * is followed only as far as purchase/check.
 */
using Xunit;

/// <summary>The main-menu screens reached from My Page by a returning user.</summary>
public class MainMenuTests
{
	[Fact]
	public void UnitListShowsTheUsersUnitsAndATapOpensTheUnitsDetail()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickUnitList");
			game.Run("tap UnitMenu.OnClickUnitList");
			string list = game.Run("show");
			Assert.Contains("UnitListMenu/m_unitNum \"6/100\"", list);
			// The pattern counts grid items with or without a "#n" suffix, so all six rows are
			// counted.
			Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(list, @"\[UnitListGridItem(#\d)?: ").Count);

			// A tap without "#n" goes to the first row, whose unit is unit name 3.
			game.Run("tap UnitListGridItem.OnTapItem");
			Assert.NotNull(game.Active<UnitDetailMenu>());
			Assert.Contains("m_lblUnitName \"unit name 3\"", game.Run("show"));
		}
	}

	[Fact]
	public void GachaDrawWithCoinSendsGachaExecAndShowsTheDrawnUnit()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickGacha");
			// Without an index the first gacha button is tapped; it draws gacha 1 once the
			// dialog's right button confirms.
			game.Run("tap GachaExecBtn2.OnClickGachaStart");
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("1", Program.Server.GetLastRequest("gacha/exec")["mst_gacha_id"]);
			Assert.NotNull(game.Active<GachaResultDetailMenu>());
			Assert.Contains("GachaResultDetailMenu/m_unitName \"unit name 2\"", game.Run("show"));
		}
	}

	[Fact]
	public void MoonShopPurchasePassesTheCheckButTheStoreAnswersUnpaidAndNoMoonIsGranted()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap HeaderView.OnClickShop");
			game.Run("tap PlaneDialog.OnClickRight");	// 18歳以上です
			Assert.Contains("m_ItemName \"goods name 1\"", game.Run("show"));

			game.Run("tap SetShopItem.OnClickButton");

			// purchase/check passes (no error dialog); the store stand-in answers unpaid, so no receipt reaches purchase/buyMoon.
			Assert.Equal("10001", Program.Server.GetLastRequest("purchase/check")["usr_user_id"]);
			// No active PlaneDialog means purchase/check raised no error.
			Assert.Null(game.Active<PlaneDialog>());
			Assert.Null(Program.Server.GetLastRequest("purchase/buyMoon"));
			// The header's coin count stays at 0 because nothing was granted.
			Assert.Contains("HeaderView/m_highCoinNum \"0\"", game.Run("show"));
		}
	}

	[Fact]
	public void PresentBoxListsThePresentsAndReceivesOne()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap MyPageMenu.OnClickPresentGet");
			Assert.Contains("m_Detail \"present 2\"", game.Run("show"));

			// The first present row, confirmed with the dialog's centre button, receives message
			// id 1.
			game.Run("tap MessageListItem.OnClickButton");
			game.Run("tap MessageDialog.OnClickCenter");

			Assert.Equal("1", Program.Server.GetLastRequest("message/receivePresent")["usr_user_message_id"]);
			Assert.Contains("lbMessage \"Received.\"", game.Run("show"));
		}
	}

	[Fact]
	public void FriendListAsksTheServerForTheUsersFriendsAndListsThem()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap MyPageMenu.OnClickPresentGet");
			// The follow list is reached through the present box's menu and sends
			// user/friendSearch when it opens.
			game.Run("tap MessageMenu.OnClickFollowUserList");

			Assert.NotNull(Program.Server.GetLastRequest("user/friendSearch"));
			Assert.NotNull(game.Active<FriendListMenu>());
			string screen = game.Run("show");
			Assert.Contains("m_ValUserName \"user name 1\"", screen);
			Assert.Contains("m_ValUserName \"user name 2\"", screen);
		}
	}

	[Fact]
	public void ShopTopListsTheServersShopsAndABannerOpensThatShop()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickShop");
			Assert.NotNull(Program.Server.GetLastRequest("shop/shopList"));
			Assert.NotNull(game.Active<ShopMainMenu>());
			// Assert.Single demands exactly one shop banner. The tap below opens it through the
			// same age dialog as the header's shop button.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(game.Run("show"), @"\[SetShopMainItem: "));

			game.Run("tap SetShopMainItem.OnClickButton");
			game.Run("tap PlaneDialog.OnClickRight");	// 18歳以上です
			Assert.NotNull(game.Active<ShopMenuMoon>());
			Assert.Contains("m_ItemName \"goods name 1\"", game.Run("show"));
		}
	}

	[Fact]
	public void MissionMenuListsTheServersMissionsAndReceivesAClearedOnesReward()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap MyPageMenu.OnClickMission");
			Assert.NotNull(game.Active<MyPageMissionMenu>());
			string screen = game.Run("show");
			Assert.Contains("mission desc 1\"", screen);
			Assert.Contains("mission desc 2\"", screen);

			game.Run("tap MissionListItem.OnClickButton");	// 達成済み・未受領が先頭に並ぶ
			// The receive request names mission 2, the row listed first.
			Assert.Equal("2", Program.Server.GetLastRequest("mission/receiveMission")["usr_user_reg_mission_id"]);
		}
	}

	[Fact]
	public void ProfileShowsTheUsersOwnProfileAndSavesAnEditedName()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap HeaderView.OnClickProfile");
			Assert.NotNull(game.Active<OtherProfileMenu>());
			Assert.Equal("10001", Program.Server.GetLastRequest("user/profile")["target_usr_user_id"]);
			Assert.Contains("m_lblComment \"user comment 1\"", game.Run("show"));

			// The type command fills the name field before the save button reads it.
			game.Run("type OtherProfileMenu.m_InputName New Name");
			game.Run("tap OtherProfileMenu.OnClickSave");
			Assert.Equal("New Name", Program.Server.GetLastRequest("user/profileUpdate")["user_name"]);
			// The save also updates the player's local data, not only the request.
			Assert.Equal("New Name", SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName);
		}
	}

	[Fact]
	public void PowerUpFeedsTheChosenFoodToTheChosenBaseAndShowsTheResult()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickUnitList");
			game.Run("tap UnitMenu.OnClickPowerUp");
			game.Run("tap UnitPowerUpMenu.OnClickSelectBase");
			// The first row of the list becomes the base unit.
			game.Run("tap UnitListGridItem.OnTapItem");
			Assert.Contains("UnitPowerUpMenu/m_lblBaseUnitName \"unit name 3\"", game.Run("show"));

			game.Run("tap UnitPowerUpMenu.OnClickSelectFood");
			game.Run("tap FoodListGridItem.OnTapItem");
			// OK confirms the chosen food before the power-up button sends composite/enhancement.
			game.Run("tap UnitSelectMultiPowerUpMenu.OnClickOK");
			game.Run("tap UnitPowerUpMenu.OnClickPowerUp");

			System.Collections.Generic.Dictionary<string, string> request = Program.Server.GetLastRequest("composite/enhancement");
			Assert.Equal("4", request["base_user_unit_id"]);	// unit name 3's spare, listed first
			// The one food chosen is sent as enhancement id 1.
			Assert.Equal("1", request["mst_enhancement_ids"]);
			Assert.NotNull(game.Active<UnitPreResultPowerUpMenu>());
			Assert.Contains("UnitPreResultPowerUpMenu/m_unitName \"unit name 3\"", game.Run("show"));
		}
	}
}
