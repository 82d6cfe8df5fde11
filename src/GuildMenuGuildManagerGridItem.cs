using UnityEngine;

/// <summary>
/// The one row of the guild management screen: the guild's detail panel and the management
/// buttons. Editing buttons work only for the master and sub-master. A button tap reports the row
/// through tapFunc (GetClickKind tells which); a tap on the leader icon sends the unit id through
/// longTapFunc.
/// </summary>
public class GuildMenuGuildManagerGridItem : BaseGridItem
{
	public enum eButtonKind
	{
		None = -1,
		GuildName,				// ギルド名変更
		GuildComment,			// ギルド紹介文変更
		GuildPolicy,			// ギルド方針変更
		GuildLvLimit,			// 加入レベル制限変更
		GuildApproval,			// 加入承認方法変更
		GuildMembershipBid,		// 加入申請・スカウト
		GuildWithdrawal,		// 脱退
		GuildMenuInfoOffice,	// 情報局

		Num
	}

	public struct InitData
	{
		public ushort requestCount { get; private set; }						// 申請中のリクエスト数
		public GuildDataManager.eGuildState guildState { get; private set; }
		public GuildData guildData { get; private set; }

		public InitData(ushort request_count, GuildDataManager.eGuildState guild_state, GuildData guild_data)
		{
			requestCount = request_count;
			guildState = guild_state;
			guildData = guild_data;
		}
	}

	[SerializeField] private GuildDetailPrefab m_prefabDetail;
	[SerializeField] private UIButton[] m_buttons = new UIButton[(int)eButtonKind.Num];		// eButtonKind 順
	[SerializeField] private IconBadge m_RequestIconBadge;										// 申請数

	private GuildDetailPrefab m_Detail;
	private eButtonKind m_eClickKind = eButtonKind.None;

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		InitData data = (InitData)param;

		if (m_Detail == null)
		{
			m_Detail = Instantiate(m_prefabDetail) as GuildDetailPrefab;
			m_Detail.transform.AttachParent(gameObject);
			m_Detail.SetCallbackIconTap(OnTapIcon);
		}
		OnRefresh(data.guildData);

		// 編集はマスターとサブマスターだけ
		bool isManager = (data.guildState == GuildDataManager.eGuildState.Master || data.guildState == GuildDataManager.eGuildState.SubMaster);
		for (int i = (int)eButtonKind.GuildName; i <= (int)eButtonKind.GuildMembershipBid; i++)
		{
			m_buttons[i].isEnabled = isManager;
		}
		m_RequestIconBadge.SetValueCheck0(data.requestCount, false);
	}

	public void OnRefresh(GuildData data)
	{
		m_Detail.OnRefresh(data);
	}

	public eButtonKind GetClickKind()
	{
		return m_eClickKind;
	}

	// ボタンの表記 (設定ダイアログの見出しに使う)
	public string GetButtonName(eButtonKind kind)
	{
		return m_buttons[(int)kind].GetComponentInChildren<UILabel>().text;
	}

	// 行そのもののタップ・長押しは何もしない (ボタンとアイコンで通知する)
	public override void OnTapItem() {}
	public override void OnLongTapItem() {}

	public void OnClickGuildName()				{ OnClickButton(eButtonKind.GuildName); }
	public void OnClickGuildComment()			{ OnClickButton(eButtonKind.GuildComment); }
	public void OnClickGuildPolicy()			{ OnClickButton(eButtonKind.GuildPolicy); }
	public void OnClickGuildLvLimit()			{ OnClickButton(eButtonKind.GuildLvLimit); }
	public void OnClickGuildApproval()			{ OnClickButton(eButtonKind.GuildApproval); }
	public void OnClickGuildMembershipBid()		{ OnClickButton(eButtonKind.GuildMembershipBid); }
	public void OnClickGuildWithdrawal()		{ OnClickButton(eButtonKind.GuildWithdrawal); }
	public void OnClickGuildMenuInfoOffice()	{ OnClickButton(eButtonKind.GuildMenuInfoOffice); }

	private void OnClickButton(eButtonKind kind)
	{
		if (tapFunc != null)
		{
			m_eClickKind = kind;
			tapFunc(this);
		}
	}

	private void OnTapIcon(object obj)
	{
		if (longTapFunc != null)
		{
			longTapFunc(m_Detail.GetUnitIconId());
		}
	}
}
