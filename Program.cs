// The start: the shortest host that plays the Unity player's part (see README and ../shared/DESIGN.md "The start").
// It starts the game-server stand-in on 127.0.0.1, points the engine stand-in's WWW at it (GAME_SERVER_URL), builds
// the Title scene and runs the frame loop. Building a scene creates the real objects that the scene would hold: its
// scene class, the resident managers, and the screen prefab lists that the scene class indexes (screen number % 100),
// filled with the real menu classes in SceneManager.eScreenState order (null where no class holds that screen).
// The scene files and prefabs are not here, so rules read the scene data that the code tells (a list screen's row class
// from the menu's own code, a BoxCollider on every grid item), and the tables below the scene table hold the rest (prefab
// fields, parts beside a field's object, array lengths); art stays blank.
// Between frames it reads commands on standard input, one a line, standing in for the screen and the touch panel:
//   show                       the active objects of the screen: UILabel texts and the handlers of their components (public
//                              On… methods, and the touch messages OnPress / OnClick / OnDoubleClick / OnDrop that NGUI sends); the
//                              first component of a type is named Type, the later ones Type#2, Type#3…
//   tap Type.Method [label]    calls that method (any public one) of the component that show names so, as its button would;
//                              with a label, of the first one of that type whose object shows that text; a touch message
//                              is sent as a touch (OnPress true, OnPress false, then OnClick or OnDoubleClick)
//   tap Type.OnDrop Item       drags the component that show names Item and drops it on that object (NGUI's OnDrop)
//   type Type.field text       sets the value of that UIInput field, as the keyboard would (of a UISlider: a number from 0 to
//                              1, as a drag would)
//   frames N                   runs N frames (every command also runs frames until no coroutine waits on the network)
//   quit                       (or end of input)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>One scene: its scene class and, for each BaseMenu list field, the screen classes by index.</summary>
	public class SceneSetup
	{
		public Type Scene;
		public Dictionary<string, Type[]> Lists = new Dictionary<string, Type[]>();
		/// <summary>Scene objects other than the scene class (managers that live in this scene only).</summary>
		public Type[] Objects = new Type[0];
		/// <summary>Arrays that this scene's objects hold otherwise than ArrayLengths gives (type, field, length).</summary>
		public object[] ArrayLengths = new object[0];
		public SceneSetup(Type scene, params object[] listAndScreens)
		{
			Scene = scene;
			for (int i = 0; i < listAndScreens.Length; i += 2) Lists[(string)listAndScreens[i]] = (Type[])listAndScreens[i + 1];
		}
	}

	/// <summary>Managers that every scene holds. OokamiManager adds the resident managers that keep themselves across
	/// loads (SceneManager, PlayerManager, ResourceManager, sound, tutorial, …) on its own Awake.</summary>
	public static readonly Type[] ResidentManagers =
	{
		typeof(OokamiManager), typeof(MenuManager), typeof(UnitManager), typeof(GuildBattleManager), typeof(UpdateIconLabelManager),
		typeof(AnimationDataManager),
	};

	static readonly Type[] QuestObjects =
	{
		typeof(QuestMain), typeof(TimeUpManager), typeof(QuestEnvironment), typeof(QuestResourceManager), typeof(UnitActionController),
		typeof(NuboboManager), typeof(QuestEffectManager), typeof(QuestPause), typeof(SkillDialogManager),
	};

	/// <summary>The tutorial battle's tips, one a QuestMain.eTutorialIndex.</summary>
	static readonly object[] TutorialBattleTips =
	{
		typeof(QuestMain), "m_TutorialObject", Enum.GetValues(typeof(QuestMain.eTutorialIndex)).Length,
		typeof(QuestMain), "m_TutorialMessage", Enum.GetValues(typeof(QuestMain.eTutorialIndex)).Length,
	};

	static readonly Type[] BattleObjects = { typeof(GuildBattleEffectManager), typeof(SingleBattleTutorialManager) };

	/// <summary>Dialog prefabs of MenuManager, in MenuManager.eDialogType order (null where no class holds it).</summary>
	public static readonly Type[] Dialogs =
	{
		typeof(PlaneDialog), typeof(PlaneCloseDialog), typeof(ScrollTextDialog), typeof(TradeInDialog), typeof(TradeInEnhancementDialog),
		typeof(ItemPopup), typeof(ShopPopup), typeof(ShopItemDetailDialog), typeof(SortDialog), typeof(SortCoreDialog),
		typeof(PartnerCorpsSortDialog), typeof(OtherFriendSearchSortDialog), typeof(PlaneDialog), typeof(ContinuePopup), typeof(FrontLineBattleSkipDialog),
		typeof(MypageBannerDialog), typeof(LoginBonusNormalDialog), typeof(LoginBonusEventDialog), typeof(TutorialSetHandsDialog),
		typeof(TutorialSettingConfirmDialog), typeof(TitleHelpDialog), typeof(TitleCacheClearDialog), typeof(TitleLocalDataDeleteDialog),
		typeof(TitleIssuanceCodeDialog), typeof(TitleIssuanceCodeCompleteDialog),
		typeof(ButtonListDialog), typeof(TournamentGroupDialog), typeof(ArcanaDetailDialog), typeof(GuildCorpsPresetDialog),
		typeof(GuildChatStampDialog), typeof(GuildChatFixedPhraseDialog), typeof(GuildInfoOfficeDescDialog), typeof(GuildInspirationDialog),
		typeof(WantedPopup), typeof(InputTextDialog), typeof(InputGuildBattlePopup), typeof(InputTextDataTakeoverDialog),
		typeof(BattlePolicyDialog), typeof(RankUpDialog), typeof(MessageDialog), typeof(UserProfileDialog), typeof(ItemBoostDialog),
		typeof(ShowUsingItemDialog), typeof(StarCompleteDialog), typeof(MissionInfoDialog), typeof(SubstituteDialog),
		typeof(AchievementSettingDialog), typeof(RaidDefeatSuccessFailureDialog), typeof(RaidDefeatStatusDialog), typeof(RaidRewardDialog),
		typeof(MypageMessageDialog), typeof(PartnerCorpsPresetDialog), typeof(SingleGuildBattleUnitSettingDialog), typeof(EquipCoreDialog),
		typeof(EquipUnitDialog), typeof(LeaderSkillListDialog), typeof(AbilityListDialog), typeof(PhraseSetDialog),
		typeof(MultiSkillListDialog), typeof(GuildMenuSettingRegularDialog), typeof(FriendSearchSelectDialog), typeof(GuildBattleGPRecoveryDialog),
		typeof(FilterSortDialog), typeof(GuildBattleMissionDialog), typeof(SingleBattleMenuDialog), typeof(SingleBattleContinueDialog),
		typeof(SingleBattleBattleResult),
		typeof(InvestDialog),
	};

	static readonly Type[] InactiveDialogs = { typeof(InvestDialog) };

	/// <summary>Each scene name that SceneManager loads, and what the scene holds.</summary>
	public static readonly Dictionary<string, SceneSetup> Scenes = new Dictionary<string, SceneSetup>
	{
		{ "Title", new SceneSetup(typeof(TitleScene), "m_ScreenTitlePrefabList", new[] { typeof(TitleMainMenu) }) },
		{ "MainMenu", new SceneSetup(typeof(MainMenuScene),
			"m_ScreenHeaderPrefabList", new[] { typeof(HeaderView) },
			"m_ScreenFooterPrefabList", new[] { typeof(FooterView) },
			"m_ScreenMyPagePrefabList", new[] { typeof(MyPageMenu), typeof(MessageMenu), typeof(BiginerMissionMenu), typeof(FollowUserListMenu),
				typeof(UserProfileMenu), typeof(WebViewMenu), null, typeof(WantedScreenMenu), null, typeof(MyPageMissionMenu) },
			"m_ScreenUnitPrefabList", new[] { typeof(UnitMenu), typeof(UnitPowerUpMenu), typeof(UnitGradeUpMenu), typeof(UnitPartyMenu), typeof(UnitListMenu),
				typeof(UnitDetailMenu), typeof(UnitTradeInMenu), typeof(UnitSelectBasePowerUpMenu), typeof(UnitPreResultPowerUpMenu),
				typeof(UnitSelectBaseGradeUpMenu), typeof(UnitPreResultGradeUpMenu), typeof(UnitEffectPowerUpMenu), typeof(UnitEffectGradeUpMenu),
				null, null, typeof(UnitSelectMultiPowerUpMenu), typeof(UnitExpandUnitMenu), typeof(UnitSelectMultiGradeUpMenu),
				typeof(UnitFoodListMenu), typeof(UnitFoodTradeInMenu), typeof(UnitFoodDetailMenu), typeof(UnitSelectMultiMenu),
				typeof(UnitPartyEditMenu), typeof(UnitSelectWallUnitMenu), typeof(UnitCoreEquipSelectUnit), typeof(UnitCoreEquipSelectCore) },
			"m_ScreenGachaPrefabList", new[] { typeof(GachaMenu), typeof(GachaResultMenu), typeof(GachaResultDetailMenu), typeof(GachaMenu2) },
			"m_ScreenShopPrefabList", new[] { typeof(ShopMainMenu), typeof(ShopMenuMoon), typeof(ShopMenuItem), null, typeof(ShopMenuEvent) },
			"m_ScreenOtherPrefabList", new[] { typeof(OtherMenu), typeof(OtherProfileMenu), typeof(AchievementMenu), typeof(ItemMenu), typeof(OtherUnitBookMenu),
				typeof(CodeInputMenu), typeof(OtherSettingMenu), typeof(IssuanceCodeMenu), typeof(IssuanceCodeCompleteMenu), typeof(OtherUserSearchMenu), typeof(OtherUserSearchResultMenu),
				typeof(OtherThumbnailSetting), typeof(OtherEtcMenu), typeof(FriendListMenu), typeof(SingleBattlePartnerSelectMenu),
				typeof(SingleBattlePresetSelectMenu) },
			"m_ScreenQuestPrefabList", new[] { typeof(QuestWorldMenu), typeof(QuestAreaMenu), typeof(QuestListMenu), null, null,
				typeof(QuestRankingMenu), typeof(QuestResultScoreMenu), typeof(QuestResultRewardMenu), typeof(QuestResultStarCompleteMenu),
				typeof(QuestPrepareMenu), typeof(QuestResultUnitExpMenu), typeof(QuestRaidMainMenu), typeof(QuestRaidPrepareMenu),
				typeof(WildHuntMap), typeof(FrontLineAreaMenu) },
			"m_ScreenGuildPrefabList", new[] { typeof(GuildMenu), typeof(GuildMenuGuildMember), typeof(GuildMenuCorpsOrganization),
				typeof(GuildMenuGardenSupport), typeof(GuildMenuGuildManager), typeof(GuildMenuBattlePlacement), typeof(GuildMenuChat),
				typeof(GuildMenuGardenMaterialSelect), typeof(GuildMenuGardenPresent), typeof(GuildMenuProfile), typeof(GuildMenuIndependent),
				typeof(GuildMenuCreateGuild), typeof(GuildMenuSearchGuild), typeof(GuildMenuMembershipBid), typeof(GuildMenuSearchGuildResult),
				typeof(GuildMenuMemberSoliciting), typeof(GuildMenuSolicitationGuild), typeof(GuildMenuGuildProfile),
				typeof(GuildMenuCorpsMultiUnitSelect), typeof(GuildMenuGuildActivityList), typeof(GuildMenuGuildRecommend), null,
				typeof(GuildMenuGuildBattleResultAggregate), typeof(GuildMenuGuildBattleResult), typeof(GuildMenuGuildBattleSchedule),
				typeof(GuildMenuGuildBattleLog), typeof(GuildMenuGuildBattlePerformance), typeof(GuildMenuGuildBattlePosition),
				typeof(GuildMenuArcanaList), typeof(GuildMenuArcanaSetting), typeof(GuildMenuGardenAskPresent),
				typeof(GuildMenuGuildInformationOffice), typeof(GuildMenuScoutWaitEntry), typeof(GuildMenuScoutGuildList),
				typeof(GuildMenuGuildScoutRequest), typeof(GuildMenuGuildScoutingCheck), typeof(GuildMenuGuildJoinRequest),
				typeof(GuildMenuCorpsPreset), typeof(GuildMenuGuildBattleRateSetting), typeof(GuildMenuTournamentTable),
				typeof(GuildMenuChatStampSetupMenu), typeof(GuildMenuFixedPhraseSettingMenu) },
			"m_ScreenDepotPrefabList", new[] { typeof(DepotMenu), typeof(GardenAccessoryCreateMenu), typeof(GardenAccessoryCreateConfirmMenu),
				typeof(DepotCoreCreateSelectBaseMenu), typeof(DepotCoreCreateMenu), typeof(DepotCoreResultMenu), typeof(DepotCoreAccessoryListMenu),
				typeof(DepotCoreListMenu), typeof(DepotCoreDetailMenu), typeof(DepotMaterialListMenu), typeof(DepotMaterialDetailMenu),
				typeof(DepotEnhancementListMenu), typeof(DepotEnhancementDetailMenu), typeof(DepotCoreAccessoryDetailMenu), typeof(DepotOtherCreateConfirmMenu) })
			{ Objects = new[] { typeof(QuestResourceManager) } } },
		{ "Quest", new SceneSetup(typeof(QuestScene), "m_ScreenQuestPrefabList", new[] { typeof(QuestMenu) }) { Objects = QuestObjects } },
		{ "Garden", new SceneSetup(typeof(GardenScene), "m_ScreenGardenPrefabList", new[] { typeof(GardenMenu), typeof(GardenPowerUpMenu),
			typeof(GardenCastleStatusMenu), typeof(GardenWarehouseMenu), null, null, typeof(GardenAccessoryListMenu),
			typeof(GardenAccessoryDetailMenu), typeof(GardenAccessorySellListMenu), null, typeof(GardenMaterialListMenu),
			typeof(GardenMaterialDetailMenu), typeof(GardenMaterialSellListMenu), null, typeof(GardenGuildMemberProfileMenu),
			typeof(GardenEnhancementListMenu), typeof(GardenEnhancementDetailMenu), typeof(GardenEnhancementSellListMenu), typeof(UnitDetailMenu) })
			{ Objects = new[] { typeof(HeaderView), typeof(FooterView) } } },
		{ "GuildBattle", new SceneSetup(typeof(GuildBattleScene), "m_ScreenPrefabList", new[] { typeof(GuildBattleMenu), typeof(GuildBattleLogMenu) }) { Objects = BattleObjects } },
		{ "Tutorial", new SceneSetup(typeof(TutorialScene), "m_ScreenTitlePrefabList", new[] { typeof(CreateAccountMenu), typeof(PrologueMenu) }) },
		{ "Download", new SceneSetup(typeof(DownloadScene), "m_ScreenTitlePrefabList", new[] { typeof(DataDownloadMenu) }) },
		{ "Story", new SceneSetup(typeof(StoryScene), "m_ScreenStoryPrefabList", new[] { typeof(StoryScenarioMenu), typeof(TutorialScenarioMenu) }) },
		{ "TutorialQuest", new SceneSetup(typeof(TutorialQuestScene), "m_ScreenTutorialQuestPrefabList", new[] { typeof(TutorialQuestMenu) }) { Objects = QuestObjects, ArrayLengths = TutorialBattleTips } },
		{ "SingleBattle", new SceneSetup(typeof(SingleBattleScene), "m_ScreenPrefabList", new[] { typeof(SingleBattleMenu), typeof(SingleBattleLogMenu) }) { Objects = BattleObjects } },
	};

	static GameServer.StandInServer s_Server;

	public static int Main(string[] args)
	{
		Boot();
		try
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				Execute(line, Console.Out);
			}
		}
		finally
		{
			Shutdown();
		}
		return 0;
	}

	/// <summary>Starts the server stand-in, points WWW at it and builds the Title scene.</summary>
	public static void Boot()
	{
		s_Server = new GameServer.StandInServer();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_Server.Start());
		EngineHost.SceneBuilder = BuildScene;
		EngineHost.LevelNames = Scenes.Keys.ToArray();
		Application.LoadLevel("Title");
		Settle();
	}

	public static void Shutdown()
	{
		EngineHost.Reset();
		if (s_Server != null) s_Server.Stop();
		s_Server = null;
	}

	/// <summary>The server stand-in of this run (tests read what the client sent).</summary>
	public static GameServer.StandInServer Server { get { return s_Server; } }

	/// <summary>Creates the objects of the named scene (Application.LoadLevel calls this after clearing the old one).</summary>
	public static void BuildScene(string name)
	{
		SceneSetup setup;
		if (!Scenes.TryGetValue(name, out setup))
		{
			Debug.LogError("no scene named " + name);
			return;
		}
		List<GameObject> objects = new List<GameObject>();
		foreach (Type manager in ResidentManagers.Concat(setup.Objects))
		{
			if (UnityEngine.Object.FindObjectOfType(manager) == null)
			{
				objects.Add(Inactive(manager.Name, manager));
				foreach (Component part in objects[objects.Count - 1].GetComponentsInChildren<Component>(true)) SetPrefabFields(part);
				foreach (Component part in PartsAndTemplates(objects[objects.Count - 1].GetComponent(manager)))
				{
					SizeArrays(part);
					SizeArrays(part, setup.ArrayLengths);
				}
				AddFieldParts(objects[objects.Count - 1].GetComponent(manager));
				WireTweens(objects[objects.Count - 1].GetComponent(manager));
			}
		}
		MenuManager menuManager = objects.Select(go => go.GetComponent<MenuManager>()).FirstOrDefault(m => m != null)
			?? (MenuManager)UnityEngine.Object.FindObjectOfType(typeof(MenuManager));
		FieldInfo dialogs = typeof(MenuManager).GetField("m_DialogPrefabList", BindingFlags.Instance | BindingFlags.NonPublic);
		if (((List<BasePopup>)dialogs.GetValue(menuManager)).Count == 0)
		{
			dialogs.SetValue(menuManager, Dialogs.Select(t => (BasePopup)Prefab(t)).ToList());
			// Dialog prefabs saved inactive: BasePopup.Show wakes the copy after Init (their OnEnable reads what Init set).
			foreach (BasePopup prefab in ((List<BasePopup>)dialogs.GetValue(menuManager)).Where(p => InactiveDialogs.Contains(p?.GetType()))) prefab.gameObject.SetActive(false);
		}

		GameObject sceneObject = Inactive(name, setup.Scene);
		BaseScene scene = sceneObject.GetComponent<BaseScene>();
		for (int i = 0; i < 10; i++)
		{
			Transform parent = new GameObject("Hierarchy" + i).transform;
			parent.parent = sceneObject.transform;
			scene.m_HierarchyAddList.Add(parent);
		}
		foreach (KeyValuePair<string, Type[]> list in setup.Lists)
		{
			setup.Scene.GetField(list.Key).SetValue(scene, list.Value.Select(t => (BaseMenu)Prefab(t)).ToList());
		}
		// A header and footer that the scene holds itself (not screens of its lists): the scene class points at them.
		scene.m_Header = objects.Select(go => go.GetComponent<HeaderView>()).FirstOrDefault(c => c != null);
		scene.m_Footer = objects.Select(go => go.GetComponent<FooterView>()).FirstOrDefault(c => c != null);
		// A scene's footer knows the scene that holds it and has effects that draw (set on the prefab, as the inspector does).
		foreach (FooterView footer in setup.Lists.Keys.SelectMany(list => ((List<BaseMenu>)setup.Scene.GetField(list).GetValue(scene)).OfType<FooterView>()).Concat(new[] { scene.m_Footer }).Where(f => f != null))
		{
			footer.m_FooterSceneNo = (SceneManager.eSceneState)Enum.Parse(typeof(SceneManager.eSceneState), name);
			foreach (GameObject effect in (GameObject[])typeof(FooterView).GetField("m_eff", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(footer))
			{
				effect.AddComponent<Renderer>();
			}
		}
		AddFieldParts(scene);
		objects.Add(sceneObject);
		// A scene holds one scene class: a field of a scene type is no placeholder scene of its own.
		foreach (BaseScene other in objects.SelectMany(go => go.GetComponentsInChildren<BaseScene>(true)).Where(s => s != scene).ToList())
		{
			UnityEngine.Object.DestroyImmediate(other.gameObject);
		}
		// The scene's objects point at each other: a field whose type is a manager of the scene holds that manager, not a
		// placeholder of its own.
		List<Component> managers = ResidentManagers.Concat(setup.Objects).Select(t => objects.Select(go => go.GetComponent(t)).FirstOrDefault(c => c != null)
			?? (Component)UnityEngine.Object.FindObjectOfType(t)).Where(c => c != null).ToList();
		foreach (Component owner in managers)
		{
			foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Component placeholder = f.GetValue(owner) as Component, manager = managers.FirstOrDefault(m => m != owner && f.FieldType.IsInstanceOfType(m));
				if (placeholder == null || manager == null || placeholder.transform.parent != owner.transform) continue;
				UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
				f.SetValue(owner, manager);
			}
		}
		EngineHost.ActivateTogether(objects);
		// EffectManager comes from a resource that OokamiManager loads: its effect list is as long as the prefab makes it.
		if (SingletonMonoBehaviour<EffectManager>.isInstance) SizeArrays(SingletonMonoBehaviour<EffectManager>.Instance);
	}

	// A blank part of that type on the object (the object itself for GameObject).
	static object Part(GameObject go, Type type)
	{
		return type == typeof(GameObject) ? go : (object)go.AddComponent(type);
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	static GameObject Inactive(string name, Type component)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent(component);
		return go;
	}

	/// <summary>The named parts that a prefab's frames hold (DecorationUI.GetParts finds them by name).</summary>
	static readonly Dictionary<Type, string[]> DecorationParts = new Dictionary<Type, string[]>
	{
		{ typeof(InputTextDialog), new[] { "BtnClose", "LabelToFromUser", "Title", "Input" } },
		{ typeof(GuildBattleChip), new[] { "CutIn", "ProgressBar", "sprSymbolSupport" } }, { typeof(GuildBattleMenu), new[] { "CutIn" } },
		{ typeof(SingleBattleMenu), new[] { "No" } },
	};

	/// <summary>The grid item that the rows of a menu's list hold, where the menu's own code can't tell it (RowItem): the menu
	/// names its rows' data only by a class of another kind, or names another grid item more often.</summary>
	static readonly Dictionary<Type, Type> ListRows = new Dictionary<Type, Type>
	{
		{ typeof(GuildMenuGuildMember), typeof(GuildMenuMemberListGridItem) }, { typeof(QuestAreaMenu), typeof(QuestAreaMenuGridListItem) },
		{ typeof(QuestListMenu), typeof(QuestListGridItem) }, { typeof(FrontLineAreaMenu), typeof(FrontLineAreaMenuGridListItem) },
		{ typeof(FriendListMenu), typeof(UserSearchGridItem) }, { typeof(OtherUserSearchResultMenu), typeof(UserSearchGridItem) },
		{ typeof(UnitFoodListMenu), typeof(FoodListGridItem) }, { typeof(GardenEnhancementListMenu), typeof(EnhancementListGridItem) },
		{ typeof(SingleBattleMenu), typeof(GuildBattleMapChipGridItem) },
		{ typeof(GuildMenuGuildBattleResult), typeof(GuildMenuGuildBattleResultListGridItem) },
	};

	/// <summary>The grid item of a list screen's rows (the row prefab that the scene gives OokamiBaseMenu.prefabItems): a
	/// ListRows line, else, for a menu whose code builds its list, the grid item that its code names most (the one whose
	/// InitData it creates, the one it casts its cells to).</summary>
	static Type RowItem(Type menu)
	{
		Type item;
		if (ListRows.TryGetValue(menu, out item) || !menu.IsSubclassOf(typeof(OokamiBaseMenu))) return item;
		List<MemberInfo> code = new List<MemberInfo>();
		for (Type t = menu; t != typeof(OokamiBaseMenu); t = t.BaseType) code.AddRange(CodeMembers(t));
		if (!code.Any(m => m.DeclaringType == typeof(OokamiBaseMenu) && (m.Name == "prefabItems" || m.Name.StartsWith("CreateList")))) return null;
		return code.OfType<Type>().Select(t => t.DeclaringType != null && IsGridItem(t.DeclaringType) && !IsGridItem(t) ? t.DeclaringType : t)
			.Where(IsGridItem).GroupBy(t => t).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
	}

	static bool IsGridItem(Type t) { return typeof(BaseGridItem).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(BaseGridItem); }

	static readonly Type[] s_RowContainers = typeof(GridListItemContainer).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(GridListItemContainer))).ToArray();

	/// <summary>The container class of a row of that grid item: the container whose code names the grid item (or the subclass
	/// of it that the menu's code casts its rows to), else the container that the menu's code casts its rows to (one that
	/// names no grid item), else a plain GridListItemContainer.</summary>
	static Type RowContainer(Type item, Type menu)
	{
		Type named = s_RowContainers.FirstOrDefault(c => CodeMembers(c).Contains(item));
		return (named == null || menu == null ? null : s_RowContainers.FirstOrDefault(c => c.IsSubclassOf(named) && CodeMembers(menu).Contains(c))) ?? named
			?? (menu == null ? null : s_RowContainers.FirstOrDefault(c => CodeMembers(menu).Contains(c) && !CodeMembers(c).OfType<Type>().Any(IsGridItem)))
			?? typeof(GridListItemContainer);
	}

	static readonly Dictionary<short, System.Reflection.Emit.OpCode> s_OpCodes = typeof(System.Reflection.Emit.OpCodes).GetFields()
		.Select(f => (System.Reflection.Emit.OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

	static readonly Dictionary<Type, MemberInfo[]> s_Code = new Dictionary<Type, MemberInfo[]>();

	/// <summary>The types, methods and fields that a class's own code names (its methods' IL, its lambdas' and iterators'),
	/// each as often as it is named; a method also names its class, a field its type, and both their type arguments.</summary>
	static MemberInfo[] CodeMembers(Type type)
	{
		MemberInfo[] code;
		if (!s_Code.TryGetValue(type, out code)) s_Code[type] = code = ReadCode(type).ToArray();
		return code;
	}

	static IEnumerable<MemberInfo> ReadCode(Type type)
	{
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Type t in new[] { type }.Concat(type.GetNestedTypes(BindingFlags.NonPublic)))
		{
			foreach (MethodBase method in t.GetMethods(all).Cast<MethodBase>().Concat(t.GetConstructors(all)))
			{
				byte[] il = method.GetMethodBody() == null ? new byte[0] : method.GetMethodBody().GetILAsByteArray();
				for (int i = 0; i < il.Length;)
				{
					System.Reflection.Emit.OpCode op = s_OpCodes[il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i]];
					i += op.Size;
					switch (op.OperandType)
					{
						case System.Reflection.Emit.OperandType.InlineType: case System.Reflection.Emit.OperandType.InlineTok:
						case System.Reflection.Emit.OperandType.InlineMethod: case System.Reflection.Emit.OperandType.InlineField:
							MemberInfo member = null;
							try { member = t.Module.ResolveMember(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, method.IsGenericMethod ? method.GetGenericArguments() : null); }
							catch (ArgumentException) { }
							if (member == null) break;
							yield return member;
							if (member is MethodBase) yield return member.DeclaringType;
							if (member is FieldInfo) yield return ((FieldInfo)member).FieldType;
							foreach (Type arg in member is MethodInfo && ((MethodInfo)member).IsGenericMethod ? ((MethodInfo)member).GetGenericArguments()
								: member is FieldInfo && ((FieldInfo)member).FieldType.IsGenericType ? ((FieldInfo)member).FieldType.GetGenericArguments() : Type.EmptyTypes) yield return arg;
							break;
					}
					i += op.OperandType == System.Reflection.Emit.OperandType.InlineNone ? 0
						: op.OperandType == System.Reflection.Emit.OperandType.ShortInlineBrTarget || op.OperandType == System.Reflection.Emit.OperandType.ShortInlineI || op.OperandType == System.Reflection.Emit.OperandType.ShortInlineVar ? 1
						: op.OperandType == System.Reflection.Emit.OperandType.InlineVar ? 2
						: op.OperandType == System.Reflection.Emit.OperandType.InlineI8 || op.OperandType == System.Reflection.Emit.OperandType.InlineR ? 8
						: op.OperandType == System.Reflection.Emit.OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i) : 4;
				}
			}
		}
	}

	/// <summary>Prefab fields that the scene points at prefabs of their own (a subclass of the field's type, a whole prefab
	/// that the code instantiates where a placeholder part would be too shallow, or an array as long as the scene makes it;
	/// a grid item class stands for a list row of such items).</summary>
	static readonly Dictionary<Type, Dictionary<string, Type[]>> PrefabFields = new Dictionary<Type, Dictionary<string, Type[]>>
	{
		{ typeof(GuildBattleMenu), new Dictionary<string, Type[]> { { "m_prefabMapChipChange", new[] { typeof(GuildBattleMapChipChangeGridListItemContainer) } } } },
		{ typeof(UnitDetailMenu), new Dictionary<string, Type[]> { { "m_UnitDetailPrefab", new[] { typeof(UnitDetailObj) } } } },
		{ typeof(EquipCoreDialog), new Dictionary<string, Type[]> { { "m_coreSkillPrefab", new[] { typeof(CoreSkillInfoPrefab) } } } },
		{ typeof(UnitSelectMultiPowerUpMenu), new Dictionary<string, Type[]> { { "m_unitPrefabItems", new[] { typeof(UnitListGridItemInPowerUp) } } } },
		{ typeof(UnitSelectMultiGradeUpMenu), new Dictionary<string, Type[]> { { "m_foodPrefab", new[] { typeof(SetItemItem) } } } },
		{ typeof(TradeInDialog), new Dictionary<string, Type[]> { { "m_UnitPrefab", new[] { typeof(UnitListGridItem) } }, { "m_FoodPrefab", new[] { typeof(FoodListGridItem) } } } },
		{ typeof(GuildMenuGuildProfile), new Dictionary<string, Type[]> { { "prefabItems", new[] { typeof(GuildMenuGridItemCreaterContainer) } } } },
		{ typeof(MessageMenu), new Dictionary<string, Type[]> { { "m_AllGetContainer", new[] { typeof(MessageListItemAllGet), typeof(MessageListItemAllGet) } } } },
		{ typeof(WildHuntMap), new Dictionary<string, Type[]> { { "m_prefWanted", new[] { typeof(WantedCenterItem) } } } },
		{ typeof(SingleBattleBattleResult), new Dictionary<string, Type[]> { { "m_prefab", new[] { typeof(SingleBattleGetItemGridItem) } } } },
		{ typeof(SingleBattleContinueDialog), new Dictionary<string, Type[]> { { "m_prefab", new[] { typeof(SingleBattleGetItemGridItem) } } } },
		{ typeof(SingleBattleMenuDialog), new Dictionary<string, Type[]> { { "m_prefab", new[] { typeof(SingleBattleGetItemGridItem) } } } },
		{ typeof(GuildMenuCorpsPreset), new Dictionary<string, Type[]> { { "m_prefabItemFrontLine", new[] { typeof(GuildMenuCorpsPresetListGridItem) } } } },
		{ typeof(DanganManager), new Dictionary<string, Type[]> { { "m_CargoModel", new[] { typeof(Cargo) } } } },
		{ typeof(WantedPopup), new Dictionary<string, Type[]> { { "m_prefWantedPopup", new[] { typeof(WantedPopupCenterItem) } } } },
		{ typeof(UnitManager), new Dictionary<string, Type[]> { { "m_prefabUnitGagugeBoss", new[] { typeof(UnitGaugeBoss) } },
			{ "m_prefabUnitGagugeGuard", new[] { typeof(UnitGaugeGuard) } }, { "m_UnitDamagePrefab", new[] { typeof(UnitDamage) } } } },
		{ typeof(GuildBattleManager), new Dictionary<string, Type[]> { { "m_prefabChipFoothold", new[] { typeof(GuildBattleChipFoothold) } },
			{ "m_prefabChipFootholdSingle", new[] { typeof(GuildBattleChipFootholdSingle) } }, { "m_prefabChipUnit", new[] { typeof(GuildBattleChipUnit) } },
			{ "m_prefabChipObject", new[] { typeof(GuildBattleChipObject) } }, { "m_prefabChipFort", new[] { typeof(GuildBattleChipFort) } },
			{ "m_prefabChipGimmick", new[] { typeof(GuildBattleChipGimmick) } } } },
		{ typeof(GuildBattleArcanaPanel), new Dictionary<string, Type[]> { { "m_prefabItem", new[] { typeof(GuildBattleArcanaPanelCenterItem) } } } },
		{ typeof(GuildMenuGuildBattlePosition), new Dictionary<string, Type[]> { { "m_MainContainer", new[] { typeof(GuildMenuGuildBattlePositionMainGridItem) } } } },
		{ typeof(GuildMenuGuildBattleResult), new Dictionary<string, Type[]> { { "m_prefabArray", new[] { typeof(GuildMenuGuildBattleResultTopInfoListGridItem),
			typeof(GuildMenuGuildBattleResultRewardListGridItem), typeof(GuildMenuGuildBattleResultMvpBarListGridItem), typeof(GuildMenuGuildBattleResultMvpInfoListGridItem),
			typeof(GuildMenuGuildBattleResultInfoButtonsGridItem) } } } },
		{ typeof(GuildBattleEffectManager), new Dictionary<string, Type[]> { { "m_EffectPrefabs", Enumerable.Range(0, (int)GuildBattleEffectManager.eEffectCtrl.Num)
			.Select(i => i == (int)GuildBattleEffectManager.eEffectCtrl.MyUnitMark ? typeof(GBChainTileMyUnitEffect) : typeof(EffectController)).ToArray() } } },
	};

	/// <summary>Arrays of scene parts that the scene makes as long as an enum of the code, and parts of a subclass of the
	/// field's type that the code casts them to (owner, field: the part classes).</summary>
	static readonly Dictionary<Type, Dictionary<string, Type[]>> SceneParts = new Dictionary<Type, Dictionary<string, Type[]>>
	{
		{ typeof(SortDialog), new Dictionary<string, Type[]> { { "window", new[] { typeof(DecorationUI) } } } },
		{ typeof(EquipUnitDialog), new Dictionary<string, Type[]> { { "window", new[] { typeof(UISprite) } } } },
		{ typeof(GuildBattleEffectManager), new Dictionary<string, Type[]> { { "m_PoolGenerators", Enumerable.Repeat(typeof(PoolGenerator),
			Enum.GetValues(typeof(GuildBattleEffectManager).GetNestedType("eGeneratorType", BindingFlags.NonPublic)).Length - 1).ToArray() } } },
	};

	static void SetPrefabFields(Component owner)
	{
		foreach (bool asset in new[] { true, false })
		{
			Dictionary<string, Type[]> fields;
			if (!(asset ? PrefabFields : SceneParts).TryGetValue(owner.GetType(), out fields)) continue;
			foreach (KeyValuePair<string, Type[]> field in fields)
			{
				FieldInfo f = owner.GetType().GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				object placeholders = f.GetValue(owner);
				foreach (Component placeholder in (f.FieldType.IsArray ? ((Array)placeholders).OfType<Component>() : new[] { placeholders as Component ?? (placeholders as GameObject)?.transform }).Where(c => c != null))
				{
					UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
				}
				Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				Component[] parts = field.Value.Select(t => asset ? (typeof(BaseGridItem).IsAssignableFrom(t) && !element.IsAssignableFrom(t) ? Row(t) : Prefab(t)) : Child(owner.transform, t.Name).AddComponent(t)).ToArray();
				if (f.FieldType == typeof(GameObject))
				{
					f.SetValue(owner, parts[0].gameObject);
					continue;
				}
				Array array = Array.CreateInstance(element, parts.Length);
				Array.Copy(parts, array, parts.Length);
				f.SetValue(owner, f.FieldType.IsArray ? array : array.GetValue(0));
			}
		}
	}

	/// <summary>Prefab fields whose prefab carries more parts on its own object, which its fields point at (owner type, also its
	/// subclasses, field, the prefab's components: the first goes in the field, and its fields that take a later one point at that one).</summary>
	static readonly object[] PrefabsWithParts =
	{
		typeof(QuestPrepareMenu), "m_partyObj", new[] { typeof(PartyCenterItem), typeof(UnitPartyPrepareInit) },
		typeof(QuestRaidPrepareMenu), "m_partyObj", new[] { typeof(PartyCenterItem), typeof(UnitPartyPrepareInit) },
		typeof(UnitPartyMenu), "m_patryPrefab", new[] { typeof(PartyCenterItem), typeof(UnitPartyPrepareInit) },
		typeof(GuildMenuGuildProfile), "m_prefabGuildInfo", new[] { typeof(GuildMenuGuildProfileDetailGridItem), typeof(BoxCollider) },
		typeof(GuildMenuGuildProfile), "m_prefabMemberList", new[] { typeof(GuildMenuMemberListGridItem), typeof(BoxCollider) },
		typeof(ButtonListDialog), "m_prefabButton", new[] { typeof(UIButton), typeof(UILabel) },
		typeof(UnitPartyEditMenu), "m_prefab", new[] { typeof(PartyEditCenterItem), typeof(UnitPartyEditUnit) },
	};

	static void SetPrefabsWithParts(Component owner)
	{
		for (int i = 0; i < PrefabsWithParts.Length; i += 3)
		{
			if (!((Type)PrefabsWithParts[i]).IsInstanceOfType(owner)) continue;
			Type[] types = (Type[])PrefabsWithParts[i + 2];
			Component prefab = Prefab(types[0]);
			foreach (Type part in types.Skip(1))
			{
				// its parts reach as deep as the prefab's own (DeepPrefabs)
				int depth = EngineHost.PlaceholderDepth;
				EngineHost.PlaceholderDepth = depth + DeepPrefabs.Count(t => t == types[0]);
				Component c = prefab.gameObject.AddComponent(part);
				EngineHost.PlaceholderDepth = depth;
				SizeArrays(c);
				foreach (FieldInfo f in types[0].GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType.IsAssignableFrom(part)))
				{
					Component placeholder = f.GetValue(prefab) as Component;
					if (placeholder != null && placeholder.transform.parent == prefab.transform) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
					f.SetValue(prefab, c);
				}
			}
			PointBack(prefab);
			AddCellParts(prefab);
			((Type)PrefabsWithParts[i]).GetField((string)PrefabsWithParts[i + 1], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, prefab);
		}
	}

	/// <summary>Parts that the scene puts beside the part of a serialized field, on its object (owner type, also below the
	/// object given, field, part class, the object's named child parts with their part classes, false for a part that
	/// the scene holds inactive until the code shows it, or a number: a model's renderer with that many blank materials).</summary>
	static readonly object[] FieldParts =
	{
		typeof(GuildMenuTournamentTable), "m_MemberItemList", typeof(UISprite), typeof(GuildMenuTournamentTable), "m_MemberItemList", typeof(UIButton),
		typeof(GuildMenuTournamentTable), "m_MemberItemList", new Dictionary<string, Type> { { "GuildNameLabel", typeof(UILabel) }, { "MyGuildLabel", typeof(UILabel) } },
		typeof(QuestMain), "m_SpeedButton", typeof(UIButton),
		typeof(QuestMain), "m_ParentStage", typeof(Stage), typeof(DanganManager), "m_StatusIcon", typeof(UISprite),
		typeof(DanganManager), "m_HorseModel", new Dictionary<string, Type> { { "unit1", typeof(Animation) }, { "unit2", typeof(Animation) } },
		typeof(DanganManager), "m_CargoModel", typeof(Animation), typeof(Cargo), "m_ChildRoot", 3,
		typeof(QuestMain), "m_PauseObj", false, typeof(QuestMain), "m_PauseEffect", false, typeof(QuestMain), "m_BossEffectObj", false,
		typeof(QuestMain), "m_WinObj", false, typeof(QuestMain), "m_LoseObj", false, typeof(QuestMain), "m_TimeUpObj", false,
		typeof(QuestMain), "m_RaidTimeUpObj", false, typeof(QuestWin), "m_Background", typeof(UISprite), typeof(QuestMain), "m_QuestResultTotalDamage", false,
		typeof(QuestWorldMenu), "m_worldListDragScrollView", typeof(BoxCollider),
		typeof(BaseScene), "m_MainCamera", new Dictionary<string, Type> { { "Anchor/BasePanel", typeof(GameObject) } },
		typeof(SingleBattleTutorialManager), "m_tutorialCollider", typeof(TutorialCollider), typeof(TutorialCollider), "m_colliderUp", typeof(UISprite),
		typeof(TutorialCollider), "m_colliderDown", typeof(UISprite), typeof(TutorialCollider), "m_colliderLeft", typeof(UISprite),
		typeof(TutorialCollider), "m_colliderRight", typeof(UISprite),
		typeof(EquipUnitDialog), "m_coreLayout1", typeof(UISprite), typeof(EquipUnitDialog), "m_coreLayout2", typeof(UISprite),
		typeof(EquipUnitDialog), "m_setCoreSetSkillLayout1", typeof(SetCoreSetSkillLayout), typeof(EquipUnitDialog), "m_setCoreSetSkillLayout2", typeof(SetCoreSetSkillLayout),
		typeof(EquipUnitDialog), "m_setCoreSetNotSkillLayout1", typeof(SetCoreSetNotSkillLayout), typeof(EquipUnitDialog), "m_setCoreSetNotSkillLayout2", typeof(SetCoreSetNotSkillLayout),
		typeof(CoreSkillInfoPrefab), "m_skillDescBg", typeof(UISprite),
		typeof(UnitListGridItem), "m_updateLabel", typeof(UILabel),
		typeof(TitleMainMenu), "m_subLogo", typeof(AnimatedAlpha),
		typeof(QuestPrepareMenu), "m_root", typeof(UIScrollView), typeof(QuestMain), "m_PrincessTalk", typeof(PrincessTalk),
		typeof(QuestPrepareMenu), "m_root", typeof(UIScrollView), typeof(QuestRaidPrepareMenu), "m_root", typeof(UIScrollView), typeof(QuestMain), "m_PrincessTalk", typeof(PrincessTalk),
	};

	// The owner's parts, and those of the prefab templates outside its tree that its parts hold.
	static Component[] PartsAndTemplates(Component owner)
	{
		Component[] own = owner.gameObject.GetComponentsInChildren<Component>(true);
		return own.Concat(own.SelectMany(c => c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(c) as Component))
			.Where(a => a != null && !own.Contains(a)).SelectMany(a => a.gameObject.GetComponentsInChildren<Component>(true))).Distinct().ToArray();
	}

	static void AddFieldParts(Component owner)
	{
		Component[] tree = null;
		for (int i = 0; i < FieldParts.Length; i += 3)
		{
			FieldInfo field = ((Type)FieldParts[i]).GetField((string)FieldParts[i + 1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			tree = tree ?? PartsAndTemplates(owner);
			foreach (Component part in tree.Where(p => ((Type)FieldParts[i]).IsInstanceOfType(p) && field.GetValue(p) != null))
			// (each part of an array field)
			foreach (object value in field.GetValue(part) as Array ?? new[] { field.GetValue(part) })
			{
				GameObject go = value as GameObject ?? ((Component)value).gameObject;
				if (FieldParts[i + 2] is bool) go.SetActive((bool)FieldParts[i + 2]);
				else if (FieldParts[i + 2] is int) go.AddComponent<SkinnedMeshRenderer>().materials = Enumerable.Range(0, (int)FieldParts[i + 2]).Select(n => new Material((Shader)null)).ToArray();
				else if (FieldParts[i + 2] is Type)
				{
					go.AddComponent((Type)FieldParts[i + 2]);
					tree = null;	// the new part may hold parts of its own
				}
				else foreach (KeyValuePair<string, Type> child in (Dictionary<string, Type>)FieldParts[i + 2])
				{
					// a path: the child's parents are blank objects
					Transform parent = go.transform;
					string[] path = child.Key.Split('/');
					foreach (string name in path.Take(path.Length - 1)) parent = parent.FindChild(name) ?? Child(parent, name).transform;
					Part(Child(parent, path[path.Length - 1]), child.Value);
				}
			}
		}
	}

	/// <summary>Tweens that the scene plays when their object shows, whose end calls a method of the object that holds them
	/// (holder type, the tweened object as a path of fields, method): the lose screen's fade calls QuestMain.LoseEffectFadeStart.</summary>
	static readonly object[] FinishedTweens = { typeof(QuestMain), "m_LoseObj.m_Background", "LoseEffectFadeStart" };

	static void WireTweens(Component holder)
	{
		for (int i = 0; i < FinishedTweens.Length; i += 3)
		{
			if (!((Type)FinishedTweens[i]).IsInstanceOfType(holder)) continue;
			object part = holder;
			foreach (string name in ((string)FinishedTweens[i + 1]).Split('.')) part = part.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(part);
			TweenAlpha tween = (part as GameObject ?? ((Component)part).gameObject).AddComponent<TweenAlpha>();
			tween.onFinished.Add(new EventDelegate((MonoBehaviour)holder, (string)FinishedTweens[i + 2]));
		}
	}

	static readonly int RankingKinds = Enum.GetValues(typeof(QuestRankingMenu).GetNestedType("eRankingKind", BindingFlags.NonPublic)).Length - 1;

	/// <summary>Serialized arrays (and Lists, which the engine leaves empty) that the scene sizes otherwise than EngineHost.NullArrayLength: type, field, length.</summary>
	static readonly object[] ArrayLengths = TutorialTips().Concat(new object[]
	{
		typeof(GuildMenuGuildInfoOfficeGridItem), "m_Labels", 7, typeof(GuildMenuGuildInfoOfficeGridItem), "m_menuSprites", 7,
		typeof(QuestMain), "m_SpeedModeMarks", 6, typeof(DanganItem), "m_DanganItem", 3, typeof(QuestLoadingTips), "m_Labels", 5,
		typeof(GuildMenu), "m_menuSprites", 4, typeof(QuestPause), "m_leaderSkills", 3, typeof(QuestContinue), "m_TreasureLabels", 3,
		typeof(WildHuntMap), "m_lHuntMapLbl", 6, typeof(WildHuntMap), "m_EventNameBgList", 6, typeof(WildHuntMap), "m_EventNameLabelList", 6, typeof(WildHuntMap), "m_arrowList", 6,
		typeof(QuestResultUnitExpMenu), "m_icons", OokamiConst.CNT_PARTY_LENGTH, typeof(QuestResultUnitExpMenu), "m_gauges", OokamiConst.CNT_PARTY_LENGTH,
		typeof(QuestResultUnitExpMenu), "m_levels", OokamiConst.CNT_PARTY_LENGTH, typeof(QuestResultUnitExpMenu), "m_exps", OokamiConst.CNT_PARTY_LENGTH,
		typeof(SingleGuildBattleUnitSettingDialog), "m_unitItemsPartner", 3,
		typeof(SingleBattlePartnerSelectMenu), "m_selectPartnerUserSelectItem", 3, typeof(SelectPartnerUserSelectItem), "m_sprPositions", 2,
		typeof(SingleBattleBattleResult), "m_unitStatusFollowItem", 3, typeof(SingleBattleActionPanel), "m_layouts", (int)SingleBattleActionPanel.eLayoutType.Num,
		typeof(EffectController), "m_ParticleSystems", 0, typeof(EffectController), "m_AnimatorCtrls", 0,
		typeof(EffectManager), "m_UIEffectObjectList", Enum.GetValues(typeof(EffectManager.e2DEffectCode)).Length,
		typeof(FooterView), "m_MenuList", Enum.GetValues(typeof(FooterView.eFooterMenu)).Length,
		typeof(UnitMenu), "m_menuSprites", 5, typeof(DepotMenu), "m_menuSprites", 6,
		typeof(GachaResulteItemContainer), "m_childItems", 10, typeof(GachaResulteItemContainer), "m_tmpIconList", 10,
		typeof(DepotCoreAccessoryListMenu), "m_Labels", 18,
		typeof(UnitPartyEditUnit), "m_shot.m_lblTopLabels", 5,
		typeof(FriendListMenu), "m_nPageMax", (int)FriendListMenu.eFriendTabCategory.Num, typeof(FriendListMenu), "m_nPageCurrent", (int)FriendListMenu.eFriendTabCategory.Num,
		typeof(GuildBattleActionSelectPanel), "m_uiButtons", Enum.GetValues(typeof(GuildBattleActionSelectPanel).GetNestedType("eButton", BindingFlags.NonPublic)).Length - 1,
		typeof(GuildMenuGuildBattleResultTopInfoListGridItem), "m_uiGuilds", 2,
		typeof(GuildBattleStatusListPanel), "m_uiButtons", Enum.GetValues(typeof(GuildBattleStatusListPanel).GetNestedType("eButton", BindingFlags.NonPublic)).Length - 1,
		typeof(SortDialog), "buttons", 14, typeof(SortDialog), "buttonsLabel", 14,
		typeof(GardenEnhancementSellListMenu), "m_Labels", Enum.GetNames(typeof(GardenEnhancementSellListMenu).GetNestedType("eLabelKind", BindingFlags.NonPublic)).Length,
		// a quest's QuestMain holds no battle tips (LoadTutorial finds none and the battle goes on); the TutorialQuest scene's does
		typeof(QuestMain), "m_TutorialObject", 0, typeof(QuestMain), "m_TutorialMessage", 0,
		typeof(QuestMain), "m_MessageDialog", Enum.GetValues(typeof(QuestMain.eTutorialIndex)).Length,
		// the ranking's tabs: one a kind (eRankingKind.Num sizes them)
		typeof(QuestRankingMenu), "m_creatorArray", RankingKinds, typeof(QuestRankingMenu), "m_lblNoItems", RankingKinds, typeof(QuestRankingMenu), "m_lblTabNames", RankingKinds,
	}).ToArray();

	/// <summary>A menu's tutorial tips (m_TutorialObject, m_TutorialMessage): one a step of its eTutorialIndex, whose last
	/// member (…End, Max) is past the tips (LoadTutorial hides them all there).</summary>
	static IEnumerable<object> TutorialTips()
	{
		foreach (Type type in typeof(Program).Assembly.GetTypes())
		{
			Type steps = type.GetNestedType("eTutorialIndex");
			string last = steps == null ? "" : Enum.GetNames(steps).Last();
			if (!last.EndsWith("End") && last != "Max") continue;
			foreach (string field in new[] { "m_TutorialObject", "m_TutorialMessage" })
			{
				if (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) continue;
				yield return type;
				yield return field;
				yield return Convert.ToInt32(Enum.Parse(steps, last));
			}
		}
	}

	static void SizeArrays(Component component, object[] lengths = null)
	{
		lengths = lengths ?? ArrayLengths;
		for (int i = 0; i < lengths.Length; i += 3)
		{
			if (!((Type)lengths[i]).IsInstanceOfType(component)) continue;
			// "part.field": a field of a [Serializable] part that the component holds
			object owner = component;
			string[] path = ((string)lengths[i + 1]).Split('.');
			for (int p = 0; p < path.Length - 1; p++) owner = owner.GetType().GetField(path[p]).GetValue(owner);
			FieldInfo field = (path.Length == 1 ? (Type)lengths[i] : owner.GetType()).GetField(path[path.Length - 1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (!field.FieldType.IsArray)
			{
				// a List: grows by blank parts named as the field
				System.Collections.IList list = (System.Collections.IList)field.GetValue(component);
				while (list.Count < (int)lengths[i + 2]) list.Add(Part(Child(component.transform, field.Name + list.Count), field.FieldType.GetGenericArguments()[0]));
				continue;
			}
			Array array = (Array)field.GetValue(owner) ?? Array.CreateInstance(field.FieldType.GetElementType(), 0), sized = Array.CreateInstance(field.FieldType.GetElementType(), (int)lengths[i + 2]);
			Array.Copy(array, sized, Math.Min(array.Length, sized.Length));
			// a longer array: blank parts named as the field in the new places
			Type element = field.FieldType.GetElementType();
			// a shorter array: the dropped blank parts go too
			for (int n = sized.Length; n < array.Length; n++)
			{
				Component dropped = array.GetValue(n) as Component ?? (array.GetValue(n) as GameObject)?.transform;
				if (dropped != null && dropped.transform.parent == component.transform) UnityEngine.Object.DestroyImmediate(dropped.gameObject);
			}
			for (int n = array.Length; n < sized.Length && !element.IsPrimitive; n++)
			{
				// a struct's parts sit below an object of their own (the slot that holds them)
				sized.SetValue(element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element) ? Part(Child(component.transform, field.Name + n), element)
					: SerializablePart(element.IsValueType ? Child(component.transform, field.Name + n).transform : component, element, element.IsValueType ? "slot" : field.Name + n), n);
			}
			field.SetValue(owner, sized);
		}
	}

	// A [Serializable] part of a component (not a component itself): its scene parts are blank parts beside the component.
	static object SerializablePart(Component owner, Type type, string name)
	{
		object part = Activator.CreateInstance(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))))
		{
			f.SetValue(part, Part(Child(owner.transform, name + "." + f.Name), f.FieldType));
		}
		// its serialized arrays are empty, never null, as the engine keeps them
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.FieldType.IsArray && f.GetValue(part) == null))
		{
			f.SetValue(part, Array.CreateInstance(f.FieldType.GetElementType(), 0));
		}
		return part;
	}

	// Every grid item carries a BoxCollider beside it on its object (its touch area), in rows and in other prefabs; an
	// UpdateIconLabel carries the UILabel that its Awake takes from its object.
	static void AddCellParts(Component prefab)
	{
		// a unit icon is dragged by its own object (the press reads the icon there), as a copy that the drag makes
		FieldInfo drag = typeof(IconListGridItem).GetField("m_dragComponent", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (IconListGridItem icon in prefab.gameObject.GetComponentsInChildren<IconListGridItem>(true).Where(c => c.gameObject.GetComponent<UnitListDragDropItem>() == null))
		{
			if (drag.GetValue(icon) != null) UnityEngine.Object.DestroyImmediate(((Component)drag.GetValue(icon)).gameObject);
			UnitListDragDropItem part = icon.gameObject.AddComponent<UnitListDragDropItem>();
			part.cloneOnDrag = true;
			drag.SetValue(icon, part);
		}
		foreach (BaseGridItem item in prefab.gameObject.GetComponentsInChildren<BaseGridItem>(true).Where(c => c.gameObject.GetComponent<BoxCollider>() == null))
		{
			item.gameObject.AddComponent<BoxCollider>();
		}
		foreach (UpdateIconLabel label in prefab.gameObject.GetComponentsInChildren<UpdateIconLabel>(true).Where(c => c.gameObject.GetComponent<UILabel>() == null))
		{
			label.gameObject.AddComponent<UILabel>();
		}
	}

	// A row prefab: a grid row whose cells are grid items of that type.
	static GridListItemContainer Row(Type item, Type menu = null, Type container = null)
	{
		GridListItemContainer row = (GridListItemContainer)EngineHost.MakeAsset(item.Name + "Row", container ?? RowContainer(item, menu));
		BaseGridItem[] cells = (BaseGridItem[])typeof(GridListItemContainer).GetField("m_childItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);
		for (int i = 0; i < cells.Length; i++)
		{
			GameObject cell = cells[i].gameObject;
			UnityEngine.Object.DestroyImmediate(cells[i]);
			int depth = EngineHost.PlaceholderDepth;
			if (DeepPrefabs.Contains(item)) EngineHost.PlaceholderDepth = depth + 1;
			cell.AddComponent<BoxCollider>();
			cells[i] = (BaseGridItem)cell.AddComponent(item);
			EngineHost.PlaceholderDepth = depth;
			SizeArrays(cells[i]);
			DropManagerFields(cells[i]);
			WireButtons(cells[i]);
		}
		int count;
		if (RowCells.TryGetValue(item, out count))
		{
			// a row of a fixed number of cells; none: the row's own object is its one cell
			foreach (BaseGridItem cell in cells.Skip(count)) UnityEngine.Object.DestroyImmediate(cell.gameObject);
			typeof(GridListItemContainer).GetField("m_childItems", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row,
				count > 0 ? cells.Take(count).ToArray() : new[] { (BaseGridItem)row.gameObject.AddComponent(item) });
		}
		AddCellParts(row);
		return row;
	}

	/// <summary>Rows whose cells are as many as a row of that grid item shows (grid item, cells); others have NullArrayLength.
	/// 0: the grid item sits on the row's own object (MessageMenu's "receive all" row, which the menu shows itself).</summary>
	static readonly Dictionary<Type, int> RowCells = new Dictionary<Type, int> { { typeof(IconListGridItem), 5 }, { typeof(MessageListItemAllGet), 0 } };

	/// <summary>Row prefabs that parts of a prefab hold (part class, field, grid item of the row), in the container class of the field.</summary>
	static readonly object[] PartRows =
	{
		typeof(GuildMenuCorpsOrganizationItem), "m_prefabItem", typeof(IconListGridItem),
		typeof(GuildBattleLogMenu), "m_prefabActivityNormalContainer", typeof(GuildBattleMenuNormalLogListItem),
		typeof(GuildBattleLogMenu), "m_prefabActivityContainer", typeof(GuildBattleMenuLogListItem),
	};

	static void SetPartRows(Component prefab)
	{
		for (int i = 0; i < PartRows.Length; i += 3)
		{
			foreach (Component part in prefab.GetComponentsInChildren<Component>(true).Where(c => ((Type)PartRows[i]).IsInstanceOfType(c)))
			{
				FieldInfo field = ((Type)PartRows[i]).GetField((string)PartRows[i + 1], BindingFlags.Instance | BindingFlags.NonPublic);
				field.SetValue(part, Row((Type)PartRows[i + 2], null, field.FieldType.IsSubclassOf(typeof(GridListItemContainer)) ? field.FieldType : null));
			}
		}
	}

	/// <summary>Text fields that the scene wires: the menu's UIInput shows its value on the menu's label and calls the menu's
	/// method when it changes (menu type, input field, label field, method); a slider (no label) calls the method when it moves.</summary>
	static readonly object[] InputFields =
	{
		typeof(IssuanceCodeMenu), "m_InputObj", "m_Inputlbl", "SetInput", typeof(CodeInputMenu), "m_InputObj", "m_Inputlbl", "SetInput",
		typeof(InvestDialog), "m_PowerUpSlider", null, "SliderUpdate",
	};

	static void WireInputs(Component menu)
	{
		for (int i = 0; i < InputFields.Length; i += 4)
		{
			if ((Type)InputFields[i] != menu.GetType()) continue;
			object input = menu.GetType().GetField((string)InputFields[i + 1], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
			if (input is UIProgressBar)
			{
				((UIProgressBar)input).onChange.Add(new EventDelegate((MonoBehaviour)menu, (string)InputFields[i + 3]));
				continue;
			}
			((UIInput)input).label = (UILabel)menu.GetType().GetField((string)InputFields[i + 2], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
			((UIInput)input).onChange.Add(new EventDelegate((MonoBehaviour)menu, (string)InputFields[i + 3]));
		}
	}

	// The scene's buttons, as the code tells: a field's button that the code reads a label in (GetComponentInChildren<UILabel>)
	// carries one; the buttons that a component holds in an array (UIButton[], or the buttons on a GameObject[]'s objects) call
	// its public On… handler that takes one GameObject (the button's object) or one string (the button's name: its slot, which
	// the code parses), and label n of the label array named as the button array (with Label) sits on button n.
	static void WireButtons(Component prefab)
	{
		foreach (Component part in prefab.GetComponentsInChildren<Component>(true).Where(c => c != null && IsOwn(c.GetType())).ToList())
		{
			MemberInfo[] code = CodeMembers(part.GetType());
			for (int i = 0; i + 2 < code.Length; i++)
			{
				MethodInfo read = code[i + 2] as MethodInfo;
				if (!(code[i] is FieldInfo) || code[i].DeclaringType != part.GetType() || read == null || read.Name != "GetComponentInChildren" || !read.IsGenericMethod
					|| read.GetGenericArguments()[0] != typeof(UILabel)) continue;
				foreach (UIButton button in Buttons(((FieldInfo)code[i]).GetValue(part)).Where(b => b.GetComponentInChildren<UILabel>(true) == null)) Child(button.transform, "Label").AddComponent<UILabel>();
			}
			MethodInfo handler = Handlers(part.GetType()).FirstOrDefault(m => m.IsPublic && m.GetParameters().Length == 1
				&& (m.GetParameters()[0].ParameterType == typeof(GameObject) || m.GetParameters()[0].ParameterType == typeof(string)));
			if (handler == null) continue;
			FieldInfo[] fields = part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (FieldInfo f in fields.Where(f => f.FieldType == typeof(UIButton[]) || f.FieldType == typeof(GameObject[])))
			{
				UIButton[] buttons = Buttons(f.GetValue(part)).ToArray();
				FieldInfo labels = fields.FirstOrDefault(l => l.FieldType == typeof(UILabel[]) && LabelOf(l.Name) == LabelOf(f.Name));
				for (int n = 0; n < buttons.Length; n++)
				{
					EventDelegate click = new EventDelegate((MonoBehaviour)part, handler.Name);
					bool named = handler.GetParameters()[0].ParameterType == typeof(string);
					if (named) buttons[n].name = n.ToString();
					click.parameters[0] = new EventDelegate.Parameter(buttons[n].gameObject, named ? "name" : null);
					buttons[n].onClick.Add(click);
					UILabel label = labels == null ? null : ((UILabel[])labels.GetValue(part)).ElementAtOrDefault(n);
					if (label != null) label.transform.SetParent(buttons[n].transform, false);
				}
			}
		}
	}

	// The buttons of a field: its button, its array's buttons, or those on its objects.
	static IEnumerable<UIButton> Buttons(object field)
	{
		return (field as Array ?? new[] { field }).OfType<object>().Select(o => o as UIButton ?? (o as GameObject)?.GetComponent<UIButton>()).Where(b => b != null);
	}

	static string LabelOf(string name) { return name.Replace("Label", "").Replace("_ui", "_").ToLower(); }

	/// <summary>Prefabs whose parts hold parts of their own one level deeper than EngineHost.PlaceholderDepth makes
	/// (the unit detail's sub menus: their core, gauge and arcana parts; the story screen's scenario editor: its typewriter's label, its characters' textures; a prefab listed twice is two levels
	/// deeper: the party edit page's wall slots' icons, three times three: the icons of the slots' pairs; the single battle's status panel's action select panel; the guild detail's badges' labels).</summary>
	static readonly Type[] DeepPrefabs = { typeof(UnitDetailObj), typeof(StoryScenarioMenu), typeof(TutorialScenarioMenu), typeof(GachaMenu), typeof(GachaMenu2), typeof(GuildMenuSearchGuildResultGridItem), typeof(GuildMenuCorpsOrganization), typeof(PartyEditCenterItem), typeof(PartyEditCenterItem), typeof(PartyEditCenterItem), typeof(SingleBattleMenu), typeof(GuildBattleMenu), typeof(GuildBattleArcanaPanelCenterItem),
		typeof(GuildMenuGuildBattleResultMvpInfoListGridItem), typeof(GuildMenuGuildManagerGridItem), typeof(GuildMenuGuildProfileDetailGridItem), typeof(GuildMenuGuildJoinRequestGridItem) };

	// A part's field of the project's own type that a part above it has is the scene's reference back to that part (the
	// status list panel's action select panel points at the status list panel), not a placeholder of its own.
	static void PointBack(Component prefab)
	{
		foreach (Component part in prefab.GetComponentsInChildren<Component>(true))
		{
			if (part == null || part.transform.parent == null) continue;
			foreach (FieldInfo f in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => IsOwn(f.FieldType)))
			{
				Component placeholder = f.GetValue(part) as Component;
				Component above = placeholder == null || placeholder.transform.parent != part.transform ? null : part.transform.parent.gameObject.GetComponentInParent(f.FieldType);
				if (above == null) continue;
				UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
				f.SetValue(part, above);
			}
		}
	}

	// A prefab points at no object of a scene: a field that would hold a scene's manager (a SingletonMonoBehaviour) stays
	// empty, and the code finds the manager itself; so does one that would hold a screen of the scene's lists (the information
	// office's row names the office screen).
	static void DropManagerFields(Component prefab)
	{
		foreach (Component part in prefab.GetComponentsInChildren<Component>(true).ToList().Where(c => c != null))
		{
			foreach (FieldInfo f in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => IsManager(f.FieldType) || Scenes.Values.Any(s => s.Lists.Values.Any(l => l.Contains(f.FieldType)))))
			{
				Component placeholder = f.GetValue(part) as Component;
				if (placeholder == null || placeholder.transform.parent != part.transform) continue;
				UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
				f.SetValue(part, null);
			}
		}
	}

	static bool IsManager(Type type)
	{
		for (; type != null; type = type.BaseType) if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>)) return true;
		return false;
	}

	/// <summary>The pages that the chat's stamp and fixed-phrase dialogs hold, in GuildChatStampDialog.eCategory order: the
	/// component that builds each page list beside its center root (its page prefab is the center item whose InitData it makes).</summary>
	static readonly Type[] ChatCategories =
	{
		typeof(GuildChatSetupStampComponent), typeof(GuildChatSetupFixedPhraseComponent), typeof(GuildChatSetupStampHistoryComponent),
		typeof(GuildChatSetupFaboriteStampComponent),
	};

	// A dialog's serialized Category parts (a class of its own, which the engine leaves empty): a scroll panel, its center root
	// with the page builder, and the page prefab.
	static void SetChatCategories(Component prefab)
	{
		FieldInfo field = prefab.GetType().GetField("m_Categorys", BindingFlags.Instance | BindingFlags.NonPublic);
		if (!(prefab is GuildChatStampDialog || prefab is GuildChatFixedPhraseDialog) || field == null) return;
		Array categories = Array.CreateInstance(field.FieldType.GetElementType(), ChatCategories.Length);
		for (int i = 0; i < ChatCategories.Length; i++)
		{
			object category = Activator.CreateInstance(field.FieldType.GetElementType(), true);
			GameObject panel = Child(prefab.transform, field.Name + i), root = Child(panel.transform, "m_CenterRoot");
			Type page = CodeMembers(ChatCategories[i]).OfType<Type>().Select(t => t.DeclaringType ?? t).First(t => t.IsSubclassOf(typeof(ICenterItem)));
			root.AddComponent(ChatCategories[i]);
			foreach (KeyValuePair<string, object> part in new Dictionary<string, object> { { "m_panelScrollView", panel.AddComponent<UIPanel>() },
				{ "m_CenterRoot", root.AddComponent<CenterRoot>() }, { "m_prefabItem", Prefab(page) } })
			{
				category.GetType().GetField(part.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(category, part.Value);
			}
			categories.SetValue(category, i);
		}
		field.SetValue(prefab, categories);
	}

	// A prefab: a component on a GameObject outside the scene, copied by Instantiate.
	static Component Prefab(Type type)
	{
		if (type == null) return null;
		int depth = EngineHost.PlaceholderDepth;
		EngineHost.PlaceholderDepth = depth + DeepPrefabs.Count(t => t == type);
		Component prefab = (Component)EngineHost.MakeAsset(type.Name, type);
		foreach (Component part in prefab.GetComponentsInChildren<Component>(true)) SizeArrays(part);
		EngineHost.PlaceholderDepth = depth;
		PointBack(prefab);
		Type rowItem = RowItem(type);
		if (rowItem != null)
		{
			typeof(OokamiBaseMenu).GetField("prefabItems", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prefab, Row(rowItem, type));
		}
		foreach (Component part in prefab.GetComponentsInChildren<Component>(true).ToList()) SetPrefabFields(part);
		SetPrefabsWithParts(prefab);
		SetPartRows(prefab);
		AddFieldParts(prefab);
		AddCellParts(prefab);
		DropManagerFields(prefab);
		WireInputs(prefab);
		WireButtons(prefab);
		SetChatCategories(prefab);
		// A CenterRoot sits in the panel of its scroll view (it reads its parent's UIPanel).
		foreach (CenterRoot center in prefab.GetComponentsInChildren<CenterRoot>(true).Where(c => c.transform.parent.GetComponent<UIPanel>() == null))
		{
			center.transform.parent.gameObject.AddComponent<UIPanel>();
		}
		foreach (KeyValuePair<Type, string[]> parts in DecorationParts.Where(p => p.Key.IsAssignableFrom(type)))
		{
			foreach (DecorationUI frame in prefab.GetComponentsInChildren<DecorationUI>(true))
			{
				foreach (string name in parts.Value) new GameObject(name, typeof(global::DecorationParts)).transform.SetParent(frame.transform, false);
			}
		}
		return prefab;
	}

	// A second of frames, then frames until no coroutine waits on the network.
	static void Settle()
	{
		do
		{
			EngineHost.RunFrames(60);
		}
		while (EngineHost.RunWhileWaiting(60 * 60) > 0);
	}

	/// <summary>Runs one command line and writes what it shows.</summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "show":
				Show(output);
				break;
			case "tap":
				if (words.Length < 2 || !Tap(words[1], words.Length > 2 ? words[2] : null, output)) output.WriteLine("no active handler " + (words.Length > 1 ? words[1] : ""));
				break;
			case "type":
				if (words.Length < 2 || !TypeText(words[1], words.Length > 2 ? words[2] : "", output)) output.WriteLine("no active input " + (words.Length > 1 ? words[1] : ""));
				break;
			case "frames":
				int count;
				EngineHost.RunFrames(words.Length > 1 && int.TryParse(words[1], out count) ? count : 1);
				break;
			default:
				output.WriteLine("commands: show, tap Type[#n].Method [label], type Type[#n].field text, frames N, quit");
				return;
		}
		Settle();
	}

	static readonly HashSet<string> s_Lifecycle = new HashSet<string>
	{
		"OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnValidate", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus",
	};

	/// <summary>The messages that NGUI's UICamera sends to a touched object, also to private handlers.</summary>
	static readonly string[] s_TouchMessages = { "OnPress", "OnClick", "OnDoubleClick", "OnDrop" };

	// The project's own components (not the engine's or the UI toolkit's stand-ins).
	static bool IsOwn(Type type)
	{
		return type.Namespace != "UnityEngine" && !type.Name.StartsWith("UI") && !type.Name.StartsWith("Tween")
			&& type.Name != "iTween" && type.Name != "AnimatedAlpha";
	}

	/// <summary>The handlers of a component that show lists: its public On… methods, as its buttons would call them, and
	/// the touch messages that NGUI sends to its object.</summary>
	public static IEnumerable<MethodInfo> Handlers(Type type)
	{
		return Methods(type).Where(m => m.IsPublic ? m.Name.StartsWith("On") : s_TouchMessages.Contains(m.Name));
	}

	// The methods of a component that a button or a touch can reach: any public method of its own classes, and the touch messages.
	static IEnumerable<MethodInfo> Methods(Type type)
	{
		List<MethodInfo> methods = new List<MethodInfo>();
		for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
		{
			methods.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => ((m.IsPublic && IsOwn(t)) || s_TouchMessages.Contains(m.Name)) && !s_Lifecycle.Contains(m.Name) && !m.IsSpecialName && !m.IsGenericMethodDefinition));
		}
		return methods.GroupBy(m => m.Name).Select(g => g.First());
	}

	// The active objects, each tree depth first.
	static IEnumerable<GameObject> ActiveObjects()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject root in EngineHost.LiveObjects().Where(go => go.transform.parent == null).ToList()) EngineHost.CollectTree(root, all);
		return all.Where(go => go.activeInHierarchy);
	}

	/// <summary>The active own components with handlers (and the toolkit's wired buttons), in the order show prints them, each with the name that show
	/// prints: its type, and Type#2, Type#3… for the later ones of a type.</summary>
	static List<KeyValuePair<string, MonoBehaviour>> Named()
	{
		List<KeyValuePair<string, MonoBehaviour>> named = new List<KeyValuePair<string, MonoBehaviour>>();
		Dictionary<Type, int> counts = new Dictionary<Type, int>();
		foreach (MonoBehaviour mb in ActiveObjects().SelectMany(go => go.GetComponents<MonoBehaviour>()))
		{
			if (mb == null || !mb.enabled || !(IsOwn(mb.GetType()) ? Handlers(mb.GetType()).Any() : Wired(mb))) continue;
			int n;
			counts[mb.GetType()] = n = (counts.TryGetValue(mb.GetType(), out n) ? n : 0) + 1;
			named.Add(new KeyValuePair<string, MonoBehaviour>(mb.GetType().Name + (n > 1 ? "#" + n : ""), mb));
		}
		return named;
	}

	// A toolkit button or listener that the code wired to its own handlers at run time.
	static bool Wired(MonoBehaviour mb)
	{
		return (mb is UIButton && ((UIButton)mb).onClick.Count > 0) || (mb is UIEventListener && ((UIEventListener)mb).onClick != null);
	}

	static void Show(TextWriter output)
	{
		string scene = Application.loadedLevelName;
		output.WriteLine("scene " + scene);
		ILookup<GameObject, KeyValuePair<string, MonoBehaviour>> named = Named().ToLookup(c => c.Value.gameObject);
		foreach (GameObject go in ActiveObjects())
		{
			List<string> parts = new List<string>();
			foreach (UILabel label in go.GetComponents<UILabel>())
			{
				if (label.enabled && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text.Replace("\n", "\\n") + "\"");
			}
			// the address that a web view shows (the page itself is not drawn here)
			WebViewWindow web = go.GetComponent<WebViewWindow>();
			if (web != null && !string.IsNullOrEmpty(web.GetLastLoadUrl())) parts.Add("<" + web.GetLastLoadUrl() + ">");
			foreach (KeyValuePair<string, MonoBehaviour> c in named[go])
			{
				parts.Add("[" + c.Key + ": " + string.Join(", ", Handlers(c.Value.GetType()).Select(m => m.Name)) + "]");
			}
			if (parts.Count > 0) output.WriteLine("  " + PathOf(go.transform) + " " + string.Join(" ", parts));
		}
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// <summary>The component that show names so ("Type" or "Type#n"); with a label, the first of that type whose object
	/// or its children show that label text.</summary>
	static MonoBehaviour FindActive(string name, string label = null)
	{
		if (label != null)
		{
			return Named().Select(c => c.Value).FirstOrDefault(mb => mb.GetType().Name == name
				&& mb.GetComponentsInChildren<UILabel>().Any(l => l.enabled && l.text == label));
		}
		return Named().Where(c => c.Key == name).Select(c => c.Value).FirstOrDefault()
			?? ActiveObjects().SelectMany(go => go.GetComponents<MonoBehaviour>()).FirstOrDefault(mb => mb != null && mb.enabled && mb.GetType().Name == name);
	}

	static bool Tap(string target, string label, TextWriter output)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0) return false;
		bool drop = target.Substring(dot + 1) == "OnDrop";
		MonoBehaviour mb = FindActive(target.Substring(0, dot), drop ? null : label);
		if (mb == null) return false;
		MethodInfo method = Methods(mb.GetType()).FirstOrDefault(m => m.Name == target.Substring(dot + 1));
		if (method == null) return false;
		if (drop)
		{
			// a drag and drop: the touch presses the dragged item (named after the method as show names it), holds it until
			// it may be dragged, drags it (or the copy that its drag makes) and lets it go over this object
			MonoBehaviour item = label == null ? null : FindActive(label);
			if (item == null) return false;
			UICamera.currentTouch = new UICamera.MouseOrTouch { pressed = item.gameObject, current = item.gameObject };
			item.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			EngineHost.RunFrames(60);
			item.gameObject.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
			GameObject dragged = UICamera.currentTouch.dragged ?? item.gameObject;
			UICamera.currentTouch.current = mb.gameObject;
			mb.gameObject.SendMessage("OnDrop", dragged, SendMessageOptions.DontRequireReceiver);
			dragged.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
			item.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			UICamera.currentTouch = null;
			return true;
		}
		if (s_TouchMessages.Contains(method.Name))
		{
			// a touch: UICamera sends press, release and click to every component of the touched object
			mb.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			mb.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			mb.gameObject.SendMessage(method.Name == "OnDoubleClick" ? "OnDoubleClick" : "OnClick", SendMessageOptions.DontRequireReceiver);
			return true;
		}
		object[] args = method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue
			: p.ParameterType == typeof(GameObject) ? mb.gameObject : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
		try
		{
			method.Invoke(mb, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogException(e.InnerException);
		}
		return true;
	}

	static bool TypeText(string target, string text, TextWriter output)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0) return false;
		MonoBehaviour mb = FindActive(target.Substring(0, dot));
		if (mb == null) return false;
		FieldInfo field = mb.GetType().GetField(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		object part = field == null ? null : field.GetValue(mb);
		float value;
		if (part is UIInput) ((UIInput)part).value = text;
		// a slider (UISlider): dragged to that value
		else if (part is UIProgressBar && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) ((UIProgressBar)part).value = value;
		else return false;
		return true;
	}
}
