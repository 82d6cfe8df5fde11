/*
 * Shows one owned item in a grid. Init reads the item's master record to fill the name,
 * description, count and icon, and shows the use button only for usable items. Pressing that
 * button passes the row itself to the grid's tap callback.
 */
using UnityEngine;
using System;

public class SetItemItem : BaseGridItem {

	#region Public Value
	#endregion

	#region Private Value
	[SerializeField]
	private UILabel m_BtnLabel;
	
	[SerializeField]
	private UILabel m_ItemName;
	
	[SerializeField]
	private UILabel m_ItemDetail;

	[SerializeField]
	private UILabel m_ItemCount;

	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private UIButton m_btnUse;

	public Action<object> action;

	private UserItemData m_param;
	#endregion

	// Use this for initialization
	void Start () {
	
	}

	public override void Init(int index, object param, bool reinit=false)
	{
		m_param = (UserItemData)param;

		MasterItem.MasterItemData mst = m_param.m_Mastar;

		// Without a master record the row returns early and keeps its previous labels, button
		// state and icon.
		if( mst == null )
			return;

		if( m_btnUse != null )
		{
			m_btnUse.gameObject.SetActive (mst.use_flag);
		}

		if( m_ItemName != null )
		{
			m_ItemName.text = mst.name;
		}

		if( m_ItemDetail != null )
		{
			m_ItemDetail.text = mst.description;
		}
		
		if( m_ItemCount != null )
		{
			m_ItemCount.text = string.Format (TextGetter.Get ("OtherItem_Count"), m_param.m_ItemCount);
		}

		SetTexture ();
	}

	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
	}
	public override void OnTapItem()
	{
	}

	private void SetTexture() {
		MasterItem.MasterItemData item = m_param.m_Mastar;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, item.mst_id);
	}


	public override void SetExParameter (int num, object data)
	{
		// Any parameter that is not a UserItemData leaves m_param null before the base class
		// records it.
		m_param = data as UserItemData;
		base.SetExParameter (num, data);
	}

	public override object GetParameter ()
	{
		return this.m_param;
	}

	public void OnClickUse()
	{
		OokamiSoundManager.PlaySeOk();
		// OnTapItem does nothing, so the use button is this row's only route to tapFunc.
		if( tapFunc != null )
			tapFunc (this);
	}

	public override LoadIcon GetLoadIcon ()
	{
		return m_LoadIcon;
	}
}
