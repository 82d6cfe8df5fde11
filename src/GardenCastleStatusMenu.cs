/*
 * Shows the player's castle and guild figures above a scrolling contribution list of guild
 * members. OnEnable fills the labels and experience slider from CastleObjectData and builds the
 * list. When IsPreviousScreenDetails is true, OnEnable returns first and the existing contents
 * stay. Tapping a member checks its index against the current contribution list, prepares profile
 * transfer data and requests that user's profile from the network. On success a profile dialog
 * opens, and when it closes CloseUserProfileDialog updates that member's friend-status icon in the
 * list. A long tap opens the unit detail screen for the member's leader unit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 農場：ギルドランキング
/// </summary>
public class GardenCastleStatusMenu : OokamiBaseMenu
{
	/// <summary>
	/// Values index m_Labels; they rely on the default numbering counting up from ScreenTitle = 0.
	/// </summary>
	private enum eLabelKind
	{
		ScreenTitle = 0,
		GuildName,
		GuildLvValue,
		CastleHpValue,
		CastleDefValue,
		NextExpTitle,
		NextExpValue,
		CostBonusValue,
		RankingTitle
	}

	/// <summary>
	/// Sprite names picked by CloseUserProfileDialog for friend codes 1, 2 and 3.
	/// </summary>
	const string CONST_TEX_NAME_FRIEND   = "common_other_usermark13";	// フレンド申請中表示テクスチャ名 //
	const string CONST_TEX_NAME_FOLLOW   = "common_other_usermark11";	// フォロー中表示テクスチャ名 //
	const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";	// フォロワー中表示テクスチャ名 //

	#region Serialize Fields
	[SerializeField] UISlider	m_SliderExp;
	#endregion

	int		m_selectIndex = (-1);

	#region Menu Lifecycle
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenGuildBaseMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenUnitDetailMenu);
	}
	
	// アクティブになる度に通る
	void OnEnable()
	{
		base.OnEnable();
		// Coming back from a details screen keeps the labels and the list as they were, including
		// its scroll position.
		if (IsPreviousScreenDetails())
			return;


		CastleObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetCastleObjectData();

		// テキスト設定
		OokamiUtil.SetLabelL( m_Labels[(int)eLabelKind.GuildName], data.m_GuildName, UtilColor.White);
		OokamiUtil.SetLabelM( m_Labels[(int)eLabelKind.GuildLvValue], data.m_Lv.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.CastleHpValue],	data.m_CastleHp.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.CastleDefValue], data.m_CastleDef.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.NextExpValue], data.m_NeedExp.ToString(), UtilColor.White);
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.CostBonusValue], string.Format(TextGetter.Get("Format_ParamPlus"),data.m_CostBonus), UtilColor.White);

		// At max level the bar is full; otherwise it shows the share already earned, (MaxNeedExp -
		// NeedExp) / MaxNeedExp, e.g. 200 and 50 give 0.75.
		if ( data.m_MaxLvFlag == true ) {
			// 最高レベル //
			this.m_SliderExp.value = 1f;
		} else {
			// 最高レベル未満 //
			this.m_SliderExp.value = ((float)data.m_MaxNeedExp - (float)data.m_NeedExp) / (float)data.m_MaxNeedExp;
		}

		m_creator.resetEnabled = true;
		m_creator.ResetPos();
		m_creator.SetSetupAnim(true);
		// Rows are built from m_ContributionList, so a row's container index maps to the same
		// entry in tapCallback and longTapCallback.
		this.CreateList<GuildMemberData>(data.m_ContributionList, 1, tapCallback, longTapCallback );
	}

	void Start()
	{
		BaseMenuStart();
		OokamiUtil.SetLabelS( m_Labels[(int)eLabelKind.NextExpTitle], TextGetter.Get("Label_After"), UtilColor.White);
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}
	#endregion

	#region Implementation of OokamiBaseMenu

	/// <summary>
	/// 開始前処理
	/// </summary>
	protected override void PreActions()
	{
		// The padding callback has to be registered before the list initialises, so it is set here
		// before the title bar, and then readiness is reported through m_PreActionCallback(true).
		m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);

		//-- タイトルバーセットアップ
		SetupTitleBar(OnClickReturn);

		m_PreActionCallback(true);
	}

	private void ScrollListInitiFinishCallback()
	{
		//リストの初期化完了後にパディング分の高さを調整 //
		AddLastContainerPanelHeight(130, false);	//ギルドランキング分のパディング分のYオフセット//
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.GardenMenu);
	}
	#endregion

	public override void PreviousInit(){
		// A footer height of 100 gives AutoResize(-100, 120).
		int offset_buttom = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		
		m_creator.AutoResize( -offset_buttom, offset_buttom + 20);	//OnEnableで入れられないので暫定処置// 20:下の余白なし対応 //
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenCastleStatusMenu_Title");
	}

	/// <summary>
	/// タップ時のコールバック
	/// </summary>
	/// <param name="param"></param>
	private void tapCallback(object param)
	{
		OokamiSoundManager.PlaySeOk();

		// Any other parameter type is ignored after the tap sound has played.
		GardenGuildMemberListGridItem item = param as GardenGuildMemberListGridItem;
		if(item == null)
		{
			return;
		}
		
		CastleObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetCastleObjectData();
		
		// The castle data is read again from PlayerManager, so the row index is checked against
		// the current contribution list before use.
		int index = item.GetParentContainerIndex();
		
		if(index < 0 || index >= data.m_ContributionList.Count){
			return;
		}
		
		string guildName = data.m_GuildName;
		
		GuildMemberData guildMemberData = data.m_ContributionList [index];
		
		// The member code is read as a guild state, and the profile layout depends on both the
		// viewer's guild state and this member's.
		GuildDataManager.eGuildState userGuildState = (GuildDataManager.eGuildState)guildMemberData.m_nGuildMemberCd;
		
		GardenGuildMemberProfileMenu.eKind kind = GardenGuildMemberProfileMenu.GetLayout(GuildDataManager.GetGuildState(),userGuildState);
		
		// This screen is passed as the one the profile menu returns to.
		GardenGuildMemberProfileMenu.SetTransferData(kind,
		                                             SceneManager.eScreenState.GardenGuildBaseMenu,
		                                             guildMemberData.m_nUsrUserId,
		                                             guildMemberData.m_nGuildMemberCd,
		                                             guildMemberData.m_nUserLv,
		                                             guildMemberData.m_nCorpsHp,
		                                             guildMemberData.m_nCorpsAtk,
		                                             guildMemberData.m_nCorpsDef,
		                                             guildMemberData.m_strUserName,
		                                             guildMemberData.m_strUserComment,
		                                             guildName,
		                                             guildMemberData.m_nMstAchievementId,
		                                             guildMemberData.m_strLastLogin);
		
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("TargetUserID", guildMemberData.m_nUsrUserId);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", m_PreLoadList);
		
		// The profile API takes a long, so the member id is converted first.
		SendUserProfile(System.Convert.ToInt64(guildMemberData.m_nUsrUserId));
	}

	/// <summary>
	/// Close callback of the profile dialog. It looks for the first row whose member id equals
	/// userid and sets its status sprite: code 1, 2 or 3 shows the matching sprite, and any other
	/// code clears and hides it. It stops at the first match, or as soon as a container's first
	/// item lacks a GardenGuildMemberListGridItem.
	/// </summary>
	private void CloseUserProfileDialog(int userid,int friendCd){
		var SctollListItem = new List<GridListItemContainer>();
		for (int skl_cnt = 0; skl_cnt < m_creator.GetListItems().Count; skl_cnt ++) {
			SctollListItem.Add(m_creator.GetListItem(skl_cnt) as GridListItemContainer);
		}
		
		GardenGuildMemberListGridItem item = new GardenGuildMemberListGridItem();
		
		for(int cnt = 0; cnt < SctollListItem.Count; cnt++){
			// Only the first item of each container is looked at.
			if(SctollListItem[cnt].GetItems()[0].GetComponent<GardenGuildMemberListGridItem>() == null) {return;}
			
			item = SctollListItem[cnt].GetItems()[0].GetComponent<GardenGuildMemberListGridItem>();
			
			//フレンドリスト状態更新処理//
			if(item.m_Param.m_nUsrUserId == userid){
				switch(friendCd){
				case 1 :
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FRIEND;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				case 2 :
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOW;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				case 3 :
					item.m_sprFriendStatus.spriteName = CONST_TEX_NAME_FOLLOWER;
					item.m_sprFriendStatus.gameObject.SetActive(true);
					break;
				default :
					item.m_sprFriendStatus.spriteName = string.Empty;
					item.m_sprFriendStatus.gameObject.SetActive(false);
					break;
				}
				return;
			}
		}
	}
	
	/// <summary>
	/// 通信
	/// </summary>
	/// <param name="targetUserId"></param>
	private void SendUserProfile(long targetUserId)
	{
		NetworkAPI_UserProfile api = new NetworkAPI_UserProfile();
		api.Run(targetUserId, OnSuccessUserProfile, OnErrorUserProfile);
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	/// <param name="api"></param>
	private void OnSuccessUserProfile(NetworkAPI_Base api)
	{
		// Cast back to the concrete API to read the user data it received.
		NetworkAPI_UserProfile userSearchApi = (NetworkAPI_UserProfile)api;
		
		UserDetailData data = userSearchApi.GetUserData();
		
		// Opens the profile dialog with the received data; CloseUserProfileDialog is its close
		// callback, so this row's status icon is updated when the dialog closes.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowUserProfileDialog(1, data,
		                                                                   new DialogCallbackEx(equipCoreSelectCallback),
		                                                                   CloseUserProfileDialog);
		
	}

	/// <summary>
	/// 通信エラー
	/// </summary>
	/// <param name="api"></param>
	private void OnErrorUserProfile(NetworkAPI_Base api)
	{
	}

	/// <summary>
	/// 装備変更コールバック
	/// </summary>
	/// <param name="param"></param>
	/// <returns></returns>
	private bool equipCoreSelectCallback(object param)
	{
		// Always returns true and does nothing else.
		return true;
	}

	/// <summary>
	/// リストリセットコールバック
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	private bool ResetListCallback(int num)
	{
		return true;
	}


	/// <summary>
	/// 長押し時のコールバック
	/// </summary>
	/// <param name="param"></param>
	void longTapCallback(object param)
	{
		// Same guards as tapCallback; it then opens the leader unit's detail screen, which was
		// added to the preload list in Awake.
		OokamiSoundManager.PlaySeTap();

		GardenGuildMemberListGridItem item = param as GardenGuildMemberListGridItem;
		if(item == null)
		{
			return;
		}

		CastleObjectData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetCastleObjectData();

		int index = item.GetParentContainerIndex();
		
		if(index < 0 || index >= data.m_ContributionList.Count){
			return;
		}

		GuildMemberData guildMemberData = data.m_ContributionList [index];

		OnTransitionsUnitDetail(guildMemberData.m_nLeaderUnitId, SceneManager.eScreenState.GardenUnitDetailMenu);
	}
}
