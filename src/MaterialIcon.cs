using UnityEngine;

/// <summary>
/// 庭　作成画面材料アイコン
/// </summary>
public class MaterialIcon : BaseGridItem
{
	/// <summary>
	/// 初期入力パラメタ
	/// </summary>
	private string		 	m_material_id;

	/// <summary>
	/// マスタパラメタ
	/// </summary>
	private MasterMaterial.MasterMaterialData	m_param;
																
	private bool			isInit;								// 初期化済みフラグ
	private bool			isInitFinished;						// 内容物を描画しているか

	private string	sortId;										// ソート優先順位
	
	private UIAtlas m_atlas;									// 元の画像群アトラス
	private string m_spritename;								// 元の画像群
	
	private bool		m_TapEnable;
	
	/// <summary>
	/// Keeps the prefab's atlas and sprite so that InitDefault can restore them when the item is
	/// reused.
	/// </summary>
	void Awake() {
		// 元の画像群情報
		m_atlas = m_icon.atlas;
		m_spritename = m_icon.spriteName;
	}
		
	void OnEnable() {
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void IconInit(int index, object param, System.Action<object> tap = null, System.Action<object> longTap = null, bool tapEnable = false) {

		// Taps and long taps are ignored unless this is true. The default is false, so the icon is
		// inert.
		m_TapEnable = tapEnable;
		
		SetTapAction(tap, longTap);

		Init(index, param);
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init(int index, object param, bool reinit = false) {

		// param must be a MasterMaterialData, or the cast throws InvalidCastException.
		m_param = (MasterMaterial.MasterMaterialData)param;

		// メインの貼り付け
		SetMainTexture();
	}

	/// <summary>
	/// 画像描画初期化
	/// </summary>
	public override void InitDefault() {
		m_icon.atlas = m_atlas;
		m_icon.spriteName = m_spritename;
	}
	

	public override void OnLongTapItem() {

		// The callback receives this item; the material is read back through GetParameter.
		if( m_TapEnable && longTapFunc != null) {
			longTapFunc(this);
		}
	}
	/// <summary>
	/// アイテムをタップした際の処理
	/// </summary>
	public override void OnTapItem()
	{
		if( m_TapEnable && tapFunc != null) {
			tapFunc(this);
		}
	}
	
	/// <summary>
	/// メイン画像セット
	/// </summary>
	private void SetMainTexture() {
	}

	public override object GetParameter ()
	{
		return m_param ;
	}
}
