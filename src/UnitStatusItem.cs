/*
 * Shows one member slot in single-battle setup. InitData fills the icon, attribute and stats, or
 * blanks the slot. SetCallback routes TapController input through the virtual OnTap and OnLongTap,
 * which subclasses can filter.
 */
using UnityEngine;

/// <summary>
/// シングルバトル編成のメンバー表示（救援・派遣ユニット）
/// タップ・長押しの通知の引数は自身
/// </summary>
public class UnitStatusItem : MonoBehaviour
{
	[SerializeField] private LoadIcon m_LoadIcon;
	[SerializeField] private GameObject m_objParams;
	[SerializeField] private UISprite m_sprAttribute;
	[SerializeField] private UILabel m_lblName;
	[SerializeField] private UILabel m_lblCorpsName;
	[SerializeField] private UILabel m_lblHp;
	[SerializeField] private UILabel m_lblAtk;
	[SerializeField] private UILabel m_lblDef;
	[SerializeField] private TapController m_TapCtrl;

	private UserSearchData m_data;
	private SingleGuildBattleUnitSettingDialog.eSingleBattleMenberPosition m_position;

	private System.Action<object> m_tapCallback;
	private System.Action<object> m_longTapCallback;

	/// <summary>
	/// データセット（data が null なら空き枠）
	/// </summary>
	public void InitData(UserSearchData data, SingleGuildBattleUnitSettingDialog.eSingleBattleMenberPosition position, string corpsName = null)
	{
		m_data = data;
		m_position = position;
		// Set before the null check, so an empty slot still shows a corps name, or a blank.
		m_lblCorpsName.text = corpsName ?? string.Empty;

		if (m_data == null)
		{
			// For an empty slot, the stats are hidden and the icon is reset. The position is still
			// stored.
			m_objParams.SetActive(false);
			m_LoadIcon.SetDefault();
			return;
		}

		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, m_data.m_LeaderUnitId);
		// The stored attribute number is cast to eUnitType for the sprite lookup.
		m_sprAttribute.spriteName = OokamiConst.GetUnitAttributeIconSpriteName((OokamiConst.eUnitType)m_data.m_unitAttribute);
		m_lblName.text = m_data.m_UserName;
		m_lblHp.text = m_data.m_CorpsHp.ToString();
		m_lblAtk.text = m_data.m_CorpsAtk.ToString();
		m_lblDef.text = m_data.m_CorpsDef.ToString();
		m_objParams.SetActive(true);
	}

	/// <summary>
	/// タップ時のコールバック設定
	/// </summary>
	public void SetCallback(System.Action<object> tapCallback, System.Action<object> longTapCallback = null)
	{
		m_tapCallback = tapCallback;
		m_longTapCallback = longTapCallback;
		// The controller's own argument is dropped, and the callbacks receive this item instead.
		// Taps reach nothing until this runs, and each call replaces both callbacks.
		m_TapCtrl.SetCallback((obj) => { OnTap(); }, (obj) => { OnLongTap(); });
	}

	protected virtual void OnTap()
	{
		if (m_tapCallback != null) m_tapCallback(this);
	}

	protected virtual void OnLongTap()
	{
		// If no long-tap callback was given, long taps are ignored.
		if (m_longTapCallback != null) m_longTapCallback(this);
	}

	/// <summary>
	/// 現在持つデータを返す
	/// </summary>
	public UserSearchData GetParameter()
	{
		return m_data;
	}

	/// <summary>
	/// メンバーポジションを返す
	/// </summary>
	public SingleGuildBattleUnitSettingDialog.eSingleBattleMenberPosition GetPosition()
	{
		return m_position;
	}
}
