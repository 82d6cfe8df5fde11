/*
 * Drives one slot of a unit placement grid: it shows an assigned unit or an empty frame that is
 * open or locked, and it reports drops onto the slot through callbacks. Init stores the slot
 * index, the count of open slots, the next unlock level and the drag and tap handlers, caches the
 * frame's original sprite, and then empties the slot through OnSetup. OnSetup is the single path
 * for filling or emptying, and before either it re-enables the list icon remembered in
 * m_tmpObject. For that reason SetUnit and TradeUnit set that field only after they call OnSetup.
 * The drag flag set by the drag start and release overrides blocks long taps while a drag is
 * running.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// @file IconListGridItem.cs
/// @brief IconListGridItemの拡張機能.
////////////////////////////////////////////////////////////////////////////////

/// <summary>
///     IconListGridItemの拡張機能.
/// </summary>
public class IconListGridItem : UnitListGridItem
{
	/// <summary>
	/// ドラッグ用コンポーネント
	/// </summary>
	[SerializeField] UnitListDragDropItem m_dragComponent;
	
	/// <summary>
	/// ロックアイコン
	/// </summary>
	[SerializeField] UISprite m_LockIcon;

	/// <summary>
	/// メッセージ表示
	/// </summary>
	[SerializeField] UILabel	m_lblMessage;

	/// <summary>
	/// 説明文
	/// </summary>
	[SerializeField] UILabel	m_lblLockMessage;

	/// <summary>
	/// ドラッグ中かどうか
	/// </summary>
	protected bool	m_isDraging=false;

	/// <summary>
	/// Slots whose index is below this value are open. The slot at exactly this index can show the
	/// next unlock level.
	/// </summary>
	private int		m_PlacementMax = 0;
	private int		m_NextLevel = 0;
	/// <summary>
	/// OnDrop calls this with this slot, the dragged item and the UnitListGridItem found on the
	/// dropped object.
	/// </summary>
	private Action<IconListGridItem,UnitListGridItem,UnitListGridItem>	m_CallbackDrop;
	private Action	m_CallbackDragDropStart;
	private Action<GameObject> m_CallbackDragDropRelease;
	/// <summary>
	/// The list icon that was greyed out when its unit was placed here. OnSetup re-enables it and
	/// then clears this field.
	/// </summary>
	private UnitListGridItem m_tmpObject;

	GuildDataManager.eCorpsType m_CorpsType;



	/// <summary>
	/// ドロップ通知時の処理
	/// </summary>
	/// <param name="obj"></param>
	private void OnDrop(GameObject obj)
	{

		UnitListGridItem	drag = UnitListDragDropItem.GetOriginalIcon();
		// The shared original icon is cleared at once, so a later drop cannot reuse a stale drag
		// source.
		UnitListDragDropItem.SetOriginalIconNull();

		// 万が一ドラッグ中のオブジェクトが取得できない場合は何もしない
		if( drag == null )
		{
			return;
		}

		// ドロップ先オブジェクトと、ドラッグしていたオブジェクトが同じであれば何もしない。
		int drag_id = drag.m_user_unit_id;
		// An id of -1 marks an empty slot, so dragging an empty slot does nothing.
		if(m_user_unit_id == drag_id||drag_id == -1)
		{
			return;
		}

		UnitListGridItem temp = obj.GetComponent<UnitListGridItem>();
		// The drop is ignored when the target object has no grid item or when it is the dragged
		// item itself.
		if(temp == null || drag == temp)
		{
			return;
		}

		if( m_CallbackDrop != null ) m_CallbackDrop( this, drag, temp );
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( int index,int placement_max,Action<IconListGridItem,UnitListGridItem,UnitListGridItem> onDrop,Action onDragDropStart ,Action<GameObject> onDragDropRelease , Action<object> onTap = null ,Action<object> onLongTap = null , int onNextLevel = -1 , GuildDataManager.eCorpsType type = GuildDataManager.eCorpsType.Hp  )
	{
		m_index = index;
		//引数で取ってくる
		m_CorpsType = type;

		Init(placement_max,onDrop,onDragDropStart,onDragDropRelease,onTap,onLongTap,onNextLevel);
	}

	public void Init ( int placement_max, Action<IconListGridItem,UnitListGridItem,UnitListGridItem> onDrop, Action onDragDropStart,Action<GameObject> onDragDropRelease, Action<object> onTap = null ,Action<object> onLongTap = null,int onNextLevel = -1 )
	{
		if( onNextLevel == -1 )
		{
			// A value of -1 means no level was given, so the player's own next level is used.
			onNextLevel = SingletonMonoBehaviour< PlayerManager >.Instance.GetMyData().UserShotNextLv;
		}
		
		m_PlacementMax=placement_max;
		m_CallbackDrop=onDrop;
		m_CallbackDragDropStart=onDragDropStart;
		m_CallbackDragDropRelease = onDragDropRelease;
		m_tmpObject = null;
		m_NextLevel = onNextLevel;
		
		SetTapAction( onTap , onLongTap );
		
		// The frame sprite is cached only on the first Init. Later Init calls therefore keep the
		// empty-frame look that OnSetup restores.
		if( m_atlas == null )
		{
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;
		}
		OnSetup( null );
		
	}


	public void OnSetup(UserUnitListData data)
	{
		// Whatever icon was greyed for the previous unit is made usable again before the slot
		// changes content.
		if( m_tmpObject != null )
		{
			m_tmpObject.SetEnableIcon( true );
			m_tmpObject = null;
		}
		if( data != null )
		{
			Init(m_index,data,false);
			if( m_dragComponent != null )
			{
				m_dragComponent.enabled = true;
			}
		}
		else
		{
			InitDefault();
			// -1 is the empty-slot marker that OnDrop checks.
			m_user_unit_id = -1;
			m_icon.spriteName = m_spritename;
			m_icon.atlas = m_atlas;
			// Empty slots cannot be dragged, because their drag component is turned off.
			if( m_dragComponent != null )
			{
				m_dragComponent.enabled = false;
			}
			OnSetupEmptyIcon();
		}
	}


	/// <summary>
	/// 何もセットされていない際のアイコンに対する制御を行います。
	/// </summary>
	private void OnSetupEmptyIcon()
	{
		SetEnabledToLockIcon( false );
		
		// 全ての追加アイコンを一旦非表示に
		UpdateArcanaIcon();
		UpdateArceIcon();
		
		// 次の解放コスト追加時
		if( m_PlacementMax > m_index )
		{
			// Example with m_PlacementMax 3: indices 0 to 2 are open and accept taps and drops
			// here. Index 3 falls through to the next-level frame when m_NextLevel is not 0, and
			// indices 4 and up get the plain locked frame.
			SetColliderEnabled( true );
			return;
		}
		// Without a lock icon, a locked slot keeps the default frame and no lock message.
		if( m_LockIcon==null )
		{
			return;
		}
		// ロックアイコンのセット
		SetEnabledToLockIcon( true );
		
		if (m_PlacementMax == m_index && m_NextLevel != 0)
		{
			if( m_lblLockMessage!=null )
			{
				m_lblLockMessage.gameObject.SetActive( true );
				OokamiUtil.SetLabelS( m_lblLockMessage , m_NextLevel.ToString() ); 
			}
			
			m_icon.spriteName = "common_other_thum06";
		}
		else
		{
			m_icon.spriteName = "common_other_thum03"; 
		}
	}
	
	/// <summary>
	/// ロックアイコンの表示/非表示
	/// </summary>
	/// <param name="isEnabled">true:表示 / false:非表示.</param>
	private void SetEnabledToLockIcon( bool isEnabled )
	{
		if ( m_LockIcon != null )
		{
			m_LockIcon.gameObject.SetActive( isEnabled );
		}
	}
	
	/// <summary>
	/// アイコンイネーブル操作。
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public override void SetEnableIcon( bool flg )
	{
		// A disabled icon is drawn at half brightness and also loses its drag component.
		m_icon.color = (flg)? new Color( 1.0f , 1.0f , 1.0f ) : new Color( 0.5f , 0.5f , 0.5f );
		if( m_dragComponent != null )
		{
			m_dragComponent.enabled = flg;
		}
	}

	public void SetDragEnabled( bool flg )
	{
		if( m_dragComponent != null )
		{
			m_dragComponent.enabled = flg;
		}
	}
	public UnitListGridItem GetTmpObject()
	{
		return m_tmpObject;
	}


	public GuildDataManager.eCorpsType GetCorpsType()
	{
		return m_CorpsType;
	}


	/// <summary>
	/// 後で戻せるように記憶しておくオブジェクト（枠）
	/// </summary>
	/// <param name="item">TmpOBject.</param>
	public void SetTmpObject( UnitListGridItem item )
	{
		m_tmpObject = item;
	}
	
	/// <summary>
	/// アイコンのセット
	/// </summary>
	/// <param name="item">セットするアイコン</param>
	public void SetUnit( UnitListGridItem item )
	{
		item.SetEnableIcon( false );
		// OnSetup runs before SetTmpObject because OnSetup re-enables whatever is remembered.
		// Storing item first would undo the greying applied just above.
		OnSetup( GuildDataManager.GetUserUnitData( item.m_user_unit_id ) );
		SetTmpObject( item );
	}
	/// <summary>
	/// アイコンのセット（バトル画面にドラッグ）
	/// </summary>
	/// <param name="user_unit_id">セットするユニットID</param>
	public void SetUnit( int user_unit_id )
	{
		OnSetup( GuildDataManager.GetUserUnitData( user_unit_id ) );
		// A unit placed by id has no list icon to restore later.
		SetTmpObject( null );
	}
	/// <summary>
	/// ユニット交換
	/// </summary>
	/// <param name="item">Item.</param>
	public void TradeUnit( IconListGridItem item )
	{
		// The data and the remembered icons of both slots are read before either slot changes,
		// because OnSetup overwrites m_user_unit_id.
		UserUnitListData a = GuildDataManager.GetUserUnitData( item.m_user_unit_id );
		UnitListGridItem ar = item.GetTmpObject();
		UserUnitListData b = GuildDataManager.GetUserUnitData( this.m_user_unit_id );
		UnitListGridItem br = this.GetTmpObject();
		// Each remembered icon is cleared before OnSetup, so the swap does not re-enable the list
		// icons of units that stay placed. The icons are then reassigned crosswise.
		item.SetTmpObject( null );
		item.OnSetup( b );
		item.SetTmpObject( br );
		this.SetTmpObject( null );
		this.OnSetup( a );
		this.SetTmpObject( ar );
	}

	
	/// <summary>
	/// 長押し時の処理
	/// </summary>
	public override void OnLongTapItem()
	{
		// Long taps are ignored during a drag and when no long-tap handler was given.
		if( m_isDraging==false &&longTapFunc!=null )
		{
			if( m_dragComponent != null )
			{
				m_dragComponent.OnStartDragDisableProc( 2f );
			}
			base.OnLongTapItem();
		}
	}


	/// <summary>
	/// ドラッグ開始
	/// </summary>
	public override void OnDragDropStart ()
	{
		// This flag stays true until OnDragDropRelease, and during that time it blocks long taps.
		m_isDraging = true;
		if( m_CallbackDragDropStart!=null )		m_CallbackDragDropStart();
	}

	/// <summary>
	/// ドラッグ解除
	/// </summary>
	/// <param name="surface">Surface</param>
	public override void OnDragDropRelease ( GameObject surface )
	{
		m_isDraging = false;
		if( m_CallbackDragDropRelease!=null )		m_CallbackDragDropRelease(surface);
	}
}
