using System.Linq;
using Xunit;

/// <summary>Party editing, the item list and the user search of a returning user.</summary>
public class PartyItemTests
{
	// Taps the button of that type that shows this text (the buttons of a list are alike but for their labels).
	static void Tap<T>(GameSession game, string text, System.Action<T> handler) where T : UnityEngine.Component
	{
		handler(UnityEngine.Object.FindObjectsOfType<T>()
			.First(c => c.gameObject.activeInHierarchy && c.GetComponentsInChildren<UILabel>().Any(l => l.text == text)));
		game.Run("frames 1");
	}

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

			// The first wall slot of deck 1 (unit 1) is tapped, as the touch panel sends the tap to it.
			UnityEngine.Object.FindObjectsOfType<UnitPartyEditUnit>().First(u => u.m_party != null && u.m_party.PartyNo == 1).m_wall.m_wallUnits[1].gameObject.SendMessage("OnClick");
			game.Run("frames 1");
			Assert.NotNull(game.Active<UnitSelectWallUnitMenu>());
			UnityEngine.Object.FindObjectsOfType<UnitListGridItem>().First(i => i.gameObject.activeInHierarchy && i.m_param != null && i.m_param.UserUnitId == 3).OnTapItem();
			game.Run("frames 1");
			Assert.NotNull(game.Active<UnitPartyEditMenu>());
			game.Run("tap UnitPartyEditMenu.OnClickReturn");

			Assert.StartsWith("1,1,3,2,0,0,0-", Program.Server.GetLastRequest("deck/update")["user_wall_unit_ids"]);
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
			Tap<OtherMenuGridItem>(game, "Items", item => item.OnTapItem());

			Assert.NotNull(game.Active<ItemMenu>());
			string screen = game.Run("show");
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
			Tap<OtherMenuGridItem>(game, "User search", item => item.OnTapItem());
			game.Run("tap FriendSearchSelectDialog.OnClickUserSearch");
			game.Run("type OtherUserSearchMenu.m_Input 10002");
			game.Run("tap OtherUserSearchMenu.OnClickSearch");

			Assert.Equal("10002", Program.Server.GetLastRequest("user/search")["user_name"]);
			Assert.NotNull(game.Active<OtherUserSearchResultMenu>());
			string screen = game.Run("show");
			Assert.Contains("m_ValUserName \"10002\"", screen);
		}
	}
}
