/*
 * Runs the UI that outlives a single screen on one persistent singleton. This covers dialogs, the
 * indicator, a full-screen tap guard, the screen fade, a full-screen web view, header refresh and
 * a cache of unit detail textures. Every dialog opened here goes through ShowPopup. ShowPopup
 * clones the prefab at the eDialogType index, fills it from a stDialogEntity and hands it to
 * OpenPopup, which assigns a new integer code. The many Show* helpers only build that entity:
 * callbacks go in btnFunc or exFunc, and extra values go in exParam. m_PopupDict and m_PopupOrder
 * hold the same codes and must change together. RemoveDestroyedPopup drops dialogs whose objects
 * Unity has already destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 画面をまたいで使うUIの管理（ダイアログ、インジケーター、タップガード、画面フェード、ヘッダー更新）
/// ダイアログは番号（code）を振って保持する
/// </summary>
public partial class MenuManager : SingletonMonoBehaviour<MenuManager>
{
	#region Define
	/// <summary>ダイアログの種類（m_DialogPrefabListの並び）</summary>
	public enum eDialogType
	{
		/// <summary>
		/// Each value is an index into m_DialogPrefabList, so the inspector list must follow this
		/// order. Adding a value anywhere except just before Max shifts every later index. Max
		/// equals the number of dialog types and names no dialog.
		/// </summary>
		Plane = 0,						// 汎用（PlaneDialog）
		PlaneClose,						// 閉じるボタン付き（PlaneCloseDialog）
		ScrollText,						// スクロールする文章（ScrollTextDialog）
		TradeIn,
		TradeInEnhancement,
		ItemPopUp,
		ShopPopUp,
		ShopItemDetailDialog,
		SortUnit,
		SortCore,
		PartnerCorpsSortDialog,
		OtherFriendSearchSortDialog,
		OverUnit,
		ContinuePopUp,
		FrontLineBattleSkipDialog,
		MypageBannerDialog,
		LoginBonusNormal,
		LoginBonusEvent,
		TutorialSetHands,
		TutorialSettingConfirm,
		TitleHelp,
		TitleCacheClear,
		TitleLocalDataDelete,
		TitleIssuanceCodeDialog,
		TitleIssuanceCodeCompleteDialog,
		ButtonList,						// ボタンを並べて選ぶ（ButtonListDialog）
		TournamentGroup,				// トーナメントのリーグ選択（TournamentGroupDialog）
		ArcanaDetail,					// アルカナ詳細（ArcanaDetailDialog）
		GuildCorpsPreset,				// 部隊プリセット詳細（GuildCorpsPresetDialog）
		GuildChatStamp,					// チャットのスタンプ選択（GuildChatStampDialog）
		GuildChatFixedPhrase,			// チャットの定型文選択（GuildChatFixedPhraseDialog）
		GuildInfoOfficeDesc,			// 情報局の説明（GuildInfoOfficeDescDialog）
		GuildInspiration,				// 部活メンバーの応援（GuildInspirationDialog）
		Wanted,							// 手配書（WantedPopup）
		InputText,						// 文字入力（InputTextDialog）
		InputGuildBattle,				// チャット入力（InputGuildBattlePopup）
		InputTextDataTakeover,			// 引継ぎコード入力（InputTextDataTakeoverDialog）
		BattlePolicy,					// バトル方針（BattlePolicyDialog）
		RankUp,							// ランクアップ（RankUpDialog）
		Message,						// メッセージ（MessageDialog）
		UserProfile,					// ユーザーのプロフィール（UserProfileDialog）
		ItemBoost,						// ブーストアイテムの使用（ItemBoostDialog）
		ShowUsingItem,					// 使用中のアイテム（ShowUsingItemDialog）
		StarComplete,					// スター報酬（StarCompleteDialog）
		MissionInfo,					// ミッションの説明（MissionInfoDialog）
		Substitute,						// 素材の代わりの支払い（SubstituteDialog）
		AchievementSetting,				// 称号（AchievementSettingDialog）
		RaidDefeatSuccessFailure,		// レイドの討伐結果（RaidDefeatSuccessFailureDialog）
		RaidDefeatStatus,				// レイドの討伐状況（RaidDefeatStatusDialog）
		RaidReward,						// レイドの報酬（RaidRewardDialog）
		MypageMessage,					// マイページのお知らせ（MypageMessageDialog）
		PartnerCorpsPreset,				// パートナーの部隊（PartnerCorpsPresetDialog）
		SingleGuildBattleUnitSetting,	// シングルバトルの出撃設定（SingleGuildBattleUnitSettingDialog）
		EquipCore,						// コアの装備（EquipCoreDialog）
		EquipUnit,						// 装備するユニット（EquipUnitDialog）
		LeaderSkillList,				// リーダースキル一覧（LeaderSkillListDialog）
		AbilityList,					// アビリティ一覧（AbilityListDialog）
		PhraseSet,						// 定型文・スタンプの設定（PhraseSetDialog）
		MultiSkillList,					// スキルの説明（MultiSkillListDialog）
		GuildMenuSettingRegular,		// レギュラーの設定（GuildMenuSettingRegularDialog）
		FriendSearchSelect,				// フレンドの探し方（FriendSearchSelectDialog）
		GuildBattleGPRecovery,			// ギルドバトルのGP回復（GuildBattleGPRecoveryDialog）
		FilterSortUnit,					// ユニットの絞り込み（FilterSortDialog）
		GuildBattleMission,				// ギルドバトルのミッション（GuildBattleMissionDialog）
		SingleBattleMenu,				// シングルバトルのメニュー（SingleBattleMenuDialog）
		SingleBattleContinue,			// シングルバトルの継続（SingleBattleContinueDialog）
		SingleBattleResult,				// シングルバトルの結果（SingleBattleBattleResult）
		Invest,							// 庭の施設への投資（InvestDialog）
		Max,
	}

	/// <summary>インジケーターの深さ（通常・最前面）</summary>
	private const int INDICATOR_DEPTH_DEFAULT = 50;
	/// <summary>
	/// ShowIndicator(false) uses this depth instead of 50, placing the indicator far above the
	/// default layer.
	/// </summary>
	private const int INDICATOR_DEPTH_TOP = 999;
	#endregion

	#region Variable
	/// <summary>ダイアログのプレハブ（eDialogTypeの順）</summary>
	[SerializeField]
	private List<BasePopup> m_DialogPrefabList = new List<BasePopup>();
	/// <summary>ダイアログを置く親</summary>
	[SerializeField]
	private GameObject m_PopupRoot = null;
	[SerializeField]
	private ScreenFade m_ScreenFade = null;
	[SerializeField]
	private BaseIndicator m_Indicator = null;
	[SerializeField]
	private GameObject m_TapGuard = null;
	[SerializeField]
	private UIAtlas m_CommonAtlas = null;
	[SerializeField]
	private UIAtlas m_GuildAtlas = null;
	/// <summary>全画面のWebビュー</summary>
	[SerializeField]
	private WebViewWindow m_WebViewWindow = null;
	/// <summary>
	/// CloseWeb runs this once and then clears it; a later OpenWeb replaces it.
	/// </summary>
	private System.Action m_onCloseWeb = null;

	/// <summary>表示中のダイアログ（code→ダイアログ）。表示順に並ぶ</summary>
	private Dictionary<int, BasePopup> m_PopupDict = new Dictionary<int, BasePopup>();
	/// <summary>
	/// Codes in opening order. Every code here must also be a key in m_PopupDict, because
	/// RemoveDestroyedPopup indexes the dictionary with each one.
	/// </summary>
	private List<int> m_PopupOrder = new List<int>();
	/// <summary>
	/// The last code handed out. It only grows, so codes start at 1 and a closed dialog's code is
	/// not reused.
	/// </summary>
	private int m_PopupCodeCount = 0;

	/// <summary>
	/// Set by ShowTapGuard and cleared by CloseTapGuard; only one callback is held at a time.
	/// </summary>
	private System.Action m_TapGuardCallback = null;

	/// <summary>読み込んだユニット詳細画像（マスタID→画像）</summary>
	private Dictionary<int, Texture2D> m_UnitDetailTextureDict = new Dictionary<int, Texture2D>();
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		// isInstance is read before base.Awake. Only the Awake that first creates the singleton
		// therefore marks the object persistent. A later duplicate finds an instance already set
		// and skips DontDestroyOnLoad.
		bool prev = SingletonMonoBehaviour<MenuManager>.isInstance;
		base.Awake();
		if (!prev && SingletonMonoBehaviour<MenuManager>.isInstance)
		{
			DontDestroyOnLoad(this);
		}
	}
	#endregion

	#region Popup
	/// <summary>ダイアログを1枚以上表示しているか</summary>
	public bool IsPopupOpen
	{
		get
		{
			// Pruning first keeps destroyed dialogs from counting as open.
			RemoveDestroyedPopup();
			return m_PopupDict.Count > 0;
		}
	}

	/// <summary>
	/// ダイアログを表示して番号を返す
	/// </summary>
	/// <param name="width">0以下なら大きさはプレハブのまま</param>
	/// <param name="delay">開くアニメーションを始めるまでの時間</param>
	/// <param name="onShow">表示したときに呼ぶ</param>
	public int ShowPopup(eDialogType type, BaseDialog.stDialogEntity entity, float width = 0f, float height = 0f, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center, float delay = 0f, System.Action onShow = null)
	{
		// The enum value indexes the prefab list directly, so a list shorter than the enum throws
		// ArgumentOutOfRangeException here.
		BasePopup popup = CreatePopup(m_DialogPrefabList[(int)type]);
		BaseDialog dialog = popup as BaseDialog;
		// Only BaseDialog prefabs read the entity. Any other BasePopup opens without delay, entity
		// data, anchor or size.
		if (dialog != null)
		{
			dialog.SetDelay(delay);
			dialog.Init(entity);
			dialog.SetAnchor(anchor);
			// Both sides must be positive. Width 600 with height 0 keeps the prefab size.
			if (width > 0f && height > 0f)
			{
				dialog.SetSize(new Vector2(width, height));
			}
		}
		// The dialog is fully configured before OpenPopup, so delay, entity, anchor and size are
		// in place when Show runs.
		int code = OpenPopup(popup);
		// onShow runs synchronously once Show has been called, with the dialog already registered
		// under its code.
		if (onShow != null)
		{
			onShow();
		}
		return code;
	}

	/// <summary>
	/// Init が exParam だけを読むダイアログを表示して番号を返す
	/// </summary>
	public int ShowPopup(eDialogType type, Hashtable exParam)
	{
		// Title, message, button labels and callbacks keep the entity defaults; the dialog
		// receives only exParam.
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = exParam;
		return ShowPopup(type, entity);
	}

	/// <summary>プレハブからダイアログを作る</summary>
	private BasePopup CreatePopup(BasePopup prefab)
	{
		BasePopup popup = Instantiate(prefab) as BasePopup;
		// Instantiate adds a "(Clone)" suffix to the name; resetting it keeps the dialog's name
		// equal to the prefab's.
		popup.name = prefab.name;
		if (m_PopupRoot != null)
		{
			// Assigning transform.parent keeps the world position. Local position and scale are
			// therefore reset afterwards, placing the dialog at the root's origin at unit scale.
			// Without a root, the dialog stays at the top level of the scene.
			popup.transform.parent = m_PopupRoot.transform;
		}
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		return popup;
	}

	/// <summary>番号を振って登録し、表示する</summary>
	private int OpenPopup(BasePopup popup, BasePopup.ePopupKind kind = BasePopup.ePopupKind.Normal)
	{
		// Pruning first makes m_PopupOrder.Count the number of live dialogs, so the new dialog
		// gets the next stack slot. With nothing open it gets 0; with one dialog open it gets 1.
		RemoveDestroyedPopup();
		int code = ++m_PopupCodeCount;
		popup.SetDepth(m_PopupOrder.Count, kind);
		// Registered before Show, so the code is already valid for anything Show triggers.
		m_PopupDict.Add(code, popup);
		m_PopupOrder.Add(code);
		popup.Show(code);
		return code;
	}

	/// <summary>番号のダイアログを閉じる</summary>
	public void ClosePopup(int code)
	{
		BasePopup popup;
		// Unknown or already closed codes return quietly, so closing the same code twice does
		// nothing the second time.
		if (!m_PopupDict.TryGetValue(code, out popup))
		{
			return;
		}
		// Removed from both collections before Close runs, so code triggered by Close already sees
		// the dialog as gone. A destroyed popup is only dropped from the collections.
		m_PopupDict.Remove(code);
		m_PopupOrder.Remove(code);
		if (popup != null)
		{
			popup.Close();
		}
	}

	/// <summary>番号のダイアログ（無ければnull）</summary>
	public BasePopup GetPopupInstance(int code)
	{
		// Returns null for an unknown code, or for a dialog destroyed without going through
		// ClosePopup.
		RemoveDestroyedPopup();
		BasePopup popup;
		m_PopupDict.TryGetValue(code, out popup);
		return popup;
	}

	/// <summary>番号のダイアログがあるか</summary>
	public bool CheckDialogPrefab(int code)
	{
		// True only while the dialog with this code is registered and its object not destroyed.
		return GetPopupInstance(code) != null;
	}

	/// <summary>破棄されたダイアログを一覧から外す</summary>
	private void RemoveDestroyedPopup()
	{
		// Walks backwards so that RemoveAt does not shift entries that are still to be visited.
		for (int i = m_PopupOrder.Count - 1; i >= 0; --i)
		{
			int code = m_PopupOrder[i];
			// Unity's == null is true for a destroyed object, which is how dialogs that destroyed
			// themselves are found.
			if (m_PopupDict[code] == null)
			{
				m_PopupDict.Remove(code);
				m_PopupOrder.RemoveAt(i);
			}
		}
	}
	#endregion

	#region Plane dialog
	/// <summary>ボタン1つ（真ん中）のダイアログ</summary>
	public int ShowPopupOneBtnPlane(string title, string message, System.Func<bool> callback = null, string btnText = null, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center, bool isHideBg = false)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		// A null or empty btnText falls back to the default center label.
		entity.centerBtn = string.IsNullOrEmpty(btnText) ? TextGetter.Get("Dialog_DefaultBtn_Center") : btnText;
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		// The button index is ignored. With no callback the dialog gets true; otherwise the
		// callback's result is passed back.
		entity.btnFunc = (index) => { return (callback == null) ? true : callback(); };
		// Must run after any other exParam setup, because when isHideBg is true SetHideBg replaces
		// exParam with a new table.
		SetHideBg(entity, isHideBg);
		return ShowPopup(eDialogType.Plane, entity, 0f, 0f, anchor);
	}

	/// <summary>ボタン1つの、文章がスクロールするダイアログ</summary>
	public int ShowPopupOneBtnScroll(string title, string message, System.Func<bool> callback = null, string btnText = null, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.centerBtn = string.IsNullOrEmpty(btnText) ? TextGetter.Get("Dialog_DefaultBtn_Center") : btnText;
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		entity.btnFunc = (index) => { return (callback == null) ? true : callback(); };
		// Builds the same entity as ShowPopupOneBtnPlane, without the hideBg option, and opens it
		// as ScrollText.
		return ShowPopup(eDialogType.ScrollText, entity, 0f, 0f, anchor);
	}

	/// <summary>
	/// ボタン2つのダイアログ（右:0以外の決定側、左:キャンセル側）
	/// </summary>
	public int ShowPopupTwoBtnPlane(string title, string message, System.Func<bool> rightFunc, string rightText, System.Func<bool> leftFunc, string leftText, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center, bool isHideBg = false)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.rightBtn = rightText;
		entity.leftBtn = leftText;
		entity.btnType = BaseDialog.eBtnType.OkNg;
		// Index 0 picks leftFunc, and every other index, 1 included, picks rightFunc. A null func
		// gives true.
		entity.btnFunc = (index) =>
		{
			// 0:左 2:右
			System.Func<bool> func = (index == 0) ? leftFunc : rightFunc;
			return (func == null) ? true : func();
		};
		SetHideBg(entity, isHideBg);
		return ShowPopup(eDialogType.Plane, entity, 0f, 0f, anchor);
	}

	/// <summary>はい・いいえのダイアログ（いいえは閉じるだけ）</summary>
	public int ShowPopupYesNoPlane(string title, string message, System.Func<bool> yesFunc, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center)
	{
		// Passes null for noFunc, so the no button only returns true.
		return ShowPopupYesNoPlane(title, message, yesFunc, null, anchor);
	}

	/// <summary>はい・いいえのダイアログ</summary>
	public int ShowPopupYesNoPlane(string title, string message, System.Func<bool> yesFunc, System.Func<bool> noFunc, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center)
	{
		// Yes is the right button and no the left, each with its default label text.
		return ShowPopupTwoBtnPlane(title, message, yesFunc, TextGetter.Get("Dialog_DefaultBtn_Right"), noFunc, TextGetter.Get("Dialog_DefaultBtn_Left"), anchor);
	}

	/// <summary>はい・いいえ・閉じるのダイアログ（閉じるは真ん中のボタン）</summary>
	public int ShowPopupYesNoClosePlane(string title, string message, System.Func<bool> yesFunc, System.Func<bool> noFunc, System.Func<bool> closeFunc, BaseDialog.eTextAnchor anchor = BaseDialog.eTextAnchor.Center)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.rightBtn = TextGetter.Get("Dialog_DefaultBtn_Right");
		entity.leftBtn = TextGetter.Get("Dialog_DefaultBtn_Left");
		entity.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
		entity.btnType = BaseDialog.eBtnType.ThreeBtn;
		// Any index other than 0 and 1 runs yesFunc, and a null func gives true.
		entity.btnFunc = (index) =>
		{
			// 0:左(いいえ) 1:真ん中(閉じる) 2:右(はい)
			System.Func<bool> func = (index == 0) ? noFunc : (index == 1) ? closeFunc : yesFunc;
			return (func == null) ? true : func();
		};
		// Opens as PlaneClose rather than Plane, with all three labels filled.
		return ShowPopup(eDialogType.PlaneClose, entity, 0f, 0f, anchor);
	}

	/// <summary>月が足りないときの、ショップへ誘導するダイアログ</summary>
	public int ShowPopupMoveMoonShop()
	{
		return ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ErrorMoon_Title"), TextGetter.Get("PopupTitle_ErrorMoon_Message"), () =>
		{
			// On yes, moves from the current screen to ShopMoonMenu; a current scene must exist at
			// that point.
			BaseScene scene = SceneManager.Instance.m_CurrentScene;
			SceneManager.Instance.ScreenTransitions(scene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.ShopMoonMenu, true);
			return true;
		});
	}

	/// <summary>
	/// 文字列ごとのボタンから選ぶダイアログ
	/// </summary>
	/// <param name="select">今の選択（カーソル位置、-1で無し）</param>
	/// <param name="space">この番号の後ろに空白を入れる（-1で無し）</param>
	/// <param name="isReturn">最後に「もどる」を足す</param>
	public int ShowPopupButtonListDialog(string title, string message, string[] texts, ButtonListDialog.SelectCallback callback, int select = -1, int space = -1, bool isReturn = true)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		// The dialog gets these values only through the string keys, and Hashtable keys are
		// case-sensitive. A key renamed here must be renamed where it is read.
		Hashtable exParam = new Hashtable();
		exParam["texts"] = texts;
		exParam["callback"] = callback;
		exParam["select"] = select;
		exParam["space"] = space;
		exParam["isReturn"] = isReturn;
		entity.exParam = exParam;
		return ShowPopup(eDialogType.ButtonList, entity);
	}

	/// <summary>トーナメントのリーグを選ぶダイアログ（選んだリーグのidを返す）</summary>
	public int ShowPopupTournamentGroupDialog(string title, string message, List<TournamentGroupDialog.Param> groups, System.Action<int> callback, int maxHeight)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		Hashtable exParam = new Hashtable();
		exParam["params"] = groups;
		exParam["callback"] = callback;
		exParam["maxHeight"] = maxHeight;
		entity.exParam = exParam;
		return ShowPopup(eDialogType.TournamentGroup, entity);
	}

	/// <summary>アルカナ詳細ダイアログ（callbackにはボタン番号）</summary>
	public int ShowArcanaDetailDialog(int mst_arcana_id, ArcanaDetailDialog.eLayout layout = ArcanaDetailDialog.eLayout.Detail, DialogCallback callback = null, int limit_use_count = -1, OokamiConst.eUnitType unitType = OokamiConst.eUnitType.None)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		Hashtable exParam = new Hashtable();
		exParam["callback"] = callback;
		// Enums are stored as int, so the reader must cast them back.
		exParam["layout"] = (int)layout;
		exParam["mst_arcana_id"] = mst_arcana_id;
		exParam["unit_type"] = (int)unitType;
		exParam["limit_use_count"] = limit_use_count;
		entity.exParam = exParam;
		return ShowPopup(eDialogType.ArcanaDetail, entity);
	}

	/// <summary>部隊プリセットの詳細ダイアログ（barPointは一覧のスクロール位置）</summary>
	public int ShowCorpsPresetDialog(int index, GuildCorpsPresetDialog.PresetStatusInfo info, List<GuildMenuGuildBattlePositionActivityGridItem.InitData> arcanaDataList, List<GuildMenuCorpsPresetCorpGridItem.InitData> corpDataList, System.Action<object> callback, float barPoint)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		Hashtable exParam = new Hashtable();
		exParam["index"] = index;
		exParam["PresetInfo"] = info;
		exParam["ArcanaDataList"] = arcanaDataList;
		exParam["CorpDataList"] = corpDataList;
		exParam["Callback"] = callback;
		exParam["ScrollBarPoint"] = barPoint;
		entity.exParam = exParam;
		return ShowPopup(eDialogType.GuildCorpsPreset, entity);
	}

	/// <summary>チャットのスタンプ選択ダイアログ（結果はcallbackへ）</summary>
	public int ShowGuildChatStampDialog(DialogCallbackEx callback, GuildChatStampDialog.InitData initData)
	{
		// Shares ShowInitDataDialog with the fixed phrase dialog; only the dialog type differs.
		return ShowInitDataDialog(eDialogType.GuildChatStamp, callback, initData);
	}

	/// <summary>チャットの定型文選択ダイアログ（結果はcallbackへ）</summary>
	public int ShowGuildChatFixedPhraseDialog(DialogCallbackEx callback, GuildChatFixedPhraseDialog.InitData initData)
	{
		return ShowInitDataDialog(eDialogType.GuildChatFixedPhrase, callback, initData);
	}

	private int ShowInitDataDialog(eDialogType type, DialogCallbackEx callback, object initData)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		// The callback goes to exFunc, not btnFunc, and the data sits under "InitData".
		entity.exFunc = callback;
		Hashtable exParam = new Hashtable();
		exParam["InitData"] = initData;
		entity.exParam = exParam;
		return ShowPopup(type, entity);
	}

	/// <summary>情報局の説明ダイアログ</summary>
	public int ShowGuildInfoOfficeDescDialog(string title, string message, System.Action onClose)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		// Every button runs onClose, if one is given, and returns true.
		entity.btnFunc = (index) => { if (onClose != null) { onClose(); } return true; };
		return ShowPopup(eDialogType.GuildInfoOfficeDesc, entity);
	}

	/// <summary>部活メンバーの応援ダイアログ（infoがあれば自分の活動状況も出す）</summary>
	public int ShowGuildInspirationDialog(GuildInspirationDialog.MemberStatusInfo info, List<GuildBattleInspirationGridItem.InitData> memberList)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		Hashtable exParam = new Hashtable();
		exParam["MemberList"] = memberList;
		// The key is left out when info is null, so the dialog can tell the two forms apart by
		// whether the key is present.
		if (info != null)
		{
			exParam["MemberStatusInfo"] = info;
		}
		entity.exParam = exParam;
		return ShowPopup(eDialogType.GuildInspiration, entity);
	}

	/// <summary>部活メンバー一覧（応援なし）</summary>
	public int ShowGuildInspirationDialog(List<GuildBattleInspirationGridItem.InitData> memberList)
	{
		return ShowGuildInspirationDialog(null, memberList);
	}

	/// <summary>ギルドバトルのコマンド確認（はいで callback、消費マナ・GPを出す）</summary>
	public int ShowGuildBattleActConfirmationDialog(GuildBattleConst.eActCd act_cd, DialogCallback callback)
	{
		// The key uses the enum member's name, not its number, so renaming an eActCd member
		// changes which text keys are looked up.
		string key = "Guild_Battle_Act_Confirm_" + act_cd;
		// The message gets the mana cost as {0} and the GP cost as {1}. Yes calls callback with
		// RIGHT and passes its result back. callback is invoked without a null check, so it must
		// not be null.
		return ShowPopupYesNoPlane(TextGetter.Get(key + "_Title"),
			string.Format(TextGetter.Get(key + "_Message"), GuildBattleConst.GetUseManaCost(act_cd), GuildBattleConst.GetUseGpCost(act_cd)),
			() => callback((int)BaseDialog.BTN.RIGHT));
	}

	/// <summary>ギルドバトルのGP回復（isGpCure:まだ回復できる、callbackにGuildBattleGPRecoveryDialog.eResult）</summary>
	public int ShowGuildBattleGPRecoveryDialog(bool isGpCure, DialogCallback callback)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = TextGetter.Get("Guild_Battle_GP_Recovery_Title");
		entity.message = TextGetter.Get("Guild_Battle_GP_Recovery_Message");
		Hashtable exParam = new Hashtable();
		exParam["isGpCure"] = isGpCure;
		entity.exParam = exParam;
		// callback is used directly as btnFunc, so it receives the raw button index.
		entity.btnFunc = callback;
		return ShowPopup(eDialogType.GuildBattleGPRecovery, entity);
	}

	/// <summary>
	/// 手配書ダイアログ（okFunc:決定ボタン closeFunc:閉じるボタン listCallback:手配書一覧の更新後）
	/// </summary>
	public int ShowPopupWantedPopup(WantedPopup.eLayout layout, List<UserWantedData> wantedList, System.Func<bool> okFunc, System.Func<bool> closeFunc, System.Action listCallback)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		Hashtable exParam = new Hashtable();
		exParam["wantedDataList"] = wantedList;
		exParam["wantedListCallback"] = listCallback;
		exParam["layout"] = (int)layout;
		entity.exParam = exParam;
		entity.btnFunc = (index) =>
		{
			// OK picks okFunc; any other index, not only the close button, picks closeFunc.
			System.Func<bool> func = (index == (int)BaseDialog.BTN.OK) ? okFunc : closeFunc;
			return (func == null) ? true : func();
		};
		return ShowPopup(eDialogType.Wanted, entity);
	}

	/// <summary>ヘッダーのショップボタンから月ショップへ遷移する</summary>
	public void HeaderTransitionMoveMoonShop()
	{
		// Makes the same transition as the moon shop dialog's yes button, without asking first.
		SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.ShopMoonMenu, true);
	}

	/// <summary>ブーストアイテムの案内からアイテムショップへ遷移する</summary>
	public void ItemBoostTransitionMoveItemShop()
	{
		SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.ShopItemMenu, true);
	}

	/// <summary>背景を隠す指定（SubDialogの拡張パラメータ）</summary>
	private void SetHideBg(BaseDialog.stDialogEntity entity, bool isHideBg)
	{
		if (isHideBg)
		{
			Hashtable exParam = new Hashtable();
			exParam["hideBg"] = 1;
			entity.exParam = exParam;
		}
	}
	#endregion

	#region Indicator / TapGuard / Fade
	/// <summary>通信中などのインジケーターを表示する</summary>
	/// <param name="isDepthDefault">falseなら最前面に出す</param>
	public void ShowIndicator(bool isDepthDefault = true)
	{
		ShowDepthIndicator(isDepthDefault ? INDICATOR_DEPTH_DEFAULT : INDICATOR_DEPTH_TOP);
	}

	/// <summary>深さを指定してインジケーターを表示する</summary>
	/// <param name="isAnimation">falseならすぐに表示しきる</param>
	public void ShowDepthIndicator(int depth, bool isAnimation = true)
	{
		m_Indicator.SetPanelDepth(depth);
		// Show(0) starts the opening animation, and FinishAnimation jumps to its end when
		// isAnimation is false.
		m_Indicator.Show(0);
		if (!isAnimation)
		{
			m_Indicator.FinishAnimation();
		}
	}

	public void CloseIndicator()
	{
		// Does nothing when the indicator is not open.
		if (IsShowIndicator())
		{
			m_Indicator.Close();
		}
	}

	public void CloseIndicatorImmediate()
	{
		if (IsShowIndicator())
		{
			m_Indicator.Close();
			// FinishAnimation right after Close skips the closing animation.
			m_Indicator.FinishAnimation();
		}
	}

	public bool IsShowIndicator()
	{
		return m_Indicator.IsOpen;
	}

	/// <summary>画面全体のタップを止める。callbackはガードがタップされたときに呼ぶ</summary>
	public void ShowTapGuard(System.Action callback = null)
	{
		// A second ShowTapGuard replaces the first callback. The guard keeps no count, so one
		// CloseTapGuard hides it for every caller.
		m_TapGuardCallback = callback;
		m_TapGuard.SetActive(true);
	}

	public void CloseTapGuard()
	{
		m_TapGuardCallback = null;
		m_TapGuard.SetActive(false);
	}

	public bool IsShowTapGuard()
	{
		// activeSelf reads only the guard object's own flag, not the state of its parents.
		return m_TapGuard.activeSelf;
	}

	/// <summary>タップガードがタップされた</summary>
	public void OnClickTapGuard()
	{
		if (m_TapGuardCallback != null)
		{
			m_TapGuardCallback();
		}
	}

	/// <summary>
	/// 画面フェード
	/// </summary>
	/// <param name="isFadeOut">true:暗くする false:明るくする</param>
	/// <param name="isAnimation">false:暗くする場合はすぐ暗く、明るくする場合は暗いまま開始を待つ</param>
	/// <param name="callback">終わったら呼ぶ</param>
	/// <param name="alpha">暗くしたときの濃さ</param>
	/// <param name="isTapGuard">フェード中はタップを止めるか</param>
	public void ControlScreenFadeView(bool isFadeOut, bool isAnimation, System.Action callback = null, float alpha = 1.0f, bool isTapGuard = true)
	{
		// ShowTapGuard with no callback also clears any callback an earlier caller set.
		if (isTapGuard)
		{
			ShowTapGuard();
		}
		// The finish callback is installed before any Show or Close call, whichever branch runs.
		// When a guard was shown, it closes before the caller's callback runs.
		m_ScreenFade.SetFinishCallback(() =>
		{
			if (isTapGuard)
			{
				CloseTapGuard();
			}
			if (callback != null)
			{
				callback();
			}
		});

		// Fading out raises the overlay to alpha. Fading in either animates the overlay away with
		// Close or, with isAnimation false, uses ShowToClose.
		if (isFadeOut)
		{
			m_ScreenFade.SetMaxValue(alpha);
			m_ScreenFade.Show(0);
			if (!isAnimation)
			{
				m_ScreenFade.FinishAnimation();
			}
		}
		else if (isAnimation)
		{
			m_ScreenFade.Close();
		}
		else
		{
			m_ScreenFade.ShowToClose();
		}
	}
	#endregion

	#region Web view
	/// <summary>全画面のWebビューを開いているか</summary>
	public bool IsWebViewOpen
	{
		// Reads the window object's own active flag.
		get { return m_WebViewWindow.gameObject.activeSelf; }
	}

	/// <summary>全画面のWebビューでurlを開く</summary>
	public void OpenWeb(string url, System.Action<WebMediatorMessage> callback, System.Action onClose)
	{
		// A second OpenWeb before CloseWeb replaces the pending onClose, so only the last one
		// runs.
		m_onCloseWeb = onClose;
		m_WebViewWindow.SetOnWebViewCallback(callback);
		m_WebViewWindow.ShowWeb(url, Vector4.zero);
	}

	/// <summary>全画面のWebビューを閉じる</summary>
	public void CloseWeb()
	{
		m_WebViewWindow.Close();
		// onClose is taken and cleared before it runs. It therefore runs at most once, and a
		// callback that opens a new web view keeps that view's onClose.
		System.Action onClose = m_onCloseWeb;
		m_onCloseWeb = null;
		if (onClose != null)
		{
			onClose();
		}
	}
	#endregion

	#region Header / Title bar / Atlas
	/// <summary>表示中のシーンのヘッダーを最新の情報にする</summary>
	public void UpdateHeaderView()
	{
		// Does nothing when there is no current scene or when the scene returns no header.
		if (SceneManager.Instance.m_CurrentScene == null)
		{
			return;
		}
		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (header != null)
		{
			header.Init();
		}
	}

	/// <summary>ヘッダーのタイトルバー（ヘッダーの無いシーンではnull）</summary>
	public TitleBarPrefab GetTitleBar()
	{
		// Expects a current scene; only a missing header gives null.
		HeaderView header = SceneManager.Instance.m_CurrentScene.GetHeader();
		return (header == null) ? null : header.GetTitleBar();
	}

	public UIAtlas GetCommonAtlas()
	{
		return m_CommonAtlas;
	}

	public UIAtlas GetGuildAtlas()
	{
		return m_GuildAtlas;
	}

	/// <summary>背景の高さを、画面の基準サイズとの差の分だけ伸ばす</summary>
	public void BGResize(UIWidget bg)
	{
		// Adds to the current height, so a second call on the same widget stretches it again. The
		// float difference is truncated to int.
		bg.height += (int)SceneManager.Instance.DifferenceHeight();
	}

	/// <summary>常駐するMenuManager上でコルーチンを動かす</summary>
	public Coroutine RunStartCoroutine(IEnumerator routine)
	{
		// The coroutine belongs to this manager, which is kept across scene loads, so destroying
		// the caller's object does not stop it.
		return StartCoroutine(routine);
	}
	#endregion

	#region Unit detail texture
	/// <summary>
	/// ユニット詳細画像を読み込んで返す（読み込み済みならそれを返す）
	/// </summary>
	public void GetUnitDetailTexture(int mstUnitId, System.Action<Texture2D> callback = null)
	{
		Texture2D tex;
		// A cached texture reaches callback synchronously. Otherwise it arrives later from the
		// coroutine, possibly as null.
		if (m_UnitDetailTextureDict.TryGetValue(mstUnitId, out tex))
		{
			if (callback != null)
			{
				callback(tex);
			}
			return;
		}
		// Loads are not merged. Requests for the same id made before the first load finishes each
		// start a load, and the texture from the last one to finish stays cached.
		StartCoroutine(LoadUnitDetailTexture(mstUnitId, callback));
	}

	/// <summary>
	/// 読み込み済みのユニット詳細画像を返す（未読み込みなら null）
	/// </summary>
	public Texture2D GetUnitDetailTexture(int mstUnitId)
	{
		Texture2D tex;
		// Never starts a load.
		m_UnitDetailTextureDict.TryGetValue(mstUnitId, out tex);
		return tex;
	}

	private IEnumerator LoadUnitDetailTexture(int mstUnitId, System.Action<Texture2D> callback)
	{
		List<ResourceRequestData> request = new List<ResourceRequestData>();
		// The resource name comes from the Format_UnitDetailTextureName text, with the id as {0}.
		request.Add(ResourceDetail.MakeUnitRequestData((uint)mstUnitId, string.Format(TextGetter.Get("Format_UnitDetailTextureName"), mstUnitId)));
		List<ResourceObj> result = null;
		// The result callback stores the loaded list in result for the checks below.
		yield return StartCoroutine(ResourceDetail.LoadCoroutine(request, (res) => { result = res; }));

		Texture2D tex = null;
		if (result != null && result.Count > 0 && result[0] != null)
		{
			// Only the first resource of the first result is used.
			tex = result[0].GetRes(0) as Texture2D;
		}
		// A failed load is not cached, so the next request tries again; callback still runs with
		// null.
		if (tex != null)
		{
			m_UnitDetailTextureDict[mstUnitId] = tex;
		}
		if (callback != null)
		{
			callback(tex);
		}
	}

	public void ReleaseUnitDetailTexture(int mstUnitId)
	{
		// Drops only the cache entry; the Texture2D itself is not destroyed here, and an unknown
		// id does nothing.
		m_UnitDetailTextureDict.Remove(mstUnitId);
	}

	/// <summary>読み込み済みのユニット詳細画像のマスタID</summary>
	public int[] GetReadMstUnitIdUnitDetailTexture()
	{
		// Returns a copy of the keys, so callers may release entries while walking the array.
		return new List<int>(m_UnitDetailTextureDict.Keys).ToArray();
	}
	#endregion

	#region List
	/// <summary>
	/// dataListをculumn個ずつの行にしてcreatorに並べる（初回はStartInit、以降はReInit）
	/// </summary>
	public static void CreateList<T>(ScrollListCreator creator, BaseListItemContainer prefab, ref bool isInit, List<T> dataList, int culumn = 1, System.Action<object> actionTap = null, System.Action<object> actionLongTap = null)
	{
		List<ScrollListCreator.stListItem> itemList = new List<ScrollListCreator.stListItem>();
		ScrollListCreator.stListItem item = null;
		for (int i = 0; i < dataList.Count; ++i)
		{
			// A new row starts at every multiple of culumn, so 7 items with culumn 3 give rows of
			// 3, 3 and 1. culumn must not be 0, because % by 0 throws DivideByZeroException once
			// the list has an item.
			if (i % culumn == 0)
			{
				item = new ScrollListCreator.stListItem(prefab, new ArrayList(), false);
				itemList.Add(item);
			}
			item.param.Add(dataList[i]);
		}
		// isInit is passed by ref. The first call, with true, sets the tap actions and calls
		// StartInit, then sets isInit to false. Later calls only ReInit with the new rows, and any
		// tap actions passed then are ignored.
		if (isInit)
		{
			if (actionTap != null || actionLongTap != null)
			{
				creator.SetTapAction(actionTap, actionLongTap);
			}
			creator.StartInit(itemList);
			isInit = false;
		}
		else
		{
			creator.ReInit(itemList);
		}
	}
	#endregion

	#region Input dialog
	/// <summary>
	/// 文字入力ダイアログ
	/// </summary>
	/// <param name="to">宛先の表示（空なら出さない）</param>
	/// <param name="desc">説明文</param>
	/// <param name="defaultText">入力欄の初期値</param>
	public int ShowInputPopup(string title, string to, string desc, string defaultText, string btnText, InputTextDialog.Callback callback, int characterLimit, bool selectInput, OokamiUtil.eInputOption option, InputTextDialog.CloseCallback closeCallback = null, bool closeBtnEnable = true)
	{
		// Every argument travels in exParam, with option stored as int.
		Hashtable exParam = new Hashtable();
		exParam["title"] = title;
		exParam["to"] = to;
		exParam["desc"] = desc;
		exParam["defaultText"] = defaultText;
		exParam["btnText"] = btnText;
		exParam["callback"] = callback;
		exParam["characterLimit"] = characterLimit;
		exParam["selectInput"] = selectInput;
		exParam["option"] = (int)option;
		exParam["closeCallback"] = closeCallback;
		exParam["CloseBtnEnable"] = closeBtnEnable;

		return ShowPopup(eDialogType.InputText, exParam);
	}

	/// <summary>メッセージ送信の入力（宛先はユーザー名）</summary>
	public int ShowSendMessageEdit(string userName, InputTextDialog.Callback callback)
	{
		// The user name fills the to field, while title and description stay empty.
		return ShowInputPopup(string.Empty, userName, string.Empty, string.Empty, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.MESSAGE_MAX_LENGTH, true, OokamiUtil.eInputOption.RemoveColorCode);
	}

	/// <summary>ギルド名の入力</summary>
	public int ShowGuildNameEdit(string defaultText, InputTextDialog.Callback callback, bool selectInput = true, string desc = "")
	{
		return ShowInputPopup(TextGetter.Get("Guild_Name"), string.Empty, desc, defaultText, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.GUILD_NAME_MAX_LENGTH, selectInput, OokamiUtil.eInputOption.RemoveAll);
	}

	/// <summary>ギルドの紹介文の入力</summary>
	public int ShowGuildProfileEdit(string defaultText, InputTextDialog.Callback callback)
	{
		return ShowInputPopup(TextGetter.Get("Guild_Profile_Title"), string.Empty, string.Empty, defaultText, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.GUILD_PROFILE_MAX_LENGTH, true, OokamiUtil.eInputOption.RemoveColorCode);
	}

	/// <summary>スカウトコメントの入力</summary>
	public int ShowScoutCommentEdit(string defaultText, InputTextDialog.Callback callback, bool selectInput)
	{
		return ShowInputPopup(string.Empty, string.Empty, string.Empty, defaultText, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.USER_SCOUTCOMMENT_MAX_LENGTH, selectInput, OokamiUtil.eInputOption.RemoveColorCode);
	}

	/// <summary>ユーザー名の登録（閉じるボタン無し）</summary>
	public int ShowUserNameRegist(string defaultText, InputTextDialog.Callback callback)
	{
		// Input starts unselected, and CloseBtnEnable false turns the close button off.
		return ShowInputPopup(string.Empty, string.Empty, OokamiConst.GetInputTapHereText(), defaultText, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.USER_NAME_MAX_LENGTH, false, OokamiUtil.eInputOption.RemoveAll, null, false);
	}

	/// <summary>ギルドのバトル方針の入力</summary>
	public int ShowGuildBattlePolicy(string defaultText, InputTextDialog.Callback callback)
	{
		return ShowInputPopup(TextGetter.Get("Guild_Policy"), string.Empty, string.Empty, defaultText, TextGetter.Get("Dialog_DefaultBtn_Center"), callback, OokamiConst.GUILD_PROFILE_MAX_LENGTH, true, OokamiUtil.eInputOption.RemoveColorCode);
	}

	/// <summary>バトル方針の表示（右ボタンで入力へ）</summary>
	public int ShowBattlePolicyDialog(InputTextDialog.Callback callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["callback"] = callback;
		return ShowPopup(eDialogType.BattlePolicy, exParam);
	}

	/// <summary>ギルドチャットの入力（スタンプ・定型文を開ける）</summary>
	public int ShowInputGuildBattlePopup(string defaultText, InputTextDialog.Callback callback, InputGuildBattlePopup.CallbackOpenStamp openStamp, InputGuildBattlePopup.CallbackOpenFixedPhrase openPhrase, InputTextDialog.CloseCallback closeCallback, bool selectInput = false)
	{
		Hashtable exParam = new Hashtable();
		exParam["btnText"] = TextGetter.Get("Dialog_DefaultBtn_Center");
		exParam["callback"] = callback;
		exParam["callback_openstamp"] = openStamp;
		exParam["callback_openPhrase"] = openPhrase;
		exParam["closeCallback"] = closeCallback;
		exParam["option"] = (int)OokamiUtil.eInputOption.RemoveColorCode;
		// The limit is stored as int, and neither title nor to is set.
		exParam["characterLimit"] = (int)OokamiConst.GUILD_CHAT_MAX_LENGTH;
		exParam["desc"] = string.Empty;
		exParam["defaultText"] = defaultText;
		exParam["selectInput"] = selectInput;
		return ShowPopup(eDialogType.InputGuildBattle, exParam);
	}

	/// <summary>引継ぎコード・パスワードの入力</summary>
	public int ShowDataTakeoverPopup(InputTextDataTakeoverDialog.Callback callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["callback"] = callback;
		return ShowPopup(eDialogType.InputTextDataTakeover, exParam);
	}
	#endregion

	#region Dialog
	/// <summary>
	/// ユニットの所持数が上限を超えたときのダイアログ（左:売却へ 右:枠の拡張）
	/// </summary>
	/// <param name="isExpand">枠の拡張を選べるか</param>
	/// <param name="callback">画面を移る（true）か拡張した（false）ときに呼ぶ</param>
	public int ShowPopupOverUnitDialog(bool isExpand, System.Action<bool> callback = null)
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = TextGetter.Get("PopupTitle_ExpandUnit");
		// {0} gets the GetLimitOverText result for the unit maximum and current count, and {1}
		// gets the unit maximum.
		entity.message = string.Format(TextGetter.Get("PopupMessage_OverUnit"), OokamiUtil.GetLimitOverText(myData.GetUnitMax(), myData.UnitList.Count), myData.GetUnitMax());
		entity.leftBtn = TextGetter.Get("PopupBtn_OverUnit2");
		// centerBtn copies the left label, so the one-button layout used when isExpand is false
		// shows the same label.
		entity.centerBtn = entity.leftBtn;
		entity.rightBtn = TextGetter.Get("PopupBtn_OverUnit1");
		entity.btnType = isExpand ? BaseDialog.eBtnType.OkNg : BaseDialog.eBtnType.OnlyOk;
		entity.btnFunc = (index) =>
		{
			OokamiSoundManager.PlaySeOk();
			// Right expands the unit limit and reports false once SendExtendUserUnit's callback
			// runs. Every other index, including the single button, moves to UnitTradeInMenu and
			// reports true at once.
			if (index == (int)BaseDialog.BTN.RIGHT)
			{
				SingletonMonoBehaviour<PlayerManager>.Instance.SendExtendUserUnit(() =>
				{
					if (callback != null)
					{
						callback(false);
					}
				});
				return true;
			}
			SceneManager.Instance.ScreenTransitions(SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.UnitTradeInMenu, true);
			if (callback != null)
			{
				callback(true);
			}
			return true;
		};
		return ShowPopup(eDialogType.OverUnit, entity);
	}

	/// <summary>ランクアップ</summary>
	public int ShowRankUpDialog(int beforeLevel, int afterLevel, string rankupMsg, System.Action onClose)
	{
		// 部隊の数はレベルの表から（このレベルで増える数、上がった分の合計）
		int corps = 0;
		// Adds the max_corps of every level gained, from beforeLevel+1 to afterLevel inclusive;
		// levels without a row add nothing. From level 4 to 6, with max_corps 1 at level 5 and 0
		// at level 6, corps is 1. An afterLevel not above beforeLevel gives 0.
		for (int lv = beforeLevel + 1; lv <= afterLevel; ++lv)
		{
			MasterUserLevel.MasterUserLevelData levelData = MasterUserLevel.Get(lv.ToString());
			if (levelData != null)
			{
				corps += levelData.max_corps;
			}
		}
		MasterUserLevel.MasterUserLevelData afterData = MasterUserLevel.Get(afterLevel.ToString());
		// The fifth argument is the sum just built and the sixth is the after level's own
		// max_corps, which is 0 when that row is missing.
		RankDataSub rankData = new RankDataSub(0, 0, 0, 0, corps, (afterData == null) ? 0 : afterData.max_corps, afterLevel);
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.message = rankupMsg;
		// exParam here is the RankDataSub object itself, not a Hashtable.
		entity.exParam = rankData;
		entity.btnFunc = (index) =>
		{
			if (onClose != null)
			{
				onClose();
			}
			return true;
		};
		return ShowPopup(eDialogType.RankUp, entity);
	}

	/// <summary>メッセージ（受信箱）の表示</summary>
	public int ShowMessagePopUp(UserMessageData data, string btnText, System.Action callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["MessageData"] = data;
		exParam["btnText"] = btnText;
		exParam["callback"] = callback;
		return ShowPopup(eDialogType.Message, exParam);
	}

	/// <summary>ユーザーのプロフィール</summary>
	/// <param name="layout">UserProfileDialog.eButtonLayout</param>
	public int ShowUserProfileDialog(int layout, UserDetailData data, DialogCallbackEx equipCallback, System.Action<int, int> closeCallback)
	{
		Hashtable exParam = new Hashtable();
		exParam["buttonPaturn"] = layout;
		exParam["userDetailData"] = data;
		exParam["closeCallback"] = closeCallback;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = exParam;
		// The equip callback goes to exFunc, while closeCallback travels in exParam.
		entity.exFunc = equipCallback;
		return ShowPopup(eDialogType.UserProfile, entity);
	}

	/// <summary>ブーストアイテム（3つまで）の使用</summary>
	public int ShowItemBoostDialog(string title, string itemName1, string itemName2, string itemName3, bool isBtn1Enable, bool isBtn2Enable, bool isBtn3Enable, bool isItem3Visible, System.Action callback1, System.Action callback2, System.Action callback3)
	{
		Hashtable exParam = new Hashtable();
		exParam["title"] = title;
		exParam["itemName1"] = itemName1;
		exParam["itemName2"] = itemName2;
		exParam["itemName3"] = itemName3;
		exParam["isBtn1Enable"] = isBtn1Enable;
		exParam["isBtn2Enable"] = isBtn2Enable;
		exParam["isBtn3Enable"] = isBtn3Enable;
		exParam["isItem3Visible"] = isItem3Visible;
		exParam["callback1"] = callback1;
		exParam["callback2"] = callback2;
		exParam["callback3"] = callback3;
		return ShowPopup(eDialogType.ItemBoost, exParam);
	}

	/// <summary>使用中のアイテムと残り時間</summary>
	public int ShowUsingItemDialog(float secTime, MyUserData.ShowUsingItemData itemInfo, string btnMessage, DialogCallback callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["secTime"] = secTime;
		exParam["itemInfo"] = itemInfo;
		exParam["btnMessage"] = btnMessage;
		exParam["callback"] = callback;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = exParam;
		// callback sits in exParam and is also used as btnFunc. When it is null, every button just
		// returns true.
		entity.btnFunc = callback ?? ((index) => { return true; });
		return ShowPopup(eDialogType.ShowUsingItem, entity);
	}

	/// <summary>クエストのスター報酬</summary>
	public int ShowStarCompleteDialog(QuestClassData data)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = data;
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.StarComplete, entity);
	}

	/// <summary>ミッションの説明（ボタンでappLayerへ）</summary>
	public int ShowPopupMissionInfoDialog(string title, string message, string appLayer, DialogCallback callback, string btnText)
	{
		Hashtable exParam = new Hashtable();
		exParam["appLayer"] = appLayer;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.centerBtn = btnText;
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		entity.exParam = exParam;
		entity.btnFunc = callback ?? ((index) => { return true; });
		return ShowPopup(eDialogType.MissionInfo, entity);
	}

	/// <summary>素材の代わりに資材・プリンセスメダルで払う確認</summary>
	public int ShowPopupSubstituteDialog(string title, string message, string subMessage, int needBuild, int needPrincessCoin, System.Func<bool> yesFunc)
	{
		Hashtable exParam = new Hashtable();
		exParam["SubMessage"] = subMessage;
		exParam["Build"] = needBuild;
		exParam["PrincessCoin"] = needPrincessCoin;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.rightBtn = TextGetter.Get("Dialog_DefaultBtn_Right");
		entity.leftBtn = TextGetter.Get("Dialog_DefaultBtn_Left");
		entity.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
		entity.exParam = exParam;
		entity.btnFunc = (index) =>
		{
			// yesFunc runs only for the right button. Other buttons, or a null yesFunc, return
			// true.
			return (index == (int)BaseDialog.BTN.RIGHT && yesFunc != null) ? yesFunc() : true;
		};
		return ShowPopup(eDialogType.Substitute, entity);
	}

	/// <summary>称号の詳細（設定できるときは設定ボタンでcallback）</summary>
	public int ShowAchievementSetting(bool releaseFlg, int conditionCount, int progressCount, int presentId, int presentCd, int presentSlotCd, int presentCount, int mstAchievementId, bool isSelectAchieve, System.Action callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["releaseFlg"] = releaseFlg;
		exParam["conditionCount"] = conditionCount;
		exParam["progressCount"] = progressCount;
		exParam["present_id"] = presentId;
		exParam["present_cd"] = presentCd;
		exParam["present_slot_cd"] = presentSlotCd;
		exParam["present_count"] = presentCount;
		exParam["mst_achievement_id"] = mstAchievementId;
		exParam["isSelectAchieve"] = isSelectAchieve;
		exParam["callback"] = callback;
		return ShowPopup(eDialogType.AchievementSetting, exParam);
	}
	#endregion

	#region Dialog (raid / battle / unit)
	/// <summary>レイドボスの討伐結果</summary>
	public int ShowRaidDefeatSuccessFailuerDialog(RaidBossInfo bossInfo, System.Action<object> btnCallback, System.Action<object> userCallback, float barPoint, int index, bool isGetRewardAfter)
	{
		Hashtable exParam = new Hashtable();
		exParam["RaidBossInfo"] = bossInfo;
		exParam["BtnCallback"] = btnCallback;
		exParam["UserCallback"] = userCallback;
		exParam["ScrollBarPoint"] = barPoint;
		exParam["Index"] = index;
		exParam["GetRewardAfter"] = isGetRewardAfter;
		return ShowPopup(eDialogType.RaidDefeatSuccessFailure, exParam);
	}

	/// <summary>レイドボスの討伐状況</summary>
	public int ShowRaidDefeatStatusDialog(RaidBossInfo bossInfo, System.Action<object> defeatCallback, System.Action<object> helpCallback, System.Action<object> userCallback, float barPoint, int index)
	{
		Hashtable exParam = new Hashtable();
		exParam["RaidBossInfo"] = bossInfo;
		exParam["DefeatCallback"] = defeatCallback;
		exParam["HelpCallback"] = helpCallback;
		exParam["UserCallback"] = userCallback;
		exParam["ScrollBarPoint"] = barPoint;
		exParam["Index"] = index;
		return ShowPopup(eDialogType.RaidDefeatStatus, exParam);
	}

	/// <summary>レイドの報酬（演出付き）</summary>
	public int ShowRaidRewardDialog(string message, System.Func<bool> callback, System.Action preFinishCallback, System.Action closeCallback, BaseDialog.eTextAnchor anchor, EffectManager.e2DEffectCode effectCode, int presentCd, long presentId, int slotCd)
	{
		Hashtable exParam = new Hashtable();
		exParam["PreFinishCallback"] = preFinishCallback;
		exParam["CloseCallback"] = closeCallback;
		exParam["EffectNumber"] = (int)effectCode;
		exParam["PresentCd"] = presentCd;
		exParam["PresentId"] = presentId;
		exParam["SlotCd"] = slotCd;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.message = message;
		entity.centerBtn = TextGetter.Get("Dialog_DefaultBtn_Center");
		entity.btnType = BaseDialog.eBtnType.OnlyOk;
		entity.exParam = exParam;
		entity.btnFunc = (index) => { return (callback == null) ? true : callback(); };
		return ShowPopup(eDialogType.RaidReward, entity, 0f, 0f, anchor);
	}

	/// <summary>
	/// マイページのお知らせ。ボタン1つ（btnText1）か2つ（右:btnText1 左:btnText2）、×付きの種類がある
	/// </summary>
	/// <param name="animationNum">演出番号（-1なら無し）</param>
	/// <param name="presentCd">報酬の大項目（0ならsubImgを出す、-1なら何も出さない）</param>
	public int ShowMypageMessageDialog(string title, string message, MypageMessageData.eMypageBtnType btnType, System.Func<bool> func1, string btnText1, System.Func<bool> func2, string btnText2, System.Action closeCallback, BaseDialog.eTextAnchor anchor, Texture2D bannerImg, int animationNum, string gifPath, System.Action preFinishCallback, int presentCd, long presentId, int slotCd, Texture2D subImg)
	{
		Hashtable exParam = new Hashtable();
		exParam["PreFinishCallback"] = preFinishCallback;
		exParam["CloseCallback"] = closeCallback;
		// True only for the two button types with a close mark.
		exParam["CloseBtn"] = (btnType == MypageMessageData.eMypageBtnType.OneBtnBatu || btnType == MypageMessageData.eMypageBtnType.TwoBtnBatu);
		if (bannerImg != null)
		{
			exParam["BannerImg"] = bannerImg;
		}
		// An animation number takes precedence over a GIF path. With neither, both keys are left
		// out.
		if (animationNum >= 0)
		{
			exParam["AnimationNumber"] = animationNum;
		}
		else if (!string.IsNullOrEmpty(gifPath))
		{
			exParam["GifImgPath"] = gifPath;
		}
		exParam["PresentCd"] = presentCd;
		exParam["PresentId"] = presentId;
		exParam["SlotCd"] = slotCd;
		// ImgTexture is stored even when subImg is null.
		exParam["ImgTexture"] = subImg;

		bool isTwoBtn = (btnType == MypageMessageData.eMypageBtnType.TwoBtn || btnType == MypageMessageData.eMypageBtnType.TwoBtnBatu);
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.message = message;
		entity.centerBtn = btnText1;
		// btnText1 fills both center and right, so it labels the single button or the right one;
		// btnText2 labels the left.
		entity.rightBtn = btnText1;
		entity.leftBtn = btnText2;
		entity.btnType = isTwoBtn ? BaseDialog.eBtnType.OkNg : BaseDialog.eBtnType.OnlyOk;
		entity.exParam = exParam;
		entity.btnFunc = (index) =>
		{
			// LEFT picks func2 only in two-button mode; every other case runs func1. A null func
			// gives true.
			System.Func<bool> func = (isTwoBtn && index == (int)BaseDialog.BTN.LEFT) ? func2 : func1;
			return (func == null) ? true : func();
		};
		return ShowPopup(eDialogType.MypageMessage, entity, 0f, 0f, anchor);
	}

	/// <summary>パートナーの部隊の詳細</summary>
	public int ShowPartnerCorpsPresetDialog(PartnerCorpsPresetDialog.PresetStatusInfo info, List<GuildMenuGuildBattlePositionActivityGridItem.InitData> arcanaDataList, System.Action<object> callback, float barPoint)
	{
		Hashtable exParam = new Hashtable();
		exParam["PresetInfo"] = info;
		exParam["ArcanaDataList"] = arcanaDataList;
		exParam["Callback"] = callback;
		exParam["ScrollBarPoint"] = barPoint;
		return ShowPopup(eDialogType.PartnerCorpsPreset, exParam);
	}

	/// <summary>
	/// シングルバトルの出撃設定（ステージは転送データ "Area" "stageId" から読む）
	/// </summary>
	/// <param name="callback">閉じたとき（trueなら画面の演出を続ける）</param>
	public int ShowSingleGuildBattleUnitSettingDialog(string title, System.Action<bool> callback = null)
	{
		Hashtable exParam = new Hashtable();
		exParam["callback"] = callback;
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = title;
		entity.exParam = exParam;
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.SingleGuildBattleUnitSetting, entity);
	}

	/// <summary>コアの装備（exFuncは装備したとき、btnFuncは戻るとき）</summary>
	public int ShowEquipCoreDialog(CoreListGridItem item, DialogCallbackEx equipCallback, DialogCallback returnCallback)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		// exParam holds the grid item itself. Equipping goes through exFunc and going back goes
		// through btnFunc.
		entity.exParam = item;
		entity.exFunc = equipCallback;
		entity.btnFunc = returnCallback;
		return ShowPopup(eDialogType.EquipCore, entity);
	}

	/// <summary>コアを装備するユニット</summary>
	public int ShowEquipUnitDialog(UnitListGridItem item, DialogCallbackEx selectCallback, DialogCallback backCallback)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = item;
		entity.exFunc = selectCallback;
		entity.btnFunc = backCallback;
		return ShowPopup(eDialogType.EquipUnit, entity);
	}

	/// <summary>クエスト中のリーダースキル一覧（ユニットとコアの順）</summary>
	public int ShowQuestLeaderSkillDialog(UserUnitListData unit)
	{
		List<MasterLeaderSkill.MasterLeaderSkillData> list = new List<MasterLeaderSkill.MasterLeaderSkillData>();
		// Copies the unit's leader skills into a list in index order for the dialog.
		for (int i = 0; i < unit.GetLeaderSkillsLength(); ++i)
		{
			list.Add(unit.GetLeaderSkill(i));
		}
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = list;
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.LeaderSkillList, entity);
	}

	/// <summary>パーティのアビリティ一覧</summary>
	public int ShowPopupAbilityList(UserUnitListData[] units)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.exParam = units;
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.AbilityList, entity);
	}

	/// <summary>定型文・スタンプの設定へ</summary>
	public int ShowPhraseSetDialog(DialogCallback callback)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.btnFunc = callback ?? ((index) => { return true; });
		return ShowPopup(eDialogType.PhraseSet, entity);
	}

	/// <summary>スキルの説明（種類・ID・レベル）</summary>
	public int ShowMultiSkillDialog(int skillCd, int skillId, int level)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		// exParam here is a List<int>, not a Hashtable.
		entity.exParam = new List<int>() { skillCd, skillId, level };
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.MultiSkillList, entity);
	}

	/// <summary>部隊のレギュラーの設定</summary>
	public int ShowGuildMenuSettingRegularDialog(bool isRegular1, bool isRegular2, bool isRegular3, GuildMenuSettingRegularDialog.Callback callback)
	{
		Hashtable exParam = new Hashtable();
		exParam["isRegular1"] = isRegular1;
		exParam["isRegular2"] = isRegular2;
		exParam["isRegular3"] = isRegular3;
		exParam["callback"] = callback;
		return ShowPopup(eDialogType.GuildMenuSettingRegular, exParam);
	}

	/// <summary>フレンド一覧かユーザー検索かを選ぶ</summary>
	public int ShowFriendSearchSelectDialog()
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.btnFunc = (index) => { return true; };
		return ShowPopup(eDialogType.FriendSearchSelect, entity);
	}

	/// <summary>ユニットの絞り込み（selectedは選ばれている項目）</summary>
	public FilterSortDialog ShowFilterSortUnitDialog(DialogCallback callback, bool[] selected)
	{
		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();
		entity.title = TextGetter.Get("PopupTitle_Filter");
		// The bool array is passed as exParam itself.
		entity.exParam = selected;
		entity.btnFunc = callback;
		// 呼び出し元は開いたダイアログから選択状態を読む
		return GetPopupInstance(ShowPopup(eDialogType.FilterSortUnit, entity)) as FilterSortDialog;
	}
	/// <summary>ギルドバトルのミッション</summary>
	public int ShowGuildBattleMissionDialog(int progress, System.Action<int> callback, GuildBattleConst.eMissionList missionNum, System.Action finishMissionCallback)
	{
		Hashtable exParam = new Hashtable();
		exParam["Progress"] = progress;
		exParam["Callback"] = callback;
		exParam["MissionNum"] = (int)missionNum;
		exParam["FinishMissionCallback"] = finishMissionCallback;
		return ShowPopup(eDialogType.GuildBattleMission, exParam);
	}

	/// <summary>
	/// 報酬の演出のGIFアニメ（ユニット・コア・アクセサリーはHR以上用、それ以外は通常）
	/// </summary>
	public EffectManager.e2DEffectCode GetGifAnimationEffectCd(int presentCd)
	{
		// Any other code, including values outside ePresentCd, gets YellowRightGifAnim.
		switch ((OokamiConst.ePresentCd)presentCd)
		{
			case OokamiConst.ePresentCd.Unit:
			case OokamiConst.ePresentCd.Core:
			case OokamiConst.ePresentCd.Accessory:
				return EffectManager.e2DEffectCode.BlueOvercaseGifAnim;
			default:
				return EffectManager.e2DEffectCode.YellowRightGifAnim;
		}
	}
	/// <summary>
	/// 利用規約への同意（tosData: version_id、title・message・url は有れば出す）。同意を送ってから onAgree
	/// </summary>
	public int ShowPopupTosDialog(Dictionary<string, object> tosData, System.Action onAgree = null)
	{
		// version_id is read through DataGetter. title and message use as string, so a non-string
		// value becomes null.
		int versionId = DataGetter.GetDictData<int>(tosData, "version_id", true);
		string title = tosData.ContainsKey("title") ? tosData["title"] as string : string.Empty;
		string message = tosData.ContainsKey("message") ? tosData["message"] as string : string.Empty;
		// The url goes on a new line after the message; with no message, the text starts with that
		// line break.
		if (tosData.ContainsKey("url"))
		{
			message += "\n" + (tosData["url"] as string);
		}
		return ShowPopupOneBtnPlane(title, message, () =>
		{
			// The indicator moves to top depth while the agreement is sent.
			ShowIndicator(false);
			// Success and failure both close the indicator, but onAgree runs only on success.
			new NetworkAPI_TosAgree().Run(versionId, (api) =>
			{
				CloseIndicator();
				if (onAgree != null)
				{
					onAgree();
				}
			}, (api) =>
			{
				CloseIndicator();
			});
			// Returns true at once, without waiting for the network reply.
			return true;
		}, TextGetter.Get("Dialog_DefaultBtn_Center"));
	}
	#endregion
}
