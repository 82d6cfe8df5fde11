/*
 * The story test follows a quest's prologue from the quest list to the quest scene, tapping
 * through each line. The data download test deletes the cached master data and checks the full
 * download that follows. The transfer code test and the code entry test under Others type text and
 * check that it was sent and that the server's answer is shown. The last test starts at the title
 * without logging in, takes over an account by code and password, and checks the login that
 * follows.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class StoryDownloadTests
{
	[Fact]
	public void AQuestsPrologueStoryPlaysLineByLineToItsEndAndTheQuestBegins()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickQuest");
			game.Run("tap PlaneDialog.OnClickLeft");
			game.Run("tap WorldItem.OnClickItem");
			game.Run("tap QuestAreaMenuGridListItem.OnTapItem");
			game.Run("tap QuestListGridItem.OnClickEasy");
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
			Assert.Equal("Story", UnityEngine.Application.loadedLevelName);

			// What the story screen shows before each tap (a tap shows the whole line, the next one goes on).
			List<string> shown = new List<string>();
			// Up to 10 taps. Before each tap the texts of all labels under the story menu are
			// collected. The loop ends early once the story menu is gone.
			for (int i = 0; i < 10 && game.Active<StoryScenarioMenu>() != null; i++)
			{
				shown.AddRange(game.Active<StoryScenarioMenu>().GetComponentsInChildren<UILabel>().Select(l => l.text));
				game.Run("tap ScenarioEditor.OnClickText");
			}

			// On a list, Assert.Contains compares whole items, so each expected text must be one
			// label's full text, such as the speaker's name "Knight" on its own.
			Assert.Contains("The castle gate stands open.", shown);
			Assert.Contains("Knight", shown);
			Assert.Contains("Princess, the wolves are coming!", shown);
			Assert.Contains("Then we ride out at dawn.", shown);
			Assert.Equal("Quest", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<QuestMenu>());
		}
	}

	[Fact]
	public void DataDownloadFromTheOtherMenuSavesTheMasterTablesAndTheyAnswerWithTheServersRows()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			string masterData = Path.Combine(game.DataPath, "DataCache", "masterdata");
			// Removing the master data folder makes the client report master_version "0" and
			// download every table again.
			Directory.Delete(masterData, true);

			game.Run("tap FooterView.OnClickMenuList");
			// "#9" picks the grid item by its place on the screen, not by its label.
			game.Run("tap OtherMenuGridItem#9.OnTapItem");	// Data download
			// The right button confirms the download.
			game.Run("tap PlaneDialog.OnClickRight");

			Assert.Equal("0", Program.Server.GetLastRequest("download/downloadList")["master_version"]);
			Assert.True(File.Exists(Path.Combine(masterData, "item")));
			// MasterItem reads the saved "item" table, so a name from the server's rows proves the
			// file was written and loaded.
			Assert.Equal("item name 2", MasterItem.Get("2").name);
			// The master version stored after the download is 1.
			Assert.Equal(1, SingletonMonoBehaviour<PlayerManager>.Instance.GetMasterVersion());
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}

	[Fact]
	public void IssuingATransferCodeSendsThePasswordAndShowsTheServersCode()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap FooterView.OnClickMenuList");
			game.Run("tap OtherMenuGridItem#10.OnTapItem");	// Data transfer

			game.Run("type IssuanceCodeMenu.m_InputObj pass1234");
			game.Run("tap IssuanceCodeMenu.OnClickSendPass");

			// The typed password goes out unchanged as user_password.
			Assert.Equal("pass1234", Program.Server.GetLastRequest("user/issuanceCode")["user_password"]);
			// In the shown text the code and password form one quoted string, with an escaped \n
			// between them.
			Assert.Contains("\"Code: ST10001\\nPassword: pass1234\"", game.Run("show"));
			Assert.NotNull(game.Active<IssuanceCodeCompleteMenu>());
		}
	}

	[Fact]
	public void EnteringACodeUnderOthersSendsItAndShowsTheServersMessage()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap FooterView.OnClickMenuList");
			game.Run("tap OtherMenuGridItem.OnTapItem Others");
			game.Run("tap OtherEtcMenuGridItem.OnTapItem Enter a code");

			game.Run("type CodeInputMenu.m_InputObj CAMP2026");
			game.Run("tap CodeInputMenu.OnClickSendCode");

			// The typed code goes out as campaign_code. The server's message is shown while
			// OtherMenu stays active.
			Assert.Equal("CAMP2026", Program.Server.GetLastRequest("campaign/receive")["campaign_code"]);
			Assert.Contains("\"Code CAMP2026 received\"", game.Run("show"));
			Assert.NotNull(game.Active<OtherMenu>());
		}
	}

	[Fact]
	public void EnteringATransferCodeOnTheTitleSendsItAndTheDeviceLogsInWithTheReturnedAccount()
	{
		using (GameSession game = new GameSession())
		{
			// No login comes first, so the test starts on the title screen.
			game.Run("tap TitleMainMenu.OnClickInherit");
			game.Run("type InputTextDataTakeoverDialog.m_Input1 ABCD1234");
			game.Run("type InputTextDataTakeoverDialog.m_Input2 pass99");
			game.Run("tap InputTextDataTakeoverDialog.OnClickEntry");
			// The right button confirms the takeover and sends user/loginPw.
			game.Run("tap PlaneDialog.OnClickRight");

			Dictionary<string, string> sent = Program.Server.GetLastRequest("user/loginPw");
			Assert.Equal("ABCD1234", sent["transfer_code"]);
			Assert.Equal("pass99", sent["user_password"]);
			Assert.Contains("\"Transferred.\"", game.Run("show"));

			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap TitleMainMenu.OnClickGameStart");

			// The next game start logs in with the ulh of account 10002, so the device now uses
			// the account the takeover returned.
			Assert.Equal("stand-in-login-hash-10002", Program.Server.GetLastRequest("user/login")["ulh"]);
			Assert.NotNull(game.Active<MyPageMenu>());
		}
	}
}
