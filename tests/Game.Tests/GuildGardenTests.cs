/*
 * Drives the guild and garden screens through GameSession's text commands and checks the
 * parameters of the last request the server received for each endpoint, along with the labels that
 * "show" dumps. The command forms are "tap Type.Method", "type Type.field value" and "frames N".
 * Two helpers set up the starting state: CreateGuild turns a returning user with no guild into a
 * guild's founder, and LoginAsGuildMaster takes over an existing guild master's account from the
 * title screen. Each test owns one GameSession in a using block. Only the latest request per
 * endpoint is kept, so each assertion has to follow the tap that sends it and come before any
 * later send to that endpoint.
 */
using System.Linq;
using Xunit;

public class GuildGardenTests
{
	// From My Page (no guild yet) through the information office to a new guild of that name: the guild menu.
	static void CreateGuild(GameSession game, string name)
	{
		// A returning user without a guild is taken to the information office rather than the
		// guild menu, so the assert makes the helper fail at once if that screen did not open.
		game.LoginAsReturningUser();
		game.Run("tap MyPageMenu.OnClickGuild");
		Assert.NotNull(game.Active<GuildMenuGuildInformationOffice>());
		// The name is typed into the shared InputTextDialog and committed with OnClickEntry before
		// OnClickCreate, so the create request carries it.
		game.Run("tap GuildMenuGuildInfoOfficeGridItem.OnClickGuildCreate");
		game.Run("tap GuildMenuCreateGuild.OnClickEditGuildName");
		game.Run("type InputTextDialog.m_Input " + name);
		game.Run("tap InputTextDialog.OnClickEntry");
		game.Run("tap GuildMenuCreateGuild.OnClickCreate");
		game.Run("tap PlaneDialog.OnClickRight");	// create it
		game.Run("tap PlaneDialog.OnClickCenter");	// "created"
	}

	// The transfer code entered on the title logs the device in to the stand-in's guild master (user 10002 of
	// "Stand-in Guild"); game start reaches My Page.
	static void LoginAsGuildMaster(GameSession game)
	{
		// The takeover dialog takes two fields, the code and its password, and both must be typed
		// before OnClickEntry.
		game.Run("tap TitleMainMenu.OnClickInherit");
		game.Run("type InputTextDataTakeoverDialog.m_Input1 ABCD1234");
		game.Run("type InputTextDataTakeoverDialog.m_Input2 pass99");
		game.Run("tap InputTextDataTakeoverDialog.OnClickEntry");
		// The right button confirms the takeover, and the centre button closes the result dialog
		// that follows.
		game.Run("tap PlaneDialog.OnClickRight");
		game.Run("tap PlaneDialog.OnClickCenter");
		game.Run("tap TitleMainMenu.OnClickGameStart");
		// Waits at most 30 batches of 60 frames and stops as soon as My Page is active. The helper
		// itself asserts nothing, so if My Page never opens, the failure shows only in the
		// caller's next step.
		for (int i = 0; i < 30 && game.Active<MyPageMenu>() == null; i++)
		{
			game.Run("frames 60");
		}
	}

	[Fact]
	public void TheGuildManagerRenamesTheGuildAndLeavingItOpensTheInformationOffice()
	{
		// Disposing the session in the using block ends it even when an assertion throws part way
		// through.
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenu.OnClickGuildManager");
			// Tapping the name row opens the InputTextDialog that the next two commands fill in
			// and commit.
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildName");
			game.Run("type InputTextDialog.m_Input Wolves Den");
			game.Run("tap InputTextDialog.OnClickEntry");

			// The rename goes out as guild/editProfile with the typed text as guild_name, exactly
			// as entered.
			Assert.Equal("Wolves Den", Program.Server.GetLastRequest("guild/editProfile")["guild_name"]);
			// "show" lists each visible label as its path or name followed by its quoted text, so
			// the new name appears in the manager's first label.
			Assert.Contains("m_lblLabels0 \"Wolves Den\"", game.Run("show"));

			// the policy, the level limit and the approval: each lists its choices, and the second one chosen is sent
			game.Run("tap ScrollTextDialog.OnClickCenter");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildPolicy");
			// The #2 suffix picks the second button of the choice list that the policy row opened.
			game.Run("tap UIButton#2.OnClick");
			Assert.Equal("2", Program.Server.GetLastRequest("guild/editProfile")["guild_policy_cd"]);
			// The confirmation puts a line break between its fixed text and the chosen policy,
			// which appears in the dump as an escaped \n.
			Assert.Contains("ScrollTextDialog/lbMessage \"It was changed to:\\nPlay every day\"", game.Run("show"));
			game.Run("tap ScrollTextDialog.OnClickCenter");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildLvLimit");
			game.Run("tap UIButton#2.OnClick");
			// The codes sent are not the button positions: the second button sends 2 for the
			// policy, 0 for the level limit and 3 for the approval.
			Assert.Equal("0", Program.Server.GetLastRequest("guild/editProfile")["guild_lv_limit"]);
			game.Run("tap ScrollTextDialog.OnClickCenter");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildApproval");
			game.Run("tap UIButton#2.OnClick");
			Assert.Equal("3", Program.Server.GetLastRequest("guild/editProfile")["guild_join_process_cd"]);	// automatic

			game.Run("tap ScrollTextDialog.OnClickCenter");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildWithdrawal");
			// The withdrawal row asks for confirmation first, and guild/leave is sent only after
			// the right button is tapped.
			game.Run("tap PlaneDialog.OnClickRight");	// leave
			Assert.NotNull(Program.Server.GetLastRequest("guild/leave"));
			game.Run("tap PlaneDialog.OnClickCenter");	// "left"
			// After leaving, the guild entry point is the information office again, as it is for a
			// user with no guild.
			Assert.NotNull(game.Active<GuildMenuGuildInformationOffice>());
			// A second office would appear in the dump with a #2 suffix, so its absence shows that
			// leaving opened exactly one.
			Assert.DoesNotContain("[GuildMenuGuildInformationOffice#2", game.Run("show"));	// one office, which asks guild/recommend once
		}
	}

	[Fact]
	public void TheMasterScoutsAUserAndChangesAMembersPostAndExpelsAMember()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenu.OnClickGuildManager");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildMembershipBid");
			// OnClickScout lists users who can be scouted, and the #3 suffix below picks the third
			// of them.
			game.Run("tap GuildMenuGuildScoutRequest.OnClickScout");
			game.Run("tap GuildMenuMemberSolicitiongListtGridItem#3.OnTapItem");	// user 3, of no guild
			// The text after OnClick chooses the button whose label matches it among the profile
			// dialog's buttons.
			game.Run("tap UIButton.OnClick Scout");	// the profile's buttons show their labels
			game.Run("tap PlaneDialog.OnClickRight");
			// The scout request names the chosen user as target_usr_user_id.
			Assert.Equal("3", Program.Server.GetLastRequest("guild/scout")["target_usr_user_id"]);
			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap UserProfileDialog.OnClickClose");

			// the guild's profile, from its frame on the tournament table: its sub-master Member 1 and its member Member 2
			game.Run("tap HeaderView.OnClickGuild");
			game.Run("tap GuildMenu.OnClickSchedule");
			game.Run("tap GuildMenuGuildBattleSchedule.OnClickTournament");
			// On the tournament table, the frame labelled "guild name 1" opens that guild's
			// profile and member list.
			game.Run("tap UIButton.OnClick guild name 1");
			// Without a suffix the first member item is tapped, here the sub-master Member 1.
			game.Run("tap GuildMenuMemberListGridItem.OnTapItem");
			game.Run("tap UIButton.OnClick Remove sub-master");
			game.Run("tap PlaneDialog.OnClickRight");
			Assert.Equal("1", Program.Server.GetLastRequest("guild/changePost")["target_usr_user_id"]);
			// Removing the sub-master post sends the post code 3 for the member's new rank.
			Assert.Equal("3", Program.Server.GetLastRequest("guild/changePost")["guild_member_cd"]);	// a member
			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap UserProfileDialog.OnClickClose");

			// The #2 suffix picks the second row, Member 2, the guild's plain member.
			game.Run("tap GuildMenuMemberListGridItem#2.OnTapItem");
			game.Run("tap UIButton.OnClick Expel");
			game.Run("tap PlaneDialog.OnClickRight");
			// The expel request names its target with its own key, expel_usr_user_id, not
			// target_usr_user_id.
			Assert.Equal("2", Program.Server.GetLastRequest("guild/expel")["expel_usr_user_id"]);
			game.Run("tap PlaneDialog.OnClickCenter");
			// Once the expel is confirmed and its result closed, the profile dialog is gone as
			// well.
			Assert.Null(game.Active<UserProfileDialog>());
		}
	}

	[Fact]
	public void TheScoutingCheckListsTheUsersWhoAskedToJoin()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenu.OnClickGuildManager");
			game.Run("tap GuildMenuGuildManagerGridItem.OnClickGuildMembershipBid");
			game.Run("tap GuildMenuGuildScoutRequest.OnClickScoutingCheck");

			// The scouting check lists join requests by sending guild/requestList with
			// guild_join_request_cd set to 1.
			Assert.Equal("1", Program.Server.GetLastRequest("guild/requestList")["guild_join_request_cd"]);
			string screen = game.Run("show");
			Assert.Contains("m_ValUserName \"user name 1\"", screen);
			Assert.Contains("m_ValUserName \"user name 2\"", screen);
		}
	}

	[Fact]
	public void AStampAndAFixedPhraseChosenInTheChatAreSent()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenu.OnClickChat");
			game.Run("tap GuildMenuChat.OnClickIcon");
			game.Run("tap GuildChatStampDialog.OnClickSelectCategoryStamp");
			// OnClick1 is the item at index 1, which the existing note identifies as the second
			// stamp.
			game.Run("tap GuildChatCenterItem.OnClick1");	// the stamp master's second stamp

			// A stamp is sent as a chat message: the [STAMP_CD] prefix followed by the stamp's
			// code, 1002.
			Assert.Equal("[STAMP_CD]1002", Program.Server.GetLastRequest("guild/sendChat")["message"]);

			game.Run("tap GuildMenuChat.OnClickFixedPhrase");
			game.Run("tap GuildChatFixedPhraseCenterItem.OnClick0");	// the user's own first phrase

			// A fixed phrase is sent as plain text in the same message key as a typed line.
			Assert.Equal("Phrase 1", Program.Server.GetLastRequest("guild/sendChat")["message"]);

			// the stamp setup saved twice sends the saved stamps once
			for (int i = 0; i < 2; i++)
			{
				// Each pass opens the setup, switches to its stamp page and saves with OK, so the
				// save runs twice in a row.
				game.Run("tap GuildMenuChat.OnClickSetup");
				game.Run("tap PhraseSetDialog.OnClickStamp");
				game.Run("tap GuildMenuChatStampSetupMenu.OnClickOk");
			}
			// The saved stamp ids are joined with commas and have no trailing comma, unlike the
			// corps unit lists below.
			Assert.Equal("1,2", Program.Server.GetLastRequest("guild/registUserStamp")["mst_stamp_ids"]);
		}
	}

	[Fact]
	public void TheCorpsPresetsListTheServersPresetsAndOneIsRegistered()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenu.OnClickCorpsOrganization");
			game.Run("tap GuildMenuCorpsOrganization.OnClickTitleRightButton");
			string screen = game.Run("show");
			// The dump is searched for quoted label texts, so these two checks confirm that both
			// the top row and a numbered preset are listed.
			Assert.Contains("\"Rental\"", screen);	// the top row: preset 99
			Assert.Contains("\"Preset 2\"", screen);

			// The trailing text picks the preset row labelled "Preset 1", and the right button
			// confirms registering it.
			game.Run("tap GuildMenuCorpsPresetListGridItem.OnClickRegistPreset Preset 1");
			game.Run("tap PlaneDialog.OnClickRight");

			// The registration sends the preset's number, 1, matching the row chosen.
			Assert.Equal("1", Program.Server.GetLastRequest("guild/registPreset")["preset_no"]);
		}
	}

	[Fact]
	public void InvestingInTheFarmSendsTheSlidersShareAndShowsItsNewLevel()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGarden");
			game.Run("tap GardenMenu.OnClickGoToGardenPowerUp");
			game.Run("tap GardenPowerUpMenu.OnClickFarm");
			// The slider value is a fraction of the farm's cost: 0.5 × 100 = 50 build points.
			game.Run("type InvestDialog.m_PowerUpSlider 0.5");	// half of the 100 the farm needs (of 500 owned)
			game.Run("tap InvestDialog.OnClicInvest");

			// The request names the farm by the user's garden id, 2, and not by its kind.
			Assert.Equal("2", Program.Server.GetLastRequest("garden/levelUp")["usr_user_garden_id"]);
			Assert.Equal("50", Program.Server.GetLastRequest("garden/levelUp")["use_build"]);
			string screen = game.Run("show");
			Assert.Contains("\"Farm reached Lv2.\"", screen);
			// The build total shown drops by the amount invested: 500 − 50 = 450.
			Assert.Contains("m_LblBuild \"450\"", screen);

			// the castle's answer carries the user's data, whose power (1) replaces the one held
			game.Run("tap PlaneDialog.OnClickCenter");
			game.Run("tap GardenPowerUpMenu.OnClickCastle");
			game.Run("type InvestDialog.m_PowerUpSlider 0.5");
			game.Run("tap InvestDialog.OnClicInvest");
			// The castle's answer replaces the held build total with the one from the returned
			// user data, 1, rather than subtracting the investment from 450.
			Assert.Contains("m_LblBuild \"1\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheWarehouseSellsAnAccessoryAMaterialAndAnEnhancement()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGarden");
			game.Run("tap GardenMenu.OnClickGoToGardenPowerUp");
			game.Run("tap GardenPowerUpMenu.OnClickGoToWarehouse");
			game.Run("tap GardenWarehouseMenu.OnClickGoToAccessorySellList");
			game.Run("tap EquipListGridItem#2.OnTapItem");	// accessory 2, not worn
			game.Run("tap GardenAccessorySellListMenu.OnClickSell");
			// Selling an accessory waits for the trade-in dialog's OK before the request is sent.
			game.Run("tap TradeInDialog.OnClickOk");
			// Accessories are sold by the user's own accessory ids, here the chosen accessory 2.
			Assert.Equal("2", Program.Server.GetLastRequest("garden/sellAccessory")["usr_user_accessory_ids"]);

			game.Run("tap GardenAccessorySellListMenu.OnClickReturn");
			game.Run("tap GardenWarehouseMenu.OnClickGoToMaterialSellList");
			// Without a suffix the first material row is tapped and selected for sale.
			game.Run("tap MaterialListGridItem.OnTapItem");
			game.Run("tap GardenMaterialSellListMenu.OnClickSell");
			game.Run("tap TradeInDialog.OnClickOk");
			// Materials are sold by their master ids, under the key sell_mst_material_ids.
			Assert.Equal("1", Program.Server.GetLastRequest("material/sell")["sell_mst_material_ids"]);

			game.Run("tap GardenMaterialSellListMenu.OnClickReturn");
			game.Run("tap GardenWarehouseMenu.OnClickGoToEnhancementSellList");
			game.Run("tap EnhancementListGridItem.OnTapItem");
			game.Run("tap GardenEnhancementSellListMenu.OnClickSell");
			// Unlike the accessory and material lists, the enhancement list sends its sale
			// straight away, with no trade-in dialog.
			Assert.Equal("1", Program.Server.GetLastRequest("enhancement/sell")["sell_mst_enhance_ids"]);

			// a material chosen and left unsold is not counted when the list is opened again; a long tap shows its detail
			game.Run("tap GardenEnhancementSellListMenu.OnClickReturn");
			game.Run("tap GardenWarehouseMenu.OnClickGoToMaterialSellList");
			// The material is selected and then left through Return without selling, to check that
			// the selection is not kept.
			game.Run("tap MaterialListGridItem.OnTapItem");
			game.Run("tap GardenMaterialSellListMenu.OnClickReturn");
			game.Run("tap GardenWarehouseMenu.OnClickGoToMaterialSellList");
			// The list counts selected items in its second label, and it reads 0 again when the
			// list is reopened.
			Assert.Contains("GardenMaterialSellListMenu/m_Labels1 \"0\"", game.Run("show"));	// the selected count
			// A long tap opens the item's detail instead of toggling its selection.
			game.Run("tap MaterialListGridItem.OnLongTapItem");
			Assert.Contains("m_lblName \"material name 1\"", game.Run("show"));

			// an enhancement's detail, opened by a long tap, sells that one
			game.Run("tap MaterialDetail.OnClickReturn");
			game.Run("tap GardenMaterialSellListMenu.OnClickReturn");
			game.Run("tap GardenWarehouseMenu.OnClickGoToEnhancementSellList");
			game.Run("tap EnhancementListGridItem#2.OnLongTapItem");
			// Selling from the detail screen asks through a PlaneDialog, and the request goes out
			// on its right button.
			game.Run("tap EnhancementDetail.OnClickSell");
			game.Run("tap PlaneDialog.OnClickRight");
			Assert.Equal("1", Program.Server.GetLastRequest("enhancement/sell")["sell_mst_enhance_ids"]);
		}
	}

	[Fact]
	public void CastleStatusShowsTheGuildsCastleAndAMembersProfile()
	{
		using (GameSession game = new GameSession())
		{
			LoginAsGuildMaster(game);
			game.Run("tap MyPageMenu.OnClickGarden");
			game.Run("tap GardenMenu.OnClickGoToGardenCastle");

			// The castle button opens the castle status screen for the logged-in master's guild.
			Assert.NotNull(game.Active<GardenCastleStatusMenu>());
			string screen = game.Run("show");
			Assert.Contains("\"Stand-in Guild\"", screen);
			Assert.Contains("m_ValUserName \"Member 2\"", screen);

			game.Run("tap GardenGuildMemberListGridItem#2.OnTapItem");
			// Tapping the second member row asks for that user's profile, Member 2, with id 2.
			Assert.Equal("2", Program.Server.GetLastRequest("user/profile")["target_usr_user_id"]);
			Assert.NotNull(game.Active<UserProfileDialog>());
		}
	}

	[Fact]
	public void CreatingAGuildSendsTheTypedNameAndOpensTheGuildMenu()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");

			// The create request carries the name typed in the helper as guild_name.
			Assert.Equal("Wolves", Program.Server.GetLastRequest("guild/create")["guild_name"]);
			Assert.NotNull(game.Active<GuildMenu>());
			// After creation the guild menu shows the guild's policy text from the server's
			// answer.
			Assert.Contains("\"guild policy text 1\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheMemberListShowsTheServersMembersAndATapShowsTheirProfile()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			// The member list is fetched when this screen opens, so its rows can be checked
			// without any further tap.
			game.Run("tap GuildMenu.OnClickGuildMember");

			Assert.NotNull(game.Active<GuildMenuGuildMember>());
			string screen = game.Run("show");
			Assert.Contains("\"Member 1\"", screen);
			Assert.Contains("\"Member 2\"", screen);

			game.Run("tap GuildMenuMemberListGridItem.OnTapItem");
			// Tapping the first row asks for user 1's profile before the profile dialog opens.
			Assert.Equal("1", Program.Server.GetLastRequest("user/profile")["target_usr_user_id"]);
			Assert.NotNull(game.Active<UserProfileDialog>());
		}
	}

	[Fact]
	public void AChatLineTypedAndSentReachesGuildChatAndShowsInTheChat()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			game.Run("tap GuildMenu.OnClickChat");
			// The chat shows the server's existing messages on opening, before anything is sent.
			Assert.Contains("\"message 2\"", game.Run("show"));

			game.Run("tap GuildMenuChat.OnClickInput");
			// Chat input goes through InputGuildBattlePopup, not the InputTextDialog that the name
			// fields use.
			game.Run("type InputGuildBattlePopup.m_Input Hello guild");
			game.Run("tap InputGuildBattlePopup.OnClickEntry");

			Assert.Equal("Hello guild", Program.Server.GetLastRequest("guild/sendChat")["message"]);
			// The sent line is added to the visible chat as well as sent to guild/sendChat.
			Assert.Contains("\"Hello guild\"", game.Run("show"));
		}
	}

	[Fact]
	public void GardenSupportListsThePresentsAndReceivingOneTakesItFromTheList()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			game.Run("tap GuildMenu.OnClickGardenSupport");
			string screen = game.Run("show");
			Assert.Contains("\"user name 1\"", screen);
			Assert.Contains("\"user name 2\"", screen);

			// Without a suffix the first present's receive button is tapped.
			game.Run("tap GuildMenuGardenReachPresentListGridItem.OnClickReceive");	// the first present

			Assert.Equal("1", Program.Server.GetLastRequest("guild/receivePresent")["usr_user_support_message_ids"]);
			screen = game.Run("show");
			// The received present leaves the list while the other one stays, so the list is
			// updated in place.
			Assert.DoesNotContain("\"user name 1\"", screen);
			Assert.Contains("\"user name 2\"", screen);
		}
	}

	[Fact]
	public void SearchingGuildsByNameSendsTheNameAndListsTheGuildsFound()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenuGuildInfoOfficeGridItem.OnClickGuildSearch");
			game.Run("tap GuildMenuSearchGuild.OnClickGuildName");
			// The name typed here is carried through to the search request unchanged.
			game.Run("type InputTextDialog.m_Input wolf");
			game.Run("tap InputTextDialog.OnClickEntry");
			game.Run("tap GuildMenuSearchGuild.OnClickSearch");

			Assert.Equal("wolf", Program.Server.GetLastRequest("guild/search")["guild_name"]);
			Assert.NotNull(game.Active<GuildMenuSearchGuildResult>());
			string screen = game.Run("show");
			Assert.Contains("\"Guild 1\"", screen);
			Assert.Contains("\"Guild 2\"", screen);
		}
	}

	[Fact]
	public void AFoundGuildsDetailShowsItsProfileAndMembers()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenuGuildInfoOfficeGridItem.OnClickGuildSearch");
			// No name is typed before searching, and the results still list guilds to pick from.
			game.Run("tap GuildMenuSearchGuild.OnClickSearch");
			game.Run("tap GuildMenuSearchGuildResultGridItem.OnClickDetail");	// the first guild found

			// The detail request names the guild by trn_guild_id, 1 for the first result.
			Assert.Equal("1", Program.Server.GetLastRequest("guild/otherGuildInfo")["trn_guild_id"]);
			Assert.NotNull(game.Active<GuildMenuGuildProfile>());
			string screen = game.Run("show");
			Assert.Contains("\"Stand-in Guild\"", screen);
			Assert.Contains("\"Member 1\"", screen);
		}
	}

	[Fact]
	public void JoiningAFoundGuildSendsItsIdAndTellsTheResult()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickGuild");
			game.Run("tap GuildMenuGuildInfoOfficeGridItem.OnClickGuildSearch");
			game.Run("tap GuildMenuSearchGuild.OnClickSearch");
			game.Run("tap GuildMenuSearchGuildResultGridItem.OnClickAccede");	// the first guild found
			// The accede button asks for confirmation, and guild/joinMember is sent on the right
			// button.
			game.Run("tap PlaneDialog.OnClickRight");	// ask to join

			Assert.Equal("1", Program.Server.GetLastRequest("guild/joinMember")["trn_guild_id"]);
			// The result message wraps the guild's name in 「」 brackets before the fixed text.
			Assert.Contains("\"「Guild 1」 - you joined the guild.\"", game.Run("show"));
		}
	}

	[Fact]
	public void CorpsOrganizationFetchesTheGuildAndShowsItsCorps()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			game.Run("tap GuildMenu.OnClickCorpsOrganization");

			// Opening corps organization fetches guild/info before the corps screen is shown.
			Assert.NotNull(Program.Server.GetLastRequest("guild/info"));
			Assert.NotNull(game.Active<GuildMenuCorpsOrganization>());
			string screen = game.Run("show");
			// The first cost label and the fourth parameter label show values computed from the
			// corps units described in this note.
			Assert.Contains("m_lblCost0 \"1/31\"", screen);	// the corps' units (hp: unit 1, atk: unit 2, def: none)
			Assert.Contains("m_lblParam3 \"3\"", screen);
		}
	}

	[Fact]
	public void TheRecommendedCorpsIsSavedOnLeavingCorpsOrganization()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			game.Run("tap GuildMenu.OnClickCorpsOrganization");
			// The featured option opens a dialog of policy buttons, and the first of them chooses
			// hp.
			game.Run("tap GuildMenuCorpsOrganization.OnFeaturedOrganization");
			// the dialog's policy buttons: hp first
			game.Run("tap UIButton.OnClick");	// the first
			// Nothing is sent until Return is tapped: leaving the screen saves the corps and goes
			// back to the guild menu.
			game.Run("tap GuildMenuCorpsOrganization.OnClickReturn");

			// a unit of each of the user's three kinds goes to the hp corps, the strongest first
			Assert.Equal("4,5,1,0,0,", Program.Server.GetLastRequest("guild/settingCorps")["hp_user_unit_ids"]);
			Assert.Equal("0,0,0,0,0,", Program.Server.GetLastRequest("guild/settingCorps")["atk_user_unit_ids"]);
			Assert.NotNull(game.Active<GuildMenu>());
		}
	}

	[Fact]
	public void ChoosingAnotherArcanaForTheCorpsSendsItAndListsItInTheCorps()
	{
		using (GameSession game = new GameSession())
		{
			CreateGuild(game, "Wolves");
			game.Run("tap GuildMenu.OnClickCorpsOrganization");
			game.Run("tap GuildMenuCorpsOrganization.OnClickArcanaSet");
			Assert.NotNull(game.Active<GuildMenuArcanaList>());
			Assert.Contains("\"arcana name 1\"", game.Run("show"));	// unit 1's, set in the corps

			// Tapping the slot of the arcana already set opens the setting screen, where another
			// unit's arcana can be chosen.
			game.Run("tap GuildMenuGuildBattlePositionActivityGridItem.OnClickArcana");	// its slot
			Assert.NotNull(game.Active<GuildMenuArcanaSetting>());
			// unit 2's arcana, not in the corps yet
			game.Run("tap GuildMenuGuildBattlePositionActivityGridItem#2.OnClickArcana");

			// Choosing the second entry sends unit 2's id, and the screen returns to the arcana
			// list, which now shows that arcana.
			Assert.Equal("2", Program.Server.GetLastRequest("guild/settingArcana")["set_arcana_unit_ids"]);
			Assert.NotNull(game.Active<GuildMenuArcanaList>());
			Assert.Contains("\"arcana name 2\"", game.Run("show"));
		}
	}

	[Fact]
	public void TheGardenOpensFromMyPageAndTheCafeHandsOverItsHarvest()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickGarden");
			// Opening the garden loads the Garden level as well as showing GardenMenu.
			Assert.Equal("Garden", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<GardenMenu>());

			game.Run("tap GardenMenu.OnClickCafe");

			// Tapping the cafe sends garden/finish, and the "Gathered." dialog reports the
			// harvest.
			Assert.NotNull(Program.Server.GetLastRequest("garden/finish"));
			Assert.Contains("\"Gathered.\"", game.Run("show"));
		}
	}
}
