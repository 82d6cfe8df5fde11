/*
 * Fills one mission row of a grid from a UserMissionData. It shows the mission description as the
 * title, with color codes removed and cut at the first literal backslash-n, plus the reward icon
 * and count, a progress gauge, and a receive button whose text and sprite follow the mission
 * status. Init must run first, since every other method reads m_param. OnClickButton plays a sound
 * and passes the row to tapFunc. The caller can then mark the row with OnAccept and call
 * SetClearAnim, which greys the row, plays the clear effect and shows the clear banner once the
 * effect ends.
 */
using UnityEngine;

public class MissionListItem : BaseGridItem
{
	private const int TITLE_MAX_LENGTH				= 12;
	private const int MESSAGE_MAX_LENGTH			= 31;

	// ミッション成功アイコン
	[SerializeField] private UISprite m_MissionStateSprite;
	
	//ローディングアイコン
	[SerializeField] private LoadIcon m_LoadIcon;

	//報酬アイコン
	[SerializeField] private UISprite 	m_IconSprite;

    [SerializeField] private UILabel 	m_MissionRewardNumLabel;
	
	//ミッションタイトルのラベル
	[SerializeField] private UILabel m_MissionTitleLabel;

	// ミッションの進捗状態
	[SerializeField] private UILabel m_MissionProgressTitleLabel;

	//ミッションの進捗状態ゲージ
	[SerializeField] private GageSetter m_MissionProgressGage;

	//受取り可能の場合のみ表示
	[SerializeField] private UILabel m_MissionRewardName;

	//報酬を受け取るボタンのラベル
	[SerializeField] private UILabel m_ReceiveBtnLbl;
    [SerializeField] private UISprite m_ReceiveBtnSpr;

	//報酬を受け取るボタン
    [SerializeField] private UIButton m_ReceiveBtn;

	[SerializeField] private UISprite m_BackGroundSpr;
	[SerializeField] private UISprite m_IconFrameSpr;
	[SerializeField] private UISprite m_TitleBackGroundSpr;
	[SerializeField] private UISprite m_TitleBackGroundLineSpr;
	[SerializeField] private UISprite m_GageForeGroundSpr;
	[SerializeField] private UILabel m_GageValueLbl;
	[SerializeField] private UISprite m_GageBackGroundSpr;

	//ミッション達成！の文字
	[SerializeField] private UISprite m_sprClearIcon;

    [SerializeField] private GameObject m_effAnimBase;
    /// <summary>
    /// Starts as a fresh controller so GetEffect has something to return before SetClearAnim runs;
    /// SetClearAnim replaces it with the controller that EffectManager returns.
    /// </summary>
    private BaseUIEffectController m_Effect = new BaseUIEffectController();

    //報酬を受け取るボタン押したかどうか
	bool m_isAccept;

	/// <summary>
	/// Position passed to Init, handed back unchanged by GetIndex.
	/// </summary>
	int m_index;
	UserMissionData			m_param;

    //------------------------------------------------------------------------------------------
    // Mono
    //------------------------------------------------------------------------------------------
    private void Start()
    {
    }

    //初期化
    public override void Init( int index, object param, bool reinit = false )
    {
        m_index = index;

		// The as cast gives null for any other type, and the next line would then throw
		// NullReferenceException when it reads m_param.
		m_param = param as UserMissionData;
        // May be null when no item matches the reward code and id; the reward name falls back to
        // an empty string further down.
        BaseItem itemData = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent( m_param.m_PresentCd, m_param.m_PresentId );

		//不要な文字列を削除
        string removeString = OokamiUtil.GetRemoveString( OokamiUtil.eInputOption.RemoveColorCode, m_param.m_MissionDesc );

		//改行処理して余分な文字列を削除
		removeString = removeString.Replace("\r\n", "\n");

		// Searches for the two characters backslash and n, not a real newline, so "Clear 3
		// stages\nBonus" written with a literal backslash-n becomes "Clear 3 stages".
		int index2 = removeString.IndexOf("\\n");

		if(index2 != -1)
		{
			removeString = removeString.Substring(0, index2);
		}

        // Hidden first, so that rows reused from a cleared mission don't keep the banner; status 2
        // turns it back on below.
        m_sprClearIcon.gameObject.SetActive(false);

		NGUIColorFormatUtil.SetLabel( m_MissionTitleLabel, removeString, UtilColor.CoconutsBrown );
        SetTexture();

        // The count label shows "×5" for five rewards and is hidden when the count is exactly 1.
        m_MissionRewardNumLabel.text = "×" + m_param.m_PresentCount;
        m_MissionRewardNumLabel.gameObject.SetActive(m_param.m_PresentCount == 1 ? false : true);
		
		//現在のミッション進捗数字を表示
		string progressStr = string.Format(TextGetter.Get("Format_Slash"), m_param.m_ProgressCount, m_param.m_ConditionCount);
		
		// The gauge gets the raw counts and the formatted text, e.g. progress 3 and condition 10
		// through the Format_Slash pattern.
		m_MissionProgressGage.Initialize(m_param.m_ProgressCount, m_param.m_ConditionCount, progressStr);
		m_MissionRewardName.text = itemData != null ? itemData.name : string.Empty;
		
		//ミッションが未達成の場合は 
		if(m_param.m_MissionStatus == 0)
		{
			m_ReceiveBtnLbl.text = TextGetter.Get("Mission_ItemBtn_Label_NonClear");
			m_ReceiveBtnLbl.effectColor = Color.gray;
			// ActiveStatusChange also sets its own reward-name colour, so it must run before the
			// reward name is recoloured on the next line; otherwise that colour would stay on a
			// mission that can still be received.
			ActiveStatusChange( UtilColor.White );
			m_MissionRewardName.color = new Color( 244.0f / 255.0f, 218.0f / 255.0f, 0.0f / 255.0f );
			m_ReceiveBtn.normalSprite = "common_btn_listbtnoff01";
			m_ReceiveBtnSpr.gameObject.SetActive( true );
			m_ReceiveBtnLbl.applyGradient = false;
            m_sprClearIcon.gameObject.SetActive(false);
        }
        //ミッションが成功してるけど受け取ってない場合は 
        else if(m_param.m_MissionStatus == 1)
		{
			m_ReceiveBtnLbl.text = TextGetter.Get("Mission_ItemBtn_Label_ClearAndNonReceive");
			m_ReceiveBtnLbl.effectColor = UtilColor.BuleOutLineItem;
			ActiveStatusChange( UtilColor.White );
			m_MissionRewardName.color = new Color( 244.0f / 255.0f, 218.0f / 255.0f, 0.0f / 255.0f );
			m_ReceiveBtn.normalSprite = "common_btn_listbtn01";
			m_ReceiveBtnSpr.gameObject.SetActive( true );
			m_ReceiveBtnLbl.applyGradient = false; 
            m_sprClearIcon.gameObject.SetActive(false);
		}
		//既に受け取っている場合は 
		else if(m_param.m_MissionStatus == 2)
		{
			m_ReceiveBtnLbl.text = TextGetter.Get("Mission_ItemBtn_Label_ClearAndReceive");
			m_ReceiveBtnLbl.effectColor = new Color( 30.0f / 255.0f, 30.0f / 255.0f, 30.0f / 255.0f );
			// The received state hides the button sprite and calls ActiveStatusChange last, so its
			// grey tint and reward-name colour stay in place. A status other than 0, 1 or 2 leaves
			// the button and tint as they were.
			m_ReceiveBtnSpr.gameObject.SetActive( false );
			m_ReceiveBtnLbl.applyGradient = true;
			ActiveStatusChange( UtilColor.Gray );
            m_sprClearIcon.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// ミッションクリアと未クリアで色を変える
	/// </summary>
	private void ActiveStatusChange( Color32 color )
	{
		// Every listed sprite and label gets the same tint, so the whole row switches between
		// normal and greyed in one call.
		m_BackGroundSpr.color						= color;
		m_IconSprite.color							= color;
		m_IconFrameSpr.color						= color;
		m_MissionRewardNumLabel.color				= color;
		m_TitleBackGroundSpr.color					= color;
		m_TitleBackGroundLineSpr.color				= color;
		m_MissionTitleLabel.color					= color;
		m_MissionProgressTitleLabel.color			= color;
		m_GageForeGroundSpr.color					= color;
		m_GageValueLbl.color						= color;
		m_GageBackGroundSpr.color					= color;

		// The reward name always gets this fixed colour here, whatever tint is passed in; callers
		// that want another colour set it afterwards.
		m_MissionRewardName.color = new Color( 118.0f / 255.0f, 118.0f / 255.0f, 33.0f / 255.0f );
	}

	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	//報酬を受け取り時、呼ぶ
	public void OnAccept()
	{
		// Read back through IsAccept, so the list can tell which rows have already had their
		// reward claimed.
		m_isAccept = true;
		m_ReceiveBtnLbl.gameObject.SetActive( true );
	}

	void SetTexture()
	{
		// Loads the reward icon from the same code and id that Init used to look up the reward
		// item.
		m_LoadIcon.SetIconSprite( m_param.m_PresentCd, m_param.m_PresentId, 0 );
	}

	public override object GetParameter()
	{
		return m_param;
	}

	public bool IsAccept()
	{
		return m_isAccept;
	}

	public int GetIndex()
	{
		return m_index;
	}
	
	public void OnClickButton()
	{
		OokamiSoundManager.PlaySeOk();
	
		// tapFunc is optional; without it the click only plays the sound.
		if(tapFunc != null)
		{
			tapFunc(this);
		}
	}

    //〇〇クリア！の表示
    public void SetClearAnim()
    {
        // Only a mission that is cleared but not yet received plays the animation; any other
        // status returns without changing the row.
        if (m_param.m_MissionStatus != 1) return;

        ActiveStatusChange(UtilColor.Gray);

        // The callback reads m_Effect when it runs, so it ends whichever controller is stored at
        // that moment, then shows the clear banner.
        m_Effect = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_effAnimBase, EffectManager.e2DEffectCode.MissionClear, Vector3.zero, () => 
        {
            m_Effect.EffectEnd();
            m_sprClearIcon.gameObject.SetActive(true);
        });

        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Beginner_Achieve);
    }

    public BaseUIEffectController GetEffect()
    {
        return m_Effect;
    }
}
