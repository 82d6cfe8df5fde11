// The start: the shortest host that plays the Unity player's part (see README and ../shared/DESIGN.md "The start").
// It starts the game-server stand-in on 127.0.0.1, points the engine stand-in's WWW at it (GAME_SERVER_URL), builds
// the Title scene and runs the frame loop. Building a scene creates the real objects that the scene would hold: its
// scene class, the resident managers, and the screen prefab lists that the scene class indexes (screen number % 100),
// filled with the real menu classes in SceneManager.eScreenState order (null where no class holds that screen).
// Between frames it reads commands on standard input, one a line, standing in for the screen and the touch panel:
//   show                       the active objects of the screen: UILabel texts and the On… handlers of their components
//   tap Type.Method            calls that public handler on the active component of that type, as its button would
//   type Type.field text       sets the value of that UIInput field, as the keyboard would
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

	static readonly Type[] BattleObjects = { typeof(GuildBattleEffectManager), typeof(SingleBattleTutorialManager) };

	/// <summary>Dialog prefabs of MenuManager, in MenuManager.eDialogType order (null where no class holds it).</summary>
	public static readonly Type[] Dialogs =
	{
		typeof(PlaneDialog), typeof(PlaneCloseDialog), typeof(ScrollTextDialog), typeof(TradeInDialog), typeof(TradeInEnhancementDialog),
		typeof(ItemPopup), typeof(ShopPopup), typeof(ShopItemDetailDialog), typeof(SortDialog), typeof(SortCoreDialog),
		typeof(PartnerCorpsSortDialog), typeof(OtherFriendSearchSortDialog), typeof(PlaneDialog), typeof(ContinuePopup), null,
		typeof(MypageBannerDialog), typeof(LoginBonusNormalDialog), typeof(LoginBonusEventDialog), typeof(TutorialSetHandsDialog),
		typeof(TutorialSettingConfirmDialog), typeof(TitleHelpDialog), typeof(TitleCacheClearDialog), null, null, null,
		typeof(ButtonListDialog), typeof(TournamentGroupDialog), typeof(ArcanaDetailDialog), typeof(GuildCorpsPresetDialog),
		typeof(GuildChatStampDialog), typeof(GuildChatFixedPhraseDialog), typeof(GuildInfoOfficeDescDialog), typeof(GuildInspirationDialog),
		typeof(WantedPopup), typeof(InputTextDialog), typeof(InputGuildBattlePopup), typeof(InputTextDataTakeoverDialog),
		typeof(BattlePolicyDialog), typeof(RankUpDialog), typeof(MessageDialog), typeof(UserProfileDialog), typeof(ItemBoostDialog),
		typeof(ShowUsingItemDialog), typeof(StarCompleteDialog), typeof(MissionInfoDialog), typeof(SubstituteDialog),
		typeof(AchievementSettingDialog), typeof(RaidDefeatSuccessFailureDialog), typeof(RaidDefeatStatusDialog), typeof(RaidRewardDialog),
		typeof(MypageMessageDialog), typeof(PartnerCorpsPresetDialog), typeof(SingleGuildBattleUnitSettingDialog), typeof(EquipCoreDialog),
		typeof(EquipUnitDialog), typeof(LeaderSkillListDialog), typeof(AbilityListDialog), typeof(PhraseSetDialog),
		typeof(MultiSkillListDialog), typeof(GuildMenuSettingRegularDialog), typeof(FriendSearchSelectDialog), typeof(FilterSortDialog),
		typeof(GuildBattleMissionDialog),
	};

	/// <summary>Each scene name that SceneManager loads, and what the scene holds.</summary>
	public static readonly Dictionary<string, SceneSetup> Scenes = new Dictionary<string, SceneSetup>
	{
		{ "Title", new SceneSetup(typeof(TitleScene), "m_ScreenTitlePrefabList", new[] { typeof(TitleMainMenu) }) },
		{ "MainMenu", new SceneSetup(typeof(MainMenuScene),
			"m_ScreenHeaderPrefabList", new[] { typeof(HeaderView) },
			"m_ScreenFooterPrefabList", new[] { typeof(FooterView) },
			"m_ScreenMyPagePrefabList", new[] { typeof(MyPageMenu), typeof(MessageMenu), typeof(BiginerMissionMenu), typeof(FollowUserListMenu),
				typeof(UserProfileMenu), typeof(WebViewMenu), null, typeof(WantedScreenMenu) },
			"m_ScreenUnitPrefabList", new[] { typeof(UnitMenu), null, typeof(UnitGradeUpMenu), typeof(UnitPartyMenu), typeof(UnitListMenu),
				typeof(UnitDetailMenu), typeof(UnitTradeInMenu), typeof(UnitSelectBasePowerUpMenu), typeof(UnitPreResultPowerUpMenu),
				typeof(UnitSelectBaseGradeUpMenu), typeof(UnitPreResultGradeUpMenu), typeof(UnitEffectPowerUpMenu), typeof(UnitEffectGradeUpMenu),
				null, null, typeof(UnitSelectMultiPowerUpMenu), typeof(UnitExpandUnitMenu), typeof(UnitSelectMultiGradeUpMenu),
				typeof(UnitFoodListMenu), typeof(UnitFoodTradeInMenu), typeof(UnitFoodDetailMenu), typeof(UnitSelectMultiMenu),
				typeof(UnitPartyEditMenu), typeof(UnitSelectWallUnitMenu), typeof(UnitCoreEquipSelectUnit), typeof(UnitCoreEquipSelectCore) },
			"m_ScreenGachaPrefabList", new[] { typeof(GachaMenu), null, typeof(GachaResultDetailMenu), typeof(GachaMenu2) },
			"m_ScreenShopPrefabList", new[] { null, typeof(ShopMenuMoon), typeof(ShopMenuItem), null, typeof(ShopMenuEvent) },
			"m_ScreenOtherPrefabList", new[] { typeof(OtherMenu), null, typeof(AchievementMenu), typeof(ItemMenu), typeof(OtherUnitBookMenu),
				typeof(CodeInputMenu), null, typeof(IssuanceCodeMenu), typeof(IssuanceCodeCompleteMenu), typeof(OtherUserSearchMenu), null,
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
				typeof(DepotEnhancementListMenu), typeof(DepotEnhancementDetailMenu), typeof(DepotCoreAccessoryDetailMenu) }) },
		{ "Quest", new SceneSetup(typeof(QuestScene), "m_ScreenQuestPrefabList", new[] { typeof(QuestMenu) }) { Objects = QuestObjects } },
		{ "Garden", new SceneSetup(typeof(GardenScene), "m_ScreenGardenPrefabList", new[] { typeof(GardenMenu), null,
			typeof(GardenCastleStatusMenu), typeof(GardenWarehouseMenu), null, null, typeof(GardenAccessoryListMenu),
			typeof(GardenAccessoryDetailMenu), typeof(GardenAccessorySellListMenu), null, typeof(GardenMaterialListMenu),
			typeof(GardenMaterialDetailMenu), typeof(GardenMaterialSellListMenu), null, typeof(GardenGuildMemberProfileMenu),
			typeof(GardenEnhancementListMenu), typeof(GardenEnhancementDetailMenu), typeof(GardenEnhancementSellListMenu), typeof(UnitDetailMenu) }) },
		{ "GuildBattle", new SceneSetup(typeof(GuildBattleScene), "m_ScreenPrefabList", new[] { typeof(GuildBattleMenu), typeof(GuildBattleLogMenu) }) { Objects = BattleObjects } },
		{ "Tutorial", new SceneSetup(typeof(TutorialScene), "m_ScreenTitlePrefabList", new[] { typeof(CreateAccountMenu), typeof(PrologueMenu) }) },
		{ "Download", new SceneSetup(typeof(DownloadScene), "m_ScreenTitlePrefabList", new[] { typeof(DataDownloadMenu) }) },
		{ "Story", new SceneSetup(typeof(StoryScene), "m_ScreenStoryPrefabList", new[] { typeof(StoryScenarioMenu), typeof(TutorialScenarioMenu) }) },
		{ "TutorialQuest", new SceneSetup(typeof(TutorialQuestScene), "m_ScreenTutorialQuestPrefabList", new[] { typeof(TutorialQuestMenu) }) { Objects = QuestObjects } },
		{ "SingleBattle", new SceneSetup(typeof(SingleBattleScene), "m_ScreenPrefabList", new[] { null, typeof(SingleBattleLogMenu) }) { Objects = BattleObjects } },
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
			if (UnityEngine.Object.FindObjectOfType(manager) == null) objects.Add(Inactive(manager.Name, manager));
		}
		MenuManager menuManager = objects.Select(go => go.GetComponent<MenuManager>()).FirstOrDefault(m => m != null)
			?? (MenuManager)UnityEngine.Object.FindObjectOfType(typeof(MenuManager));
		FieldInfo dialogs = typeof(MenuManager).GetField("m_DialogPrefabList", BindingFlags.Instance | BindingFlags.NonPublic);
		if (((List<BasePopup>)dialogs.GetValue(menuManager)).Count == 0)
		{
			dialogs.SetValue(menuManager, Dialogs.Select(t => (BasePopup)Prefab(t)).ToList());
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
		objects.Add(sceneObject);
		EngineHost.ActivateTogether(objects);
	}

	static GameObject Inactive(string name, Type component)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent(component);
		return go;
	}

	// A prefab: a component on a GameObject outside the scene, copied by Instantiate.
	static Component Prefab(Type type)
	{
		return type == null ? null : (Component)EngineHost.MakeAsset(type.Name, type);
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
				if (words.Length < 2 || !Tap(words[1], output)) output.WriteLine("no active handler " + (words.Length > 1 ? words[1] : ""));
				break;
			case "type":
				if (words.Length < 2 || !TypeText(words[1], words.Length > 2 ? words[2] : "", output)) output.WriteLine("no active input " + (words.Length > 1 ? words[1] : ""));
				break;
			case "frames":
				int count;
				EngineHost.RunFrames(words.Length > 1 && int.TryParse(words[1], out count) ? count : 1);
				break;
			default:
				output.WriteLine("commands: show, tap Type.Method, type Type.field text, frames N, quit");
				return;
		}
		Settle();
	}

	static readonly HashSet<string> s_Lifecycle = new HashSet<string>
	{
		"OnEnable", "OnDisable", "OnDestroy", "OnGUI", "OnValidate", "OnApplicationPause", "OnApplicationQuit", "OnApplicationFocus",
	};

	// The project's own components (not the engine's or the UI toolkit's stand-ins).
	static bool IsOwn(Type type)
	{
		return type.Namespace != "UnityEngine" && !type.Name.StartsWith("UI") && !type.Name.StartsWith("Tween")
			&& type.Name != "iTween" && type.Name != "AnimatedAlpha";
	}

	/// <summary>The public On… handlers of a component, as its buttons would call them.</summary>
	public static IEnumerable<MethodInfo> Handlers(Type type)
	{
		return type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.Name.StartsWith("On") && !s_Lifecycle.Contains(m.Name) && !m.IsSpecialName && IsOwn(m.DeclaringType)
				&& typeof(MonoBehaviour).IsAssignableFrom(m.DeclaringType))
			.GroupBy(m => m.Name).Select(g => g.First());
	}

	// The active objects, each tree depth first.
	static IEnumerable<GameObject> ActiveObjects()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject root in EngineHost.LiveObjects().Where(go => go.transform.parent == null).ToList()) EngineHost.CollectTree(root, all);
		return all.Where(go => go.activeInHierarchy);
	}

	static void Show(TextWriter output)
	{
		string scene = Application.loadedLevelName;
		output.WriteLine("scene " + scene);
		foreach (GameObject go in ActiveObjects())
		{
			List<string> parts = new List<string>();
			foreach (UILabel label in go.GetComponents<UILabel>())
			{
				if (label.enabled && !string.IsNullOrEmpty(label.text)) parts.Add("\"" + label.text.Replace("\n", "\\n") + "\"");
			}
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb == null || !mb.enabled || !IsOwn(mb.GetType())) continue;
				string handlers = string.Join(", ", Handlers(mb.GetType()).Select(m => m.Name));
				if (handlers.Length > 0) parts.Add("[" + mb.GetType().Name + ": " + handlers + "]");
			}
			if (parts.Count > 0) output.WriteLine("  " + PathOf(go.transform) + " " + string.Join(" ", parts));
		}
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static MonoBehaviour FindActive(string typeName)
	{
		foreach (GameObject go in ActiveObjects())
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if (mb != null && mb.enabled && mb.GetType().Name == typeName) return mb;
			}
		}
		return null;
	}

	static bool Tap(string target, TextWriter output)
	{
		int dot = target.LastIndexOf('.');
		if (dot < 0) return false;
		MonoBehaviour mb = FindActive(target.Substring(0, dot));
		if (mb == null) return false;
		MethodInfo method = Handlers(mb.GetType()).FirstOrDefault(m => m.Name == target.Substring(dot + 1));
		if (method == null) return false;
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
		UIInput input = field == null ? null : field.GetValue(mb) as UIInput;
		if (input == null) return false;
		input.value = text;
		return true;
	}
}
