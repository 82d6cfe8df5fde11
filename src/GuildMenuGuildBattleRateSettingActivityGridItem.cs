/*
 * Displays one weekday cell of the guild battle rate-setting grid and passes its two rate buttons
 * on to handlers that the owner supplies. Init unboxes an InitData and uses the parent container's
 * index as the weekday number. It highlights the cell when that number equals InitData.nDayWeek
 * and shows the rank-up marker when asked. Each button handler first runs the master check, which
 * shows a popup and stops for members who are neither Master nor SubMaster. Only after that check
 * does it invoke the stored callback with this item. The owner can then restyle either button
 * through ChangeButtonView.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class GuildMenuGuildBattleRateSettingActivityGridItem : BaseGridItem
{
	/// <summary>
	/// Bundle handed to Init through the object parameter, settable only by its constructor. When a
	/// Master or SubMaster presses a rate button, the matching callback receives this grid item.
	/// </summary>
	[StructLayout( LayoutKind.Sequential, Size = 1 )]
	public struct InitData
	{
		public InitData(
			bool bRateBattle2,
			bool bRateBattle3,
			bool bRankUpChance,
			bool bMovePosition,
			int nDayWeek,
			System.Action<System.Object> cb_RateLeftBtn,
			System.Action<System.Object> cb_RateRightBtn )
		{
			this.bRateBattle2 = bRateBattle2;
			this.bRateBattle3 = bRateBattle3;
			this.bRankUpChance = bRankUpChance;
			this.bMovePosition = bMovePosition;
			this.nDayWeek = nDayWeek;
			this.cb_RateRightBtn = cb_RateRightBtn;
			this.cb_RateLeftBtn = cb_RateLeftBtn;
		}

		public bool bRateBattle2 { get; private set; }
		public bool bRateBattle3 { get; private set; }
		public bool bRankUpChance { get; private set; }
		public bool bMovePosition { get; private set; }
		public int nDayWeek { get; private set; }
		public System.Action<System.Object> cb_RateLeftBtn { get; private set; }
		public System.Action<System.Object> cb_RateRightBtn { get; private set; }
	}

	/// <summary>
	/// Inspector-assigned widgets. Init and ChangeButtonView use them without null checks, so each
	/// one must be wired in the prefab.
	/// </summary>
	[SerializeField] private UILabel m_lblDayWeek = null;
	[SerializeField] private UILabel m_lblToday = null;
	[SerializeField] private UISprite m_sprBg = null;
    [SerializeField] private GameObject m_objRateChance = null;
    [SerializeField] private UIButton m_btnRateSettingLeft = null;
    [SerializeField] private UIButton m_btnRateSettingRight = null;
    [SerializeField] private UILabel m_lblRateSettingLeft = null;
    [SerializeField] private UILabel m_lblRateSettingRight = null;

	// 日～土曜日
	private enum DAY_WEEK
	{
		/// <summary>
		/// Values 0 to 6 are the container indexes Init switches on, and NUM is their count, 7.
		/// </summary>
		SUNDAY = 0,
		MONDAY,
		TUESDAY,
		WEDNESDAY,
		THURSDAY,
		FRIDAY,
		SATURDAY,

		NUM
	};

    /// <summary>
    /// Local Y distance by which AdjustPosition moves the cell down.
    /// </summary>
    private const int RANK_UP_TEXT_HEIGHT   = 47;

	/// <summary>
	/// Parent container index, read in Init and used as the weekday number; GetIndex returns it.
	/// </summary>
	private int m_index;
	private InitData m_initData;
    private bool m_bChangeFlag = false;

    //----------------------------------------------------------------
	void Start()
	{
	}

	//----------------------------------------------------------------
	void Update()
	{
	}

	//----------------------------------------------------------------
	/// <summary>
	/// initialize
	/// </summary>
	/// <param name="index"></param>
	/// <param name="param"></param>
	/// <param name="reinit"></param>
    //----------------------------------------------------------------
	public override void Init( int index, System.Object param, bool reinit = false )
	{
		// Unboxes the parameter. A null or a value of another type throws here, before any widget
		// is touched.
		m_initData = (InitData)param;

		// コンテナの番号を取得.
		m_index = GetParentContainerIndex();

		// 日～土曜日のテキスト変更.
		switch( (DAY_WEEK)m_index )
		{
		case DAY_WEEK.SUNDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Sunday");
			break;
		case DAY_WEEK.MONDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Monday");
			break;
		case DAY_WEEK.TUESDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Tuesday");
			break;
		case DAY_WEEK.WEDNESDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Wednesday");
			break;
		case DAY_WEEK.THURSDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Thursday");
			break;
		case DAY_WEEK.FRIDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Friday");
			break;
		case DAY_WEEK.SATURDAY:
			m_lblDayWeek.text = TextGetter.Get("Guild_BattleRate_Saturday");
			break;
		}

		// 今日の場合用.
		m_lblToday.gameObject.SetActive( ( m_index == m_initData.nDayWeek ) ? true : false );
		m_sprBg.gameObject.SetActive( ( m_index == m_initData.nDayWeek ) ? true : false );
		m_objRateChance.SetActive( m_initData.bRankUpChance ? true : false );
        // AdjustPosition subtracts from the current position rather than setting an absolute one,
        // so each Init with bMovePosition lowers the cell by another 47 units.
        if (m_initData.bMovePosition)
        {
            AdjustPosition();
        }
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 親Scroll関係では、基本的にindex取ってくだけだけど…
	/// </summary>
	/// <returns></returns>
    //----------------------------------------------------------------
	public int GetIndex()
	{
		return m_index;
	}

    //----------------------------------------------------------------
    /// <summary>
    /// レート設定のボタン押したとき(左).
    /// </summary>
    //----------------------------------------------------------------
	public void OnClickRateBtnLeft()
	{
        // Members who are not masters get the popup from GuildMasterCheckAreat, and the callback
        // is skipped.
        if (GuildMasterCheckAreat())
        {
            return;
        }

        // Contextに任せる.
        if (!object.ReferenceEquals(m_initData, null) && !object.ReferenceEquals(m_initData.cb_RateLeftBtn, null))
		{
            // Passes this item, so the handler can read GetIndex and call ChangeButtonView on the
            // pressed cell.
            m_initData.cb_RateLeftBtn(this);
		}
	}

    //----------------------------------------------------------------
    /// <summary>
    /// レート設定のボタン押したとき(右).
    /// </summary>
    //----------------------------------------------------------------
    public void OnClickRateBtnRight()
    {
        // Same gate and hand-off as the left button, using cb_RateRightBtn.
        if (GuildMasterCheckAreat())
        {
            return;
        }

        // Contextに任せる.
        if (!object.ReferenceEquals(m_initData, null) && !object.ReferenceEquals(m_initData.cb_RateRightBtn, null))
		{
            m_initData.cb_RateRightBtn(this);
		}
	}

    //----------------------------------------------------------------
    /// <summary>
    /// ボタンのテキストを切り替える.
    /// </summary>    
    /// <param name="nDirect">0：左 / 1：右</param>
    /// <param name="bFlag">true：対戦形式あり / false：対戦形式なし</param>
    //----------------------------------------------------------------
    public void ChangeButtonView(int nDirect, bool bFlag)
    {
        // Any nDirect other than 0 addresses the right button. bFlag true gives a white button
        // with its label hidden. bFlag false gives a dark grey (0.3, 0.3, 0.3) button with the
        // label shown.
        if (nDirect == 0)
        {
            // 色も変更.
            m_btnRateSettingLeft.defaultColor = bFlag ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1);
            // ラベルは非表示にしておく.
            m_lblRateSettingLeft.gameObject.SetActive( bFlag ? false : true );
        }
        else
        {
            m_btnRateSettingRight.defaultColor = bFlag ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1);
            m_lblRateSettingRight.gameObject.SetActive( bFlag ? false : true);
        }

    }

    //----------------------------------------------------------------
    /// <summary>
    /// マスター以外ならtrueを返す.
    /// </summary>
    /// <returns></returns>
    //----------------------------------------------------------------
    private bool GuildMasterCheckAreat()
    {
        // マスターじゃないとき.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd() != GuildDataManager.eGuildState.Master &&
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetGuildMemberCd() != GuildDataManager.eGuildState.SubMaster)
        {
            // Only Master and SubMaster pass. Every other member code gets this one-button popup
            // with the ChangeAreat text and an empty title, and the method returns true so the
            // caller aborts.
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                    string.Empty,
                    TextGetter.Get("Guild_BattleRate_ChangeAreat"),
                    null,
                    null,
                    BaseDialog.eTextAnchor.Center,
                    false
                    );
            return true;
        }
        return false;
    }

	//----------------------------------------------------------------
	/// <summary>
	/// 長押し時.
	/// </summary>
    //----------------------------------------------------------------
	public override void OnLongTapItem()
	{
		// とりあえずなんもなしにしときます.
	}

	//----------------------------------------------------------------
	/// <summary>
	/// タップ時.
	/// </summary>
    //----------------------------------------------------------------
	public override void OnTapItem()
	{
		// とりあえずなんもなしにしときます.
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
    //----------------------------------------------------------------
	public override void InitDefault()
	{
	}

	//----------------------------------------------------------------
	/// <summary>
	/// なんかパラメータ取ってくるやつ…
	/// </summary>
	/// <returns></returns>
    //----------------------------------------------------------------
	public override System.Object GetParameter()
	{
		// Cells expose no parameter, so callers receive null.
		return null;
	}

    //----------------------------------------------------------------
    /// <summary>
    /// 位置調整用.
    /// </summary>
    //----------------------------------------------------------------
    public void AdjustPosition()
    {
        // ローカルの位置で調整.
        gameObject.transform.localPosition = new Vector3(
                gameObject.transform.localPosition.x,
                gameObject.transform.localPosition.y - RANK_UP_TEXT_HEIGHT,
                gameObject.transform.localPosition.z);
    }


} // GuildMenuGuildBattleRateSettingActivityGridItem.
