/*
 * Fills an accessory detail panel from one owned accessory record and its master entry, then
 * routes footer button clicks to the three callbacks passed in at setup. The initialize method has
 * to run before the click handlers do anything, because it stores the callbacks they read and sets
 * which footer buttons are visible.
 */
using UnityEngine;

/// <summary>
/// Accessory detail panel: the accessory's icon, name, text and status, and the footer buttons
/// (return, sell, equip) that call back the screen that shows it. A null callback hides its button.
/// </summary>
public class AccessoryDetail : MonoBehaviour
{
	/// <summary>
	/// The footer buttons take no arguments, so the caller must capture the accessory it needs
	/// inside the delegate itself.
	/// </summary>
	public delegate void ButtonCallback();

	[SerializeField] private GameObject m_objDetail = null;			// 詳細部分
	[SerializeField] private GameObject m_objFooter = null;			// フッター (ボタン)
	[SerializeField] private LoadIcon m_LoadIcon = null;
	[SerializeField] private UILabel m_lblName = null;
	[SerializeField] private UILabel m_lblDesc = null;
	[SerializeField] private UILabel m_lblHp = null;
	[SerializeField] private UILabel m_lblAtk = null;
	[SerializeField] private UILabel m_lblDef = null;
	[SerializeField] private UILabel m_lblCure = null;
	[SerializeField] private UILabel m_lblEquipLv = null;			// 装備可能レベル
	[SerializeField] private GameObject m_objEquipMark = null;		// 装備中
	[SerializeField] private UIButton m_btnSell = null;
	[SerializeField] private UIButton m_btnEquip = null;

	private ButtonCallback m_onReturn = null;
	private ButtonCallback m_onSell = null;
	private ButtonCallback m_onEquip = null;

	public GameObject GetDetailObj { get { return m_objDetail; } }
	public GameObject GetFooterObj { get { return m_objFooter; } }

	/// <summary>
	/// Stores the callbacks first, because the button visibility at the end is derived from them.
	/// Every stat comes from data.m_Mastar, so the record must carry its master entry. Calling it
	/// again reuses the panel for another accessory.
	/// </summary>
	public void GardenAccessoryDetaiilInitialize(UserAccessoryData data, ButtonCallback onReturn, ButtonCallback onSell, ButtonCallback onEquip)
	{
		m_onReturn = onReturn;
		m_onSell = onSell;
		m_onEquip = onEquip;

		MasterAccessory.MasterAccessoryData master = data.m_Mastar;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Accessory, master.mst_id);
		OokamiUtil.SetLabelM(m_lblName, master.name);
		OokamiUtil.SetLabelS(m_lblDesc, master.description);
		OokamiUtil.SetLabelS(m_lblHp, master.accessory_hp.ToString());
		OokamiUtil.SetLabelS(m_lblAtk, master.accessory_atk.ToString());
		OokamiUtil.SetLabelS(m_lblDef, master.accessory_def.ToString());
		OokamiUtil.SetLabelS(m_lblCure, master.accessory_cure.ToString());
		OokamiUtil.SetLabelS(m_lblEquipLv, master.equip_possible_lv.ToString());
		// The equipped mark follows the owned record, not the master entry, so two copies of the
		// same accessory can show differently.
		m_objEquipMark.SetActive(data.m_IsEquip);

		// Only sell and equip are toggled here. The return button keeps its layout state, and a
		// null onReturn just makes its click do nothing.
		m_btnSell.gameObject.SetActive(m_onSell != null);
		m_btnEquip.gameObject.SetActive(m_onEquip != null);
	}

	/// <summary>
	/// Each handler checks its callback, so clicks before initialization, or with a null callback,
	/// are ignored.
	/// </summary>
	public void OnClickReturn()	{ if (m_onReturn != null) { m_onReturn(); } }
	public void OnClickSell()	{ if (m_onSell != null) { m_onSell(); } }
	public void OnClickEquip()	{ if (m_onEquip != null) { m_onEquip(); } }
}
