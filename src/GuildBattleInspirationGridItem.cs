using UnityEngine;

/// <summary>
/// One member row of the guild battle cheer (inspiration) dialog: the member's leader icon, name,
/// unit number and attribute, and either the HP or the ATK/DEF changes. A tap cheers the member
/// only when the row allows it.
/// </summary>
public class GuildBattleInspirationGridItem : BaseGridItem
{
	public struct InitData
	{
		public bool isInspiration { get; private set; }				// タップで応援できる
		public bool isDisplayHpGp { get; private set; }				// true:HP表示 false:ATK/DEF増減表示
		public int no { get; private set; }
		public int hp { get; private set; }
		public int maxHp { get; private set; }
		public int atkPlus { get; private set; }
		public int defPlus { get; private set; }
		public uint bitStatus { get; private set; }
		public OokamiConst.eUnitType unitType { get; private set; }
		public GuildMemberData memberData { get; private set; }

		public InitData(bool is_inspiration, bool is_display_hp_gp, int unit_no, int unit_hp, int unit_max_hp, int atk_plus, int def_plus, uint bit_status, OokamiConst.eUnitType unit_type, GuildMemberData member)
		{
			isInspiration = is_inspiration;
			isDisplayHpGp = is_display_hp_gp;
			no = unit_no;
			hp = unit_hp;
			maxHp = unit_max_hp;
			atkPlus = atk_plus;
			defPlus = def_plus;
			bitStatus = bit_status;
			unitType = unit_type;
			memberData = member;
		}

		/// <summary>
		/// The same data in the other view; the struct is a copy, so callers store the result.
		/// </summary>
		public InitData DisplayChange(bool is_display_hp_gp)
		{
			InitData data = this;
			data.isDisplayHpGp = is_display_hp_gp;
			return data;
		}
	}

	[SerializeField] private LoadIcon m_LoadIcon = null;
	[SerializeField] private UILabel m_lblUserName = null;
	[SerializeField] private UILabel m_lblNo = null;
	[SerializeField] private UISprite m_sprAttribute = null;
	[SerializeField] private GameObject m_objHp = null;				// HP表示
	[SerializeField] private UILabel m_lblHp = null;
	[SerializeField] private UISlider m_sliderHp = null;
	[SerializeField] private GameObject m_objAtkDef = null;			// ATK/DEF増減表示
	[SerializeField] private UILabel m_lblAtk = null;
	[SerializeField] private UILabel m_lblDef = null;

	private InitData m_data;

	public long m_lUsrUserId { get; private set; }

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		m_data = (InitData)param;
		m_lUsrUserId = m_data.memberData.m_nUsrUserId;

		m_LoadIcon.SetIconSprite(1, m_data.memberData.m_nLeaderUnitId, 0);
		OokamiUtil.SetLabelS(m_lblUserName, m_data.memberData.m_strUserName);
		OokamiUtil.SetLabelS(m_lblNo, m_data.no.ToString());
		m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(m_data.unitType);

		m_objHp.SetActive(m_data.isDisplayHpGp);
		m_objAtkDef.SetActive(!m_data.isDisplayHpGp);
		OokamiUtil.SetLabelS(m_lblHp, string.Format(TextGetter.Get("Format_Slash"), m_data.hp.ToString(), m_data.maxHp.ToString()));
		m_sliderHp.value = (float)m_data.hp / (float)m_data.maxHp;
		OokamiUtil.SetLabelS(m_lblAtk, m_data.atkPlus.ToString() + "%");
		OokamiUtil.SetLabelS(m_lblDef, m_data.defPlus.ToString() + "%");
	}

	public string GetUserName()
	{
		return m_data.memberData.m_strUserName;
	}

	public override void OnTapItem()
	{
		if (m_data.isInspiration && tapFunc != null)
		{
			tapFunc(this);
		}
	}
}
