/*
 * Guild search screen. The user sets four filters: name, policy, level limit and join process.
 * Each filter's choice is shown on a label. The search runs on the server, and the results go to
 * the result screen. The name lives only in its input label. The other three filters are kept as
 * codes in fields, and the popup list callbacks rewrite them. Each OnEnable calls OnInit, which
 * either restores the filters from transfer data stored under TRANSFER_DATA_TAG or resets all
 * three to "none". A search reads the current fields. Its callback packs them with the server data
 * for GuildMenuSearchGuildResult and switches to that screen.
 */
using UnityEngine;

public class GuildMenuSearchGuild : OokamiBaseMenu
{
	/// <summary>
	/// Indexes both label arrays, and Num gives their length. Reordering entries changes which
	/// serialized label each kind maps to.
	/// </summary>
	private enum eLabelKind
	{
		GuildName,	 // ギルド名
		GuildPolicy,	 // ギルド方針
		GuildLvLimit,	 // ギルド経験値
		GuildJoinProcess,	 // ギルド加入方法
		
		Num,
	};

	/// <summary>
	/// Assigned only in OnInit, always to 0, so every search sent from this screen asks for page 0.
	/// </summary>
	private int						m_nPage;
	/// <summary>
	/// Policy code, where 0 means "none". The list callback stores the value converted by
	/// ChangePolicyCd, while the restore path stores the code as given.
	/// </summary>
	private int						m_nPolicyCd;
	/// <summary>
	/// Level limit code, where -1 means "none". Because of the remap in SetGuildLvLimitCallback,
	/// the first list entry after "none" is stored as 9.
	/// </summary>
	private int						m_nLvLimitCd;
	/// <summary>
	/// Join process code from ConvertToJoinProcessIdxToCd, where -1 means "none".
	/// </summary>
	private int						m_nJoinProcessCd;
	
	/// <summary>
	/// Value labels that show the current choice for each kind, indexed by eLabelKind.
	/// </summary>
	[SerializeField]
		private	UILabel[] m_LabelList = new UILabel[(int)eLabelKind.Num];
	/// <summary>
	/// Caption labels, indexed by eLabelKind, filled from TextGetter in OnInit.
	/// </summary>
	[SerializeField]
		private UILabel[] m_CommonLabelList = new UILabel[(int)eLabelKind.Num];

	static readonly string TRANSFER_DATA_TAG = "GuildMenuSearchGuild";
	/// <summary>
	/// Carries the filters into this screen. OnInit reads all four values back through the same
	/// setters the dialogs use.
	/// </summary>
	public class TransferData
	{
		public int m_nLvLimitCd { get; private set; }
		public int m_nPolicyCd { get; private set; }
		public int m_nJoinProcessCd { get; private set; }
		public string m_strGuildName { get; private set; }		 // ギルド名

		public TransferData( int lvLimit, int policyCd, int joinProcessCd, string guildName )
		{
			m_nLvLimitCd = lvLimit;
			m_nPolicyCd = policyCd;
			m_nJoinProcessCd = joinProcessCd;
			m_strGuildName = guildName;
		}
	}
	/// <summary>
	/// Stores data under this screen's tag. It must be called before the screen is enabled so that
	/// OnInit can find it.
	/// </summary>
	public static void SetTransferData(TransferData data)
	{
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
	}

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuSearchGuild);

		// Registers this screen's number and a second fixed entry in the preload list.
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(2831);
	}
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update () {
		CheckSelfDelete();
	}

	//================================================================================
	/*!
	 * @brief   終了
	 */
	//================================================================================
	void OnDisable()
	{
		
	}
	//================================================================================
	/*!
	 * @brief   初期化
	 */
	//================================================================================
	void OnEnable()
	{
		// The base enable runs first, then the title bar gets its return callback, then the
		// filters are rebuilt. Re-enabling the screen therefore discards any unsaved choices.
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		OnInit();
	}
	//================================================================================
	/*!
	 * @brief   初期化
	 */
	//================================================================================
	void OnInit()
	{
		m_nPage = 0;

		// The as cast gives null when nothing is stored under the tag or the stored object is
		// another type, and the else branch then resets the filters.
		var data = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData(TRANSFER_DATA_TAG, true) as TransferData;

		SetCommonLabel( eLabelKind.GuildName, TextGetter.Get("Guild_Serch_GuildName"));
		SetCommonLabel( eLabelKind.GuildPolicy, TextGetter.Get("Guild_Serch_GuildPolicy"));
		SetCommonLabel( eLabelKind.GuildLvLimit, TextGetter.Get("Guild_Serch_Experience"));
		SetCommonLabel( eLabelKind.GuildJoinProcess, TextGetter.Get("Guild_Serch_JoinProcess"));

		string guildName = string.Empty;

		if( data != null )
		{
			SetGuildPolicyInit( data.m_nPolicyCd );
			// SetGuildLvLimit subtracts 1, so passing code+1 stores the code unchanged. For
			// example, a saved -1 becomes 0 and is restored as -1, "none".
			SetGuildLvLimit( data.m_nLvLimitCd + 1);
			// The code is converted to its list index, and +1 skips the "none" entry.
			// SetGuildJoinProcess then subtracts 1 and converts the index back to a code.
			SetGuildJoinProcess( GuildDataManager.ConvertToJoinProcessCdToIdx( data.m_nJoinProcessCd ) + 1 );
			
			guildName = data.m_strGuildName;
		}
		else
		{
			// Index 0 means "none" in all three setters: the policy becomes 0, and the join
			// process and level limit become -1.
			SetGuildPolicy( 0 );
			SetGuildJoinProcess( 0 );
			SetGuildLvLimit( 0 );
		}
		
		// The name is set even without transfer data, and then it is cleared to an empty string.
		OokamiUtil.SetInputLabel( GetLabel( eLabelKind.GuildName ), guildName );
	}

	//================================================================================
	// ラベル
	//================================================================================
	//================================================================================
	/*!
	 * @brief   ラベルを取得
	 */
	//================================================================================
	UILabel GetLabel(eLabelKind ekind)
	{
		return m_LabelList[ (int)ekind ];
	}
	//================================================================================
	/*!
	 * @brief   ラベルを設定
	 */
	//================================================================================
	void SetCommonLabel( eLabelKind ekind, string text )
	{
		m_CommonLabelList[ (int)ekind ].text = text;
	}

	//================================================================================
	/*!
	 * @brief   ラベルを設定
	 */
	//================================================================================
	void SetText( eLabelKind eKind, string text )
	{
		GetLabel(eKind).text = text;
	}

	//================================================================================
	/*!
	 * @brief   ラベルを取得
	 */
	//================================================================================
	string GetText( eLabelKind eKind )
	{
		return GetLabel(eKind).text;
	}

	//カスタムインターフェース
	//================================================================================
	//================================================================================
	/*!
	 * @brief   設定値「ギルド方針」
	 */
	//================================================================================
	bool SetGuildPolicyInit( int nIdx, string result = "" )
	{
		// Takes a stored code, not a list index, which is why there is no ChangePolicyCd step
		// here. Any value of 0 or less is normalized to 0 and shown as "none".
		string text = GetTextNone();
		m_nPolicyCd = nIdx;

		if(m_nPolicyCd > 0)
		{
			text = GuildDataManager.GetGuildPolicyText( m_nPolicyCd );
		}
		else
		{
			m_nPolicyCd = 0;
		}

		SetText( eLabelKind.GuildPolicy, text );

		return true;
	}

	//================================================================================
	/*!
	 * @brief   設定値「ギルド方針」
	 */
	//================================================================================
	bool SetGuildPolicy( int nIdx, string result = "" )
	{
		string text = GetTextNone();
		// The dialog passes the selected row, where row 0 is "none". The row is converted before
		// it is stored and compared.
		nIdx = GuildDataManager.ChangePolicyCd( nIdx );
		m_nPolicyCd = nIdx;

		if(m_nPolicyCd > 0)
		{
			text = GuildDataManager.GetGuildPolicyText( m_nPolicyCd );
		}
		else
		{
			m_nPolicyCd = 0;
		}

		SetText( eLabelKind.GuildPolicy, text );

		return true;
	}

	//================================================================================
	/*!
	 * @brief   設定値「ギルド加入法」
	 */
	//================================================================================
	bool SetGuildJoinProcess( int nIdx, string result = "" )
	{
		string text = GetTextNone();
		// The selected row minus 1 gives the position in the source list. Row 0 gives -1, "none";
		// row 2 gives position 1, which is then converted to a code.
		m_nJoinProcessCd = nIdx - 1;
		
		if( m_nJoinProcessCd >= 0 )
		{
			m_nJoinProcessCd = GuildDataManager.ConvertToJoinProcessIdxToCd( m_nJoinProcessCd );
			// The label text is looked up with nIdx+1, not with the row or the code.
			text = GuildDataManager.GetGuildJoinProcessText( nIdx + 1 );
		}
		else
		{
			m_nJoinProcessCd = -1;
		}

		SetText( eLabelKind.GuildJoinProcess, text );
		
		return true;
	}

	//================================================================================
	/*!
	 * @brief   設定値「経験値」
	 */
	//================================================================================
	bool SetGuildLvLimitCallback( int nIdx, string result = "" )
	{
		//ゼロ値参照禁止>_<
		nIdx--;
		// Maps a dialog row to what SetGuildLvLimit expects. Row 0 becomes -1 and then a stored
		// code of -1. Row 1 becomes 0, is replaced by 10, and is stored as 9. Row 3 becomes 2 and
		// is stored as 1. So row r ≥ 2 is stored as r-2.
		if(nIdx == 0)
		{
			nIdx = 10;
		}
		return SetGuildLvLimit( nIdx, result );
	}

	//================================================================================
	/*!
	 * @brief   設定値「経験値」
	 */
	//================================================================================
	bool SetGuildLvLimit( int nIdx, string result = "" )
	{
		// Takes index+1: 0 or below yields -1, "none", and the text then comes from GetTextNone
		// instead of the level limit table.
		m_nLvLimitCd = nIdx - 1;

		if(m_nLvLimitCd < 0)
		{
			m_nLvLimitCd = -1;
		}

		string text = m_nLvLimitCd < 0 ? GetTextNone() : GuildDataManager.GetGuildLvLimitText(m_nLvLimitCd);

		SetText( eLabelKind.GuildLvLimit, text );
		
		return true;
	}

	//================================================================================
	/*!
	 * @brief   検索結果コールバック
	 */
	//================================================================================
	void OnCallbackApiSearch( NetworkAPI_Base api )
	{
		// Errors return without a transition, so the user stays on the search screen.
		if (api.IsError()) return;

		var	recvApi = api as NetworkAPI_GuildSearch;
		var data = recvApi.GetData();
		// Empty results show a one-button popup and keep the current filters.
		if (data == null)
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
				string.Empty,
				TextGetter.Get("SearchNotFound"),
				null);
			return;
		}

		// Snapshots the filters at response time, including the name label. The name could have
		// been edited since the request was sent.
		var resultData = new GuildMenuSearchGuildResult.TransferData(
			m_nLvLimitCd,
			m_nPolicyCd,
			m_nJoinProcessCd,
			OokamiUtil.GetInputLabel( GetLabel( eLabelKind.GuildName ) ),
			recvApi.GetData() );
		
		GuildMenuSearchGuildResult.SetTransferData( resultData );

		ScreenTransitions(SceneManager.eScreenState.GuildMenuSearchGuildResult);
	}

	//================================================================================
	/*!
	 * @brief	「なし」文字を取得
	 */
	//================================================================================
	string GetTextNone()
	{
		return TextGetter.Get("Guild_Menu_Setting_Text_None");
	}
	
	// 戻るボタン用のコールバック
	public void OnClickReturn()
	{
		// スクリーン移行
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	//================================================================================
	/*!
	 * @brief   「ギルド名」（文字入力）
	 */
	//================================================================================
	public void OnClickGuildName()
	{
		// 決定音
		 OokamiSoundManager.PlaySeOk();
		 
		 // Opens the editor with the current name. The callback writes the edited text back to the
		 // label and returns true.
		 SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildNameEdit(
				OokamiUtil.GetInputLabel( GetLabel(eLabelKind.GuildName) ),
				(string text) =>
					{
						OokamiUtil.SetInputLabel( GetLabel(eLabelKind.GuildName), text );
						return true;
					});
	}

	//================================================================================
	/*!
	 * @brief   ボタン文言作成
	 */
	//================================================================================
	string[] MakeButtonTexts(string[] texts)
	{
		// Prepends "none", so row = source index + 1. For example, {"A","B"} becomes
		// {none,"A","B"}, and an empty source leaves only "none".
		string[] retTexts = new string[texts.Length + 1];
		retTexts[0] = GetTextNone();

		for(int i=0; i<texts.Length; i++)
		{
			retTexts[i+1] = texts[i];
		}

		return retTexts;
	}

	//================================================================================
	/*!
	 * @brief   「ギルド方針」
	 */
	//================================================================================
	public void OnClickGuildPolicy()
	{
		// 決定音
		 OokamiSoundManager.PlaySeOk();

		 // The initially selected row is 0 for a negative code. Otherwise the stored code goes
		 // through ChangePolicyCd, the same conversion the SetGuildPolicy callback applies to
		 // rows.
		 SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
		      TextGetter.Get("Guild_Policy"),
		      string.Empty,			//!< OrBlankはスペースで表示ですが　strings.Einpertyの場合狂います。
			 MakeButtonTexts(GuildDataManager.GetGuildPolicyTexts()),
			 new ButtonListDialog.SelectCallback( SetGuildPolicy ),
			 (m_nPolicyCd < 0) ? 0 : GuildDataManager.ChangePolicyCd(m_nPolicyCd), -1,
			 false );

	}

	//================================================================================
	/*!
	 * @brief   「経験値」
	 */
	//================================================================================
	public void OnClickLvLimit()
	{
		// 決定音
		 OokamiSoundManager.PlaySeOk();
		 
		 // Inverts the callback's remap for the initial row: code -1 → row 0, code 9 → row 1, and
		 // code c → row c+2. For example, code 0 → row 2.
		 SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
		      TextGetter.Get("Guild_LvLimit") + TextGetter.Get("Guild_Setting"), 
		      string.Empty,
			 MakeButtonTexts(GuildDataManager.GetGuildLvLimit()),
			 new ButtonListDialog.SelectCallback( SetGuildLvLimitCallback ),
			 (m_nLvLimitCd < 0) ? 0 : (m_nLvLimitCd == 9) ? 1 : m_nLvLimitCd+2, -1,
			 false);
	}

	//================================================================================
	/*!
	 * @brief   「ギルド加入法」
	 */
	//================================================================================
	public void OnClickJoinProcess()
	{
		// 決定音
		 OokamiSoundManager.PlaySeOk();

		 // The initial row is the code's list index + 1, or 0 when the code is -1, "none".
		 SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
		      TextGetter.Get("Guild_Approval") + TextGetter.Get("Guild_Setting"),
		      string.Empty,	//!< OrBlankはスペースで表示ですが　strings.Einpertyの場合狂います。
			 MakeButtonTexts(GuildDataManager.GetGuildJoinProcessTexts()),
			 new ButtonListDialog.SelectCallback( SetGuildJoinProcess ),
			 (m_nJoinProcessCd < 0) ? 0 : GuildDataManager.ConvertToJoinProcessCdToIdx(m_nJoinProcessCd) + 1, -1,
			 false );

	}

	//================================================================================
	/*!
	 * @brief   検索
	 */
	//================================================================================
	public void OnClickSearch()
	{
		NetworkAPI_GuildSearch api = new NetworkAPI_GuildSearch();
		// Sends the current name and the three filter codes, with the none values -1, 0 and -1 as
		// they are stored. OnCallbackApiSearch handles the reply. The confirm sound plays after
		// the request has been started.
		api.Run(
			OokamiUtil.GetInputLabel( GetLabel(eLabelKind.GuildName) ),
			m_nLvLimitCd,
			m_nPolicyCd,
			m_nJoinProcessCd,
			m_nPage,
			OnCallbackApiSearch );

		// 決定音
		OokamiSoundManager.PlaySeOk();
	}

	//================================================================================
	/*!
	 * @brief   タイトルバーテキストを取得
	 */
	//================================================================================
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Surch_Title");
	}
}
