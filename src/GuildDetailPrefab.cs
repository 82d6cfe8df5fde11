/*
 * Fills a guild detail panel from one GuildData. OnRefresh keeps the profile text, using a fixed
 * placeholder when it is null or empty. It writes localized captions into the labels and formatted
 * values into the icon badges, loads the master's leader unit icon and wires the tap controller.
 * The full profile stays in a field so OnClickGuildCommentOpen can show it whole in a scroll
 * popup, while the label shows a shortened form. An icon tap reaches the caller through the
 * callback set by SetCallbackIconTap, which receives this panel and can read GetUnitIconId.
 */
using UnityEngine;

public class GuildDetailPrefab : MonoBehaviour
{
	/// <summary>
	/// These three limits are passed, in this order, to GuildDataManager.GuildTextOmit when the
	/// guild comment is shortened for its label. They do not affect the popup, which shows the full
	/// text.
	/// </summary>
	private const int CONST_FIND_MAX_BATTLE_POLICY = 55;
	private const int CONST_FIND_ONELINE_BATTLE_POLICY = 20;
	private const int CONST_POLICY_LINE_MAX_NUM	= 3;

	[SerializeField]
	private LoadIcon m_sprLeaderUnitIcon;

	[SerializeField]
	private TapController m_TapCtrl;

	/// <summary>
	/// Both arrays are indexed by casting an enum value. The serialized entries from the inspector
	/// replace these initializers, so they must hold one element per enum value, in enum order, or
	/// SetText and SetIconBadgeText hit the wrong widget or go out of range.
	/// </summary>
	[SerializeField]
	private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

	[SerializeField]
	private IconBadge[] m_iconBadges = new IconBadge[(int)eIconBadgeKind.Num];

	[SerializeField]
	private DecorationUI m_decBg;

	/// <summary>
	/// Set on each OnRefresh and returned by GetUnitIconId; it stays zero until the first refresh.
	/// </summary>
	private int m_nMasterLeaderUnitId;

	private string m_strGuildComment;
	
	private enum eLabelKind
	{
		GuildName,
		GuildMasterName,
		GuildComment,
		MemberNum,
		GuildRate,
		GuildPolicy,
		LvLimit,
		JoinProcess,
		Lv,
		Hp,
		Def,
		CostBonus,
		GuildRank,
		WartimeCareer,
		WinPercent,

		Num
	};

	private enum eIconBadgeKind
	{
		MemberNum,
		GuildRate,
		GuildPolicy,
		LvLimit,
		JoinProcess,
		Lv,
		Hp,
		Def,
		CostBonus,
		GuildRank,
		Win,
		Lose,
		Draw,
		WinPercent,

		Num
	};

	private System.Action<object> m_CallbackIconTap;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void OnRefresh(GuildData data)
	{
		// Stored before any label is written because the shortened comment label below reads this
		// field, and so does the popup later.
		m_strGuildComment = data.m_strProfile;
		if (string.IsNullOrEmpty(m_strGuildComment))
		{
			m_strGuildComment = "未記入";
		}

		// ギルド情報
		SetText(eLabelKind.GuildName, data.m_strName);
		SetText(eLabelKind.GuildMasterName, data.m_strMasterUserName);
		SetText(eLabelKind.GuildComment, GuildDataManager.GuildTextOmit(m_strGuildComment, CONST_FIND_MAX_BATTLE_POLICY, CONST_FIND_ONELINE_BATTLE_POLICY, CONST_POLICY_LINE_MAX_NUM));
		SetText(eLabelKind.MemberNum, TextGetter.Get("Guild_MenuInfo_Detail_MemberNum"));
		SetText(eLabelKind.GuildRate, TextGetter.Get("Guild_MenuInfo_Detail_GuildRate"));
		SetText(eLabelKind.GuildPolicy, TextGetter.Get("Guild_MenuInfo_Detail_GuildPolicy"));
		SetText(eLabelKind.LvLimit, TextGetter.Get("Guild_MenuInfo_Detail_LvLimit"));
		SetText(eLabelKind.JoinProcess, TextGetter.Get("Guild_MenuInfo_Detail_JoinProcess"));
		SetText(eLabelKind.Lv, TextGetter.Get("Guild_MenuInfo_Detail_Lv"));
		SetText(eLabelKind.Hp, TextGetter.Get("Guild_MenuInfo_Detail_Hp"));
		SetText(eLabelKind.Def, TextGetter.Get("Guild_MenuInfo_Detail_Def"));
		SetText(eLabelKind.CostBonus, TextGetter.Get("Guild_MenuInfo_Detail_CostBonus"));
		SetText(eLabelKind.GuildRank, TextGetter.Get("Guild_MenuInfo_Detail_GuildRank"));
		SetText(eLabelKind.WartimeCareer, TextGetter.Get("Guild_MenuInfo_Detail_WartimeCareer"));
		SetText(eLabelKind.WinPercent, TextGetter.Get("Guild_MenuInfo_Detail_WinPercent"));

		SetIconBadgeText(eIconBadgeKind.MemberNum, data.m_nNowMember.ToString() + "名");
		// The rate badge joins the grade text from GetRateGrade, a single space and the rate
		// string.
		SetIconBadgeText(eIconBadgeKind.GuildRate, GuildDataManager.GetRateGrade(data.m_fGuildRate, UtilColor.SkyBlueFont)+" "+data.m_strGuildRate);

		SetIconBadgeText(eIconBadgeKind.GuildPolicy, GuildDataManager.GetGuildPolicyText(data.m_nPolicyCd));
		SetIconBadgeText(eIconBadgeKind.LvLimit, GuildDataManager.GetGuildLvLimitText(data.m_nGuildLvLimit));
		SetIconBadgeText(eIconBadgeKind.JoinProcess, GuildDataManager.GetGuildJoinProcessText(data.m_nJoinProcessCd));

		SetIconBadgeText(eIconBadgeKind.Lv, data.m_nCastleLv.ToString());
		SetIconBadgeText(eIconBadgeKind.Hp, data.m_nCastleHp.ToString());
		SetIconBadgeText(eIconBadgeKind.Def, data.m_nCastleDef.ToString());
		SetIconBadgeText(eIconBadgeKind.CostBonus, data.m_nCorpsCost.ToString());

		SetIconBadgeText(eIconBadgeKind.GuildRank, data.m_strGuildRank);

		SetIconBadgeText(eIconBadgeKind.Win, data.m_nBattleWinCount + "勝");
		SetIconBadgeText(eIconBadgeKind.Lose, data.m_nBattleLoseCount + "敗");
		SetIconBadgeText(eIconBadgeKind.Draw, data.m_nBattleDrawCount + "分");
		// One decimal place is kept, so a win rate of 66.666 shows as 66.7 followed by a percent
		// sign.
		SetIconBadgeText(eIconBadgeKind.WinPercent, data.GetWinParcent().ToString("0.0") + "%");

		m_nMasterLeaderUnitId = data.m_nMasterLeaderUnitId;
		m_sprLeaderUnitIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, m_nMasterLeaderUnitId);

		// Registered again on every refresh with no second handler, so this panel gives the tap
		// controller no handler until OnRefresh has run once.
		m_TapCtrl.SetCallback(CallbackIconLongTap, null);
	}

	private void SetText(eLabelKind eKind, string text)
	{
		m_lblLabels[(int)eKind].text = text;
	}

	private IconBadge GetIconBadge(eIconBadgeKind eKind)
	{
		return m_iconBadges[(int)eKind];
	}

	private void SetIconBadgeText(eIconBadgeKind eKind, string text)
	{
		GetIconBadge(eKind).SetText(text);
	}

	public void SetCallbackIconTap(System.Action<object> callback)
	{
		m_CallbackIconTap = callback;
	}

	/// <summary>
	/// Ignores the object the tap controller passes and hands this panel to the registered
	/// callback, doing nothing when none is set.
	/// </summary>
	void CallbackIconLongTap(object obj)
	{
		if (m_CallbackIconTap != null)
		{
			m_CallbackIconTap(this);
		}
	}

	public void OnClickGuildCommentOpen()
	{
		OokamiSoundManager.PlaySeOk();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnScroll(TextGetter.Get("Guild_Introduction"), m_strGuildComment,null, null, BaseDialog.eTextAnchor.Left);
	}

	public int GetUnitIconId()
	{
		return m_nMasterLeaderUnitId;
	}

	public int GetHeight()
	{
		return m_decBg.height;
	}
}
