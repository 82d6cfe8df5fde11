/*
 * Shows one arcana of the placement screen: its master name, its GP cost for the corps' unit type,
 * and its use limit. Taps, long presses and icon clicks each store an eTapState and then call
 * tapFunc, so the handler reads the kind with GetTapState.
 */
using UnityEngine;

/// <summary>
/// 配置確認画面のアルカナ1枚（タップ・長押しで画面へ知らせる）
/// </summary>
public class GuildMenuGuildBattlePositionArcanaItem : BaseGridItem
{
	public struct InitData
	{
		public InitData(OokamiConst.eUnitType unit_type, GuildBattleArcanaList arcana)
		{
			unitType = unit_type;
			arcanaData = arcana;
		}

		public OokamiConst.eUnitType	unitType	{ get; private set; }
		public GuildBattleArcanaList	arcanaData	{ get; private set; }
	}

	public enum eTapState
	{
		Icon,
		ArcanaTap,
		ArcanaLongTap,
	}

	[SerializeField] private UILabel	m_lblName;
	[SerializeField] private UILabel	m_lblUseGp;
	[SerializeField] private UILabel	m_lblLimitUseCount;

	private eTapState				m_eTapState;
	private GuildBattleArcanaList	m_ArcanaData;

	public int m_nLimitUseCount { get; private set; }

	public override void Init(int index, object param, bool reinit = false)
	{
		InitData data = (InitData)param;
		m_ArcanaData = data.arcanaData;
		// The limit is kept in a public property as well as being shown.
		m_nLimitUseCount = m_ArcanaData.limit_use_count;

		MasterArcana.Data master = MasterArcana.Get(m_ArcanaData.mst_arcana_id.ToString());
		m_lblName.text = (master != null) ? master.arcana_name : string.Empty;
		// The cost starts at the master's base GP and GetUseGpCost may change it through ref; with
		// no master entry the name is empty and the cost shows 0.
		int use_gp = (master != null) ? master.use_gp : 0;
		if (master != null)
		{
			// 部隊の属性で消費GPが変わる
			master.GetUseGpCost(data.unitType, ref use_gp);
		}
		m_lblUseGp.text = use_gp.ToString();
		m_lblLimitUseCount.text = m_nLimitUseCount.ToString();
	}

	public override void OnTapItem()
	{
		SendTap(eTapState.ArcanaTap);
	}

	public override void OnLongTapItem()
	{
		SendTap(eTapState.ArcanaLongTap);
	}

	public void OnClickIcon()
	{
		SendTap(eTapState.Icon);
	}

	private void SendTap(eTapState state)
	{
		// The state is stored even when no callback is set, unlike the activity grid item.
		m_eTapState = state;
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public eTapState GetTapState()					{ return m_eTapState; }
	public GuildBattleArcanaList GetArcanaData()	{ return m_ArcanaData; }
}
