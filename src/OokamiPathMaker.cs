/// <summary>
/// Builds local paths for downloadable game resources and the URLs for in-app web pages.
/// GetResourcePath starts from Util.GetDownloadDataPath() plus "download/". For each resource type
/// it then appends the platform branch "and/" or the shared "common/" branch, a category folder
/// from the small private helpers, and usually a subfolder, so a file name can be appended
/// directly. GetOneDownloadFullPath turns a remote URL into the matching local path: it cuts the
/// URL after a type-specific marker from GetResourceBorderWord and appends the rest to
/// GetResourcePath. GetWebViewPath joins SystemManager.WebPageURL with a page route, adds the
/// player's id and login hash to the parameter table, and passes both to Server.WebParameterAdd.
/// The class keeps no state, so every call builds its string afresh.
/// </summary>
public static class OokamiPathMaker
{
	/// <summary>
	/// Each value picks a folder in GetResourcePath and, for some values, a URL marker in
	/// GetResourceBorderWord. Values with no case in GetResourcePath, such as None and
	/// FrontlineBackGround, get only the base path ending in "download/". Values with no case in
	/// GetResourceBorderWord get an empty marker.
	/// </summary>
	public enum eResourceType
	{
		None,
		Unit3DModel,
		Unit3DModelTexture,
		Unit3DModelMotion,
		Unit3DUnitCdTexture,
		Unit3DSlayerCdTexture,
		Unit2DThumbnail,
		Unit2DDetail,
		WeaponModel,
		JpText,
		Sound,
		SoundForResources,
		Master,
		GuildBattle,
		AccessoryThumbnail,
		AccessoryDetail,
		MaterialThumbnail,
		MaterialDetail,
		EnhancementThumbnail,
		EnhancementDetail,
		QuestStageIcon,
		QuestStageBackGround,
		QuestStage,
		QuestStageObj,
		GachaImg,
		ShopImg,
		ItemTumbnail,
		ItemDetail,
		QuestWorld,
		QuestEffect,
		StoryBackground,
		PowerUpEventLabal,
		TutorialTips,
		CargoBodyTex,
		CargoIconTex,
		GuildStamp,
		MyPageBackground,
		Footer,
		CircleMenu,
		EventInfo,
		AppDriverBtn,
		TitleBackground,
		EtcItemThumbnail,
		CoreThumnail,
		CoreDetail,
		GuildBattleImgs,
		OneDownloadImgs,
		RaidImgs,
		RaidBackground,
		RaidBossDetail,
		RaidBossGlow,
		RaidBossText,
		WantedEnemyDetailLarge,
		WantedEnemyDetailBgLarge,
		WantedEnemyDetailSmall,
		WantedEnemyDetailBgSmall,
		WantedEventBanner,
		MypageBackgroundEffect,
		MypageStage,
		MypageStageEffect,
		MypageUnitFootEffect,
		TournamentEffect,
		MypageUnitTouchEffect,
		NoahPassBtn,
		GimmickEffect,
		GimmickTexture,
		FrontlineBtnCautionTex,
		FrontlineTutorialEffect,
		FrontlineBackGround
	}

	/// <summary>
	/// Each value except None maps to one route under SystemManager.WebPageURL. None leaves the
	/// route empty, so only the parameter step runs on an empty path. InfoIndex and InfoWildHunting
	/// share the route "info/infoList/".
	/// </summary>
	public enum eWebViewType
	{
		None,
		MaintenanceIndex,
		MentionAgreement,
		MentionContact,
		InfoIndex,
		InfoDetail,
		GachaRecommend,
		GachaRate,
		GachaInfo,
		ContractShikin,
		ContractTokusyo,
		ContractPrivacy,
		ContractCredit,
		HelpIndex,
		PushSetting,
		News,
		GuildRanking,
		InfoWildHunting,
		FourComa
	}

	/// <summary>
	/// Thumbnails, models, motions and effects mostly go under "and/", and detail images and
	/// textures mostly under "common/". For example, Unit2DThumbnail gives base +
	/// "download/and/Unit2D/Thumbnail/", while Unit2DDetail gives base +
	/// "download/common/Unit2D/Detail/".
	/// </summary>
	public static string GetResourcePath(eResourceType resType)
	{
		string text = Util.GetDownloadDataPath();
		// Every case below appends to this prefix, except SoundForResources, which replaces the
		// whole string.
		text += "download/";
		switch (resType)
		{
		case eResourceType.Unit3DModel:
			text += OsDir();
			text += Unit3DDir();
			text += "Model/";
			break;
		case eResourceType.Unit3DModelTexture:
			text += CommonDir();
			text += Unit3DDir();
			text += "ModelTex/";
			break;
		case eResourceType.CargoBodyTex:
			text += CommonDir();
			text += QuestDir();
			text += "CargoBodyTex/";
			break;
		case eResourceType.CargoIconTex:
			text += CommonDir();
			text += QuestDir();
			text += "CargoIconTex/";
			break;
		case eResourceType.Unit3DModelMotion:
			text += OsDir();
			text += Unit3DDir();
			text += "ModelMotion/";
			break;
		case eResourceType.Unit3DUnitCdTexture:
			text += CommonDir();
			text += Unit3DDir();
			text += "UnitCdTex/";
			break;
		case eResourceType.Unit3DSlayerCdTexture:
			text += CommonDir();
			text += Unit3DDir();
			text += "SlayerCdTex/";
			break;
		case eResourceType.Unit2DThumbnail:
			text += OsDir();
			text += Unit2DDir();
			text += "Thumbnail/";
			break;
		case eResourceType.Unit2DDetail:
			text += CommonDir();
			text += Unit2DDir();
			text += "Detail/";
			break;
		case eResourceType.WeaponModel:
			text += OsDir();
			text += WeaponDir();
			text += "Model/";
			break;
		case eResourceType.JpText:
			text += CommonDir();
			text += TextDataDir();
			break;
		case eResourceType.Sound:
			text += OsDir();
			text += SoundDir();
			break;
		case eResourceType.SoundForResources:
			// Plain assignment drops the download root, so this type yields the relative "Sound/".
			// The Sound type instead yields base + "download/and/Sound/".
			text = "Sound/";
			break;
		case eResourceType.Master:
			// Master skips both branch folders and yields base + "download/Master/". This is a
			// different folder from GetMasterDataPath's base + "masterdata/".
			text += "Master/";
			break;
		case eResourceType.GuildBattle:
			text += CommonDir();
			text += "GuildBattle/";
			break;
		case eResourceType.AccessoryThumbnail:
			text += OsDir();
			text += AccessoryDir();
			text += "Thumbnail/";
			break;
		case eResourceType.AccessoryDetail:
			text += CommonDir();
			text += AccessoryDir();
			text += "Detail/";
			break;
		case eResourceType.MaterialThumbnail:
			text += OsDir();
			text += MaterialDir();
			text += "Thumbnail/";
			break;
		case eResourceType.MaterialDetail:
			text += CommonDir();
			text += MaterialDir();
			text += "Detail/";
			break;
		case eResourceType.EnhancementThumbnail:
			text += OsDir();
			text += EnhancementDir();
			text += "Thumbnail/";
			break;
		case eResourceType.EnhancementDetail:
			text += CommonDir();
			text += EnhancementDir();
			text += "Detail/";
			break;
		case eResourceType.QuestStageIcon:
			text += CommonDir();
			text += QuestDir();
			text += "StageIcon/";
			break;
		case eResourceType.QuestStageBackGround:
			text += CommonDir();
			text += QuestDir();
			text += "StageBackground/";
			break;
		case eResourceType.QuestStage:
			text += OsDir();
			text += QuestDir();
			text += "Stage/";
			break;
		case eResourceType.QuestStageObj:
			text += OsDir();
			text += QuestDir();
			text += "StageObj/";
			break;
		// QuestEffect, MypageBackgroundEffect, MypageStageEffect, MypageUnitFootEffect,
		// TournamentEffect and MypageUnitTouchEffect all resolve to the same "and/Quest/Effect/"
		// folder, so their assets share one directory.
		case eResourceType.QuestEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		case eResourceType.GachaImg:
			text += CommonDir();
			text += "GachaImg/";
			break;
		case eResourceType.ShopImg:
			text += CommonDir();
			text += "ShopImg/";
			break;
		case eResourceType.ItemTumbnail:
			text += OsDir();
			text += ItemDir();
			text += "Thumbnail/";
			break;
		case eResourceType.ItemDetail:
			text += CommonDir();
			text += ItemDir();
			text += "Detail/";
			break;
		case eResourceType.QuestWorld:
			text += CommonDir();
			text += "QuestWorldBooks/";
			break;
		case eResourceType.StoryBackground:
			text += CommonDir();
			text += "Story/";
			break;
		case eResourceType.PowerUpEventLabal:
			text += CommonDir();
			text += "Event/";
			break;
		case eResourceType.TutorialTips:
			text += CommonDir();
			text += "TutorialTips/";
			break;
		case eResourceType.GuildStamp:
			text += OsDir();
			text += "Guild/Stamp/";
			break;
		case eResourceType.MyPageBackground:
			text += CommonDir();
			text += "MyPage/Background/";
			break;
		case eResourceType.Footer:
			text += OsDir();
			text += "Footer/";
			break;
		case eResourceType.CircleMenu:
			text += OsDir();
			text += "CircleMenu/";
			break;
		case eResourceType.EventInfo:
			text += CommonDir();
			text += "EventInfo/";
			break;
		case eResourceType.AppDriverBtn:
			text += CommonDir();
			text += "AppDriverBtn/";
			break;
		case eResourceType.NoahPassBtn:
			text += CommonDir();
			text += "NoahPassBtn/";
			break;
		case eResourceType.TitleBackground:
			text += CommonDir();
			text += TitleDir();
			text += "Background/";
			break;
		case eResourceType.EtcItemThumbnail:
			text += OsDir();
			text += EtcItemDir();
			text += "Thumbnail/";
			break;
		case eResourceType.CoreThumnail:
			text += OsDir();
			text += CoreDir();
			text += "Thumbnail/";
			break;
		case eResourceType.CoreDetail:
			text += CommonDir();
			text += CoreDir();
			text += "Detail/";
			break;
		case eResourceType.GuildBattleImgs:
			text += OsDir();
			text += "GuildBattle/";
			break;
		case eResourceType.OneDownloadImgs:
			text += CommonDir();
			text += "Img/";
			break;
		case eResourceType.RaidImgs:
			text += OsDir();
			text += RaidDir();
			text += "RaidImg/";
			break;
		case eResourceType.RaidBackground:
			text += CommonDir();
			text += RaidDir();
			text += "Background/";
			break;
		case eResourceType.RaidBossDetail:
			text += CommonDir();
			text += RaidDir();
			text += "Detail/";
			break;
		case eResourceType.RaidBossGlow:
			text += CommonDir();
			text += RaidDir();
			text += "Detail/";
			break;
		case eResourceType.RaidBossText:
			text += CommonDir();
			text += RaidDir();
			text += "Text/";
			break;
		case eResourceType.WantedEnemyDetailLarge:
			text += CommonDir();
			text += WildHuntDir();
			text += "Enemy/Large/";
			break;
		case eResourceType.WantedEnemyDetailBgLarge:
			text += CommonDir();
			text += WildHuntDir();
			text += "Bg/Large/";
			break;
		case eResourceType.WantedEnemyDetailSmall:
			text += CommonDir();
			text += WildHuntDir();
			text += "Enemy/Small/";
			break;
		case eResourceType.WantedEnemyDetailBgSmall:
			text += CommonDir();
			text += WildHuntDir();
			text += "Bg/Small/";
			break;
		case eResourceType.WantedEventBanner:
			text += CommonDir();
			text += WildHuntDir();
			text += "EventBanner/";
			break;
		case eResourceType.MypageBackgroundEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		case eResourceType.MypageStage:
			text += OsDir();
			text += MypageStageDir();
			break;
		case eResourceType.MypageStageEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		case eResourceType.MypageUnitFootEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		case eResourceType.TournamentEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		case eResourceType.MypageUnitTouchEffect:
			text += OsDir();
			text += QuestDir();
			text += "Effect/";
			break;
		// GimmickEffect and FrontlineTutorialEffect both resolve to "and/Quest/EffectFL/".
		case eResourceType.GimmickEffect:
			text += OsDir();
			text += QuestDir();
			text += "EffectFL/";
			break;
		case eResourceType.GimmickTexture:
			text += OsDir();
			text += "Gimmick/";
			break;
		case eResourceType.FrontlineBtnCautionTex:
			text += CommonDir();
			text += "Frontline/BtnCautionTex/";
			break;
		case eResourceType.FrontlineTutorialEffect:
			text += OsDir();
			text += QuestDir();
			text += "EffectFL/";
			break;
		}
		// Every case, including the types with no case, returns a string ending in "/".
		return text;
	}

	/// <summary>
	/// These helpers return fixed folder segments that each end in "/", so they can be joined
	/// without separators. GetResourcePath and GetResourceBorderWord build from the same helpers,
	/// so changing a segment here changes both the local folder and the URL marker.
	/// </summary>
	private static string CommonDir()
	{
		return "common/";
	}

	/// <summary>
	/// This is the platform branch, used in contrast to the shared "common/" branch from CommonDir.
	/// </summary>
	private static string OsDir()
	{
		return "and/";
	}

	private static string Unit3DDir()
	{
		return "Unit3D/";
	}

	private static string Unit2DDir()
	{
		return "Unit2D/";
	}

	private static string SoundDir()
	{
		return "Sound/";
	}

	private static string WeaponDir()
	{
		return "Weapon/";
	}

	private static string AccessoryDir()
	{
		return "Accessory/";
	}

	private static string MaterialDir()
	{
		return "Material/";
	}

	private static string EnhancementDir()
	{
		return "Enhancement/";
	}

	private static string CoreDir()
	{
		return "Core/";
	}

	private static string QuestDir()
	{
		return "Quest/";
	}

	private static string RaidDir()
	{
		return "RaidBattle/";
	}

	private static string ItemDir()
	{
		return "Item/";
	}

	private static string TextDataDir()
	{
		return "TextData/";
	}

	private static string EtcItemDir()
	{
		return "EtcItem/";
	}

	private static string TitleDir()
	{
		return "Title/";
	}

	private static string WildHuntDir()
	{
		return "WildHunt/";
	}

	private static string MypageDir()
	{
		return "Mypage/";
	}

	private static string MypageStageDir()
	{
		return "MypageStage/";
	}

	/// <summary>
	/// Returns the folder part that GetResourcePath appends after "common/" for the same type.
	/// GetOneDownloadFullPath searches for it in a remote URL. Every type with a case here is one
	/// that GetResourcePath places under "common/". Types placed under "and/", and some common
	/// types such as GuildBattle and the Wanted types, fall to the empty default.
	/// </summary>
	private static string GetResourceBorderWord(eResourceType res_type)
	{
		switch (res_type)
		{
		case eResourceType.Unit3DModelTexture:
			return Unit3DDir() + "ModelTex/";
		case eResourceType.CargoBodyTex:
			return QuestDir() + "CargoBodyTex/";
		case eResourceType.CargoIconTex:
			return QuestDir() + "CargoIconTex/";
		case eResourceType.Unit3DUnitCdTexture:
			return Unit3DDir() + "UnitCdTex/";
		case eResourceType.Unit3DSlayerCdTexture:
			return Unit3DDir() + "SlayerCdTex/";
		case eResourceType.Unit2DDetail:
			return Unit2DDir() + "Detail/";
		case eResourceType.JpText:
			return TextDataDir();
		case eResourceType.AccessoryDetail:
			return AccessoryDir() + "Detail/";
		case eResourceType.MaterialDetail:
			return MaterialDir() + "Detail/";
		case eResourceType.EnhancementDetail:
			return EnhancementDir() + "Detail/";
		case eResourceType.QuestStageIcon:
			return QuestDir() + "StageIcon/";
		case eResourceType.QuestStageBackGround:
			return QuestDir() + "StageBackground/";
		case eResourceType.GachaImg:
			return "GachaImg/";
		case eResourceType.ShopImg:
			return "ShopImg/";
		case eResourceType.ItemDetail:
			return ItemDir() + "Detail/";
		case eResourceType.QuestWorld:
			return "QuestWorldBooks/";
		case eResourceType.StoryBackground:
			return "Story/";
		case eResourceType.PowerUpEventLabal:
			return "Event/";
		case eResourceType.TutorialTips:
			return "TutorialTips/";
		case eResourceType.MyPageBackground:
			return "MyPage/Background/";
		case eResourceType.EventInfo:
			return "EventInfo/";
		case eResourceType.AppDriverBtn:
			return "AppDriverBtn/";
		case eResourceType.NoahPassBtn:
			return "NoahPassBtn/";
		case eResourceType.TitleBackground:
			return TitleDir() + "Background/";
		case eResourceType.CoreDetail:
			return CoreDir() + "Detail/";
		case eResourceType.OneDownloadImgs:
			return "img/";
		case eResourceType.RaidBackground:
			return RaidDir() + "Background/";
		case eResourceType.RaidBossDetail:
			return RaidDir() + "Detail/";
		case eResourceType.RaidBossGlow:
			return RaidDir() + "Detail/";
		case eResourceType.RaidBossText:
			return RaidDir() + "Text/";
		case eResourceType.FrontlineBtnCautionTex:
			return "Frontline/BtnCautionTex/";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Maps a remote URL to the local file path for the given type, defaulting to OneDownloadImgs.
	/// Trace with GachaImg and a URL ending ".../GachaImg/banner.png": the marker is "GachaImg/", 9
	/// characters long, so the kept tail is "banner.png". The result is base +
	/// "download/common/GachaImg/banner.png".
	/// </summary>
	public static string GetOneDownloadFullPath(string url, eResourceType res_type = eResourceType.OneDownloadImgs)
	{
		// A null or empty URL returns an empty string before any marker search or path building.
		if (url == null || url == string.Empty)
		{
			return string.Empty;
		}
		string resourceBorderWord = GetResourceBorderWord(res_type);
		// LastIndexOf finds the final occurrence of the marker, so an earlier copy of the same
		// folder name in the URL's host or path is skipped. Everything after the marker is kept,
		// including any subfolders.
		string text = url.Substring(url.LastIndexOf(resourceBorderWord) + resourceBorderWord.Length);
		// The tail goes after the full local folder for the same type, so the local tree mirrors
		// the remote layout below the marker.
		string resourcePath = GetResourcePath(res_type);
		return resourcePath + text;
	}

	/// <summary>
	/// This overload passes a new empty table, so the only parameters sent are the two that
	/// WebParameterAdd adds.
	/// </summary>
	public static string GetWebViewPath(eWebViewType webType)
	{
		System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
		return GetWebViewPath(webType, hashtable);
	}

	/// <summary>
	/// The caller's addParam table is changed in place. After this call it also holds "usr_user_id"
	/// and "ulh", and any values the caller had under those keys are overwritten.
	/// </summary>
	public static string GetWebViewPath(eWebViewType webType, System.Collections.Hashtable addParam)
	{
		// Starting from an empty string means None, or any value without a case, skips the base
		// URL and sends an empty path to the parameter step.
		string text = string.Empty;
		switch (webType)
		{
		case eWebViewType.MaintenanceIndex:
			text += SystemManager.WebPageURL;
			text += "Maintenance/index/";
			break;
		case eWebViewType.MentionAgreement:
			text += SystemManager.WebPageURL;
			text += "Mention/agreement/";
			break;
		case eWebViewType.MentionContact:
			text += SystemManager.WebPageURL;
			text += "Mention/contact/";
			break;
		case eWebViewType.InfoIndex:
			text += SystemManager.WebPageURL;
			text += "info/infoList/";
			break;
		case eWebViewType.InfoDetail:
			text += SystemManager.WebPageURL;
			text += "info/detail/";
			break;
		case eWebViewType.GachaRecommend:
			text += SystemManager.WebPageURL;
			text += "gacha/recommend/";
			break;
		case eWebViewType.GachaRate:
			text += SystemManager.WebPageURL;
			text += "gacha/rate/";
			break;
		case eWebViewType.GachaInfo:
			text += SystemManager.WebPageURL;
			text += "gacha/info/";
			break;
		case eWebViewType.ContractShikin:
			text += SystemManager.WebPageURL;
			text += "contract/shikin/";
			break;
		case eWebViewType.ContractTokusyo:
			text += SystemManager.WebPageURL;
			text += "contract/tokusyo/";
			break;
		case eWebViewType.ContractPrivacy:
			text += SystemManager.WebPageURL;
			text += "contract/privacy/";
			break;
		case eWebViewType.ContractCredit:
			text += SystemManager.WebPageURL;
			text += "contract/credit/";
			break;
		case eWebViewType.HelpIndex:
			text += SystemManager.WebPageURL;
			text += "help/index/";
			break;
		case eWebViewType.PushSetting:
			text += SystemManager.WebPageURL;
			text += "push/setting/";
			break;
		case eWebViewType.News:
			text += SystemManager.WebPageURL;
			text += "info/newInfo/";
			break;
		case eWebViewType.GuildRanking:
			text += SystemManager.WebPageURL;
			text += "battle/ranking/";
			break;
		case eWebViewType.InfoWildHunting:
			text += SystemManager.WebPageURL;
			text += "info/infoList/";
			break;
		case eWebViewType.FourComa:
			text += SystemManager.WebPageURL;
			text += "event/comicTheaterMain/";
			break;
		}
		// Parameters are added after the route is chosen, so every web page, including the empty
		// None path, gets the user id and login hash.
		return WebParameterAdd(text, addParam);
	}

	public static string GooglePlayMoveing(string package_name)
	{
		return "market://details?id=" + package_name;
	}

	/// <summary>
	/// Reads the current user id and login hash from the PlayerManager singleton on every call, so
	/// the values reflect whoever is logged in at that moment. It then leaves the joining of path
	/// and parameters to Server.WebParameterAdd.
	/// </summary>
	private static string WebParameterAdd(string path, System.Collections.Hashtable hash)
	{
		// The key names here are the ones the web pages receive, so renaming them changes the
		// request sent to the server.
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		hash["ulh"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
		return Server.WebParameterAdd(path, hash);
	}

	/// <summary>
	/// Master data lives directly under the download data root in "masterdata/", outside the
	/// "download/" tree that GetResourcePath builds.
	/// </summary>
	public static string GetMasterDataPath()
	{
		string text = Util.GetDownloadDataPath();
		text += "masterdata/";
		return text;
	}
}
