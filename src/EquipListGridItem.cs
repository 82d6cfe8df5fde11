/*
 * Shows one owned accessory as an icon cell. After Init casts the parameter and loads the icon,
 * equipped accessories are passed to SetEnableIcon(false), which greys the icon and turns the
 * collider off so taps no longer reach the cell. Tap and long tap play a sound and forward the
 * cell to tapFunc or longTapFunc.
 */
using UnityEngine;

public class EquipListGridItem : BaseGridItem
{
	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private BoxCollider m_BoxCollider;

	[SerializeField]
	private UISprite m_SpriteEquiped;

	public UserAccessoryData m_param;

	[SerializeField]
	private GameObject m_TutorialObj;

	public GameObject GetTutorialObj
	{
		get
		{
			return m_TutorialObj;
		}
	}

	public override void Init(int index, object param, bool reinit = false)
	{
		m_param = (UserAccessoryData)param;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Accessory, (uint)m_param.m_Mastar.resource_id, m_param.m_Mastar.atlas_name, m_param.m_Mastar.sprite_name);
		if (m_param.m_IsEquip)
		{
			SetEnableIcon(false);
		}
		else
		{
			SetEnableIcon(true);
		}
	}

	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeTap();
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeTap();
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public override object GetParameter()
	{
		return m_param;
	}

	public override void SetEnableIcon(bool flg)
	{
		// A disabled icon is tinted 0.5 grey in each channel, and an enabled one is reset to
		// white.
		m_icon.color = ((!flg) ? new Color(0.5f, 0.5f, 0.5f) : Color.white);
		// The marker follows m_IsEquip, not flg, so m_param must already be set before this is
		// called.
		m_SpriteEquiped.gameObject.SetActive((!m_param.m_IsEquip) ? false : true);
		SetColliderEnabled(flg);
	}

	protected void SetColliderEnabled(bool isEnabled)
	{
		// When the inspector field is empty, the collider on the same object is used, and if there
		// is none the next line throws.
		if (m_BoxCollider == null)
		{
			m_BoxCollider = GetComponent<BoxCollider>();
		}
		m_BoxCollider.enabled = isEnabled;
	}
}
