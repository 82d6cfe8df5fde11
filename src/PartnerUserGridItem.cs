/*
 * Shows one partner candidate from a user search result. Init casts the parameter to
 * UserSearchData and fills the name, level, three corps stats, message, guild mark, leader icon,
 * achievement, rank, friend-type and attribute sprites, then picks which lending-coin label to
 * show. Short and long taps both go to tapFunc and differ only in m_IsLongTap, while a tap on the
 * icon goes to longTapFunc. SelectPartner is called from outside to switch the selected look and
 * the position text, and the message and comment buttons open dialogs built from the stored
 * m_Param.
 */
using System;
using UnityEngine;

public class PartnerUserGridItem : BaseGridItem
{
	#region Digital Fontのラベル項目
	/// <summary>
	/// Indexes into m_lblStatus, so the inspector array needs at least three labels in HP, ATK, DEF
	/// order.
	/// </summary>
	private enum eLabelStatus
	{
		HP = 0,
		ATK,
		DEF,
		NUM
	};

	/// <summary>
	/// Indexes into m_lblNeedCoinTexts; Init uses all four positions, so that array needs four
	/// labels in this order.
	/// </summary>
	private enum eLabelNeedCoins
	{
		COIN = 0,
		NONECOIN,
		BEGGINER,
		SPECIAL,
	}
	#endregion

	#region CONST

	private const int CONST_FIND_MAX_COMMENT = 46;											//表示最大文字数
	private const int CONST_FIND_ONELINE_COMMENT = 24;										//表示1行の文字数
	private const int CONST_COMMENT_LINE_MAX_NUM = 2;										//最大行数

	//メッセージ左上の画像
	private const string CONST_TEX_NAME_FRIEND 				= "common_other_usermark13";	//フレンド
	private const string CONST_TEX_NAME_FOLLOW 				= "common_other_usermark11";	//フォロー
	private const string CONST_TEX_NAME_FOLLOWER 			= "common_other_usermark12";	//フォロワー

	//属性別アイコン
	private const string CONST_TEX_NAME_TYPE_NONE 			= "unit_icon_unattributed02";	//属性なし
	private const string CONST_TEX_NAME_TYPE_STRIKE 		= "unit_icon_strike02";			//打撃
	private const string CONST_TEX_NAME_TYPE_TECHNICAL 		= "unit_icon_technical02";		//技巧
	private const string CONST_TEX_NAME_TYPE_RANGE 			= "unit_icon_range02";			//射撃
	private const string CONST_TEX_NAME_TYPE_HEAL 			= "unit_icon_heal02";			//治癒

	private const string CONST_TEX_NAME_BG_DEFAULT			= "common_frame_newlist04";		//背景(通常時)
	private const string CONST_TEX_NAME_BG_SELECT			= "common_frame_newlist05";		//背景(選択時)

	#endregion

	//ボタンの顔になるアイコン
	[SerializeField]private LoadIcon m_LoadIcon;

	//名前（文字列）
	[SerializeField]
	protected UILabel m_ValUserName;

	//Lv
	[SerializeField]
	protected UILabel m_LblLv;

	//アイコンのタップ制御
	[SerializeField]private TapController m_TapCtrl ;

	//実績名
	[SerializeField]
	protected UILabel	m_lblAchievement;

	//部隊ランク画像
	[SerializeField]
	protected UISprite	m_sprCorpsRank;

	/// <summary>属性表示</summary>
	[SerializeField]
	private UISprite	m_sprAttribute;

	/// <summary>フレンドタイプ</summary>
	[SerializeField]
	private UISprite	m_sprFriendType;

	/// <summary>パラメータ</summary>
	[SerializeField]
	private UILabel[]	m_lblStatus;

	/// <summary>背景</summary>
	[SerializeField]
	private UISprite	m_sprBg;

	/// <summary>選択時ラベル表示オブジェクト</summary>
	[SerializeField]
	private GameObject	m_objSelectLbls;

	/// <summary>編成ポジション表示ラベル</summary>
	[SerializeField]
	private UILabel		m_lblSelectPosition;

	/// <summary>選択時テキスト表示ラベル</summary>
	[SerializeField]
	private UILabel		m_lblSelectText;

	/// <summary>メッセージ表示ラベル</summary>
	[SerializeField]
	private UILabel m_lblMessage;

	//trnギルドのIDで、ギルド所属かどうかの表示をする
	[SerializeField]
	private UISprite m_sprGuildMenber;

	//貸し出しコイン表示ラベル
	[SerializeField]
	private UILabel[] m_lblNeedCoinTexts;

	//ユーザ検索結果の情報を受け取る変数
	private UserSearchData	m_Param;

	/// <summary>
	/// Set just before tapFunc runs, so the handler can tell a long tap (true) from a short tap
	/// (false); otherwise it keeps its last value.
	/// </summary>
	public bool m_IsLongTap { get; private set; }

	/// <summary>
	/// グリッド生成時に１つ毎のアイテムを生成する
	/// </summary>
	public override void Init(int index, object param, bool reinit = false)
	{
		// Kept for the later handlers (message, comment, GetParameter); a param of another type
		// makes this cast throw.
		m_Param = (UserSearchData)param;

		SetParentContainerIndex(index);
		m_ValUserName.text = m_Param.m_UserName;
		m_LblLv.text = m_Param.m_UserLv.ToString();

		m_lblStatus[(int)eLabelStatus.HP].text = m_Param.m_CorpsHp.ToString();
		m_lblStatus[(int)eLabelStatus.ATK].text =m_Param.m_CorpsAtk.ToString();
		m_lblStatus[(int)eLabelStatus.DEF].text = m_Param.m_CorpsDef.ToString();
		m_lblMessage.text = m_Param.m_UserPrisetComment;
		// The guild mark shows only when the listed user's guild id equals the player's own guild
		// id.
		m_sprGuildMenber.gameObject.SetActive(m_Param.m_trnGuildId == PlayerManager.Instance.GetMyData().GetGuildId());
		m_LoadIcon.SetIconSprite(1, (long)m_Param.m_LeaderUnitId);
		// A tap on the icon is routed to CallbackIconTap rather than to the item tap handlers.
		m_TapCtrl.SetCallback(CallbackIconTap);


		//実績
		int tmpMotoId = m_Param.m_MstAchievementId;
		// The achievement is looked up by the string form of its id; with no master entry the
		// label shows the fixed fallback text instead of a name.
		MasterAchievement.AchievementData Amast = MasterAchievement.Get(tmpMotoId.ToString());;
		OokamiUtil.SetLabelS(m_lblAchievement, (Amast != null ? Amast.name : "未設定"));

        //部隊ランク
        m_sprCorpsRank.spriteName = "guild_other_rankicon" + m_Param.m_GradeCd.ToString("00");

		//フレンドかフォローかフォロワーか
		m_sprFriendType.gameObject.SetActive(true);
		// The friend mark is the starting value, so an unmatched friendType keeps it. The None
		// case only hides the object and still assigns this name below; the SetActive(true) above
		// makes a reused item visible again.
		string tmpResTexName = CONST_TEX_NAME_FRIEND;
		switch (m_Param.m_friendType)
		{
			case (int)MyUserData.FriendType.None:
				m_sprFriendType.gameObject.SetActive(false);
				break;

			case (int)MyUserData.FriendType.Friend:
				tmpResTexName = CONST_TEX_NAME_FRIEND;
				break;

			case (int)MyUserData.FriendType.Follow:
				tmpResTexName = CONST_TEX_NAME_FOLLOW;
				break;

			case (int)MyUserData.FriendType.Follower:
				tmpResTexName = CONST_TEX_NAME_FOLLOWER;
				break;
		}

		m_sprFriendType.spriteName = tmpResTexName;

		//どの属性か
		tmpResTexName = CONST_TEX_NAME_TYPE_NONE;
		// Any value outside the five known attribute types keeps the unattributed icon set just
		// above.
		switch (m_Param.m_unitAttribute)
		{
			case (int)OokamiConst.eUnitType.None:
				tmpResTexName = CONST_TEX_NAME_TYPE_NONE;
				break;

			case (int)OokamiConst.eUnitType.Strike:
				tmpResTexName = CONST_TEX_NAME_TYPE_STRIKE;
				break;

			case (int)OokamiConst.eUnitType.Technical:
				tmpResTexName = CONST_TEX_NAME_TYPE_TECHNICAL;
				break;

			case (int)OokamiConst.eUnitType.Range:
				tmpResTexName = CONST_TEX_NAME_TYPE_RANGE;
				break;
			case (int)OokamiConst.eUnitType.Heal:
				tmpResTexName = CONST_TEX_NAME_TYPE_HEAL;
				break;
		}

		m_sprAttribute.spriteName = tmpResTexName;

		//貸し出しコインの表示
		m_lblNeedCoinTexts[(int)eLabelNeedCoins.NONECOIN].text = TextGetter.Get("SingleBattle_PartnerSelectDialog_NoneCoin");
		// Both fixed texts are set on every Init, even when their labels end up hidden.
		m_lblNeedCoinTexts[(int)eLabelNeedCoins.BEGGINER].text = TextGetter.Get("SingleBattle_PartnerSelectDialog_BeginnerCoin");
		//貸し出しコインボーナスがない時
		if (m_Param.m_nBonusCd == 1)
		{
			// Only one of the four coin labels is left active. Bonus code 1 is checked before code
			// 2, and both before the coin count; this branch shows only the beginner label.
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.COIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.NONECOIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.BEGGINER].gameObject.SetActive(true);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.SPECIAL].gameObject.SetActive(false);
		}
		//貸し出しコインボーナスがイベント時
		else if(m_Param.m_nBonusCd == 2)
		{
			// Bonus code 2 shows only the special label, and its text is the preformatted string
			// m_sUseCoin, not the numeric count.
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.COIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.NONECOIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.BEGGINER].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.SPECIAL].gameObject.SetActive(true);
			//クエストの補正表示
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.SPECIAL].text = m_Param.m_sUseCoin;	
		}
		//コインがいらない(0)もしくは何かしらの理由で借りた部隊の評価が出せないのであればNoneCoin
		else if (m_Param.m_nUseCoin <= 0)
		{
			// A count of zero or below shows the no-coin label. For example, m_nBonusCd 0 with
			// m_nUseCoin 0 lands here.
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.COIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.NONECOIN].gameObject.SetActive(true);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.BEGGINER].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.SPECIAL].gameObject.SetActive(false);
		}
		else
		{
			// A positive count shows only the COIN label with the number as its text, e.g.
			// m_nUseCoin 30 shows "30".
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.COIN].gameObject.SetActive(true);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.NONECOIN].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.BEGGINER].gameObject.SetActive(false);
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.SPECIAL].gameObject.SetActive(false);
			//通常の借りたコイン数
			m_lblNeedCoinTexts[(int)eLabelNeedCoins.COIN].text = m_Param.m_nUseCoin.ToString();
		}

		//デフォルトのポジションは「前衛」にしておく
		m_lblSelectPosition.text = TextGetter.Get("SingleBattle_PartnerSelectMenu_PosVanguard");
		// Both selection texts are reset on each Init; SelectPartner replaces the position text
		// later when the item is chosen as support.
		m_lblSelectText.text = TextGetter.Get("SingleBattle_PartnerSelectMenu_Selected");
	}

	/// <summary>
	/// リスト作成呼び出し前のアイテムを作成(初回のみ)
	/// </summary>
	public override void InitDefault()
	{

	}

	/// <summary>
	/// タップしたとき
	/// </summary>
	public override void OnTapItem()
	{
		// The OK sound plays even when no tapFunc is set, unlike the two menu grid items above.
		OokamiSoundManager.PlaySeOk();
		if (tapFunc != null)
		{
			m_IsLongTap = false;
			tapFunc(this);
		}
	}

	/// <summary>
	/// 長タップしたとき
	/// </summary>
	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeOk();
		if (tapFunc != null)
		{
			// A long tap reuses tapFunc rather than longTapFunc, so the flag is the only
			// difference the handler sees.
			m_IsLongTap = true;
			tapFunc(this);
		}
	}

	/// <summary>
	/// 部隊タップ(ユーザ詳細)
	/// </summary>
	private void CallbackIconTap(object obj)
	{
		// Uses the tap sound rather than the OK sound used by the item taps.
		OokamiSoundManager.PlaySeTap();

		//呼び出し画面は長タップと同じ
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	/// <summary>
	/// メッセージ
	/// </summary>
	public void OnClickMessage()
	{
		OokamiSoundManager.PlaySeOk();
		// No message editor opens for the player's own entry, though the OK sound has already
		// played.
		if (PlayerManager.Instance.GetMyData().UserId != m_Param.m_UsrUserId)
		{
			MenuManager.Instance.ShowSendMessageEdit(m_Param.m_UserName, (string message) => 
			{
				NetworkAPI_MessageSend mapi = new NetworkAPI_MessageSend();
				// The send is started with null as its third argument, and its result is not
				// awaited here.
				mapi.Run(m_Param.m_UsrUserId, message, null);

				return true;
			});
		}
	}

	/// <summary>
	/// TappedFuncスタック用データを取得
	/// </summary>
	public override System.Object GetParameter()
	{
		// Returns the whole UserSearchData, so tap handlers can read any field of the chosen user.
		return m_Param;
	}

	/// <summary>
	/// コメント
	/// </summary>
	public void OnClickComment()
	{
		OokamiSoundManager.PlaySeOk();
		// A null or empty user comment is replaced by the fixed blank-appeal text.
		string ucmt = string.IsNullOrEmpty(m_Param.m_UserComment) ? TextGetter.Get("Label_AppealBlank") : m_Param.m_UserComment;
		MenuManager.Instance.ShowPopupOneBtnScroll(TextGetter.Get("DialogTitle_ShotComment"), ucmt, null, null, BaseDialog.eTextAnchor.Left);
	}

	public void SelectPartner(bool isOn, SingleBattlePartnerSelectMenu.ePosition pos)
	{
		// Turning selection off hides the selected labels and restores the default background. pos
		// is applied either way, and any value other than Support shows vanguard.
		m_objSelectLbls.gameObject.SetActive(isOn);
		m_sprBg.spriteName = isOn ? CONST_TEX_NAME_BG_SELECT : CONST_TEX_NAME_BG_DEFAULT;
		m_lblSelectPosition.text = pos == SingleBattlePartnerSelectMenu.ePosition.Support ?
			TextGetter.Get("SingleBattle_PartnerSelectMenu_PosSupport") : TextGetter.Get("SingleBattle_PartnerSelectMenu_PosVanguard");
	}
}
