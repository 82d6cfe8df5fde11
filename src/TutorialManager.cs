/*
 * Tracks tutorial progress in a singleton. An integer step moves forward through
 * TutorialIndexUpdate, which also sends it to the server, or is set directly on transfer. A 32-bit
 * mask records finished feature tutorials and one-time picture tips, where bit n stands for action
 * code n. Picture tips check the mask, set and report their bit, then show a popup once.
 */
using UnityEngine;
using System;

/// <summary>
/// チュートリアル管理クラス
/// m_TutorialStateIndex は本編チュートリアルの進行ステップ（サーバーの step_cd と同じ値）、
/// m_TipsPictureFlag は機能別チュートリアル・絵付きTipsの完了ビット（サーバーの action_tutorial_step、ビット位置 = action_cd）。
/// </summary>
public class TutorialManager : SingletonMonoBehaviour<TutorialManager>
{
	#region Enum
	/// <summary>
	/// 本編チュートリアルの進行ステップ。TutorialIndexUpdate で m_TutorialStateIndex にそのまま入り、サーバーへ送られる。
	/// 名前の違う版の呼び出し元があるため、同じ段階を指す名前は同じ値を持つ。
	/// </summary>
	public enum eTutorialState
	{
		TutorialStart			= 1,	// チュートリアル開始（プロローグ前）
		PrologueStart			= 2,	// プロローグ開始
		PrologueEnd				= 3,	// プロローグ終了
		TutorialScenarioStart	= 4,	// チュートリアルシナリオ1001開始
		TutorialBattleStart		= 5,	// チュートリアルバトル開始（7未満がチュートリアルバトル中）
		/// <summary>
		/// Because several names share a value, converting a step back to a name with ToString may
		/// return any of them, so compare numbers rather than names.
		/// </summary>
		RecvGrinder				= 5,	// これ以下で中断した場合はスキップ扱い
		UserNameRegistEnd		= 6,	// 名前登録完了
		RecvGrinderSoulAndStaminaMax = 7,	// 初クエスト前
		FirstQuestStart			= 8,	// クエスト1開始
		FirstQuestEnd			= 9,	// クエスト1終了
		Pre08_02				= 9,
		MyPageEventArea			= 9,
		FirstGacha				= 10,	// 初ガチャ
		FirstGachaExec			= 11,	// 初ガチャ実行
		SecondQuestStart		= 13,	// クエスト2開始
		SecondQuestEnd			= 14,	// クエスト2終了
		UnitPartyEnd			= 15,	// 部隊編成完了
		ThirdQuestStart			= 16,	// クエスト3開始
		ThirdQuestEnd			= 17,	// クエスト3終了（これ以上はクエスト部分終了）
		SelectStoryMainPart1	= 17,	// スキップ成功後の値
		ThirdStoryEnd			= 18,	// クエスト3ストーリー終了
		TutorialDataDownloadStart	= 18,	// データダウンロード（開始と終了は同じステップ）
		TutorialDataDownloadEnd		= 18,
		// マイページ案内：各段の案内が始まるステップ（MyPageMenu はこの区切りで案内の組を選ぶ）
		MYPAGE_UPGRADE_MSG1		= 6,	// 名前登録後：クエスト1へ
		MYPAGE_MISSION_MSG2		= 9,	// クエスト1終了後：ガチャへ
		MYPAGE_MISSION_MSG3		= 11,	// 初ガチャ後：クエスト2へ
		MYPAGE_MISSION_MSG4		= 14,	// クエスト2終了後：ユニット・部隊編成へ
		TUTORIAL_MSGRAID_MSG1	= 15,	// 部隊編成後：クエスト3へ
		TUTORIAL_MSGRAID_MSG3	= 17,	// クエスト3終了後：案内終了
		TutorialSkip			= 98,	// チュートリアルスキップ
		/// <summary>
		/// TutorialSkip (98) is below TUTORIAL_END, so PlayTutorialState does not clear IsTutorial
		/// at that step.
		/// </summary>
		TUTORIAL_END			= 99,	// チュートリアル終了
	}

	/// <summary>クエスト側のチュートリアル段階</summary>
	public enum TutorialState
	{
		/// <summary>
		/// IsTutorialBattle compares eTutorialState steps against this value, so steps 1 to 6 count
		/// as the tutorial battle.
		/// </summary>
		WAIT_COUNT_DOWN			= 7,	// チュートリアルバトル終了（白夜の半透明体）
	}

	/// <summary>機能別チュートリアルの action_cd（NetworkAPI_TutorialActionStep に送る値）</summary>
	public enum eTutorialStatus
	{
		GUILD_NOPART_ON_FOUNDED	= 7,	// ギルド設立直後の部隊編成
	}

	public enum TutorialActInfo
	{
		ACTION_CD_CORE			= 22,	// コア作成（9 はユニット強化の 512 と重なるので避ける）
		ACTION_CD_DEPOT			= 13,	// 倉庫
		ACTION_CD_COMPLETE_TUTORIAL_ALL_MU = 16,	// アクセサリ一覧
	}

	/// <summary>機能別チュートリアルの完了ビット（1 &lt;&lt; action_cd）</summary>
	public enum eTutorialCategory : uint
	{
		/// <summary>
		/// This is 1 &lt;&lt; 7 = 128. Pass these mask values to IsTutorialCategory and
		/// SaveTutorial, not the action codes.
		/// </summary>
		GUILD_NOPART_ON_FOUNDED	= 1u << (int)eTutorialStatus.GUILD_NOPART_ON_FOUNDED,
		GardenTutorial			= 1u << 11,
	}

	public enum DateType : uint
	{
		/// <summary>
		/// CORE is 1 &lt;&lt; 22 = 4194304; every bit position must stay below 32 because the flags
		/// are a uint.
		/// </summary>
		CORE					= 1u << (int)TutorialActInfo.ACTION_CD_CORE,
		DEPOT					= 1u << 13,
		DEPOT_EQUIP				= 1u << 14,
		DEPOT_ACCESORY			= 1u << 15,
	}

	public static class CATEGORYNO
	{
		public const uint ACCESSORY_TUTORIAL = 1u << 12;
	}

	/// <summary>絵付きTipsの画像ID（画像名は列挙名）</summary>
	public enum eTutorialTips
	{
		tutorial_other_endtext01			= 1,
		tutorial_other_guildbannerforward01,
		tutorial_other_guildbannersupport01,
		tutorial_other_guildlessonforward01,
		tutorial_other_guildlessonforward02,
		tutorial_other_guildlessonforward03,
		tutorial_other_guildlessonsupport01,
		tutorial_other_guildlessonsupport02,
		tutorial_other_guildlessonsupport03,
		tutorial_other_guildtitle01,
	}

	public enum eTutorialTipsID
	{
		tutorial_other_endtext01 = eTutorialTips.tutorial_other_endtext01,
	}

	/// <summary>一度だけ出す絵付きTipsの action_cd</summary>
	private enum ePictureTips
	{
		/// <summary>
		/// These action codes are also bit positions in m_TipsPictureFlag: UnitGradeUp uses 1
		/// &lt;&lt; 17 = 131072 and BattleAttribute uses bit 21.
		/// </summary>
		UnitGradeUp			= 17,
		UnitPartyEdit		= 18,
		BattleKnight		= 19,
		BattleSlayer		= 20,
		BattleAttribute		= 21,
	}
	#endregion

	#region Field
	/// <summary>チュートリアル中か（終了ステップに達するか、外から落とすまではチュートリアル中）</summary>
	public bool IsTutorial { get { return m_IsTutorial; } set { m_IsTutorial = value; } }
	/// <summary>
	/// Starts as true. Only the public setter can set it back to true once PlayTutorialState or
	/// TutorialEnd has cleared it.
	/// </summary>
	private bool m_IsTutorial = true;
	/// <summary>チュートリアル進行ステップ</summary>
	public int m_TutorialStateIndex = 0;
	/// <summary>機能別チュートリアル・Tipsの完了ビット</summary>
	public uint m_TipsPictureFlag = 0;
	/// <summary>チュートリアルをスキップしたか</summary>
	public static bool m_IsTutorialSkip = false;
	/// <summary>チュートリアル画像の読み込み完了時に呼ぶ</summary>
	public Action<Texture2D> LoadCallback;
	#endregion

	#region Tutorial State
	/// <summary>
	/// 保存されているステップが終了なら、チュートリアル中を落とす。チュートリアル中かを返す
	/// </summary>
	public bool PlayTutorialState()
	{
		// This only clears the flag; a step below 99 never sets it back to true.
		if (m_TutorialStateIndex >= (int)eTutorialState.TUTORIAL_END)
		{
			IsTutorial = false;
		}
		return IsTutorial;
	}

	/// <summary>
	/// 引き継ぎ時にサーバーのステップを設定する
	/// </summary>
	public void SetTutorialIndex(int index)
	{
		m_TutorialStateIndex = index;
		PlayTutorialState();
	}

	/// <summary>
	/// ステップを進めてサーバーに送る
	/// </summary>
	public void TutorialIndexUpdate(eTutorialState state, Action<NetworkAPI_Base> successCallback = null, Action<NetworkAPI_Base> failedCallback = null)
	{
		// The local step changes before the request is made, so it already holds the new value
		// whatever the request returns.
		m_TutorialStateIndex = (int)state;
		NetworkAPI_TutorialStep api = new NetworkAPI_TutorialStep();
		api.Run((int)state, successCallback, failedCallback);
	}

	/// <summary>
	/// チュートリアル終了
	/// </summary>
	public void TutorialEnd()
	{
		IsTutorial = false;
		m_TutorialStateIndex = (int)eTutorialState.TUTORIAL_END;
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
	}

	/// <summary>
	/// チュートリアルバトル中か
	/// </summary>
	public bool IsTutorialBattle()
	{
		// Example: during the tutorial, step 6 gives true and step 7 gives false; once IsTutorial
		// is cleared, every step gives false.
		return IsTutorial && m_TutorialStateIndex < (int)TutorialState.WAIT_COUNT_DOWN;
	}

	/// <summary>
	/// チュートリアルの最初の画面（プロローグ）へ
	/// </summary>
	public void ScreenTransitions(int screenNo)
	{
		m_TutorialStateIndex = (int)eTutorialState.TutorialStart;
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(screenNo, (int)SceneManager.eScreenState.PrologueMenu);
	}

	/// <summary>
	/// チュートリアルシナリオ1001へ（終了後はチュートリアルバトル）
	/// </summary>
	public void GotoTutorialScenario1001(int screenNo, bool isHidden)
	{
		TutorialScenarioMenu.Prepare((int)SceneManager.eScreenState.TutorialQuestMenu, TutorialScenarioMenu.TUTORIAL_1001, QuestStoryMenu.eStoryType.Tutorial);
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(screenNo, (int)SceneManager.eScreenState.TutorialScenarioMenu, isHidden);
	}
	#endregion

	#region Tutorial Category
	/// <summary>
	/// その機能別チュートリアルがまだ済んでいないか
	/// </summary>
	public bool IsTutorialCategory(uint category)
	{
		// True only when none of the category's bits are set. With a multi-bit mask, any single
		// set bit counts as done, and a category of 0 always counts as pending.
		return (m_TipsPictureFlag & category) == 0;
	}

	/// <summary>
	/// 機能別チュートリアルを済みにして保存する
	/// </summary>
	public void SaveTutorial(uint category)
	{
		m_TipsPictureFlag |= category;
		SingletonMonoBehaviour<PlayerManager>.Instance.ConfigSave();
	}
	#endregion

	#region Picture Tips
	public void PictureTipsUnitGradeUp()						{ PictureTips(ePictureTips.UnitGradeUp, null); }
	public void PictureTipsUnitPartyEdit()						{ PictureTips(ePictureTips.UnitPartyEdit, null); }
	public void PictureTipsBattleKnight(Action closeCallback)	{ PictureTips(ePictureTips.BattleKnight, closeCallback); }
	public void PictureTipsBattleSlayer(Action closeCallback)	{ PictureTips(ePictureTips.BattleSlayer, closeCallback); }
	public void PictureTipsBattleAttribute(Action closeCallback)	{ PictureTips(ePictureTips.BattleAttribute, closeCallback); }

	/// <summary>
	/// まだ見ていないTipsなら一度だけ表示し、済みにしてサーバーへ送る。表示しない場合はすぐに closeCallback を呼ぶ
	/// </summary>
	private void PictureTips(ePictureTips tips, Action closeCallback)
	{
		// Example: BattleSlayer (20) tests and sets 1 << 20 = 1048576.
		uint category = 1u << (int)tips;
		if (!IsTutorialCategory(category))
		{
			if (closeCallback != null) closeCallback();
			return;
		}
		// The bit is saved and reported before the popup opens, so a second call while the popup
		// is open takes the already-seen path.
		SaveTutorial(category);
		NetworkAPI_TutorialActionStep api = new NetworkAPI_TutorialActionStep();
		api.Run((int)tips, false);

		// The text key is "PictureTips_" plus the enum name, for example PictureTips_BattleSlayer.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PictureTips_" + tips), () => {
			if (closeCallback != null) closeCallback();
			return true;
		});
	}
	#endregion
}
