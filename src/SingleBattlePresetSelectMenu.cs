/*
 * Lets the player pick a corps preset for single battle and hands the choice back to the quest
 * front-line screen. PreActions reads the transfer data (previous choice, preset list, three max
 * cost values) that CreateListCoroutine and tapCorpsDetail depend on. The coroutine filters and
 * orders the presets, builds the list, waits for the creator, then re-marks the previous choice.
 * Tapping a preset selects it and leaves at once through Return, which writes the choice as
 * transfer data. The detail action opens a preset dialog built by tapCorpsDetail, whose callback
 * can go on to unit or arcana detail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 編成プリセット選択画面
/// </summary>
public class SingleBattlePresetSelectMenu : OokamiBaseMenu
{
	/// <summary>遷移用データ</summary>
	public class TransferData
	{
		public TransferData(int screenNo)
		{
			m_ScreenNo = screenNo;
		}

		public int m_ScreenNo { get; private set; }
	}

	/// <summary> 追加項目パネルの高さ</summary>
	const int CONST_ADD_LASTITEM_PANEL 		= 135;
	/// <summary> 画面遷移に使用するデータのTAG </summary>
	public const string TRANSFERDATA_TAG = "OtherUserSearchResultMenu";

	private int m_nOpenPresetDetailNum;					//現在選択されているプリセットの処理用の変数
	/// <summary>
	/// The preset handed in by the previous screen; SetInitSelectItem looks for its preset number,
	/// or for preset 0 when it is null.
	/// </summary>
	private GuildCorpsData m_tmpSelectItemData;
	private GuildCorpsPresetList m_tmpCorpsPresetList;
	/// <summary>
	/// The highlighted list item. Return reads its parameter to report the choice, and
	/// OnCallbackSelectCorps clears its highlight before switching.
	/// </summary>
	private SingleBattleCorpsPresetGridItem m_tmpSelectItem;
	/// <summary>
	/// These three values come from transfer data and are passed unchanged into every corps row of
	/// the detail dialog.
	/// </summary>
	private int m_tmpMaxCorpsCostHp;							//最大コストHP
	private int m_tmpMaxCorpsCostAtk;							//最大コストAtk
	private int m_tmpMaxCorpsCostDef;							//最大コストDef

	#region コンポーネントやローカル変数の宣言

	[SerializeField] private UIScrollBar
		m_ScrollBar;

	private string m_SearchName = string.Empty;
	private bool m_isRequestEnable;
	private int m_nPage;
	private GuildCorpsPresetList m_PresetList;
	#endregion

	#region 基本関数

	// Use this for initialization
	private void Awake()
	{
		// The screen number is set first because the next line adds it to m_PreLoadList.
		SetScreenNo(SceneManager.eScreenState.SingleBattlePresetSelectMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	private void Start()
	{
		BaseMenuStart();
	}

	private void OnDisable()
	{
	}

	new private void OnEnable()
	{
		base.OnEnable();
 
		// The coroutine is started on MenuManager, so deactivating this menu's object does not
		// stop it.
		MenuManager.Instance.StartCoroutine(CreateListCoroutine());

		SetupTitleBar(OnClickReturn, OnClickRightButton);
	}

	#endregion

	#region 表示関連

	protected override void PreActions()
	{
		// Registered before the list is built, so the extra bottom padding is added once the
		// creator finishes initialising.
		m_creator.SetInitFinishCallback(ScrollListInitiFinishCallback);
		SceneManager.Instance.GetTransferData(TRANSFERDATA_TAG);

		//遷移元がプリセット画面の場合、遷移元よりパラメータを引く継ぐ必要がある
		if (SceneManager.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.GuildMenu)
		{
			// Coming from the guild menu resets the page and reads the search name from the
			// ApiParameter dictionary; from any other screen the pre-action callback reports
			// success right away.
			m_nPage = 0;
			Dictionary<string, object> cmd = SceneManager.Instance.GetTransferData("ApiParameter") as Dictionary<string, object>;
			m_SearchName = DataGetter.GetDictData<string>(cmd, "name"); ;
		}
		else
		{
			m_PreActionCallback(true);
		}
		m_tmpSelectItemData = SceneManager.Instance.GetTransferData("SelectPresetCorpsItem") as GuildCorpsData;
		m_tmpCorpsPresetList = SceneManager.Instance.GetTransferData("corpsPresetList") as GuildCorpsPresetList;
		// The int casts need each of these keys to hold an int value.
		m_tmpMaxCorpsCostHp = (int)SceneManager.Instance.GetTransferData("maxCorpsCostHp");
		m_tmpMaxCorpsCostAtk = (int)SceneManager.Instance.GetTransferData("maxCorpsCostAtk");
		m_tmpMaxCorpsCostDef = (int)SceneManager.Instance.GetTransferData("maxCorpsCostDef");

		HeaderView headerTop = SceneManager.Instance.m_CurrentScene.GetHeader();
		if (headerTop != null)
		{
			// The ribbon display is cleared only when the current scene has a header.
			headerTop.GetItemBoostRibbon.RanstarDisplayClear();
		}
	}

	private void ScrollListInitiFinishCallback()
	{
		AddLastContainerPanelHeight(CONST_ADD_LASTITEM_PANEL);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("SingleBattle_PresetSelectMenu_Title");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("SingleBattle_PresetSelectMenu_RightButton"); 
	}

	#endregion

	#region プリセット情報一覧(Scroll)に関する処理
	/// <summary>
	/// アイテムリストを生成する
	/// </summary>
	private IEnumerator CreateListCoroutine()
	{
		GuildCorpsPresetList corps_preset_list = m_tmpCorpsPresetList;

		List<GuildCorpsData> presetData = new List<GuildCorpsData>();
		List<GuildCorpsData> formationData = new List<GuildCorpsData>();
		List<GuildCorpsData> tempDataList = new List<GuildCorpsData>();
		// Splits the presets into three groups, each keeping its original order: Temp first, then
		// NowFormation, then all others, and presets with 0 HP are dropped. Example: [preset 3,
		// Temp, NowFormation, preset 5 with HP 0] becomes [Temp, NowFormation, preset 3].
		for (int i = 0; i < corps_preset_list.m_guildCorpsList.Count; i++)
		{
			// HPが0の部隊は使用不可
			if (corps_preset_list.m_guildCorpsList[i].m_nCorpsHp == 0)
			{
				continue;
			}

			if (corps_preset_list.m_guildCorpsList[i].m_nPresetNo == (int)GuildCorpsData.ePresetNoType.Temp)
			{
				presetData.Add(corps_preset_list.m_guildCorpsList[i]);
			}
			else
			{
				if (corps_preset_list.m_guildCorpsList[i].m_nPresetNo == (int)GuildCorpsData.ePresetNoType.NowFormation)
				{
					formationData.Add(corps_preset_list.m_guildCorpsList[i]);
				}
				else
				{
					tempDataList.Add(corps_preset_list.m_guildCorpsList[i]);
				}
			}
		}
		presetData.AddRange(formationData);
		presetData.AddRange(tempDataList);

		CreateList(presetData, 1, tapCorpsDetail, OnCallbackSelectCorps);

		//Listアイテム雛形を構築後に処理を行う
		while (!m_creator.initFinish)
		{
			// Checks once per frame, because the first container and its items only exist after
			// the creator finishes.
			yield return null;
		}

		//最上部編成プリセットボタンを「プリセットなし」用のレイアウトに変更する
		GridListItemContainer objTop = m_creator.GetListItem(0) as GridListItemContainer;
		if (objTop != null)
		{
			GuildMenuCorpsPresetListGridItem objLayout = objTop.GetItems()[0] as GuildMenuCorpsPresetListGridItem;
			if (objLayout != null)
			{
				objLayout.gameObject.SetActive(true);
				// presetData[0] is the first Temp preset if there is one, otherwise the first
				// remaining preset; this throws if every preset was filtered out. The count of the
				// third group is used as the index.
				objLayout.Init(tempDataList.Count, presetData[0] ,false);
				objLayout.SetParentContainerIndex(tempDataList.Count);
			}
		}

		// Runs only after the list exists, because SetInitSelectItem searches the created items.
		SetInitSelectItem();

		m_creator.resetEnabled = true;
		m_creator.ResetPos();
	}

	/// <summary>
	/// キャンセル押下で前の画面に戻る
	/// </summary>
	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();

        Return();
	}

	/// <summary>
	/// 設定を反映してクエスト画面に戻る
	/// </summary>
	private void Return()
	{
		// With no selected item, the corps data is null and the preset number is reported as -1.
		GuildCorpsData tmpCorpsData = (m_tmpSelectItem != null) ? m_tmpSelectItem.GetParameter() as GuildCorpsData : null;
		SceneManager.Instance.SetTransferData("SelectPresetCorpsItem", (tmpCorpsData != null) ? tmpCorpsData : null);
		SceneManager.Instance.SetTransferData("SelectCurrentPresetNo", (tmpCorpsData != null) ? tmpCorpsData.m_nPresetNo : -1);

		ScreenTransitions(SceneManager.eScreenState.QuestFrontLineAreaMenu, true, false);
	}

	/// <summary>
	/// 右ボタン押下で部隊編成に遷移する
	/// </summary>
	public void OnClickRightButton()
	{
		OokamiSoundManager.PlaySeOk();

		CorpsOrganizationTransitions(true, false);
	}

	private void SendUserSearch()
	{
	}

	private void OnSuccessUserSearch(NetworkAPI_Base api)
	{

	}

	/// <summary>
	/// API実行
	/// </summary>
	private IEnumerator OnCallbackAPI()
	{
		bool isWait = true;
		NetworkAPI_GuildInfo api = new NetworkAPI_GuildInfo();
		api.Run((base_api) => 
		{
			//NW画面表示後にコメント読み込みフラグOFF
			GuildDataManager.SetCallApiForGuildInfo(false);
			isWait = false;
			return;
		});

		while (isWait)
		{
			yield return null;
		}

		//ACK以外なら遷移しない
		if (api.IsError())
		{
			yield break;
		}
	}

	private void OnErrorUserSearch(NetworkAPI_Base api)
	{
		if (m_nPage == 0)
		{
			m_PreActionCallback(false);
		}
	}

	public override void PreviousInit()
	{
		//フッター分の調整
		int tmpHeight = SceneManager.Instance.m_CurrentScene.GetFooter().GetHeight();
		// Shrinks the list by the footer height; for example, a footer 100 high gives
		// AutoResize(-100, 130).
		m_creator.AutoResize(-tmpHeight, tmpHeight + 30);
	}

	private void tapCorpsDetail(object obj)
	{
		OokamiSoundManager.PlaySeOk();

		// The tapped item must hold GuildCorpsData; the dialog is chosen by its preset number, not
		// by its list position.
		SingleBattleCorpsPresetGridItem SelectItem = obj as SingleBattleCorpsPresetGridItem;
		GuildCorpsData PresetCorpsData = SelectItem.GetParameter() as GuildCorpsData;
		tapCorpsDetail(PresetCorpsData.m_nPresetNo);
	}

	/// <summary>
	/// プリセットの詳細画面を表示する
	/// </summary>
	/// <param name="index">表示するプリセット番号</param>
	private void tapCorpsDetail(int index, float bar_point = 0)
	{
		//プリセットの詳細画面からキャンセルした時に元のプリセットに遷移するための番号保持用
		m_nOpenPresetDetailNum = index;

		//プリセットの基本データ
		GuildCorpsData guildCorpsData = GuildDataManager.GetGuildCorpsPresetList().GetGuildCorpsDataPresetNo(index);
		// The corps data above comes from GuildDataManager's preset list, not the list passed in
		// by the previous screen, and is looked up by preset number. From here on, index is the
		// converted index, while the number stays in m_nOpenPresetDetailNum.
		index = GuildDataManager.ChangePresetNoToIndex(index);

		// A Temp preset shows a fixed lending-corps name instead of its stored name, and the grade
		// code is derived from the total parameter.
		GuildCorpsPresetDialog.PresetStatusInfo presetStatusInfo = new GuildCorpsPresetDialog.PresetStatusInfo(guildCorpsData.m_nUnitShotType,
																												MasterGrade.GetTotalParamToGradeCd(guildCorpsData.m_nCorpsTotalParam),
																												guildCorpsData.m_nCorpsHp,
																												guildCorpsData.m_nCorpsAtk,
																												guildCorpsData.m_nCorpsDef,
																												(guildCorpsData.m_nPresetNo == (int)GuildCorpsData.ePresetNoType.Temp)                                ? 
																												TextGetter.Get("SingleBattle_PresetSelectMenu_LendingCorpName") : guildCorpsData.m_strCorpsName);
		//アルカナデータ数
		//アルカナデータ
		List<UserUnitListData> tmpArcanaDatas;
		// Dialog entries are added as regular, then support, then common arcana. Each section has
		// exactly as many slots as the counts on GuildDataManager.GetGuildCorpsData(): empty slots
		// get null units and extra set units are left out. Example: a regular count of 3 with 2
		// set units gives unit, unit, null.
		List<GuildMenuGuildBattlePositionActivityGridItem.InitData> datas = new List<GuildMenuGuildBattlePositionActivityGridItem.InitData>();
		tmpArcanaDatas = guildCorpsData.GetSettingRegularArcanaUnitList();
		for (int i = 0; i < GuildDataManager.GetGuildCorpsData().m_nRegularArcanaCount; i++)
		{
			UserUnitListData unitData = null;
			if (i < tmpArcanaDatas.Count)
			{
				unitData = tmpArcanaDatas[i];
			}

			GuildMenuGuildBattlePositionActivityGridItem.InitData screenData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(
				GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
				false,
				unitData,
				index,
				GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Regular
			);

			datas.Add(screenData);
		}

		tmpArcanaDatas = guildCorpsData.GetSettingSupportArcanaUnitList();
		for (int i = 0; i < GuildDataManager.GetGuildCorpsData().m_nSupportArcanaCount; i++)
		{
			UserUnitListData unitData = null;
			if (i < tmpArcanaDatas.Count)
			{
				unitData = tmpArcanaDatas[i];
			}

			GuildMenuGuildBattlePositionActivityGridItem.InitData screenData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(
				GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
				false,
				unitData,
				index,
				GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Support
			);

			datas.Add(screenData);
		}

		tmpArcanaDatas = guildCorpsData.GetSettingArcanaUnitList();
		for (int i = 0; i < GuildDataManager.GetGuildCorpsData().m_nArcanaCount; i++)
		{
			UserUnitListData unitData = null;
			if (i < tmpArcanaDatas.Count)
			{
				unitData = tmpArcanaDatas[i];
			}

			GuildMenuGuildBattlePositionActivityGridItem.InitData screenData = new GuildMenuGuildBattlePositionActivityGridItem.InitData(
				GuildMenuGuildBattlePositionActivityGridItem.eLayout.SettingIconNone,
				false,
				unitData,
				index,
				GuildMenuGuildBattlePositionActivityGridItem.eArcanaListType.Common
			);

			datas.Add(screenData);
		}

		//部隊データ
		List<GuildMenuCorpsPresetCorpGridItem.InitData> PresetInitDatas = new List<GuildMenuCorpsPresetCorpGridItem.InitData>();
		// One row per corps type below Num; any type without a case here gets a null unit array.
		for (int i = 0; i < (int)GuildDataManager.eCorpsType.Num; i++)
		{
			UserUnitListData[] tmpUserUnitData = null;
			switch ((GuildDataManager.eCorpsType)i)
			{
				case GuildDataManager.eCorpsType.Hp:
					tmpUserUnitData = GuildDataManager.GetUserUnitDataCorps(guildCorpsData.m_strHpUserUnitIds);
					break;
				case GuildDataManager.eCorpsType.Atk:
					tmpUserUnitData = GuildDataManager.GetUserUnitDataCorps(guildCorpsData.m_strAtkUserUnitIds);
					break;
				case GuildDataManager.eCorpsType.Def:
					tmpUserUnitData = GuildDataManager.GetUserUnitDataCorps(guildCorpsData.m_strDefUserUnitIds);
					break;
			}

			// Every row gets all three max cost values, whatever its type.
			GuildMenuCorpsPresetCorpGridItem.InitData data = new GuildMenuCorpsPresetCorpGridItem.InitData(	tmpUserUnitData,
																																(GuildDataManager.eCorpsType)i,
																																index,
																																m_tmpMaxCorpsCostHp,
																																m_tmpMaxCorpsCostAtk,
																																m_tmpMaxCorpsCostDef);
			PresetInitDatas.Add(data);
		}

		// bar_point is passed straight to the dialog. DialogCallback later saves the dialog's own
		// scroll point with the preset number before leaving for unit detail.
		MenuManager.Instance.ShowCorpsPresetDialog(index, presetStatusInfo, datas, PresetInitDatas, DialogCallback, bar_point);
	}

	#endregion

	//プリセット情報押下
	private void OnCallbackSelectCorps(object obj)
	{
		// Choosing a different preset moves the highlight and leaves the screen at once through
		// Return.
		SingleBattleCorpsPresetGridItem SelectItem = obj as SingleBattleCorpsPresetGridItem;

		// Choices are compared by preset number, so two rows with the same number count as the
		// same choice.
		GuildCorpsData tmpSelectItemData = m_tmpSelectItem == null ? null : m_tmpSelectItem.GetParameter() as GuildCorpsData;
		GuildCorpsData CorpsData = SelectItem.GetParameter() as GuildCorpsData;

		//同じものをクリック → return
		if (tmpSelectItemData != null && tmpSelectItemData.m_nPresetNo == CorpsData.m_nPresetNo)
		{
			return;
		}

		OokamiSoundManager.PlaySeTap();

		//前回の選択を解除
		if (tmpSelectItemData != null)
		{
			// m_tmpSelectItem is non-null here, since tmpSelectItemData was read from it.
			m_tmpSelectItem.SetItemStatus(false);
		}

		//今回の選択を更新する
		SelectItem.SetItemStatus(true);
		m_tmpSelectItem = SelectItem;
		Return();
	}

	//前回選択したアイテムのセット
	private void SetInitSelectItem()
	{
		int tmpPresetNo = (m_tmpSelectItemData == null) ? 0 : m_tmpSelectItemData.m_nPresetNo;

		//リストアイテムを取得
		List<BaseListItemContainer> items = GetListData();
		// Only the first item of each container is searched.
		List<GridListItemContainer> containers = items.ConvertAll(x => x as GridListItemContainer);
		List<SingleBattleCorpsPresetGridItem> gridItems = containers.ConvertAll(x => new List<BaseGridItem>(x.GetItems())[0] as SingleBattleCorpsPresetGridItem);

		//前回選択したアイテムを検索
		SingleBattleCorpsPresetGridItem selectItem = gridItems.Find(x =>
																	{
																		GuildCorpsData gg = x.GetParameter() as GuildCorpsData;
																		return (gg.m_nPresetNo == tmpPresetNo);
																	});

		//基本的に見つからないことはないが一応Foundの判定を行う
		if (selectItem == null)
		{
			return;
		}

		//選択中状態にする
		selectItem.SetItemStatus(true);
		m_tmpSelectItem = selectItem;
	}

	//ダイアログCallback(このダイアログを通るのは詳細ボタンかアルカナクリック時のみ)
	private void DialogCallback(System.Object param)
	{
		// Only the Detail and Arcana buttons lead anywhere; any other button type is ignored.
		GuildCorpsPresetDialog dialog = param as GuildCorpsPresetDialog;
		switch (dialog.GetBtnType())
		{
			//詳細
			case GuildCorpsPresetDialog.ePreCallbackType.Detail:
				UserUnitListData userData = dialog.GetUserUnitData();

				//ユニット詳細に遷移
				SceneManager.Instance.SetTransferData("ReturnPresetIndex", m_nOpenPresetDetailNum);
				SceneManager.Instance.SetTransferData("ReturnScrollBarPoint", dialog.GetScrollBarPoint());
				OnTransitionsUnitDetail(userData);
				break;

			//アルカナ
			case GuildCorpsPresetDialog.ePreCallbackType.Arcana:
				// The arcana dialog's callback only returns true, and the preset's unit type is
				// cast to eUnitType for the last argument.
				MasterArcana.Data data = dialog.GetArcanaData();

				//アルカナ詳細ダイアログを表示
				MenuManager.Instance.ShowArcanaDetailDialog(data.mst_arcana_id, ArcanaDetailDialog.eLayout.Detail,
					(result) =>
					{
						return true;
					},
					-1,
					(OokamiConst.eUnitType)(dialog.GetPresetStatusInfo().m_nUnitType)
				);
				break;

			default:
				break;
		}
	}
}
