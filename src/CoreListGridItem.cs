/*
 * Shows one UserCoreData entry as a grid cell. Init stores the entry and its favorite flag, then
 * fills the icon through LoadIcon and shows the equip and favorite markers. A null entry instead
 * restores the placeholder sprite captured on the first call, and hides the markers and the
 * collider. OnEnable starts LoadTexture, which waits for Init unless forced. OnUpdate ties the
 * collider to the icon's visibility in m_scrollView, and taps go to the callbacks after a tap
 * sound.
 */
using System.Collections;
using UnityEngine;

public class CoreListGridItem : BaseGridItem
{
	#region 定数

	private const float RARITY_MOVING_SIZE = 8.5f;

	#endregion

	#region 変数

	// 画像読込制御
	[SerializeField]
	protected LoadIcon m_LoadIcon;

	[SerializeField]
	private GameObject m_equip;

	[SerializeField]
	private UISprite m_favorite;

	[SerializeField]
	private UISprite m_frame;

	// カード情報
	public int m_index;
	public UserCoreData m_param;

	// ドラッグで表示領域外に出たアイテム向けの制御用フレームワーク
	public UIPanel m_scrollView;

	// 初期化完了フラグ
	private bool isInit = false;
	/// <summary>
	/// Set by SetTexture; once true, OnEnable no longer reloads the icon when the object is
	/// re-enabled.
	/// </summary>
	private bool isInitFinished = false;

	// 初期化に必要なパラメータフラグ
	private bool isEquip      = false;
	private bool isFavorite   = false;

	private string sortId;

	// 一覧で選択中か（売却選択用）
	public bool IsSelected { get; set; }

	#endregion

	#region プロパティ

	private BoxCollider m_BoxCollider;
	public UIAtlas m_atlas;
	protected string m_spritename;

	protected LoadIcon LoadIcon
	{
		get
		{
			return this.m_LoadIcon;
		}
		set
		{
			this.m_LoadIcon = value;
		}
	}
	#endregion プロパティ

	protected override void OnUpdate()
	{
		if( m_scrollView != null ) {
			// The collider follows whether m_icon is visible inside the panel, so cells dragged
			// out of view cannot be tapped.
			SetColliderEnabled( m_scrollView.IsVisible( m_icon ) );
		}
	}

	public override void SetEnableIcon( bool flg )
	{
		SetEnableIcon( flg, flg );
	}
	public void SetEnableIcon( bool icon_enable, bool collider_enable)
	{
		// Disabled cells are drawn at half brightness on both the icon and the frame.
		m_icon.color = (icon_enable)? Color.white : new Color(0.5f, 0.5f, 0.5f);
		m_frame.color = (icon_enable)? Color.white : new Color(0.5f, 0.5f, 0.5f);
		SetColliderEnabled(collider_enable);
	}

	protected void SetColliderEnabled( bool isEnabled )
	{
		// The collider is looked up on first use and cached.
		if (m_BoxCollider == null)
		{
			m_BoxCollider = GetComponent<BoxCollider>();
		}
		m_BoxCollider.enabled = isEnabled;
	}

	public override void Init ( int index, object param, bool reinit = false )
	{
		// The first call captures the prefab's own atlas and sprite so InitDefault can put them
		// back when the cell is later reused as an empty slot.
		if( m_atlas == null ) {
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;
		}

		// A null param marks an empty slot.
		if ( param == null ) {
			InitDefault();
			return;
		}
		m_param = (UserCoreData)param;				//	コアデータ
		m_index = index;							//	取得位置
		isFavorite   = m_param.Favorite;		//	お気に入り
		isInit = true;

		SetNew();
		SetTexture();
		SetColliderEnabled(true);
	}

	public override void InitDefault()
	{
		if( m_atlas == null ) {
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;
		} else {
			m_LoadIcon.SetNull();
			m_icon.atlas = m_atlas;
			m_icon.spriteName = m_spritename;

			SetActiveItems(false);
			SetColliderEnabled(false);
		}
	}

	public override void OnLongTapItem()
	{
		if (longTapFunc != null)
		{
			OokamiSoundManager.PlaySeTap();
			longTapFunc(this);
		}
	}

	public override void OnTapItem()
	{
		if (tapFunc != null)
		{
			OokamiSoundManager.PlaySeTap();
			tapFunc(this);
		}
	}

	void OnEnable()
	{
	
		if ( isInitFinished ) {	//	初期化完了済みなら何もしない
			return;
		}
		StartCoroutine(LoadTexture());
		OnUpdate();                         //   ドラッグで戻ってきた場合の対応
	}

	public IEnumerator LoadTexture( bool force = false )
	{
		// Checks once per frame until Init sets isInit; passing force skips the wait and draws
		// with whatever m_param holds.
		while( ( !isInit ) && (!force) ) {
			yield return null;
		}
		SetTexture();
	}

	private void SetTexture()
	{
		SetActiveItems ( true );

		MasterBase<MasterCore, MasterCore.Data>.Create("core");

		var master_data = m_param.MasterData;
		m_LoadIcon.SetIconSprite(16, (uint)master_data.resource_id, master_data.atlas_name, m_param.GetIconSpriteName(), 0, 0);

		m_LoadIcon.ChangeCoreFrame( m_param.SlotCd ,m_param.MasterData.rarity);

		isInitFinished = true;
	}

	public void SetActiveItems( bool flg )
	{
		SetActiveItemParty(         flg );
		SetActiveItemFavorite(      flg );
	}

	public void SetActiveItemParty( bool flg )
	{
		// The equip state is reread from m_param on every call and is false without an entry,
		// while the favorite state uses the value Init cached.
		isEquip = ( m_param == null ) ? false : m_param.Equip;
		if ( m_equip != null ) {
			// The marker is shown only when flg is true and the core is equipped.
			m_equip.gameObject.SetActive( ( !flg ) ? false : isEquip );
		}
	}

	//	お気に入り表示
	public void SetActiveItemFavorite( bool flg )
	{
		if ( m_favorite != null ) {
			m_favorite.gameObject.SetActive(( !flg ) ? false : isFavorite );
		}
	}

	public override void SetExParameter( int num, object data )
	{
	}

	public override object GetParameter()
	{
		return m_param;
	}

	public override LoadIcon GetLoadIcon()
	{
		return m_LoadIcon;
	}
}
