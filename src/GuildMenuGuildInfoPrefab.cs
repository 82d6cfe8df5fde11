/*
 * Fills one guild list row from a GuildData and turns its button clicks and icon taps into
 * callbacks. Refresh writes the name, master and rank labels, a localized caption beside each of
 * the four badges with its value, and the leader unit icon, and it shows one join-related button.
 * Each OnClick handler plays the confirm sound, then passes this row to its registered callback,
 * or stops there when none is set. Icon taps come in through the TapController wired in Start and
 * are passed on the same way.
 */
using UnityEngine;

public class GuildMenuGuildInfoPrefab : MonoBehaviour
{
	[SerializeField]
	private LoadIcon m_sprLeaderUnitIcon;

	[SerializeField]
	private TapController m_TapCtrl;

	[SerializeField]
	private UILabel[] m_lblLabels = new UILabel[(int)eLabelKind.Num];

	/// <summary>
	/// These captions pair with the badges, so this array is indexed by eIconBadgeKind rather than
	/// eLabelKind and needs one inspector entry per badge kind, in the same order.
	/// </summary>
	[SerializeField]
	private UILabel[] m_lblCommonLabels = new UILabel[(int)eIconBadgeKind.Num];

	/// <summary>
	/// Indexed by eButtonKind; Refresh shows or hides only the last three entries and leaves the
	/// GuildInfo button as set in the scene.
	/// </summary>
	[SerializeField]
	private UIButton[] m_btnArray = new UIButton[(int)eButtonKind.Num];

	[SerializeField]
	private IconBadge[] m_iconBadges = new IconBadge[(int)eIconBadgeKind.Num];

	[SerializeField]
	private DecorationUI m_decBg;

	private enum eButtonKind
	{
		GuildInfo,
		Accede,
		MembershipBid,
		CancelJoin,

		Num
	};

	private enum eIconBadgeKind
	{
		MemberNum,
		GuildRate,
		GuildPolicy,
		LvLimit,

		Num
	};
	
	private enum eLabelKind
	{
		GuildName,
		GuildMasterName,
		GuildRank,
		Num
	};

	private System.Action<GuildMenuGuildInfoPrefab> m_CallbackDetail;
	private System.Action<GuildMenuGuildInfoPrefab> m_CallbackCancelJoin;
	private System.Action<GuildMenuGuildInfoPrefab> m_CallbackMemberShipBid;
	private System.Action<GuildMenuGuildInfoPrefab> m_CallbackAccept;
	private System.Action<object> m_CallbackTapIcon;
	private System.Action<object> m_CallbackLongTapIcon;

	// Use this for initialization
	void Start ()
	{
		// Tap and long tap are wired once here, while the callbacks below may be set or replaced
		// by callers at any time. Both handlers send this row, not the object the controller
		// supplies.
		m_TapCtrl.SetCallback(OnTapIcon, OnLongTapIcon);
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void Refresh(GuildData data, bool isCancelJoin)
	{
		SetText(eLabelKind.GuildName, data.m_strName);
		SetText(eLabelKind.GuildMasterName, data.m_strMasterUserName);
		SetText(eLabelKind.GuildRank, data.m_strGuildRank);

		SetCommonText(eIconBadgeKind.MemberNum, TextGetter.Get("Guild_Prefab_MemberNum"));
		SetCommonText(eIconBadgeKind.GuildRate, TextGetter.Get("Guild_Prefab_GuildRate"));
		SetCommonText(eIconBadgeKind.GuildPolicy, TextGetter.Get("Guild_Prefab_GuildPolicy"));
		SetCommonText(eIconBadgeKind.LvLimit, TextGetter.Get("Guild_Prefab_LvLimit"));

		// Unlike the detail panel, the member count is the bare number with no suffix, and the
		// rate badge shows only the rate string, without a grade.
		SetIconBadgeText(eIconBadgeKind.MemberNum, data.m_nNowMember.ToString());
		SetIconBadgeText(eIconBadgeKind.GuildRate, data.m_strGuildRate);

		SetIconBadgeText(eIconBadgeKind.GuildPolicy, GuildDataManager.GetGuildPolicyText(data.m_nPolicyCd));
		SetIconBadgeText(eIconBadgeKind.LvLimit, GuildDataManager.GetGuildLvLimitText(data.m_nGuildLvLimit));

		// ボタンの表示
		GetButton(eButtonKind.MembershipBid).gameObject.SetActive(false);
		GetButton(eButtonKind.Accede).gameObject.SetActive(false);
		GetButton(eButtonKind.CancelJoin).gameObject.SetActive(false);

		// Exactly one button ends up active. Cancel join takes precedence, then the direct join
		// button when the join process code counts as automatic, and otherwise the membership
		// request button. For example, isCancelJoin true shows cancel join whatever the join
		// process code is.
		if (isCancelJoin)
		{
			GetButton(eButtonKind.CancelJoin).gameObject.SetActive(true);
		}
		else if(GuildDataManager.IsJoinProcessAuto(data.m_nJoinProcessCd))
		{
			GetButton(eButtonKind.Accede).gameObject.SetActive(true);
		}
		else
		{
			GetButton(eButtonKind.MembershipBid).gameObject.SetActive(true);
		}

		m_sprLeaderUnitIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, data.m_nMasterLeaderUnitId);
	}

	void OnTapIcon(object obj)
	{
		if (m_CallbackTapIcon != null)
		{
			m_CallbackTapIcon(this);
		}
	}

	void OnLongTapIcon(object obj)
	{
		if (m_CallbackLongTapIcon != null)
		{
			m_CallbackLongTapIcon(this);
		}
	}

	private IconBadge GetIconBadge(eIconBadgeKind eKind)
	{
		return m_iconBadges[(int)eKind];
	}

	private void SetIconBadgeText(eIconBadgeKind eKind, string text)
	{
		GetIconBadge(eKind).SetText(text);
	}

	private void SetText(eLabelKind kind, string text)
	{
		m_lblLabels[(int)kind].text = text;
	}

	private void SetCommonText(eIconBadgeKind kind, string text)
	{
		m_lblCommonLabels[(int)kind].text = text;
	}

	private string GetText(eLabelKind kind)
	{
		return m_lblLabels[(int)kind].text;
	}

	private UIButton GetButton (eButtonKind eKind)
	{
		return m_btnArray[(int)eKind];
	}

	// 詳細ボタンが押された
	public void SetCallbackDetail (System.Action<GuildMenuGuildInfoPrefab> callback)
	{
		m_CallbackDetail = callback;
	}

	// 参加キャンセルボタンが押された
	public void SetCallbackCancelJoin (System.Action<GuildMenuGuildInfoPrefab> callback)
	{
		m_CallbackCancelJoin = callback;
	}

	// 入会希望ボタンが押された
	public void SetCallbackMemberShipBid (System.Action<GuildMenuGuildInfoPrefab> callback)
	{
		m_CallbackMemberShipBid = callback;
	}

	// 入会
	public void SetCallbackAccept (System.Action<GuildMenuGuildInfoPrefab> callback)
	{
		m_CallbackAccept = callback;
	}

	// アイコンタップ
	public void SetCallbackTapIcon(System.Action<object> callback)
	{
		m_CallbackTapIcon = callback;
	}

	// アイコンロングタップ
	public void SetCallbackLongTapIcon(System.Action<object> callback)
	{
		m_CallbackLongTapIcon = callback;
	}

	/// <summary>
	/// Each click plays the confirm sound even when no callback is registered, then forwards this
	/// row to the callback.
	/// </summary>
	public void OnClickGuildDetail()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CallbackDetail != null)
		{
			m_CallbackDetail(this);
		}
	}

	public void OnClickCancelJoin()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CallbackCancelJoin != null)
		{
			m_CallbackCancelJoin(this);
		}
	}

	public void OnClickMemberShipBid()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CallbackMemberShipBid != null)
		{
			m_CallbackMemberShipBid(this);
		}
	}

	public void OnClickAccept()
	{
		OokamiSoundManager.PlaySeOk();
		if (m_CallbackAccept != null)
		{
			m_CallbackAccept(this);
		}
	}

	public int GetHeight()
	{
		return (m_decBg.height);
	}
}
