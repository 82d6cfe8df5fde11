/*
 * Draws a guild tournament bracket: one item per guild, plus red line sprites lit up to each
 * guild's win count, a banner image, a trophy effect and a line effect that travels along the
 * player's own guild's path. PreActions hides every line, builds the per-guild line map in
 * InitSetLines and calls the tournament list API. That API's success callback stores the data and
 * starts two coroutines: Init, which picks the group, fills the items and fades the lines in, and
 * LoadEffect, which loads and spawns both effects one after the other. When the fade ends, iTween
 * calls MyGuildAnim, which moves the line effect through waypoints via OnCompleteEffectAnim.
 * Button handlers share the m_TapEnabled lock, which is reopened one frame after each tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ギルドメニュートーナメント対戦表画面.
/// </summary>
public class GuildMenuTournamentTable : OokamiBaseMenu 
{
	/// <summary>ギルド属性表示ラベルの横幅定義.</summary>
	private const int GUILD_LABEL_WIDTH = 110;

	/// <summary>ギルド名ラベル.</summary>
	private const string CONST_GUILD_NAME_LABEL = "GuildNameLabel";
	/// <summary>自ギルドラベル.</summary>
	private const string CONST_MY_GUILD_LABEL = "MyGuildLabel";

	/// <summary>ダイアログ縦幅フィット用.</summary>
	private const int CONST_DIALOG_MAX_HEIGHT = 370;

	/// <summary>フレーム下部からの余白.</summary>
	private const int BOTTOM_MARGIN = 168;

	/// <summary>ギルド枠点灯.</summary>
	private const string CONST_GUILD_BG_NAME_ON = "guild_frame_guildname01";

	/// <summary>ギルド枠消灯.</summary>
	private const string CONST_GUILD_BG_NAME_OFF = "guild_frame_guildname02";

	/// <summary>ScrollView.</summary>
	[SerializeField]
	private UIScrollView m_ScrollView;
	/// <summary>ギルドのItemが入っているオブジェクトのルート.</summary>
	[SerializeField]
	private GameObject m_RootMember;
	/// <summary>白ラインが入っているオブジェクトのルート.</summary>
	[SerializeField]
	private UIPanel m_RootWhiteLine;
	/// <summary>赤ラインが入っているオブジェクトのルート.</summary>
	[SerializeField]
	private UIPanel m_RootRedLine;
	/// <summary>ボタン配置用のルート.</summary>
	[SerializeField]
	private GameObject m_BtnRoot;
	/// <summary>ヘッダー画像画像貼り付け用.</summary>
	[SerializeField]
	private UITexture m_texBanner;

	/// <summary>各ギルドのItemGameObject等.</summary>
	[SerializeField]
	private GameObject[] m_MemberItemList;

	/// <summary>第１ステップ用の左側赤ラインオブジェクト.1組目.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep0;
	/// <summary>第１ステップ用の左側赤ラインオブジェクト.2組目.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep1;

	/// <summary>第２ステップ用の左側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep2;
	/// <summary>第３ステップ用の左側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep3;
	/// <summary>第４ステップ用の左側赤ラインオブジェクト.第１ブロック.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep4;
	/// <summary>第５ステップ用の左側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep5;
	/// <summary>第６ステップ用の左側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineLeftObjectListStep6;

	/// <summary>第１ステップ用の右側赤ラインオブジェクト.1組目.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep0;
	/// <summary>第１ステップ用の右側赤ラインオブジェクト.2組目.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep1;

	/// <summary>第２ステップ用の右側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep2;
	/// <summary>第３ステップ用の右側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep3;
	/// <summary>第４ステップ用の右側赤ラインオブジェクト.第１ブロック.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep4;
	/// <summary>第５ステップ用の右側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep5;
	/// <summary>第６ステップ用の右側赤ラインオブジェクト.</summary>
	[SerializeField]
	private UISprite[] m_RedLineRightObjectListStep6;

	/// <summary>優勝者側の赤ライン.</summary>
	[SerializeField]
	private UISprite[] m_RedLineCenterObjectList;

	/// <summary>スクロールバーの当たり判定.</summary>
	[SerializeField]
	private BoxCollider m_HitArea;

	/// <summary>トロフィー演出用ルート.</summary>
	[SerializeField]
	private GameObject m_TrophyRoot;
	/// <summary>ラインアニメーション演出用ルート.</summary>
	[SerializeField]
	private GameObject m_LineEffectRoot;

	/// <summary>トーナメント一覧情報.</summary>
	private TournamentData m_tournamentData;
	/// <summary>現在表示中のトーナメントグループID.</summary>
	private int m_currentGroupId;
	/// <summary>現在表示中のトーナメント情報.</summary>
	private TournamentGroup m_currentGroup;
	/// <summary>ギルドと赤ラインオブジェクトのリソース.</summary>
	private Dictionary<int, List< List<UISprite> >> m_tournamentLines = new  Dictionary<int, List<List<UISprite>>>();

	/// <summary>一時LoadName.</summary>
	private bool m_isLineEffectLoad;
	/// <summary>
	/// Bundle name of the line effect last requested; LoadLineEffect skips reloading when asked for
	/// the same name again.
	/// </summary>
	private string m_tempLoadLineEffect;
	/// <summary>
	/// Resources returned by the line effect load, kept so ReleaseLineEffect can force-release each
	/// of them.
	/// </summary>
	private List<ResourceObj> m_resLineEffectList;
	/// <summary>
	/// Prefab taken from the loaded line effect bundle; it is null when loading failed or returned
	/// nothing.
	/// </summary>
	private GameObject m_objLineEffect;

	/// <summary>一時LoadName.</summary>
	private bool m_isRewardEffectLoad;
	/// <summary>
	/// Bundle name of the reward effect last requested; a matching name makes LoadRewardEffect skip
	/// the reload.
	/// </summary>
	private string m_tempLoadRewardEffect;
	/// <summary>
	/// Resources returned by the reward effect load, force-released in ReleaseRewardEffect.
	/// </summary>
	private List<ResourceObj> m_resRewardEffectList;
	/// <summary>
	/// Prefab taken from the loaded reward bundle; null when the load gave no usable asset.
	/// </summary>
	private GameObject m_objRewardEffect;

	/// <summary>
	/// Scene instance of the reward prefab under m_TrophyRoot; PreActions destroys it before the
	/// screen is set up again.
	/// </summary>
	private GameObject m_cloneRewardEffect;
	/// <summary>
	/// Scene instance of the line prefab under m_LineEffectRoot, so it moves with that root during
	/// the path animation.
	/// </summary>
	private GameObject m_cloneLineEffect;

	/// <summary>
	/// Shared lock for every button handler: each handler clears it and SetTapEnabledCoroutine sets
	/// it again one frame later, so a second tap in the same frame is ignored.
	/// </summary>
	private bool m_TapEnabled = false;//タップ可能かどうか

	/// <summary>
	/// Waypoints in the local space of m_LineEffectRoot's parent, built by SetLineEffectRoot.
	/// MyGuildAnim places the root at entry 0, and OnCompleteEffectAnim then moves it through the
	/// later entries.
	/// </summary>
	private List<Vector3> m_effectRoot;

	//------------------------------------------------------------------------------------------------------------

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.GuildMenuTournamentTable );

		// The preload list receives m_ScreenNo after SetScreenNo has run on the line above.
		m_PreLoadList.Add( m_ScreenNo );
	}

	protected override void PreActions() 
	{
		// Every line is hidden and made fully transparent before data arrives, so lines from an
		// earlier visit never show. Init and PlayLineAnim later light and fade them in.
		m_RootRedLine.alpha = 0.0f;
		SetEnableAllRedlines(false);
		// ラインエフェクトの破棄
		if (m_cloneLineEffect != null) {
			Destroy(m_cloneLineEffect);
		}

		// 報酬獲得エフェクトの破棄
		if (m_cloneRewardEffect != null) {
			Destroy(m_cloneRewardEffect);
		}
		// Must run before the API call, because Init, started from the API callback, lights lines
		// through the map built here.
		InitSetLines();

		// The returned value is discarded. The call is skipped only when coming back from the
		// guild profile, the one path where OnClickGuild stored this key before leaving, so Init
		// can read it on that return.
		if(SceneManager.Instance.m_OldScreenNo != (int)SceneManager.eScreenState.GuildMenuGuildProfile)
		{
			SceneManager.Instance.GetTransferData("TournamentCurrentGroup",true);
		}

		// 非同期
		TournamentListApiRun(
			(NetworkAPI_Base result) => 
			{
				// Screen readiness is reported as success exactly when the API had no error. Init
				// and LoadEffect were already started inside the API callback by then.
				m_PreActionCallback(!result.IsError());
			}
		);
	}

	/// <summary>
	/// Puts the button row relative to the clipping size: with a clipping y of 1136 and w of 960,
	/// the Y becomes -(1136 - 960) + 168 = -8.
	/// </summary>
	void Start()
	{
		// 画面下位置補正 
		m_BtnRoot.transform.SetPosY(-(
			SceneManager.Instance.m_CurrentScene.GetClippingSize().y -
			SceneManager.Instance.m_CurrentScene.GetClippingSize().w) + BOTTOM_MARGIN);

		m_ScrollView.panel.ResetAnchors();
		m_ScrollView.panel.UpdateAnchors();
		// Runs on SceneManager and waits one frame, so the panel size it compares reflects the
		// anchor update just done.
		SceneManager.Instance.StartCoroutine(SetScrollViewEnabled());
	}

	void Update()
	{
		CheckSelfDelete();
	}

	new void OnEnable()
	{
		// Entering or leaving the screen always reopens taps, so the screen never comes back
		// locked by a handler whose one-frame reopen did not run.
		base.OnEnable();
		m_TapEnabled = true;
	}

	void OnDisable()
	{
		m_TapEnabled = true;
	}
	
	/// <summary>
	/// リソース解放
	/// </summary>
	private void OnDestroy()
	{
		// 報酬エフェクトの破棄
		ReleaseRewardEffect();

		// 演出効果の破棄
		ReleaseLineEffect();
		
	}

	/// <summary>
	/// 各ギルドライン表示系初期化.
	/// </summary>
	private IEnumerator Init(bool isLineAnim = false) 
	{
		// The line effect stays hidden until MyGuildAnim has placed it at its first waypoint.
		m_LineEffectRoot.SetActive(false);
		// Init can run before the API has filled m_tournamentData, so it shows the indicator and
		// polls once per frame until the data exists.
		if (m_tournamentData == null) 
		{
			MenuManager.Instance.ShowIndicator (false);
			while( m_tournamentData == null ){
				yield return null;
			}
			MenuManager.Instance.CloseIndicator ();
		}

		m_RootRedLine.alpha = 0.0f;
		SetEnableAllRedlines(false);

		// The group id comes first from the API (the player's guild group), then from
		// TournamentCurrentGroup, and last from TournamentTransitionGroup. Each non-null value
		// overrides the one before it, so the transition key wins when both are present.
		object tempId = SceneManager.Instance.GetTransferData("TournamentCurrentGroup", true);
		if (tempId != null)
		{
			m_currentGroupId = (int)tempId;
		}
		tempId = SceneManager.Instance.GetTransferData("TournamentTransitionGroup", true);
		if (tempId != null)
		{
			m_currentGroupId = (int)tempId;
		}
		m_currentGroup = m_tournamentData.GetTournamentGroup(m_currentGroupId);

		// データ整合性対策
		if ( m_currentGroup == null)
		{
			// When the id matches no group, the first group is shown. With no groups at all the
			// group stays null, and SetGuildItem then draws nothing.
			if ( m_tournamentData.GroupList.Count > 0 )
			{
				m_currentGroup = m_tournamentData.GroupList[0];
			}
			else
			{
				m_currentGroup = null;
			}
		}
		SetImage(m_tournamentData.HeaderImagePath);
		SetGuildItem();
		if (isLineAnim) 
		{
			// When isLineAnim is true, the fade starts again here because the items and lines were
			// just redrawn. The fade also starts from CompleteScreenInHandler, and each call
			// begins again from alpha 0.
			PlayLineAnim();
		}
	}

	/// <summary>
	/// ヘッダー画像セット
	/// </summary>
	private void SetImage(string path)
	{
		// 未アップロードの時に出る事もある
		if (string.IsNullOrEmpty(path)){
			// With no path the banner is hidden and no download starts.
			m_texBanner.gameObject.SetActive(false);
			return;
		}

		MenuManager.Instance.StartCoroutine(LoadImage(path));
	}

	private IEnumerator LoadImage(string path)
	{
		Texture2D texture = null;

		using (WWW www = new WWW(path))
		{
			yield return www;
			// On a download error the banner is hidden. Otherwise the texture is kept and assigned
			// after the using block has disposed the request.
			if (www != null && www.error == null)
			{
				texture = www.textureNonReadable;
			}
			else
			{
				m_texBanner.gameObject.SetActive(false);
				yield break;
			}
		}

		m_texBanner.mainTexture = texture;
	}

	/// <summary>
	/// SetRedLineAlpha
	/// </summary>
	private void SetRedLineAlpha(float value)
	{
		// Called by name from the iTween value tween in PlayLineAnim with each value between 0 and
		// 1, so the whole red line panel fades in together.
		m_RootRedLine.alpha = value;
	}
	
	/// <summary>
	/// 自ギルドのライン演出
	/// </summary>
	private void MyGuildAnim()
	{
		// The animation runs only when the shown group contains the player's guild.
		if(m_currentGroup == null || !m_currentGroup.IsMyGuild)
		{
			return;
		}
		TournamentGuildData data = m_currentGroup.GetMyGuild();
		// Builds the waypoints from the player's guild list number and win count. See
		// SetLineEffectRoot for how the points are placed.
		SetLineEffectRoot(data.ListNo , data.WinCount );
		if (m_effectRoot.Count > 0) 
		{			
			int positionChangeValue = 0;
			// Guilds in the first half of the list sit on the left side and the effect moves 10
			// units right; for example, with 16 items, list numbers 1 to 8 get +10 and 9 to 16 get
			// -10.
			if( m_currentGroup.GetMyGuild().ListNo <= m_MemberItemList.Length/2){
				positionChangeValue = 10;
			}else{
				positionChangeValue = -10;
			}
			Vector3 pos = m_effectRoot[0];
			pos.x += positionChangeValue;
			
			m_LineEffectRoot.transform.SetPos(pos);
			m_LineEffectRoot.SetActive( true );
			// Starts the move chain at index 1, because the root is already placed at point 0.
			OnCompleteEffectAnim( 1 );		
		}
	}
	
	/// <summary>
	/// ScrollViewを有効にする
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetScrollViewEnabled()
	{
		// サイズを一つ待ってから判定
		yield return null;

		// When the visible panel height is at least the hit area's height (for example 700 against
		// 650), scrolling is turned off.
		if (m_ScrollView.panel.GetViewSize().y >= m_HitArea.size.y) {
			m_ScrollView.enabled = false;
		}
	}

	#region ロード処理
	/// <summary>
	/// トーナメント一覧取得
	/// </summary>
	private void TournamentListApiRun(
		Action<NetworkAPI_Base> callback = null
	){
		// The callback is invoked whether or not the API failed. Data, group and coroutines are
		// set only on success.
		NetworkAPI_TournamentList apiObj = new NetworkAPI_TournamentList();
		apiObj.Run(
			delegate(NetworkAPI_Base result)
			{
				if(!result.IsError())
				{
					NetworkAPI_TournamentList tournamentList = result as NetworkAPI_TournamentList;
					
					//トーナメントリストのジェネレート
					m_tournamentData = tournamentList.GetUserTournamentData();
					// Default group is the player's own guild group; Init can override it from
					// transfer data.
					m_currentGroupId = m_tournamentData.GetMyGuildGroupId();

					SceneManager.Instance.StartCoroutine(Init(true));

					// トロフィー演出の読み込み
					SceneManager.Instance.StartCoroutine(LoadEffect());
				}
				if( callback != null ){
					callback.Invoke( result );
				}
			}
		);
	}
	#endregion
	//------------------------------------------------------------------------------------------------------------
	#region 見た目セット処理群

	// ギルドリスト生成
	private void SetGuildItem()
	{
		// 初期化途中であれば抜ける
		if (m_currentGroup == null) {
			// Returns when there is no group yet or no group matched.
			return;
		}
		//引き当てた生成済みのギルドリストの長さだけ
		for (int i = 0; i < m_MemberItemList.Length; ++i)
		{
			// Guild list numbers are 1-based, so item i shows guild i+1. A null guild leaves an
			// empty name and no lines.
			TournamentGuildData tournamentGuild = m_currentGroup.GetGuild(i+1);

			UILabel[] labelList = m_MemberItemList[i].transform.GetComponentsInChildren<UILabel>(true);
			for (int j = 0; j < labelList.Length; ++j)
			{
				if(labelList[j].name == CONST_GUILD_NAME_LABEL)
				{
					//自ギルドリーグでない
					if(m_currentGroup == null)
					{
						labelList[j].gameObject.SetActive(false);
					}
					else
					{
						string string_result = tournamentGuild == null ? string.Empty : tournamentGuild.GuildName;
						
						OokamiUtil.SetLabelXS(labelList[j], string_result);
						labelList[j].width = GUILD_LABEL_WIDTH;
					}
				}
				if(labelList[j].name == CONST_MY_GUILD_LABEL)
				{
					// The own-guild marker is hidden first and shown only for the player's guild,
					// so no marker stays from a group shown earlier.
					labelList[j].gameObject.SetActive(false);
					if (tournamentGuild != null)
					{
						if(tournamentGuild.IsMyGuild)
						{
							labelList[j].gameObject.SetActive(true);
						}
					}
				}
			}

			if (tournamentGuild != null)
			{
				// Lights this guild's path up to its win count. Lines were all disabled earlier in
				// Init, so only current wins are visible.
				SetGuildRedLines(tournamentGuild.ListNo , tournamentGuild.WinCount);
			}

			// 状況で、枠の色を変える
			UIButton ButtonScriptForBorderChange = m_MemberItemList[i].GetComponent<UIButton>();
			UISprite frameUISprite = ButtonScriptForBorderChange.tweenTarget.GetComponent<UISprite>();
			
			if (ButtonScriptForBorderChange != null && tournamentGuild != null ) 
			{
				// Enabled guilds get the lit frame and others the unlit one. Both the button's
				// normal sprite and the tween target are set, so a later press or release of the
				// button keeps the chosen look.
				if (tournamentGuild.IsEnable) 
				{
					// 表示する画像をセット
					ButtonScriptForBorderChange.normalSprite = CONST_GUILD_BG_NAME_ON;
					// 背景は、明るい画像に変更
					frameUISprite.spriteName = CONST_GUILD_BG_NAME_ON;
				}
				else
				{
					ButtonScriptForBorderChange.normalSprite = CONST_GUILD_BG_NAME_OFF;
					frameUISprite.spriteName = CONST_GUILD_BG_NAME_OFF;
				}
			}
		}

	}
	
	/// <summary>
	/// 画面が出きったら
	/// </summary>
	/// <param name="_callback"></param>
	protected override void CompleteScreenInHandler(BaseMenu.OnComplete _callback)
	{
		base.CompleteScreenInHandler (_callback);
		// Starts the fade once the screen transition has finished.
		PlayLineAnim();
	}
	
	private void PlayLineAnim()
	{
		// iTween calls SetRedLineAlpha and MyGuildAnim by name on this object, so renaming either
		// breaks the fade or the path effect without a compile error.
		var moveAction = new Hashtable();
		moveAction.Add("from", 0.0f);
		moveAction.Add("to", 1.0f);
		moveAction.Add("time", 1.0f);
		
		moveAction.Add("onupdate", "SetRedLineAlpha");
		moveAction.Add("oncomplete", "MyGuildAnim");
		moveAction.Add("oncompletetarget", this.gameObject);
		
		m_RootRedLine.alpha = 0.0f;
		iTween.ValueTo(gameObject, moveAction);
	}

	/// <summary>
	/// 各ギルドライン表示系初期化.
	/// </summary>
	private void InitSetLines() 
	{
		// Rebuilds m_tournamentLines, which maps each item index (0-based) to a list of six
		// entries. Entry 0 is null so that a guild with zero wins lights nothing, and entries 1 to
		// 5 hold the sprites lit on reaching that win count. Clearing first keeps Dictionary.Add
		// from throwing on a repeat visit.
		m_tournamentLines.Clear();
		// 左
		List<UISprite> redlineList = new List<UISprite>();
		List<List<UISprite>> tempLines = new List<List<UISprite>>();
		int rightCnt = 0;
		for (int i = 0; i < m_MemberItemList.Length; ++i)
		{
			// UISpriteを右、左それぞれ Count分
			tempLines = new List<List<UISprite>>();

			// 左
			if(i < m_MemberItemList.Length/2)
			{
				tempLines.Add(null);
				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineLeftObjectListStep0[i]);
				redlineList.Add(m_RedLineLeftObjectListStep1[i]);
				redlineList.Add(m_RedLineLeftObjectListStep2[i/2]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineLeftObjectListStep3[i/2]);
				redlineList.Add(m_RedLineLeftObjectListStep4[i/4]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineLeftObjectListStep5[i/4]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineLeftObjectListStep6[i/8]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineCenterObjectList[i/8]);
				tempLines.Add(redlineList);
				
				m_tournamentLines.Add(i , tempLines);
			}
			// 右
			else
			{
				// Right-side items count again from 0. For example, with 32 items, i=20 gives
				// rightCnt 4, which uses Step2 [2], Step4 [1] and Step6 and Center [0].
				rightCnt = i - m_MemberItemList.Length/2;
				
				tempLines.Add(null);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineRightObjectListStep0[rightCnt]);
				redlineList.Add(m_RedLineRightObjectListStep1[rightCnt]);
				redlineList.Add(m_RedLineRightObjectListStep2[rightCnt/2]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineRightObjectListStep3[rightCnt/2]);
				redlineList.Add(m_RedLineRightObjectListStep4[rightCnt/4]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineRightObjectListStep5[rightCnt/4]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineRightObjectListStep6[rightCnt/8]);
				tempLines.Add(redlineList);

				redlineList = new List<UISprite>();
				redlineList.Add(m_RedLineCenterObjectList[rightCnt/8]);
				tempLines.Add(redlineList);

				m_tournamentLines.Add(i , tempLines);
			}
		}
	}
	
	/// <summary>
	/// 各ギルドラインのセットをセットする
	/// </summary>
	private void SetGuildRedLines( int guildIndex , int step  ){
		// Converts the 1-based list number to the dictionary key; unknown numbers light nothing.
		int guildNo = guildIndex -1 ;// +1されているから
		if( !m_tournamentLines.ContainsKey(guildNo) )
		{ 
			return;
		}
		
		List<List<UISprite>> lines = m_tournamentLines[guildNo];
		for (int j = 0; j < lines.Count; ++j)
		{
			// Enables every entry up to and including the step. For example, 2 wins lights entries
			// 1 and 2 (five sprites), 0 wins lights nothing, and 5 or more lights the center line
			// too.
			if (lines[j] != null && j <= step)
			{
				List<UISprite> uisprites =  lines[j];
				for (int k = 0; k < uisprites.Count; ++k)
				{
					uisprites[k].enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// 各ギルドラインのエフェクトルートを作成する
	/// </summary>
	private void SetLineEffectRoot(int guildIndex, int step  ){
		int guildNo = guildIndex -1 ;// +1されているから

		if( !m_tournamentLines.ContainsKey(guildNo) )
		{ 
			return;
		}
		
		List<List<UISprite>> lines = m_tournamentLines[guildNo];

		// A new list is made on each call, but an unknown list number returns before that, leaving
		// the previous list.
		m_effectRoot = new List<Vector3>(); 
		for (int j = 0; j < lines.Count; ++j)
		{
			if (lines[j] != null && j <= step)
			{
				List<UISprite> uisprites =  lines[j];
				for (int k = 0; k < uisprites.Count; ++k)
				{
					Vector3 worldPos = uisprites[k].transform.GetWorldPos();
					Vector3 lcoalPos = m_LineEffectRoot.transform.parent.InverseTransformPoint(worldPos);
					// Each lit sprite adds its position, nudged 2 units along its direction. A z
					// rotation of 90 points up and 270 points down; any other rotation is
					// horizontal, pointing toward the center from the player's side.
					if( (int)uisprites[k].transform.localEulerAngles.z == 90){//上方向
						lcoalPos.y = lcoalPos.y +2;
					}else if( (int)uisprites[k].transform.localEulerAngles.z == 270){//下方向
						lcoalPos.y = lcoalPos.y -2;
					}else if( m_currentGroup.GetMyGuild().ListNo <= m_MemberItemList.Length/2){//左方向
						lcoalPos.x = lcoalPos.x +2;
					}else{//右方向
						lcoalPos.x = lcoalPos.x -2;
					}
					m_effectRoot.Add( lcoalPos );
					// After the last sprite of the final step entry, one more point is added at
					// the far end of that line: its width minus 5 along its direction. For
					// example, 1 win gives three sprite points plus this end point, four in all.
					// With more than 5 wins no entry equals the step, so no end point is added.
					if( j == step && k == uisprites.Count -1 ){
						Vector3 tempVec = lcoalPos;

						if( (int)uisprites[k].transform.localEulerAngles.z == 90){//上方向
							tempVec.y = tempVec.y + uisprites[k].localSize.x -5 ;
						}else if( (int)uisprites[k].transform.localEulerAngles.z == 270){//下方向
							tempVec.y = tempVec.y - uisprites[k].localSize.x +5 ;
						}else if( m_currentGroup.GetMyGuild().ListNo <= m_MemberItemList.Length/2){//左方向
							tempVec.x = tempVec.x + uisprites[k].localSize.x -5 ;
						}else{//右方向
							tempVec.x = tempVec.x - uisprites[k].localSize.x +5  ;
						}

						m_effectRoot.Add( tempVec );
					}
				}
			}
		}
	}

	/// <summary>
	/// 全ての赤ラインを表示非表示
	/// </summary>
	private void SetEnableAllRedlines(bool isEnable)
	{
		// Toggles every sprite in all fifteen line arrays, not only those in m_tournamentLines.
		for (int i = 0; i < m_RedLineLeftObjectListStep0.Length; ++i)
		{
			m_RedLineLeftObjectListStep0[i].enabled = isEnable;
		}

		for (int i = 0; i < m_RedLineLeftObjectListStep1.Length; ++i)
		{
			m_RedLineLeftObjectListStep1[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineLeftObjectListStep2.Length; ++i)
		{
			m_RedLineLeftObjectListStep2[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineLeftObjectListStep3.Length; ++i)
		{
			m_RedLineLeftObjectListStep3[i].enabled = isEnable;
		}

		for (int i = 0; i < m_RedLineLeftObjectListStep4.Length; ++i)
		{
			m_RedLineLeftObjectListStep4[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineLeftObjectListStep5.Length; ++i)
		{
			m_RedLineLeftObjectListStep5[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineLeftObjectListStep6.Length; ++i)
		{
			m_RedLineLeftObjectListStep6[i].enabled = isEnable;
		}
		//----------
		for (int i = 0; i < m_RedLineRightObjectListStep0.Length; ++i)
		{
			m_RedLineRightObjectListStep0[i].enabled = isEnable;
		}

		for (int i = 0; i < m_RedLineRightObjectListStep1.Length; ++i)
		{
			m_RedLineRightObjectListStep1[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineRightObjectListStep2.Length; ++i)
		{
			m_RedLineRightObjectListStep2[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineRightObjectListStep3.Length; ++i)
		{
			m_RedLineRightObjectListStep3[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineRightObjectListStep4.Length; ++i)
		{
			m_RedLineRightObjectListStep4[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineRightObjectListStep5.Length; ++i)
		{
			m_RedLineRightObjectListStep5[i].enabled = isEnable;
		}
		
		for (int i = 0; i < m_RedLineRightObjectListStep6.Length; ++i)
		{
			m_RedLineRightObjectListStep6[i].enabled = isEnable;
		}

		// 真ん中
		for (int i = 0; i < m_RedLineCenterObjectList.Length; ++i)
		{
			m_RedLineCenterObjectList[i].enabled = isEnable;
		}
		
	}
	#endregion

	//------------------------------------------------------------------------------------------------------------

	#region Button

	/// <summary>
	/// トロフィーの説明へ
	/// </summary>
	public void OnClickTrophy()
	{
		// 重複クリック防止
		if (!m_TapEnabled)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		// Taps lock before the layer opens and reopen one frame later.
		m_TapEnabled = false;

		// Opens the current group's reward URL. m_currentGroup is read here without a null check.
		ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(m_currentGroup.RewardUrl, m_ScreenNo));
		SceneManager.Instance.StartCoroutine(SetTapEnabledCoroutine(true));
	}


	/// <summary>
	/// イベント情報へ遷移
	/// </summary>
	public void OnClickEvent()
	{
		// 重複クリック防止
		if (!m_TapEnabled)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		m_TapEnabled = false;

		ApplicationLayerManager.Open(ApplicationLayerManager.CreateApplicationLayerObject(m_tournamentData.EventInfoUrl, m_ScreenNo));
		SceneManager.Instance.StartCoroutine(SetTapEnabledCoroutine(true));
	}

	/// <summary>
	/// 戦闘スケジュールへ
	/// </summary>
	public void OnClickBattleSchedule()
	{
		// 重複クリック防止
		if (!m_TapEnabled)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		m_TapEnabled = false;

		// ギルド所属中である
		if (PlayerManager.Instance.GetMyData().IsBelongGuild())
		{
			// The guild info request is started and not waited for: the screen transition happens
			// right away, and the callback only resets the GuildDataManager flag.
			NetworkAPI_GuildInfo apiObj = new NetworkAPI_GuildInfo();
			apiObj.Run( (NetworkAPI_Base base_api) => 
			{
				GuildDataManager.SetCallApiForGuildInfo(false);
			}); 
			
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildBattleSchedule, true);
		}
		else
		{
			// Players without a guild are sent to the information office instead of the schedule.
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice, true);
		}
		SceneManager.Instance.StartCoroutine(SetTapEnabledCoroutine(true));
	}

	/// <summary>
	/// リーグ変更ダイアログ
	/// </summary>
	public void OnClickGroupChange(){
		// 重複クリック防止
		if (!m_TapEnabled)
		{
			return;
		}
		
		// Without tournament data the dialog is not shown, no sound plays, and taps stay open.
		if( m_tournamentData == null )
		{
			return;
		}

		// ダイアログ表示してリーグ切り替え
		List<TournamentGroupDialog.Param> groupDialogParams = new List<TournamentGroupDialog.Param>();
		
		List<TournamentGroup> groupList = m_tournamentData.GroupList;
		
		for(int i = 0; i < groupList.Count; ++i)
		{
			// One dialog row per group, in GroupList order, marking the row that contains the
			// player's guild.
			groupDialogParams.Add( new TournamentGroupDialog.Param(
				groupList[i].GroupId , 
				groupList[i].GroupName ,
				groupList[i].IsMyGuild
			));
		}
		
		OokamiSoundManager.PlaySeOk();
		m_TapEnabled = false;
		
		MenuManager.Instance.ShowPopupTournamentGroupDialog(
			TextGetter.Get("PopupTitle_TournamentGroupChange") , 
			string.Empty , 
			groupDialogParams  , 
			GroupChangeCallback ,
			CONST_DIALOG_MAX_HEIGHT
		);
		SceneManager.Instance.StartCoroutine(SetTapEnabledCoroutine(true));
	}

	/// <summary>
	/// ギルドタッチ
	/// </summary>
	public void OnClickGuild(GameObject guild)
	{
		// 重複クリック防止
		if (!m_TapEnabled)
		{
			return;
		}

		OokamiSoundManager.PlaySeOk();
		m_TapEnabled = false;

		// IndexOf gives -1 for an object not in the list, which asks GetGuild for number 0.
		int index = Array.IndexOf(m_MemberItemList, guild);
		TournamentGuildData tournamentGuild = m_currentGroup.GetGuild(index + 1);
		if (tournamentGuild == null)
		{
			// An empty slot reopens taps right away, since no transition follows.
			m_TapEnabled = true;
			return;
		}

		// Saves the shown group so that the return from the guild profile keeps it. PreActions
		// skips its transfer data call on that path, and Init reads the key.
		SceneManager.Instance.SetTransferData("TournamentCurrentGroup", m_currentGroupId);
		OnTransitionsGuildMenuGuildProfile(tournamentGuild.GuildId, GuildBattleConst.eBattleKind.Battlefield);
		
		SceneManager.Instance.StartCoroutine(SetTapEnabledCoroutine(true));
	}
	#endregion
	//------------------------------------------------------------------------------------------------------------

	#region 読み込み処理
	public IEnumerator LoadRewardEffect(string fileName)
	{
		// The flag stays true until CallBackRewardEffect clears it, and LoadEffect waits on it.
		m_isRewardEffectLoad = true;
		
		// A new name releases the old resources and waits one frame before requesting the new
		// bundle. The same name clears the flag at once and keeps the loaded prefab.
		if (fileName != m_tempLoadRewardEffect)
		{
			ReleaseRewardEffect();
			yield return null;
			
			OnLoadFuncFormatString(fileName, ResourceManager.eSubGroupId.TournamentEffect, CallBackRewardEffect);
			m_tempLoadRewardEffect = fileName;
		}
		else
		{
			m_isRewardEffectLoad = false;			
		}
		yield return null;
	}
	
	private void CallBackRewardEffect(List<ResourceObj> result_list)
	{
		// The resource list is kept even when it is empty, so Release can go through it later.
		m_resRewardEffectList = result_list;
		if (m_resRewardEffectList.Count > 0) 
		{
			
			// Only the main asset of the first bundle of the first result is used, cast to a
			// prefab.
			AssetBundle asset = result_list[0].GetAssetBundle(0);

			if (asset != null) 
			{
				GameObject mainObject = (GameObject)asset.mainAsset;
				m_objRewardEffect = mainObject;
				m_isRewardEffectLoad = false;
				return;
			}
		}
		// On either failure the prefab is cleared and the flag is released, so LoadEffect's wait
		// still ends.
		m_objRewardEffect = null;
		m_isRewardEffectLoad = false;
	}
	
	public void ReleaseRewardEffect()
	{
		// Each resource is force-released and the list emptied. The held prefab is then destroyed
		// and its reference cleared.
		if (m_resRewardEffectList != null)
		{
			for (int i = 0; i < m_resRewardEffectList.Count; i++)
			{
				if(m_resRewardEffectList[i] != null)
				{
					m_resRewardEffectList[i].ReleaseForce();
				}
			}
			m_resRewardEffectList.Clear();
		}
		
		if (m_objRewardEffect != null) 
		{
			Destroy (m_objRewardEffect);
		}
		m_objRewardEffect = null;	
		
	}

	public IEnumerator LoadLineEffect(string fileName)
	{
		// Same flow as LoadRewardEffect, tracked with the line effect fields and cleared by
		// CallBackLineEffect.
		m_isLineEffectLoad = true;
		
		if (fileName != m_tempLoadLineEffect)
		{
			ReleaseLineEffect();
			yield return null;

			OnLoadFuncFormatString(fileName, ResourceManager.eSubGroupId.TournamentEffect, CallBackLineEffect);
			m_tempLoadLineEffect = fileName;
		}
		else
		{
			m_isLineEffectLoad = false;			
		}
		yield return null;
	}

	private void CallBackLineEffect(List<ResourceObj> result_list)
	{
		// The result list is kept for ReleaseLineEffect, even when it is empty.
		m_resLineEffectList = result_list;
		if (m_resLineEffectList.Count > 0) 
		{
			
			// Uses the main asset of the first result's first bundle.
			AssetBundle asset = result_list[0].GetAssetBundle(0);
			
			if (asset != null) 
			{
				GameObject mainObject = (GameObject)asset.mainAsset;
				m_objLineEffect = mainObject;
				m_isLineEffectLoad = false;
				return;
			}
		}
		// Failure clears the prefab and the flag, so the waiting loop ends.
		m_objLineEffect = null;
		m_isLineEffectLoad = false;
	}

	public void ReleaseLineEffect()
	{
		// Releases the line effect resources and prefab the same way as ReleaseRewardEffect.
		if (m_resLineEffectList != null)
		{
			for (int i = 0; i < m_resLineEffectList.Count; i++)
			{
				if(m_resLineEffectList[i] != null)
				{
					m_resLineEffectList[i].ReleaseForce();
				}
			}
			m_resLineEffectList.Clear();
		}
		
		if (m_objLineEffect != null) 
		{
			Destroy (m_objLineEffect);
		}
		m_objLineEffect = null;	
		
	}
	
	/// <summary>
	/// AssetBundlesに記述されてるファイルを取得
	/// </summary>
	private void OnLoadFuncFormatString(string fileName, ResourceManager.eSubGroupId group_id, Action<List<ResourceObj>> callback)
	{
		List<ResourceRequestData> resource_list = new List<ResourceRequestData>();
		// The request id is the group id's digits followed by the current millisecond (0 to 999).
		// For example, a group id of 12 at millisecond 345 gives "12345", which parses to 12345.
		ResourceModel.SetResourceRequest(
			ref resource_list,	(int)group_id,
			uint.Parse(((int)group_id).ToString() + DateTime.Now.Millisecond.ToString()),
			fileName
			);
		
		ResourceModel.Load(resource_list, callback);
	}

	private IEnumerator LoadEffect()
	{
		// LoadEffect may start before the data exists, so it waits like Init with the indicator
		// shown.
		if ( m_tournamentData == null )
		{
			MenuManager.Instance.ShowIndicator(false);
			while ( m_tournamentData == null )
			{
				yield return null;
			}
			MenuManager.Instance.CloseIndicator();
		}
		// エフェクト演出
		SceneManager.Instance.StartCoroutine(LoadRewardEffect(m_tournamentData.RewardBundleName));

		// The two effects load one after the other: the line effect request starts only after the
		// reward load's flag clears.
		while (m_isRewardEffectLoad)
		{
			yield return null;
		}
		
		if (m_objRewardEffect != null)
		{
			var cloneObj = Instantiate(m_objRewardEffect) as GameObject;
			m_cloneRewardEffect = cloneObj;
			// Parenting with worldPositionStays false keeps the prefab's local layout under the
			// trophy root.
			cloneObj.transform.SetParent(m_TrophyRoot.transform, false);
		}

		// エフェクト演出
		SceneManager.Instance.StartCoroutine(LoadLineEffect(m_tournamentData.AnimBundleName));
		
		while (m_isLineEffectLoad)
		{
			yield return null;
		}
		
		if (m_objLineEffect != null)
		{
			var cloneObj = Instantiate(m_objLineEffect) as GameObject;
			m_cloneLineEffect = cloneObj;
			// The clone is placed under m_LineEffectRoot, so MyGuildAnim's moves of that root
			// carry the effect along.
			cloneObj.transform.SetParent(m_LineEffectRoot.transform, false);
		}
		
	}

	#endregion
	private void OnCompleteEffectAnim(int cnt)
	{
		// Stops after the last waypoint. For example, four points chain through indexes 1, 2 and
		// 3, and the call with 4 ends it after three one-second moves.
		if( cnt > m_effectRoot.Count -1) {
			return;
		}
		float time =1;
		Hashtable args = new Hashtable();
		// Moves in local space, matching the parent-local waypoints from SetLineEffectRoot. Each
		// leg takes one second at a constant speed.
		args.Add("position", m_effectRoot[cnt]);
		args.Add("time", time);
		args.Add("isLocal", true);
		args.Add("easetype", iTween.EaseType.linear);
		
		// iTween calls this method again by name with the next index when the move ends, so the
		// method drives its own chain.
		args.Add("oncomplete", "OnCompleteEffectAnim");
		cnt++;
		args.Add("oncompleteparams", cnt);
		
		args.Add("oncompletetarget", this.gameObject);
		iTween.MoveTo(m_LineEffectRoot, args);
	}
	
	private IEnumerator SetTapEnabledCoroutine(bool enable)
	{
		// Waiting one frame keeps a tap in the same frame from getting through the lock.
		yield return null;
		m_TapEnabled = enable;
	}

	private void GroupChangeCallback(int index)
	{
		// The returned value is used as a group id. Picking the group already shown does nothing;
		// any other pick redraws through Init and replays the line fade.
		if( index == m_currentGroupId )
		{
			return;
		}
		m_currentGroupId = index;

		SceneManager.Instance.StartCoroutine(Init(true));
	}
}
