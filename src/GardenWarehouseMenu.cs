/*
 * Acts as a warehouse hub screen with six buttons, each moving to one garden list or sell screen.
 * Awake registers this screen and several of its destinations for preloading. Start fills each
 * button's label from localized text and enables the button with that label. OnEnable wires the
 * title bar's back button to return to the garden menu.
 */
using UnityEngine;

/// <summary>
/// 倉庫メニュー
/// </summary>
public class GardenWarehouseMenu : OokamiBaseMenu
{
	/// <summary>
	/// Indexes into the inherited m_Labels array. ScreenTitle takes slot 0, so each button's label
	/// sits one slot after its position in this list.
	/// </summary>
	private enum eLabelKind {
		ScreenTitle,
		AccessoryList,
		AccessorySell,
		MaterialList,
		MaterialSell,
		EnhancementList,
		EnhancementSell
	}

	[SerializeField]
	private UIButton m_BtnAccessoryList;
	[SerializeField]
	private UIButton m_BtnAccessorySell;
	[SerializeField]
	private UIButton m_BtnMaterialList;
	[SerializeField]
	private UIButton m_BtnMaterialSell;
	[SerializeField]
	private UIButton m_BtnEnhancementList;
	[SerializeField]
	private UIButton m_BtnEnhancementSell;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// SetScreenNo must run first because the preload list starts with m_ScreenNo.
		SetScreenNo( SceneManager.eScreenState.GardenWarehouseMenu );

		// 事前ロードに登録する
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenAccessoryListMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenAccessorySellListMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenMaterialListMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenMaterialSellListMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenEnhancementListMenu );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GardenMenu );
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		this.BaseMenuStart();

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.AccessoryList], TextGetter.Get( "GardenWarehouseMenu_AccessoryList" ), UtilColor.White );
		// Each button is enabled with the label set on the line above, so a label must be set
		// before its button.
		m_BtnAccessoryList.SetEnable( m_Labels[(int)eLabelKind.AccessoryList], true, UtilColor.GreenOutLine );

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.AccessorySell], TextGetter.Get( "GardenWarehouseMenu_AccessorySell" ), UtilColor.White );
		m_BtnAccessorySell.SetEnable( m_Labels[(int)eLabelKind.AccessorySell], true, UtilColor.GreenOutLine );

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.MaterialList], TextGetter.Get( "GardenWarehouseMenu_MaterialList" ), UtilColor.White );
		m_BtnMaterialList.SetEnable( m_Labels[(int)eLabelKind.MaterialList], true, UtilColor.GreenOutLine );

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.MaterialSell], TextGetter.Get( "GardenWarehouseMenu_MaterialSell" ), UtilColor.White );
		m_BtnMaterialSell.SetEnable( m_Labels[(int)eLabelKind.MaterialSell], true, UtilColor.GreenOutLine );

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.EnhancementList], TextGetter.Get( "GardenWarehouseMenu_EnhancementList" ), UtilColor.White );
		m_BtnEnhancementList.SetEnable( m_Labels[(int)eLabelKind.EnhancementList], true, UtilColor.GreenOutLine );

		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.EnhancementSell], TextGetter.Get( "GardenWarehouseMenu_EnhancementSell" ), UtilColor.White );
		m_BtnEnhancementSell.SetEnable( m_Labels[(int)eLabelKind.EnhancementSell], true, UtilColor.GreenOutLine );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		this.CheckSelfDelete();
	}

	void OnEnable()
	{
		base.OnEnable();

		// base.OnEnable runs first, then the title bar is configured so its back button calls
		// OnClickReturn.
		SetupTitleBar( new TitleBarPrefab.OnClickCallback(OnClickReturn) );
	}

	void OnDisable()
	{
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenWarehouseMenu_Title");
	}

	/// <summary>
	/// 戻るボタンを押したとき
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		// Back goes to the garden menu with the cancel sound, while every forward button plays the
		// OK sound.
		ScreenTransitions(SceneManager.eScreenState.GardenMenu);
	}

	/// <summary>
	/// アクセサリー一覧ボタンを押したとき
	/// </summary>
	public void OnClickGoToAccessoryList()
	{
		OokamiSoundManager.PlaySeOk();
		// Forward transitions pass only the target screen, with no extra flag.
		ScreenTransitions(SceneManager.eScreenState.GardenAccessoryListMenu);
	}

	/// <summary>
	/// アクセサリー売却ボタンを押したとき
	/// </summary>
	public void OnClickGoToAccessorySellList()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GardenAccessorySellListMenu);
	}

	/// <summary>
	/// 素材一覧ボタンを押したとき
	/// </summary>
	public void OnClickGoToMaterialList()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GardenMaterialListMenu);
	}

	/// <summary>
	/// 素材売却ボタンを押したとき
	/// </summary>
	public void OnClickGoToMaterialSellList()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GardenMaterialSellListMenu);
	}

	/// <summary>
	/// 強化素材ボタンを押したとき
	/// </summary>
	public void OnClickGoToEnhancementList()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementListMenu);
	}

	/// <summary>
	/// 強化素材売却ボタンを押したとき
	/// </summary>
	public void OnClickGoToEnhancementSellList()
	{
		OokamiSoundManager.PlaySeOk();
		// GardenEnhancementSellListMenu is reached here but is not in this screen's preload list.
		ScreenTransitions(SceneManager.eScreenState.GardenEnhancementSellListMenu);
	}
}
