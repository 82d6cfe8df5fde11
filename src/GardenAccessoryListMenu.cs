/*
 * Lists the player's accessories beside the princess's current stats and skill. Awake registers
 * this screen and its neighbours for preloading. Each OnEnable rebuilds the scroll list from the
 * player's accessory list; unless the previous screen was the detail screen, it also resets
 * scrolling, checks for an empty list and refills the princess labels. Tapping an item stores the
 * accessory and this screen number as transfer data and opens the detail screen, which reads them
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

//======================================================================
/*!@class GardenAccessoryListMenu
@brief  ガーデン アクセサリー一覧画面クラス
*/		
//======================================================================
public class GardenAccessoryListMenu : OokamiBaseMenu 
{
	//Label関連
	/*! @enum eLabelKind
	 @brief ラベル種別
	 */
	enum eLabelKind
	{
		/// <summary>
		/// Values index m_Labels, so their order must match the label array set up for this menu.
		/// </summary>
		ScreenTitle = 0,                //工程名ラベル
		NoItemMessage,                  //無いものメッセージ
		PrincessHp,                     //プリンセスHP      
        PrincessAtk,                    //プリンセスATK     
        PrincessDef,                    //プリンセスDEF     
        PrincessCure,                   //プリンセスCURE    
		AccessorySkillName,             //アクセサリースキル名
		ActiveTime,                     //発動時間          
		SkillDescription,               //スキルの説明      
		AccessoryListTitle,             //アクセサリーリストのタイトル
	}
	//アイテム無しメッセージ
	[SerializeField]
	private IconBadge m_NoItemMessage;
	
	//======================================================================
	/*!@brief 開始直後1フレームだけの処理					   	各Startの先頭で実行		 		  */
	//======================================================================
	private void Awake() 
	{
		//ScreenNo設定
		SetScreenNo(SceneManager.eScreenState.GardenAccessoryListMenu);

		m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GardenAccessoryDetailMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GardenWarehouseMenu);
        m_PreLoadList.Add((int)SceneManager.eScreenState.GardenAccessorySellListMenu);
	}

	//======================================================================
	/*!@brief onenable
	*/
	//======================================================================
	private void OnEnable()
	{
		base.OnEnable();
		//タイトルバー設定
		SetupTitleBar(OnClickReturn, null, 0);
		
		//使用アクセサリー情報取得
		List<UserAccessoryData> AccessoryList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserEquipList;
		
		// Coming back from the detail screen keeps the scroll position and skips the empty check
		// and the princess refresh; any other arrival starts the list from the top.
		if(SceneManager.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GardenAccessoryDetailMenu) //GardenAccessoryDetailMenuから戻って来た時
		{
			m_creator.SetSetupAnim(false, true);
			// Both item callbacks point at GoToDetail, so either kind of tap opens the detail
			// screen.
			CreateList(AccessoryList, 1, GoToDetail, GoToDetail);
		}
		else
		{
			m_creator.resetEnabled = true; 
			m_creator.ResetPos();
			m_creator.SetSetupAnim(true, true);
			m_creator.SetPageProcEnabled(true);
	        CreateList(AccessoryList, 1, GoToDetail, GoToDetail);
			ChkNoItems(m_creator);
	
			//プリンセスアクセサリーの情報取得
			SetPrincessParamater();
		}
	}

	//======================================================================
	/*!@brief 開始時の処理					   	update前に実行の処理				  		  */
	//======================================================================
	void Start()
	{
		BaseMenuStart();
		// The label text is set first and then copied into the badge, so both show the same text.
		OokamiUtil.SetLabelL(m_Labels[(int)eLabelKind.NoItemMessage], TextGetter.Get("GardenAccessoryListMenu_NoItemMessage"));
		m_NoItemMessage.SetText(m_Labels[(int)eLabelKind.NoItemMessage].text);
		// Once the list finishes initialising, ScrollListInitCallback adds room under the last
		// entry.
		m_creator.SetInitFinishCallback(ScrollListInitCallback);
	}


	//======================================================================
	/*!@brief 毎フレーム実行の処理				  		  */
	//======================================================================
	void Update()
	{
		CheckSelfDelete();
	}

	//======================================================================
	/*!@brief 終了したときに呼ばれる			   	何もしていない				  		      */
	//======================================================================
	void OnDisable()
	{
	}
	
	//======================================================================
	/*!@brief タイトルバー関連の設定
	@param	
	@param	
	*/
	//======================================================================
	override public string GetTitleBarText()
	{
		return TextGetter.Get("GardenAccessoryListMenu_Title");
	}
	
	
	//======================================================================
	/*!@brief プリンセスアクセサリーの情報取得
	@param	
	@param	
	*/
	//======================================================================
	void SetPrincessParamater()
	{
		//HP、攻撃力、防御力、回復力を公開し 
		MyUserData.PrincessData princessData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().princessData;
		OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessHp], princessData.m_PrincessHp.ToString());
        OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessAtk], princessData.m_PrincessAtk.ToString());
        OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessDef], princessData.m_PrincessDef.ToString());
        OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.PrincessCure], princessData.m_PrincessCure.ToString());
		
		//装備アクセサリーのスキルを表示
		MasterAccessory.MasterAccessoryData accessoryData = MasterAccessory.Get(princessData.m_AccessoryId.ToString());
		MasterPrincessSkill.MasterPrincessSkillData skillData = MasterPrincessSkill.Get(accessoryData.mst_princess_skill_id.ToString());
		// need_time is taken as milliseconds and shown as mm:ss from the Minutes and Seconds
		// parts: 90500 gives 01:30, and whole hours are dropped, so 3600000 gives 00:00.
		System.TimeSpan TimeSpanValue = new System.TimeSpan(0, 0, 0, 0, skillData.need_time);

		OokamiUtil.SetLabelM(m_Labels[(int)eLabelKind.AccessorySkillName], skillData.princess_skill_name);
        OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.ActiveTime], string.Format("{0}:{1}", TimeSpanValue.Minutes.ToString("00"), TimeSpanValue.Seconds.ToString("00")));
        OokamiUtil.SetLabelS(m_Labels[(int)eLabelKind.SkillDescription], skillData.princess_skill_desc);
	}

	//======================================================================
	/*!@brief 戻るボタン
	@param	
	@param	
	*/
	//======================================================================
    public void OnClickReturn()
    {
		OokamiSoundManager.PlaySeCancel();
        ScreenTransitions(SceneManager.eScreenState.GardenWarehouseMenu);
    }

	//======================================================================
	/*!@brief ScrollListInitCallback
	*/
	//======================================================================
	virtual protected void ScrollListInitCallback() 	
	{
		// Adds 140 to the height of the list's last container panel.
		AddLastContainerPanelHeight(140);
	}	
		//コールバク無しで高さ設定。
	public override void PreviousInit()
	{
       	// Sizes the list from the current scene's footer height, passed negated and again with 25
       	// added.
       	int footerHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
        m_creator.AutoResize(-footerHeight, footerHeight + 25);
	}	
		
	//======================================================================
	/*!@brief 詳細画面へ移行
	@param	
	@param	
	*/
	//======================================================================
	public void GoToDetail(object param)
	{
		// The tapped item must be an AccessoryListGridItem whose parameter is a UserAccessoryData;
		// the casts throw otherwise.
		UserAccessoryData usrAcc = (UserAccessoryData)(((AccessoryListGridItem)param).GetParameter());
		
		// These are the two keys the detail menu's OnEnable reads; ReturnBack is boxed as an int,
		// matching the unbox there.
		SceneManager.Instance.SetTransferData( "EquipDetail", usrAcc );
		SceneManager.Instance.SetTransferData( "ReturnBack", (object)m_ScreenNo );
		ScreenTransitions( SceneManager.eScreenState.GardenAccessoryDetailMenu );
	}
}
