/*
 * Each test drives the game through a GameSession with text commands: "tap" presses a screen's
 * handler, "type" fills an input, and "show" returns the screen as text. After logging in as a
 * returning user, a test checks three things: the last request the server recorded for an
 * endpoint, which screen is active, and what the shown text contains. The settings test also
 * restarts the program, to check that its changes reach the saved player config rather than only
 * memory.
 */
using Xunit;

/// <summary>The Other menu's screens: settings, its web pages, the profile's name, achievements and thumbnail.</summary>
public class OtherMenuTests
{
	[Fact]
	public void SettingsKeepAVolumeChangeAndRegisterThePushFlagAndEachWebPageShowsItsOwnAddress()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap FooterView.OnClickMenuList");
			game.Run("tap OtherMenuGridItem.OnTapItem Settings");
			// Opening the settings must ask the server for the push setting. Its label starts at
			// "ON", and the push tap below flips it.
			Assert.NotNull(Program.Server.GetLastRequest("push/getSetting"));
			Assert.Contains("OtherSettingMenu/m_lblPush \"ON\"", game.Run("show"));

			// Setting the slider to 0.5 changes the sound manager's BGM master volume at once,
			// before any save or return.
			game.Run("type SettingMenu.m_BgmSlider 0.5");
			Assert.Equal(0.5f, OokamiSoundManager.GetMasterVolume(eSoundKind.BGM));
			game.Run("tap OtherSettingMenu.OnClickPush");
			// Push was ON, so one tap registers it as off, sent as push_flag "0".
			Assert.Equal("0", Program.Server.GetLastRequest("push/registPushFlag")["push_flag"]);
			game.Run("tap OtherSettingMenu.OnClickReturn");
			// Return leads back to OtherMenu, whose grid the web page taps below use.
			Assert.NotNull(game.Active<OtherMenu>());

			// one web page after another, each shows its own address
			game.Run("tap OtherMenuGridItem.OnTapItem Help");
			// Only the start of each page's address is checked. Help is opened straight from the
			// grid, while terms and privacy are reached through the Others submenu.
			Assert.Contains("<https://api.example/help/index/", game.Run("show"));
			game.Run("tap WebViewMenu.OnClickReturn");
			game.Run("tap OtherMenuGridItem.OnTapItem Others");
			game.Run("tap OtherEtcMenuGridItem.OnTapItem Terms");
			Assert.Contains("<https://api.example/Mention/agreement/", game.Run("show"));
			game.Run("tap WebViewMenu.OnClickReturn");
			// Returning from the terms page lands in the Others submenu again, so privacy is
			// tapped there without reopening it.
			game.Run("tap OtherEtcMenuGridItem.OnTapItem Privacy policy");
			Assert.Contains("<https://api.example/contract/privacy/", game.Run("show"));

			// Started again, the program reads the settings back from the config file.
			Program.Shutdown();
			// Boot reloads the player config, so 0.5 and IsPush false can only pass if both
			// changes were saved.
			Program.Boot();
			PlayerConfigData config = SingletonMonoBehaviour<PlayerManager>.Instance.GetPlayerConfigData();
			Assert.Equal(0.5f, config.VolBGM);
			Assert.False(config.IsPush);
		}
	}

	[Fact]
	public void AnEmptyNameIsNotSavedAndAchievementsAreListedByGroupAndAReleasedOneIsSet()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap HeaderView.OnClickProfile");
			// Typing nothing leaves the name empty. Save then opens a PlaneDialog and sends no
			// profileUpdate.
			game.Run("type OtherProfileMenu.m_InputName");
			game.Run("tap OtherProfileMenu.OnClickSave");
			Assert.NotNull(game.Active<PlaneDialog>());
			Assert.Null(Program.Server.GetLastRequest("user/profileUpdate"));
			// Closing the dialog leaves the profile menu open for the achievement button.
			game.Run("tap PlaneDialog.OnClickCenter");

			game.Run("tap OtherProfileMenu.OnClickAchievement");
			string notReleased = game.Run("show");
			// Unreleased achievements show their progress as done/needed, here 3/5 and 1/5.
			Assert.Contains("m_GetToProgress \"3/5\"", notReleased);
			Assert.Contains("m_GetToProgress \"1/5\"", notReleased);

			game.Run("tap AchievementMenu.OnClickTriggerBtn");
			// The trigger button first shows the achievement already set, "achievement name 1".
			Assert.Contains("m_BtnLabel \"achievement name 1\"", game.Run("show"));
			game.Run("tap SetAchievementItem.OnTapItem achievement name 2");
			game.Run("tap AchievementSettingDialog.OnClickEntry");

			// The request carries the user-side id "12", while the local player data records
			// master id 2.
			Assert.Equal("12", Program.Server.GetLastRequest("user/profileUpdate")["usr_user_achievement_id"]);
			Assert.Equal(2, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().MstAchievementId);
		}
	}

	[Fact]
	public void ChoosingAThumbnailSendsItsUnitAndConfirms()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();

			game.Run("tap HeaderView.OnClickProfile");
			game.Run("tap OtherProfileMenu.OnClickThumbnail");
			// Picking unit No.2 opens a dialog whose right button confirms. Only then are
			// mst_unit_id "2" and the confirmation message checked.
			game.Run("tap OtherUnitBookListItem.OnTapItem No.2");
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("2", Program.Server.GetLastRequest("user/changeThum")["mst_unit_id"]);
			Assert.Contains("アイコンを設定しました。", game.Run("show"));
		}
	}
}
