/*
 * Lays out the guild office menu row: one button for each eButtonKind below Num, each with a
 * localized label, a description badge and an icon placed beside the label. It also shows a badge
 * counting the scouting guilds fetched from the server. Init first sizes the widget, collider and
 * container to a height cached on the first call. It then sets the texts and positions the icons
 * from the resulting label widths, and finally starts the scout-list request, whose callback fills
 * the badge later. Button handlers funnel into OnClickButton, which plays the OK sound and exposes
 * the pressed kind to tapFunc only for the length of that call. Icon taps go to longTapFunc
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMenuGuildInfoOfficeGridItem : BaseGridItem
{
	/// <summary>
	/// Init expects param to be a boxed InitData. Because this is a struct, a null or differently
	/// typed param fails the unboxing cast.
	/// </summary>
	public struct InitData
	{
		public InitData( GuildData guild_data )
		{
			this.guild_data = guild_data;
		}
		/// <summary>
		/// The setter is private to the struct, so the guild data is fixed when the struct is
		/// constructed.
		/// </summary>
		public GuildData guild_data{
			get; 
			private set;
		}
	}

    //================================================================================
    // 定義

    public enum eButtonKind
	{
        /// <summary>
        /// The seven values from RecommendGuild to GuildMenuCorpsOrganization are indexes into the
        /// label, badge and icon arrays and the text-key tables. None and the two kinds after Num
        /// have no button slot or text key and are used only as click reasons.
        /// </summary>
        None = -1,
		RecommendGuild,				// おすすめギルド
        ScoutWaitEntry,             // スカウト待ちエントリー
        GuildSearch,                // ギルド検索
        ScoutGuildList,             // スカウトギルドリスト
        GuildCreate,                // ギルド作成
        RequestingGuild,            // 依頼中ギルド
        GuildMenuCorpsOrganization, // ギルドメニュー部隊編成
        Num,                        // 個数
        ClickDetail,                // ギルド詳細（GridItemなし）
        ClickJoinMember,            // ギルド加入(（GridItemなし）
    }

	//------------------------------------------------------------
	// 公開定義

	public delegate void OnClickCallback();

    public enum eStatus {
		None,
		ClickDetail,        	// ギルド詳細ボタン を押した時
		ClickJoinMember,    	// ギルド加入ボタン を押した時
    }

	//================================================================================
	// ローカル変数

    private const int CONST_BUTTON_INTERVAL = 100;						// ボタン同士の間隔
    private const int CONST_WITHDRAWAL_BUTTON_INTERVAL = 120;			// 脱退申請中のボタン同士の間隔
    /// <summary>
    /// The pixel offset SetIconLabelPosX adds to the icon's position next to its label.
    /// </summary>
    private const int ICON_LABEL_BUFFER = 5;							// アイコンとラベルの間隔
    [SerializeField] private UISprite m_sprRecommendGuild;				//　おすすめギルドボタンスプライト

    /// <summary>
    /// Holds a status only while OnTapFunc is notifying tapFunc, then goes back to None.
    /// </summary>
    private eStatus m_eStatus;					// 状態

	[SerializeField] private GuildMenuGuildInfoPrefab m_prefab;         // ギルドボタンPrefab
	[SerializeField] private GameObject m_rootButton;                   // [ギルド詳細][所属を申請]之なームオブジェクト

	[SerializeField] private UIWidget m_uiWidget;
	[SerializeField] private BoxCollider m_col;
	[SerializeField] private GridListItemContainer m_itemContainer;

    [SerializeField] private UIButton[] m_btnObjs;                      // 画面上に設置するボタンたち
    [SerializeField] private UILabel[] m_Labels;                        // 各ボタン上のラベルたち
    [SerializeField] private IconBadge[] m_badgeBtnDescObjs;           // 各ボタン上のラベル説明たち
    [SerializeField] private IconBadge m_badgeScoutedCount;             // バッジ：人数
    [SerializeField] private UISprite[] m_menuSprites;                  // 各ボタン上のアイコンたち

    /// <summary>
    /// Holds the pressed kind only while tapFunc runs inside OnClickButton and is None afterwards.
    /// Before the first click it holds the enum default 0, which is RecommendGuild rather than
    /// None.
    /// </summary>
    private eButtonKind m_eClickKidn;	// タップしたボタンの種類
    private eStatus     m_eTapKidn;     // タップしたアイコンの種類

    /// <summary>
    /// Zero until the first Init caches the widget's designed height here, so later Inits size the
    /// row from that same height.
    /// </summary>
    private int m_TmpHeight;            // サイズ変更用

    public GuildMenuGuildInfoPrefab m_Detail;       // ギルド詳細ボタン
    private bool m_moveButton;                      // ボタン表示関連

    public GuildMenuGuildInformationOffice m_gmgio;

    public OnClickCallback m_OnClickGuilDetail;    // ギルド詳細ボタン を押した時
    public OnClickCallback m_OnClickCancelJoin;    // ギルド脱退ボタン を押した時
    public OnClickCallback m_OnClickMembershipBid; // ギルド加入ボタン を押した時

    [SerializeField] GameObject m_objGuildMenuCorpsOrg;     // 編成ボタンルート

    //================================================================================
    //================================================================================
    // 内部処理

	//------------------------------------------------------------
	private void Awake() {

        m_moveButton = true;
    }


    private NetworkAPI_GuildRecommend m_NetworkGuildRecommend = new NetworkAPI_GuildRecommend();
 
	//------------------------------------------------------------
	// 初期化
	public override void Init( int index, object param,bool reinit=false ) 
    {
        // flag is always true, so the organize button is shown exactly when IsNonMember returns
        // true.
        bool flag = true;
        InitData data = (InitData)param;

        ///--------------------------------------------------
        // 編成ボタン
        m_objGuildMenuCorpsOrg.gameObject.SetActive( GuildDataManager.IsNonMember() == flag);

        ///--------------------------------------------------
        // 初期値

        // 縦のサイズ
        if( m_TmpHeight == 0 )
        {
            // Cached only once, so heights that Init writes back later never feed into this value.
            m_TmpHeight = m_uiWidget.height;
        }

        // 初期位置
        m_rootButton.transform.SetPosY( 0.0f );         // ボタン
        // The button root goes back to y 0 and every size below uses the cached height, so each
        // Init restores the same layout.
        int tgtHeight = m_TmpHeight;

        // 大きさ設定
        m_uiWidget.height = tgtHeight;

        Vector3 vec = m_col.size;
        vec.y = tgtHeight;
        m_col.size = vec;

        vec = m_col.center;
        // The collider centre sits half the height below the pivot, so the box extends down from
        // the top edge. A height of 200 gives a centre of -100, and 201 also gives -100 because
        // the shift drops the remainder.
        vec.y = -( tgtHeight >> 1 );
        m_col.center = vec;

		// The container's collision height is matched to the widget so its hit area covers the
		// same rows.
		Vector2 col_size = m_itemContainer.GetCollSize ();
		col_size.y = tgtHeight;
		m_itemContainer.SetCollSize( col_size);

        // Label i gets the text for eButtonKind i. That requires m_Labels to hold at most seven
        // entries, the size of the text-key tables, and m_badgeBtnDescObjs to be at least as long.
        for (int i = 0; i < m_Labels.Length; i++)
        {
            OokamiUtil.SetLabelOutlineL(
                m_Labels[i],
                GetButtonName((eButtonKind)i),
				UtilColor.White,
                UtilColor.GreenOutLine
            );

            // Labels 1, 3, 4 and 5 (ScoutWaitEntry, ScoutGuildList, GuildCreate, RequestingGuild)
            // get font size 24, which needs at least six labels. The new size changes the label
            // widths that SetIconLabelPosX reads next.
            m_Labels[4].fontSize = 24;
            m_Labels[1].fontSize = 24;
            m_Labels[3].fontSize = 24;
            m_Labels[5].fontSize = 24;

            m_badgeBtnDescObjs[i].SetText(GetButtonDescLabelName((eButtonKind)i), true);
        }

        // アイコンの位置
        for (int i = 0; i < m_menuSprites.Length; i++)
        {
            // Runs after every label has its final text and font size, because each icon offset
            // depends on its label's width. m_menuSprites must not be longer than m_Labels.
            SetIconLabelPosX(i);
        }

        ///--------------------------------------------------
        // バッジ：人数
        NetworkAPI_GuildScoutList api = new NetworkAPI_GuildScoutList();
        // The callback runs when the request finishes, after Init has returned. On error it
        // returns early and the badge keeps whatever it showed before.
        api.Run((base_api) => {
            if (api.IsError())
            {
                return;
            }

            NetworkAPI_GuildScoutList apiCast = api;

            List<GuildData> dataList = new List<GuildData> ();

            if(apiCast != null)
            {
                dataList = apiCast.GetData();

                m_badgeScoutedCount.SetText(dataList.Count.ToString(), false);
                // An empty list hides the badge, and any other count shows it with the number, so
                // 3 guilds shows "3".
                m_badgeScoutedCount.gameObject.SetActive(dataList.Count == 0 ? false : true);
            }
        });
    }

    //------------------------------------------------------------
    /// <summary>アイコンとラベルの位置調整</summary>
    /// <param name="index">アイコンの番号（menuSprite[0]なら [0]）</param>
    private void SetIconLabelPosX(int index)
    {
        // Resets the icon to its sprite's native size so that size_icon below is its real pixel
        // width.
        m_menuSprites[index].MakePixelPerfect();
        int iconIndex = index;
        int labelIndex = index;

        float size_label = m_Labels[iconIndex].localSize.x;
        float size_icon = m_menuSprites[labelIndex].localSize.x;

        // With label width L and icon width I, the icon is placed at -(L/2) - (I/2) - 5 and the
        // label at (I + 5)/2. For L = 100 and I = 40, the icon x is -75 and the label x is 22.5.
        m_menuSprites[labelIndex].transform.SetPosX(
            -(size_label / 2) - (size_icon / 2) - ICON_LABEL_BUFFER);

        float size = (size_icon + ICON_LABEL_BUFFER + size_label);
        float x = (size / 2) - (size_label / 2);
        m_Labels[iconIndex].transform.SetPosX(x);
    }


	//------------------------------------------------------------
	// ロングタップされた時に呼ばれる想定
	public override void OnLongTapItem() {}

	//------------------------------------------------------------
	// タップされた時に呼ばれる想定
	public override void OnTapItem() {}

	//------------------------------------------------------------
	// GridItem表示到達時に呼ばれる関数
	public override void InitDefault() {}

    //------------------------------------------------------------
    // 自身の再初期化を行う際、Container経由で呼ばれる関数
    public override object GetParameter() { return null; }

    //------------------------------------------------------------
    // アイコンタップされた時
    private void TapIcon( object obj )
    {
        if( longTapFunc != null )
        {
            // Icon taps are reported through longTapFunc rather than tapFunc, and nothing is sent
            // when no listener is set.
            longTapFunc( this );
        }
    }


    //------------------------------------------------------------
    // タップされた時の処理
    private void OnTapFunc( eStatus status )
    {
        // Follows the same short-lived pattern as OnClickButton: the status is visible only during
        // tapFunc and is reset to None afterwards.
        m_eStatus = status;
        // 通知
        if (tapFunc != null)
        {
            tapFunc(this);
        }
        m_eStatus = eStatus.None;
    }

    public void OnClickDetail( GuildMenuGuildInfoPrefab info )
    {
        // ClickDetail and ClickJoinMember sit after Num, so the label and text-table loops never
        // reach them.
        OnClickButton(eButtonKind.ClickDetail);
    }

    public void OnClickAccede( GuildMenuGuildInfoPrefab info )
    {
        // OnClickAccede and OnClickMembershipBid both report ClickJoinMember, so the listener
        // cannot tell them apart by kind.
        OnClickButton(eButtonKind.ClickJoinMember);
    }

    public void OnClickMembershipBid( GuildMenuGuildInfoPrefab info )
    {
        OnClickButton(eButtonKind.ClickJoinMember);
    }
	//================================================================================
	// 外部公開

    /// <summary>ボタンの種類を取得</summary>
    public eButtonKind GetClickKind()
    {
        return m_eClickKidn;
    }

    /// <summary>アイコンの種類を取得</summary>
	public eStatus GetTapKind()
    {
        return m_eTapKidn;
    }

    //------------------------------------------------------------
    /// <summary>ギルドボタンの名前を取得</summary>
    /// <param name="kind">ボタンの種類</param>
    public string GetButtonName( eButtonKind kind )
    {
        // 名前を管理しているリストにID変数をセット
        string[] names = new string[]{
            "Guild_Menu_GuildInformationOffice_Button_Label_RecommendGuild",
            "Guild_Menu_GuildInformationOffice_Button_Label_ScoutWaitEntry",
            "Guild_Menu_GuildInformationOffice_Button_Label_GuildSearch",
            "Guild_Menu_GuildInformationOffice_Button_Label_ScoutGuildList",
            "Guild_Menu_GuildInformationOffice_Button_Label_GuildCreate",
            "Guild_Menu_GuildInformationOffice_Button_Label_RequestingGuild",
            "Guild_Menu_GuildInformationOffice_Button_Label_GuildMenuCorpsOrganization",
        };
        // 指定された名前で文章取ってきて文字列リソースの名前を返す
        string label = TextGetter.Get(names[(int)kind]);
        // kind is used directly as the array index, so only values 0 to 6 (RecommendGuild to
        // GuildMenuCorpsOrganization) are valid. None, or any value from Num up, throws
        // IndexOutOfRangeException.
        return label;
    }

    public string GetButtonDescLabelName( eButtonKind kind )
    {
        // 名前を管理しているリストにID変数をセット
        string[] names = new string[]{
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_RecommendGuild",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_ScoutWaitEntry",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_GuildSearch",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_ScoutGuildList",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_GuildCreate",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_RequestingGuild",
            "Guild_Menu_GuildInformationOffice_Button_Desc_Label_GuildMenuCorpsOrganization",
        };
        // 指定された名前で文章取ってきて文字列リソースの名前を返す
        string label = TextGetter.Get(names[(int)kind]);
        // Uses the same table layout and the same valid range as GetButtonName, but holds the
        // description keys.
        return label;
    }

    //------------------------------------------------------------
    // ギルドデータをセットする
    private void OnSetup(GuildData guild_data)
    {
    }

    //------------------------------------------------------------
    // Prefab側から イベントを上げる
    private void IconLongTap( object obj )
    {
        if( longTapFunc != null )
        {
        }
    }

    //------------------------------------------------------------
    private void OnClickButton( eButtonKind kind )
    {
        // The OK sound plays even when no tapFunc is set, but the kind is published only when a
        // listener exists.
        OokamiSoundManager.PlaySeOk(0f);
        if (tapFunc != null)
        {
            // タップしたボタンの種類をセットしGuildMenuGuildInformationOfficeに通知
            m_eClickKidn = kind;
            tapFunc(this);
            // Reset straight after the call, so the listener must read GetClickKind synchronously
            // inside tapFunc.
            m_eClickKidn = eButtonKind.None;
        }
    }

	//------------------------------------------------------------------------
	// [おすすめギルド]ボタンから通知を受け取る(タップ判定なし)
	public void OnClickRecommendGuild()
	{
        OnClickButton(eButtonKind.RecommendGuild);
	}

	//------------------------------------------------------------------------
	//[スカウト待ちエントリー]ボタンから通知を受け取る
	public void OnClickScoutWaitEntry()
	{
        OnClickButton(eButtonKind.ScoutWaitEntry);
	}

	//------------------------------------------------------------------------
	// [ギルド検索]ボタンから通知を受け取る
	public void OnClickGuildSearch()
	{
        OnClickButton(eButtonKind.GuildSearch);
	}
	//------------------------------------------------------------------------
	// [スカウトギルドリスト]]ボタンから通知を受け取る
	public void OnClickScoutGuildList()
	{
        OnClickButton(eButtonKind.ScoutGuildList);
	}

	//------------------------------------------------------------------------
	// [ギルド作成]ボタンから通知を受け取る
	public void OnClickGuildCreate()
	{
        OnClickButton(eButtonKind.GuildCreate);
	}

	//------------------------------------------------------------------------
	// [依頼中ギルド]ボタンから通知を受け取る
	public void OnClickRequestingGuild()
	{
        OnClickButton(eButtonKind.RequestingGuild);
	}

    public void OnClickGuildMenuCorpsOrganization()
    {
        // Each of these public button handlers only forwards its fixed kind to OnClickButton.
        OnClickButton(eButtonKind.GuildMenuCorpsOrganization);
    }

}
