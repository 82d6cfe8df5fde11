/*
 * Shows one corps preset: its name, HP, attack and defense labels, attribute and grade icons, and
 * a scroll list with an arcana row and three corps rows. The caller passes everything in a
 * Hashtable, including a single callback. Each user action records its kind in m_eType, along with
 * any unit or arcana involved, and then invokes the callback with this dialog. The caller reads
 * those values back through the getters. The scroll position is restored from ScrollBarPoint on
 * opening and exposed again through GetScrollBarPoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildCorpsPresetDialog : SubDialog
{
	public class PresetStatusInfo
	{
		public PresetStatusInfo(int unit_type, int grade, int hp, int atk, int def, string name)
		{
			m_nUnitType = unit_type;
			m_nCorpsGrade = grade;
			m_nCorpsHp = hp;
			m_nCorpsAtk = atk;
			m_nCorpsDef = def;
			m_strCorpsName = name;
		}
		public int m_nUnitType { get; private set; }
		public int m_nCorpsGrade { get; private set; }
		public int m_nCorpsHp { get; private set; }
		public int m_nCorpsAtk { get; private set; }
		public int m_nCorpsDef { get; private set; }
		public string m_strCorpsName { get; private set; }
	}

	private enum eLabel
	{
		CorpsName = 0,
		CorpsHp,
		CorpsAtk,
		CorpsDef,

		Num
	}

	[SerializeField, Tooltip("プレハブ")] private GuildMenuCorpsPresetListDialogGridItem[] m_prefabArray;
	[SerializeField] private UILabel[] m_Labels = new UILabel[(int)eLabel.Num];

	[SerializeField, Tooltip("コンテナプレハブ")] private BaseListItemContainer m_ContainerPrefab;
	[SerializeField, Tooltip("スクロールリストクリエイター")] private ScrollListCreator m_creator;
	[SerializeField, Tooltip("ScrollView")] private UIScrollView m_ScrollView;
	[SerializeField] private UIPanel m_ScrollViewPanel;
	[SerializeField] private UIScrollBar m_ScrollBar;
	[SerializeField, Tooltip("属性")] private UISprite m_sprUnitType;
	[SerializeField, Tooltip("☆ランク")] private UISprite m_sprGrade;
	[SerializeField] private UIButton m_btnChangeCorpsName;

	private int m_nIndex;

	private UserUnitListData m_UserUnitData;
	private MasterArcana.Data m_ArcanaData;

	private bool m_isInit = true;

	public enum ePreCallbackType
	{
		NameChange = 0,
		Detail,
		Arcana
	}

	public enum ePrefabKind
	{
		SetArcana = 0,
		CorpHp,
		CorpAtk,
		CorpDef,

		Num
	}

	private ePreCallbackType m_eType;

	private PresetStatusInfo m_info;

	private System.Action<object> m_Callback;

	private List<GuildMenuGuildBattlePositionActivityGridItem.InitData> m_ArcanaDataList;

	private List<GuildMenuCorpsPresetCorpGridItem.InitData> m_CorpDataList;

	public override void Init(stDialogEntity param)
	{
		// The casts for "index" and "ScrollBarPoint" throw if those keys are missing; the entries
		// read with as become null instead.
		Hashtable hash = param.exParam as Hashtable;
		//index
		m_nIndex = (int)hash["index"];
		//PresetStatusInfo
		m_info = hash["PresetInfo"] as PresetStatusInfo;
		//ArcanaList
		m_ArcanaDataList = hash["ArcanaDataList"] as List<GuildMenuGuildBattlePositionActivityGridItem.InitData>;
		//CorpList
		m_CorpDataList = hash["CorpDataList"] as List<GuildMenuCorpsPresetCorpGridItem.InitData>;
		//グリッドアイテムコールバック
		m_Callback = hash["Callback"] as System.Action<object>;
		//ボタン表示可能か判定
		if (hash.ContainsKey("isShowBtn"))
		{
			// Only the value 1 shows the rename button; when the key is absent, the button keeps
			// its serialized state.
			int btn_flag = (int)hash["isShowBtn"];
			m_btnChangeCorpsName.gameObject.SetActive(btn_flag == 1);
		}
		//借り物部隊なら部隊名変更ボタン非表示
		if (m_info.m_strCorpsName == TextGetter.Get("SingleBattle_PresetSelectMenu_LendingCorpName"))
		{
			// A lent corps is recognized by its name matching the localized lending text.
			m_btnChangeCorpsName.gameObject.SetActive(false);
		}

		//ラベルセット
		SetText(eLabel.CorpsName, m_info.m_strCorpsName);
		SetText(eLabel.CorpsHp, m_info.m_nCorpsHp.ToString());
		SetText(eLabel.CorpsAtk, m_info.m_nCorpsAtk.ToString());
		SetText(eLabel.CorpsDef, m_info.m_nCorpsDef.ToString());
		//画像セット
		m_sprUnitType.spriteName = GuildDataManager.GetAttributeBigSpriteName((OokamiConst.eUnitType)m_info.m_nUnitType);
		m_sprGrade.spriteName = GuildDataManager.GetGradeRankIconSpriteName(m_info.m_nCorpsGrade);

		float bar_point = (float)hash["ScrollBarPoint"];
		// The saved bar value is applied in the creator's init-finished callback, once the list
		// has been built.
		m_creator.SetInitFinishCallback(() =>
		{
			//見ていた位置に戻す
			m_ScrollBar.value = bar_point;
		});

		//ここではアニメさせない
		m_creator.SetSetupAnim(false, true);

		//OnCreateList
		OnCreateList();
	}

	private void SetText(GuildCorpsPresetDialog.eLabel ekind, string text)
	{
		m_Labels[(int)ekind].text = text;
	}

	/// <summary>リストアイテムの作成</summary>
	public void OnCreateList()
	{
		//コンテナlist情報作成
		List<GuildMenuCorpsPresetListGridItemContainer.InitData> initDataList = new List<GuildMenuCorpsPresetListGridItemContainer.InitData>();
		// The first row is always the arcana set; the loop then adds one row each for CorpHp,
		// CorpAtk and CorpDef.
		initDataList.Add(new GuildMenuCorpsPresetListGridItemContainer.InitData(
			GetPrefab(ePrefabKind.SetArcana),
			new GuildMenuCorpsPresetSetArcanaListGridItem.InitData(m_ArcanaDataList),
			ePrefabKind.SetArcana
		)
		);

		for(ePrefabKind kind = ePrefabKind.CorpHp; kind < ePrefabKind.Num; ++kind)
		{
			// kind - 1 maps CorpHp, CorpAtk and CorpDef to CorpDataList indexes 0, 1 and 2, so
			// that list needs at least three entries and m_prefabArray needs one per ePrefabKind.
			GuildMenuCorpsPresetListDialogGridItem prefab = GetPrefab(kind);
			//位に対応するデータを作ってコンテナ作成
			initDataList.Add(new GuildMenuCorpsPresetListGridItemContainer.InitData(
				prefab,
				m_CorpDataList[(int)(kind - 1)],
				kind
			)
			);
		}

		//リスト作成
		MenuManager.CreateList(
			m_creator,
			m_ContainerPrefab,
			ref m_isInit,
			initDataList,
			1,
			OnTapGridItem,
			OnLongTapGridItem);
	}

	private GuildMenuCorpsPresetListDialogGridItem GetPrefab(ePrefabKind kind)
	{
		return m_prefabArray[(int)kind];
	}

	private void OnTapGridItem(object param)
	{
		GuildMenuGuildBattlePositionActivityGridItem item = param as GuildMenuGuildBattlePositionActivityGridItem;
		// Only icon and arcana taps act; every other tap state does nothing.
		switch (item.GetTapState())
		{
			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.Icon:
				{
					int usrUnitId = item.GetUsrUnitId();
					//idに値が入ってない時は表示できない
					if (usrUnitId <= 0) { return; }
					//ユーザーデータ格納
					m_UserUnitData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(usrUnitId);
					m_eType = ePreCallbackType.Detail;
					if (m_Callback != null) { m_Callback(this); }
					// Icon taps close the popup after the callback, while arcana taps leave it
					// open.
					SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
					break;
				}
			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaTap:
			case GuildMenuGuildBattlePositionActivityGridItem.eTapState.ArcanaLongTap:
				{
					MasterArcana.Data data = item.GetArcanaData();
					if (data == null) { return; }
					m_ArcanaData = data;
					m_eType = ePreCallbackType.Arcana;
					if (m_Callback != null) { m_Callback(this); }
					break;
				}
		}
	}

	private void OnLongTapGridItem(object param)
	{
		// On a long tap the parameter itself is taken as the unit data.
		m_UserUnitData = param as UserUnitListData;
		m_eType = ePreCallbackType.Detail;
		if (m_Callback != null) { m_Callback(this); }
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}

	public override int SetDepth(int index, ePopupKind kind = ePopupKind.Normal)
	{
		var no = base.SetDepth(index, kind);
		// Once the list finishes building, the list panel's depth is set one above the dialog's.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnSetupDepth(no  + 1));
		return no;
	}

	//depth情報準備完了待ち用コルーチン
	private IEnumerator OnSetupDepth(int depth)
	{
		while (!m_creator.initFinish) { yield return null; }//リスト準備完了待ち
		//リポジション
		m_creator.Reposition();
		//これしないとセンタリングされないみたい。ScrollView.jsのUpdateでやってるのを行ってみたらいけた。
		m_creator.GetScrollView().UpdatePosition();


		//コールバックで直しても効かなかったので、コルーチン使った
		if(m_ScrollView.enabled) { m_ScrollViewPanel.clipSoftness = new Vector2(0.0f, 20.0f); }
		m_ScrollViewPanel.depth = depth;

		yield return null;
	}

	public void OnClickChangeName()
	{
		//音
		OokamiSoundManager.PlaySeOk();
		// The dialog stays open; the caller is expected to apply the new name through NameChange.
		m_eType = ePreCallbackType.NameChange;
		if (m_Callback != null) { m_Callback(this); }
	}

	public void OnClickClose()
	{
		//音
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}

	/// <summary>
	/// Updates only the label; m_info, and so GetPresetStatusInfo, keeps the old name.
	/// </summary>
	public void NameChange(string name)
	{
		//名前変更後ラベル設定
		SetText(eLabel.CorpsName, name);
	}

	public int GetIndex()
	{
		return m_nIndex;
	}

	public ePreCallbackType GetBtnType()
	{
		return m_eType;
	}

	public UserUnitListData GetUserUnitData()
	{
		return m_UserUnitData;
	}

	public MasterArcana.Data GetArcanaData() { return m_ArcanaData; }

	public float GetScrollBarPoint() { return m_ScrollBar.value; }

	public PresetStatusInfo GetPresetStatusInfo() { return m_info; }
}
