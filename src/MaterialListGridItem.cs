/*
 * A grid cell for one player material. Init loads its sprite through LoadIcon with presentCd 3,
 * and each tap or long tap plays a tap sound and passes this cell to the base item's callbacks.
 */
using UnityEngine;

public class MaterialListGridItem : BaseGridItem
{
	[SerializeField]
	private LoadIcon m_LoadIcon = null;

	private UserMaterialData m_param = null ;

	public override void Init( int index, object param, bool reinit = false ) {
		m_param = (UserMaterialData)param ;

		m_LoadIcon.SetIconSprite(3, (uint)m_param.m_Mastar.resource_id, m_param.m_Mastar.atlas_name, m_param.m_Mastar.sprite_name ) ;

	}
	public override void InitDefault() {
		m_LoadIcon.SetDefault();
	}

	public override void OnLongTapItem() {
		OokamiSoundManager.PlaySeTap ();
		if( longTapFunc != null ) {
			longTapFunc(this);
		}
	}
	public override void OnTapItem() {
		OokamiSoundManager.PlaySeTap ();
		if( tapFunc != null ) {
			tapFunc(this);
		}
	}
	
	public override object GetParameter ()
	{
		return m_param;
	}

	public override void SetExParameter ( int num, object data )
	{
		// A value that is not a UserMaterialData leaves m_param null.
		m_param = data as UserMaterialData ;
		base.SetExParameter (num, data);
	}
	public override LoadIcon GetLoadIcon ()
	{
		return m_LoadIcon;
	}

	public override void SetEnableIcon (bool flg)
	{

		// A disabled icon is tinted to half brightness rather than hidden.
		if (flg) {
			m_icon.color = new Color(1f, 1f, 1f);
		} else {
			m_icon.color =  new Color (0.5f, 0.5f, 0.5f);
		}

	}
}
