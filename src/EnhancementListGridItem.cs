/*
 * A grid cell that shows one food item's icon and passes taps on. Taps play a sound and call the
 * assigned callback with this cell, and GetParameter hands back the stored food data.
 */
using UnityEngine;

public class EnhancementListGridItem : BaseGridItem
{
	[SerializeField]
	private LoadIcon m_LoadIcon = null;

	private UserFoodData m_param = null;

	public override void Init(int index, object param, bool reinit = false)
	{
		// The parameter must be a UserFoodData; any other type throws InvalidCastException.
		m_param = (UserFoodData)param;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Food, (uint)m_param.MasterData.resource_id, m_param.MasterData.atlas_name, m_param.MasterData.sprite_name);
	}

	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
		OokamiSoundManager.PlaySeTap(0.0f);
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeTap(0.0f);
		if (longTapFunc != null)
		{
			longTapFunc(this);
		}
	}

	public override object GetParameter()
	{
		return m_param;
	}
}
