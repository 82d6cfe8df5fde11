/*
 * Each test logs in as a returning user and walks the menus with tap and type commands, then
 * checks the request the server last recorded, the active screen and the shown text. One test
 * changes a wall unit of deck 1 and reads the deck update sent on return, one lists the server's
 * items, and one searches for a user by typed text.
 */
using System.Linq;
using Xunit;

/// <summary>Party editing, the item list and the user search of a returning user.</summary>
public class PartyItemTests
{
	[Fact]
	public void ChangingAWallUnitOfTheFirstDeckSendsTheDeckUpdateWithTheChosenUnit()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap FooterView.OnClickUnitList");
			game.Run("tap UnitMenu.OnClickParty");
			game.Run("tap UnitPartyPrepareInit.OnClickWall");
			Assert.NotNull(game.Active<UnitPartyEditMenu>());

			// The first wall slot of deck 1 (empty) is touched: its private OnClick is NGUI's touch message.
			game.Run("tap UnitPartyWallUnit#3.OnClick");
			Assert.NotNull(game.Active<UnitSelectWallUnitMenu>());
			game.Run("tap UnitListGridItem.OnTapItem");	// unit 4 (★★★, in no party), listed first
			Assert.NotNull(game.Active<UnitPartyEditMenu>());
			// Leaving the edit menu is what sends deck/update, so the request is checked only
			// after this tap.
			game.Run("tap UnitPartyEditMenu.OnClickReturn");

			// Only the part before the first '-' is compared, and it must now hold unit 4. The
			// rest of the ids is left unchecked.
			Assert.StartsWith("1,1,4,0,0,0,0-", Program.Server.GetLastRequest("deck/update")["user_wall_unit_ids"]);
			Assert.NotNull(game.Active<UnitPartyMenu>());
		}
	}

	[Fact]
	public void TheItemListShowsTheServersItems()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap FooterView.OnClickMenuList");
			game.Run("tap OtherMenuGridItem.OnTapItem Items");

			Assert.NotNull(game.Active<ItemMenu>());
			string screen = game.Run("show");
			// Both names come from the server's item rows, so the list was filled from its answer.
			Assert.Contains("m_ItemName \"item name 1\"", screen);
			Assert.Contains("m_ItemName \"item name 2\"", screen);
		}
	}

	[Fact]
	public void UserSearchSendsTheTypedTextAndShowsTheFoundUser()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap FooterView.OnClickMenuList");
			game.Run("tap OtherMenuGridItem.OnTapItem User search");
			game.Run("tap FriendSearchSelectDialog.OnClickUserSearch");
			game.Run("type OtherUserSearchMenu.m_Input 10002");
			game.Run("tap OtherUserSearchMenu.OnClickSearch");

			// The typed text goes out unchanged as user_name, and the result screen shows the
			// found user under the same name.
			Assert.Equal("10002", Program.Server.GetLastRequest("user/search")["user_name"]);
			Assert.NotNull(game.Active<OtherUserSearchResultMenu>());
			string screen = game.Run("show");
			Assert.Contains("m_ValUserName \"10002\"", screen);
		}
	}
}
