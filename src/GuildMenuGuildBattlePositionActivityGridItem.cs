/*
 * Shows one arcana slot as one of three panels, picked from the InitData passed to Init: the reset
 * button, an empty frame, or the unit icon with its arcana name and GP cost. The arcana master
 * entry comes from the slot's unit data. The cost follows either a given attribute or the own
 * corps' type from GuildDataManager. Each tap kind records an eTapState before calling tapFunc, so
 * the handler reads it back through GetTapState.
 */
using UnityEngine;

/// <summary>
/// One arcana slot of a guild corps (or of a preset or partner corps): the unit that carries the
/// arcana, the arcana itself, or an empty frame, or the reset button at the end of the list. Taps
/// report through tapFunc(this); GetTapState tells which part was touched.
/// </summary>
public class GuildMenuGuildBattlePositionActivityGridItem : BaseGridItem
{
	public enum eLayout
	{
		SettingIconNone,		// 設定済みマークを出さない
		SettingIconThere,		// 設定済みなら設定済みマークを出す
	}

	// 数値は OokamiConst.eArcanaType と同じ (設定画面へ int で渡す)
	public enum eArcanaListType
	{
		Common		= (int)OokamiConst.eArcanaType.Common,
		Regular		= (int)OokamiConst.eArcanaType.Regular,
		Support		= (int)OokamiConst.eArcanaType.Support,
		ResetButton,
	}

	public enum eTapState
	{
		None,
		Icon,				// ユニットアイコン
		ArcanaTap,			// アルカナ
		ArcanaLongTap,		// アルカナ長押し
	}

	public struct InitData
	{
		public eLayout layout { get; private set; }
		public bool isSettingIn { get; private set; }				// 軍団に設定済み
		public UserUnitListData unitData { get; private set; }		// null:空き枠
		public int index { get; private set; }
		public eArcanaListType arcanaListType { get; private set; }
		public int unitAttribute { get; private set; }				// 消費GPを出す属性 (-1:自軍団)

		/// <summary>
		/// By default there is no index, the list type is Common, and the attribute is -1, which
		/// prices GP for the player's own corps.
		/// </summary>
		public InitData(eLayout in_layout, bool is_setting_in, UserUnitListData unit_data, int in_index = -1, eArcanaListType arcana_list_type = eArcanaListType.Common, int unit_attribute = -1)
		{
			layout = in_layout;
			isSettingIn = is_setting_in;
			unitData = unit_data;
			index = in_index;
			arcanaListType = arcana_list_type;
			unitAttribute = unit_attribute;
		}
	}

	[SerializeField] private GameObject m_objArcana = null;			// アルカナ表示
	[SerializeField] private GameObject m_objEmpty = null;			// 空き枠
	[SerializeField] private GameObject m_objReset = null;			// リセットボタン
	[SerializeField] private GameObject m_objSettingIn = null;		// 設定済みマーク
	[SerializeField] private LoadIcon m_LoadIcon = null;			// ユニットアイコン
	[SerializeField] private ArcanaIcon m_ArcanaIcon = null;
	[SerializeField] private UILabel m_lblArcanaName = null;
	[SerializeField] private UILabel m_lblGp = null;					// 消費GP

	private InitData m_data;
	private MasterArcana.Data m_ArcanaData = null;
	private eTapState m_eTapState = eTapState.None;

	public override void Init(int index, object param, bool reinit = false)
	{
		base.Init(index, param, reinit);
		m_data = (InitData)param;
		// Stays null for an empty slot, so GetArcanaData returns null there.
		m_ArcanaData = (m_data.unitData != null) ? MasterArcana.Get(m_data.unitData.MstArcanaId.ToString()) : null;

		bool isReset = (m_data.arcanaListType == eArcanaListType.ResetButton);
		m_objReset.SetActive(isReset);
		// Exactly one of the reset, empty and arcana panels is active; the setting-in mark below
		// is set on its own, whatever the slot kind.
		m_objEmpty.SetActive(!isReset && IsEmptySlot());
		m_objArcana.SetActive(!isReset && !IsEmptySlot());
		m_objSettingIn.SetActive(m_data.layout == eLayout.SettingIconThere && m_data.isSettingIn);
		// Reset and empty slots stop here, so the unit icon, the arcana icon and the labels are
		// left as they were.
		if (isReset || IsEmptySlot())
		{
			return;
		}

		m_LoadIcon.SetIconSprite(1, m_data.unitData.UnitId, 0);
		if (m_ArcanaData != null)
		{
			m_ArcanaIcon.OnSetup(m_ArcanaData, ArcanaIcon.eLayout.Bit_None);
			OokamiUtil.SetLabelS(m_lblArcanaName, m_ArcanaData.arcana_name);
			OokamiConst.eUnitType unitType;
			// A negative attribute means the own corps: its type comes from
			// GuildDataManager.GetCorpsSettingInfo, and the attribute counts it fills in are not
			// used.
			if (m_data.unitAttribute < 0)
			{
				int[] attributeCounts = null;
				unitType = GuildDataManager.GetCorpsSettingInfo(ref attributeCounts);
			}
			else
			{
				unitType = (OokamiConst.eUnitType)m_data.unitAttribute;
			}
			OokamiUtil.SetLabelS(m_lblGp, m_ArcanaData.GetUseGpCostText(unitType));
		}
	}

	public eTapState GetTapState()						{ return m_eTapState; }
	public UserUnitListData GetUserUnitList()			{ return m_data.unitData; }
	public eArcanaListType GetArcanaType()				{ return m_data.arcanaListType; }
	/// <summary>
	/// Returns 0 for an empty slot instead of reading the null unit data.
	/// </summary>
	public int GetUsrUnitId()							{ return IsEmptySlot() ? 0 : m_data.unitData.UserUnitId; }
	public MasterArcana.Data GetArcanaData()			{ return m_ArcanaData; }
	public bool IsSettingIn()							{ return m_data.isSettingIn; }
	public bool IsEmptySlot()							{ return m_data.unitData == null; }

	/// <summary>
	/// A row tap reports Icon, a long press reports ArcanaLongTap, and the arcana button reports
	/// ArcanaTap.
	/// </summary>
	public override void OnTapItem()			{ OnTap(eTapState.Icon); }
	public override void OnLongTapItem()		{ OnTap(eTapState.ArcanaLongTap); }
	public void OnClickArcana()					{ OnTap(eTapState.ArcanaTap); }

	private void OnTap(eTapState state)
	{
		// The state is stored only when a callback exists, so without tapFunc GetTapState keeps
		// its previous value.
		if (tapFunc != null)
		{
			m_eTapState = state;
			tapFunc(this);
		}
	}
}
