/*
 * Drives the unit grade-up screen, where a base unit consumes a material unit or a food item to
 * raise its grade. The base, the chosen material and preload lists pass between screens as
 * SceneManager transfer data, and each screen change re-runs OnEnable, which rebuilds the screen
 * from that data. Candidate units, stat previews and cost come from player data and the soul-up
 * rate master, which is loaded in PreActions before the screen opens. Running the grade-up calls
 * the network API; on success the consumed unit is removed locally and the screen moves to the
 * pre-result screen. m_detailReserveDict keeps selections so they can be restored after a visit to
 * the unit detail screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitGradeUpMenu : OokamiBaseMenu
{
	[SerializeField] private UnitListGridItem m_icon;
	/// <summary>
	/// Material icons; each gets OnClickSelect for a tap and GoToDetail for the detail action in
	/// SetTapAction.
	/// </summary>
	[SerializeField] private UnitListGridItem[] m_unitItems = new UnitListGridItem[OokamiConst.CNT_SELECTED_ICONS];
	[SerializeField] private UILabel m_unitName;
	[SerializeField] private UILabel m_level;
	[SerializeField] private UILabel m_levelMax;
	[SerializeField] private UILabel m_hp;
	[SerializeField] private UILabel m_atk;
	[SerializeField] private UILabel m_def;
	[SerializeField] private UILabel m_cure;
	[SerializeField] private UILabel m_leaderSkill;
	[SerializeField] private UILabel m_leaderSkillLevel;
	[SerializeField] private UILabel m_coin;
	[SerializeField] private UIButton m_startBtn;
	[SerializeField] private UILabel m_startBtnLabel;
	[SerializeField] private UILabel m_lblSelectedForm;
	[SerializeField] private UnitListGridItem m_unit;
	[SerializeField] private UILabel m_levelResult;
	[SerializeField] private UILabel m_hpResult;
	[SerializeField] private UILabel m_atkResult;
	[SerializeField] private UILabel m_defResult;
	[SerializeField] private UILabel m_cureResult;
	[SerializeField] private GameObject[] m_materialObj;
	[SerializeField] private UILabel m_materialName;
	[SerializeField] private UIProgressBar m_expBar;
	[SerializeField] private UILabel m_expValue;
	[SerializeField] private SetItemItem m_foodIcon;
	[SerializeField] private UnitListGridItem m_unitIcon;

	/// <summary>
	/// Unit being graded up; OnEnable and the detail-return path replace it with the player's
	/// current record for the same id.
	/// </summary>
	private UserUnitListData		m_baseData;
	/// <summary>
	/// Material unit, or null. It is mutually exclusive with m_selectedFood: every branch in
	/// OnEnable that sets one clears the other or leaves it null.
	/// </summary>
	private UserUnitListData		m_selectedData;
	private UserItemData			m_selectedFood;
	private UIAtlas					m_defaultAtlas;
	private string					m_defaultSpriteName;
	/// <summary>
	/// Set by GoToDetail and cleared in CompleteScreenInHandler; while set, OnEnable stops after
	/// the detail-return refresh and keeps the current selection.
	/// </summary>
	private bool					m_isReturn;
	/// <summary>
	/// True once this screen leaves through one of its own navigation methods;
	/// CompleteScreenOutHandler keeps m_detailReserveDict only in that case.
	/// </summary>
	private bool					m_isMove;
	/// <summary>
	/// Transfer data (BaseUnit, GradeUpItem, GradeUpUnit) recorded as it is consumed, so it can be
	/// set again when the screen comes back from the unit detail screen.
	/// </summary>
	private Dictionary<string, object> m_detailReserveDict = new Dictionary<string, object>();

	/// <summary>
	/// Screen that the return button goes to; taken from "ReturnBack2" in Awake, and reset to
	/// UnitMenu after a detail visit or a successful grade-up.
	/// </summary>
	private SceneManager.eScreenState	m_returnState = SceneManager.eScreenState.UnitMenu;

	/// <summary>
	/// Writes every reserved key/value back into SceneManager transfer data, so the reads later in
	/// OnEnable see the same base and material again; the dictionary is emptied afterwards so the
	/// replay happens once.
	/// </summary>
	private void CheckUnitPowerUp()
	{
		if (m_detailReserveDict.Count == 0) {
			return;
		}
		//UnitDetailからの戻りならデータを再度セットする
		foreach (KeyValuePair<string, object> elem in m_detailReserveDict)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(elem.Key, elem.Value);
		}
		m_detailReserveDict.Clear();
	}

	private void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.UnitGradeUpMenu );

		// Preload list holds this screen and the detail screen, plus any list the previous screen
		// handed over as "PreLoad2".
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitDetailMenu);
		List<int> preLoadList2 = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("PreLoad2", true) as List<int>;
		if (null != preLoadList2) {
			m_PreLoadList.AddRange(preLoadList2);
		}

		object returnState = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnBack2", true);
		if (null != returnState)
		{
			m_returnState = (SceneManager.eScreenState)returnState;
		}
		else
		{
			m_returnState = SceneManager.eScreenState.UnitMenu;
		}
		SetTapAction();
	}

	private void OnEnable()
	{
		m_isMove = false;

		base.OnEnable ();

		// Runs on every activation, including returns from other screens, so all per-visit state
		// is rebuilt here.
		SetupTitleBar(OnClickReturn);
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitDetailMenu) {
			UserUnitListData baseUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("FromUnitGradeUpMenuBaseUnit", true) as UserUnitListData;
			if (null == baseUnit) {
				m_isReturn = false;
			}
			// Back from the detail screen: the base is re-read from player data so its shown stats
			// match what is stored now.
			if (null != m_baseData) {
				m_baseData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_baseData.UserUnitId);
				InitBase();
				InitSelected();
			}
			if (null != m_selectedData) {
				// A material that was marked favourite on the detail screen can no longer be
				// consumed, so it is dropped and the start button is greyed out.
				if (1 == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_selectedData.UserUnitId).Favorite) {
					m_selectedData = null;
					m_unitIcon.gameObject.SetActive(true);
					m_unitIcon.Init(m_unitIcon.m_index, null, true);
					m_startBtn.SetEnable(m_startBtnLabel, false, UtilColor.GrayOutLine);
					m_materialName.SetLabelS(TextGetter.Get("Text_GradeUpDelect"));
					UpdateStatus(false);
				}
			}
		}
		//パラメーターの使い回しチェック
		if (m_isReturn) {
			return;
		}
		//ユニットパワーアーアップメニューからの戻りか別画面からの戻りか判別
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitDetailMenu) {
			// Must run before "BaseUnit", "GradeUpUnit" and "GradeUpItem" are read below, since it
			// is what supplies them after a detail visit.
			CheckUnitPowerUp();
		}

		m_coin.SetLabelS("0");
		UserUnitListData unit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("BaseUnit", true) as UserUnitListData;
		if (null != unit) {
			m_selectedData = null;
			m_baseData = unit;
			m_detailReserveDict["BaseUnit"] = unit;
		}
		else {
			MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
			// With no base handed over, the base id last saved for this screen is used.
			m_baseData = myData.GetUnit(myData.GetBaseUnitId(m_ScreenNo));
		}
		// Even a handed-over unit is replaced by the player's current record with the same id.
		m_baseData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(m_baseData.UserUnitId);
		InitBase();
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreviousScene", SceneManager.eScreenState.UnitGradeUpMenu);

		if (null == unit ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.QuestMenu ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitDetailMenu ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == (int)SceneManager.eScreenState.UnitPreResultPowerUpMenu
		)
		{
			// AutoSet only writes "GradeUpUnit" transfer data, so it has to run before that key is
			// read just below.
			AutoSet();
		}

		//ユニットが変更になったので、選択している素材が素材として使えるか再度チェック
		UserUnitListData selectUnit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GradeUpUnit", true) as UserUnitListData;
		UserItemData selectItem = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GradeUpItem", true) as UserItemData;
		if (selectUnit != null) {
			UserUnitListData targetUnit = selectUnit;
			int baseClassID = m_baseData.MasterData.unit_class_id;
			// A material unit is rejected if it is a favourite, if its class differs from the
			// base's, or if the base already has its master max limit level.
			if (targetUnit.Favorite == 1 || baseClassID != selectUnit.MasterData.unit_class_id || m_baseData.LimitLevel >= MasterUnit.Get(m_baseData.UnitId.ToString()).unit_max_limit_lv)
			{
				selectUnit = null;
				m_selectedData = null;
			}
		}
		if (selectUnit != null) {
			int baseClassID = m_baseData.MasterData.unit_class_id;
			if(baseClassID != selectUnit.MasterData.unit_class_id) {
				selectUnit = null;
				m_selectedData = null;
			}
		}
		// Three outcomes: nothing selected (start disabled), a food item (unit icon hidden, food
		// icon shown), or a material unit; the accepted choice is recorded in m_detailReserveDict.
		if (selectUnit == null) {
			m_selectedData = null;
			if (selectItem == null) {
				m_selectedFood = null;
				m_foodIcon.gameObject.SetActive(false);
				m_unitIcon.gameObject.SetActive(true);
				m_unitIcon.Init(m_unitIcon.m_index, null, true);
				m_startBtn.SetEnable(m_startBtnLabel, false, UtilColor.GrayOutLine);
				m_materialName.SetLabelS(TextGetter.Get("Text_GradeUpDelect"));
				UpdateStatus(false);
			} else {
				m_selectedFood = selectItem;
				m_foodIcon.gameObject.SetActive(true);
				m_foodIcon.Init(0, m_selectedFood, true);
				m_unitIcon.gameObject.SetActive(false);
				m_unitIcon.Init(m_unitIcon.m_index, null, true);
				m_startBtn.SetEnable(m_startBtnLabel, true, UtilColor.GreenOutLine);
				m_materialName.SetLabelM(MasterItem.Get(m_selectedFood.m_ItemId.ToString()).name);
				InitSelected();
				m_detailReserveDict["GradeUpItem"] = selectItem;
			}
		} else {
			m_selectedData = selectUnit;
			m_foodIcon.gameObject.SetActive(false);
			InitSelected();
			m_unitIcon.gameObject.SetActive(true);
			m_unitIcon.Init(m_unitIcon.m_index, m_selectedData, true);
			m_materialName.SetLabelM(m_selectedData.UnitName);
			m_startBtn.SetEnable(m_startBtnLabel, true, UtilColor.GreenOutLine);
			m_detailReserveDict["GradeUpUnit"] = selectUnit;
		}
	}

	private void Start()
	{
	}

	private void Update ()
	{
		CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	protected override void PreActions()
	{
		// Runs on MenuManager, so the coroutine does not depend on this component's own lifetime.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnCheckPreActions());
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);
		SingletonMonoBehaviour<TutorialManager>.Instance.PictureTipsUnitGradeUp();
		// Clearing here means a later fresh entry to the screen rebuilds its selection instead of
		// keeping it.
		m_isReturn = false;
	}
		
	private IEnumerator OnCheckPreActions()
	{
		MasterSoulUpRate.Create("soulup");
		// Polls once per frame until the soul-up rate master has been read, then reports readiness
		// to the base menu; UpdateStatus and OnClickRunGradeUp read this master.
		while (!MasterSoulUpRate.IsReadCompleta())
		{
			yield return null;
		}
		m_PreActionCallback(true);
		yield return null;
	}

	private void InitBase()
	{
		m_unitName.SetLabelM((null == m_baseData ? "-" : m_baseData.UnitName), UtilColor.CoconutsBrown);
		// Null base shows "-" in every field.
		m_level.SetLabelS(null == m_baseData ? "-" : TextGetter.Get("Label_Level") + OokamiUtil.GetLimitOverText(m_baseData.LimitLevel, m_baseData.Level));
		m_levelMax.SetLabelS(null == m_baseData ? "-" : string.Format(TextGetter.Get("Format_LevelMax"), OokamiUtil.GetLimitOverText(m_baseData.MasterData.unit_max_limit_lv, m_baseData.LimitLevel)));

		m_hp.SetLabelS(null == m_baseData ? "-" : m_baseData.DisplayStatusString(OokamiConst.eStatusType.Hp));
		m_atk.SetLabelS(null == m_baseData ? "-" : m_baseData.DisplayStatusString(OokamiConst.eStatusType.Atk));
		m_def.SetLabelS(null == m_baseData ? "-" : m_baseData.DisplayStatusString(OokamiConst.eStatusType.Def));
		m_cure.SetLabelS(null == m_baseData ? "-" : m_baseData.DisplayStatusString(OokamiConst.eStatusType.Cure));
		m_coin.SetLabelS(null == m_baseData ? "-" : "0");
		MasterLeaderSkill.MasterLeaderSkillData leaderSkill = MasterLeaderSkill.Get(m_baseData.ActiveSkillId.ToString());
		m_leaderSkill.SetLabelS(leaderSkill == null ? "-" : leaderSkill.leader_skill_name);
		m_leaderSkillLevel.SetLabelS(leaderSkill == null ? string.Empty : TextGetter.Get("Label_Level") + m_baseData.ActiveSkillLevel);

		// At or above the limit level the label shows the max-level text and the bar is left as it
		// was.
		if (m_baseData.Level >= m_baseData.LimitLevel) {
			m_expValue.SetLabelS(TextGetter.Get("Header_ExpGageMaxLevel"));
		} else {
			int exp = m_baseData.Exp;
			MasterUnitExpTable.MasterUnitExpTableData table = MasterUnitExpTable.GetData(m_baseData.MasterData.unit_exp_table_cd, m_baseData.Level);
			int preExp = table.unit_level_exp;
			// Progress within the current level: e.g. Exp 1200, level start 1000, next 500 gives
			// nowExp 200, bar 0.4, and 300 shown as the remaining exp.
			int nowExp = exp - preExp;
			float expRate = (float)nowExp / (float)table.unit_level_next_exp;
			m_expBar.value = expRate;
			m_expValue.SetLabelS(((float)table.unit_level_next_exp - (float)nowExp).ToString());
		}
		InitBaseIcon();
	}

	private void InitBaseIcon()
	{
		if (null != m_baseData) {
			m_icon.Init(0, m_baseData, false);
		}
	}

	private void InitSelected()
	{
		// Previews appear when either a material unit or a food item is chosen.
		if (null == m_selectedData && m_selectedFood == null) {
			UpdateStatus(false);
		} else {
			UpdateStatus(true);
		}
	}

	private void UpdateStatus(bool isUpdate)
	{
		if (isUpdate) {
			MasterSoulUpRate.MasterSoulUpRateData soulup = MasterSoulUpRate.Get(m_baseData.MasterData.soulup_cd.ToString());
			if (null == soulup) {
				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, "限界突破マスタの読み込みエラーです。", null);
				// Falls back to the "0" entry of the rate master after showing a load-error popup.
				soulup = MasterSoulUpRate.Get(0.ToString());
			}
			MasterSoulUpRate.MasterSoulUpRateDataParam processAfter = soulup.GetSoulupRateParam(m_baseData.Rarity);

			int allowableSoulUpCnt = 0;
			int runningSoulUpCnt = 0;
			if (null != m_baseData) {
				// Remaining grade-ups = master max minus current count. A material unit gives its
				// own count plus one, capped at that: max 5, current 3, material count 2 gives
				// min(2, 3) = 2. Food gives 1, or 0 when nothing remains.
				allowableSoulUpCnt = (m_baseData.MasterData.GetSoulUpCntMax() - m_baseData.SoulUpCnt);
				if (null != m_selectedData) {
					runningSoulUpCnt = allowableSoulUpCnt < (m_selectedData.SoulUpCnt + 1) ? allowableSoulUpCnt : m_selectedData.SoulUpCnt + 1;
				} else if (null != m_selectedFood) {
					runningSoulUpCnt = allowableSoulUpCnt <= 0 ? 0 : 1;
				}
			}

			if (m_baseData.LimitLevel != m_baseData.MasterData.unit_max_limit_lv) {
				// Max-level preview adds unit_max_limit_uplv per grade-up: limit 50, uplv 5, 2
				// grade-ups shows "50 → 60".
				m_levelMax.SetLabelS (null == m_baseData ? "-" : string.Format (TextGetter.Get ("Format_LevelMax"), (m_baseData.LimitLevel + " " + TextGetter.Get ("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(((m_baseData.LimitLevel) + m_baseData.MasterData.unit_max_limit_uplv * runningSoulUpCnt).ToString(), UtilColor.OrangeFont))));
			} else {
				m_levelMax.SetLabelS(string.Format(TextGetter.Get("Format_LevelMax"), m_baseData.LimitLevel, UtilColor.Green));
			}
			// Each stat preview is current status plus the rarity's rate times the number of
			// grade-ups.
			m_hpResult.SetLabelS(TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(((m_baseData.GetStatus(OokamiConst.eStatusType.Hp) + processAfter.hp_rate * runningSoulUpCnt)).ToString(), UtilColor.OrangeFont));
			m_atkResult.SetLabelS(TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(((m_baseData.GetStatus(OokamiConst.eStatusType.Atk) + processAfter.atk_rate * runningSoulUpCnt)).ToString(), UtilColor.OrangeFont));
			m_defResult.SetLabelS(TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(((m_baseData.GetStatus(OokamiConst.eStatusType.Def) + processAfter.def_rate * runningSoulUpCnt)).ToString(), UtilColor.OrangeFont));
			m_cureResult.SetLabelS(TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString(((m_baseData.GetStatus(OokamiConst.eStatusType.Cure) + processAfter.cure_rate * runningSoulUpCnt)).ToString(), UtilColor.OrangeFont));

			MasterLeaderSkill.MasterLeaderSkillData leaderSkill = MasterLeaderSkill.Get(m_baseData.ActiveSkillId.ToString());
			if (null == leaderSkill) {
			} else if (leaderSkill.max_lv == m_baseData.ActiveSkillLevel) {
				m_leaderSkillLevel.SetLabelS(leaderSkill == null ? string.Empty : TextGetter.Get("Label_Level") + m_baseData.ActiveSkillLevel);
			} else {
				m_leaderSkillLevel.SetLabelS(leaderSkill == null ? string.Empty : TextGetter.Get("Label_Level") + m_baseData.ActiveSkillLevel + " " + TextGetter.Get("Label_ArrowRight") + NGUIColorFormatUtil.ChangeColorToString((m_baseData.ActiveSkillLevel + runningSoulUpCnt).ToString(), UtilColor.OrangeFont));
			}
			// Cost is the rarity's coin value, not multiplied by the grade-up count;
			// OnClickRunGradeUp checks the same value.
			m_coin.SetLabelS(processAfter.coin.ToString());
		} else {
			// Clearing previews resets coin to "0" but leaves the max-level and skill-level labels
			// unchanged.
			m_hpResult.SetLabelS(string.Empty);
			m_atkResult.SetLabelS(string.Empty);
			m_defResult.SetLabelS(string.Empty);
			m_cureResult.SetLabelS(string.Empty);
			m_coin.SetLabelS("0");
		}
	}

	private void AutoSet()
	{
		UserUnitListData unit = GetUnit();
		if (null != unit)
		{
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpUnit", unit);
		}
	}

	private UserUnitListData GetUnit()
	{
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		List<UserUnitListData> list = new List<UserUnitListData>(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList);
		List<UserUnitListData> tempList = new List<UserUnitListData>();
		int classID = m_baseData.MasterData.unit_class_id;
		int baseUnitID = m_baseData.UserUnitId;
		foreach (UserUnitListData data in list)
		{
			// Candidates exclude the base itself, units with any grade-ups, favourites and party
			// members, and must share the base's class.
			if (baseUnitID == data.UserUnitId || data.SoulUpCnt > 0 || data.Favorite == 1 || userData.IsParty(data.UserUnitId, true, true)) {
			} else if (classID == data.MasterData.unit_class_id) {
				tempList.Add(data);
			}
		}
		UserUnitListData result = null;
		// Picks the lowest level, with ties going to the higher UserUnitId: levels 5 (id 10), 3
		// (id 4), 3 (id 7) give id 7. An empty candidate list returns null.
		foreach (UserUnitListData elem in tempList) {
			if (null == result) {
				result = elem;
			} else if (null != result && result.Level >= elem.Level) {
				if (result.Level == elem.Level) {
					if (result.UserUnitId < elem.UserUnitId) {
						result = elem;
					}
				} else {
					result = elem;
				}
			}
		}
		return result;
	}

	private void SetTapAction()
	{
		foreach(UnitListGridItem item in m_unitItems) {
			item.SetTapAction(OnClickSelect, GoToDetail);
		}
		m_unit.SetTapAction(OnClickBase, GoToDetail);
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		if(m_returnState == SceneManager.eScreenState.UnitDetailMenu)
		{
			// Going back to the detail screen needs both its unit and return data to be set;
			// otherwise the return goes to the unit menu.
			if (false == SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("UnitDetail") || false == SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("ReturnBack"))
			{
				m_returnState = SceneManager.eScreenState.UnitMenu;
			}

		}

		ScreenTransitions(m_returnState, true);
		m_detailReserveDict.Clear();
	}
		
	public void GoToDetail(object param)
	{
		SetNextPreLoadList();
		// Only items carrying unit data open the detail screen; an empty slot does nothing.
		UserUnitListData data = ((UnitListGridItem)param).m_param as UserUnitListData;
		if (null != data) {
			m_isReturn = true;
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("UnitDetail", data);
			ScreenTransitions(SceneManager.eScreenState.UnitDetailMenu, true);

			// After a detail visit, the return button leads to the unit menu instead of the detail
			// screen.
			if (m_returnState == SceneManager.eScreenState.UnitDetailMenu)
			{
				m_returnState = SceneManager.eScreenState.UnitMenu;
			}
			m_isMove = true;
		}
	}

	private void SetNextPreLoadList()
	{
		// Tells the detail screen to come back here and which screens to preload.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ReturnBack", m_ScreenNo);
		List<int> preLoadList = new List<int>();
		for (int i = 0; i < m_PreLoadList.Count; i++) {
			preLoadList.Add(m_PreLoadList[i]);
		}
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad", preLoadList);
	}

	public void OnClickBase(object param)
	{
		GoToBaseSelect();
	}

	public void GoToBaseSelect()
	{
		// Hands over the current base and preload list to the base-selection screen; the reserve
		// is cleared because the base may change.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", m_baseData);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad2", m_PreLoadList);
		ScreenTransitions(SceneManager.eScreenState.UnitSelectBaseGradeUpMenu, true);
		m_isMove = true;
		m_detailReserveDict.Clear();
	}

	public void GoToSelect()
	{
	}

	public void OnClickSelect(object param)
	{
		OokamiSoundManager.PlaySeOk();

        // A base already at its grade-up count limit cannot take a material, so a popup is shown
        // instead of opening selection.
        if (m_baseData.SoulUpCnt == m_baseData.SoulUpCntMax)
        {
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_GradeUpMatError"), null);
            return;
        }

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", m_baseData);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PreLoad2", m_PreLoadList);
		// Current selections are passed on so the selection screen can show them.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpUnit", m_selectedData);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GradeUpFood", m_selectedFood);
		ScreenTransitions(SceneManager.eScreenState.UnitSelectMultiGradeUpMenu, true);
		m_isMove = true;
		m_detailReserveDict.Clear();
	}

	public void OnClickRunGradeUp()
	{
		OokamiSoundManager.PlaySeOk();

		// The affordability check uses the cost shown: the grade-up rate's coin for the base's
		// rarity, from the "0" entry when the base's own entry is missing.
		MasterSoulUpRate.MasterSoulUpRateData soulup = MasterSoulUpRate.Get(m_baseData.MasterData.soulup_cd.ToString()) ?? MasterSoulUpRate.Get(0.ToString());
		// Coins short of the cost stop the run with an error popup.
		if (soulup.GetSoulupRateParam(m_baseData.Rarity).coin > SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoin()) {
			OokamiSoundManager.PlaySeOneShot(eSeId.Common2_Pop_Up_Error);
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(null, TextGetter.Get("PopupMessage_ErrorCoin"), null, TextGetter.Get(TextGetter.eTag.Common_Ok));
			return;
		}
		int msgID = CheckUnit ();
		if (msgID == 0) {
			RunApi();
		} else {
			// Warnings need a yes from the player; the message key gets the code as suffix, e.g.
			// "PopupMessage_GradeUpMatAlert2".
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_GradeUpMatAlert"), TextGetter.Get("PopupMessage_GradeUpMatAlert" + (msgID)), () => {
				RunApi();
				return true;
			});
		}
	}

	/// <summary>
	/// 解放条件チェック
	/// </summary>
	/// <returns>0:OK / それ以外:エラー</returns>
	private int CheckUnit ()
	{
		// Code 1 (material has grade-ups) is checked before code 2 (material out-levels the base),
		// so only one warning is shown.
		if (null != m_selectedData) {
			if (m_selectedData.SoulUpCnt > 0) {
				return 1;
			}
			if (m_baseData.Level < m_selectedData.Level) {
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// api実行
	/// </summary>
	private void RunApi ()
	{
		// Sends the material unit id with item 0, or unit 0 with the food item id.
		new NetworkAPI_CompositeSoulup().Run(m_baseData.UserUnitId, m_selectedData != null ? m_selectedData.UserUnitId : 0, m_selectedData != null ? 0 : m_selectedFood.m_ItemId, OnSuccessAPI);
	}

	protected override void CompleteScreenOutHandler(OnComplete _callback)
	{
		base.CompleteScreenOutHandler(_callback);
		// Leaving without one of this screen's own navigation methods drops the reserved
		// selections.
		if (!m_isMove) {
			m_detailReserveDict.Clear();
		}
	}

	private void OnSuccessAPI(NetworkAPI_Base api)
	{
		//音色の更新
		VoiceManager.AllRemoveVoice ();
		// Voices are cleared and reloaded for the base unit.
		VoiceManager.AllReleaseResource ();
		SoundManager.AllRemoveSe ();
		VoiceManager.LoadResource (m_baseData.UnitId, VoiceManager.eVoiceType.OTHER, true);

		PowerUpParam powerUpParam = ((NetworkAPI_CompositeSoulup)api).GetPowerUpParam ();
		SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PowerUpResult", powerUpParam);
		// Saves the base id for this screen, which OnEnable reads when no base is handed over.
		SingletonMonoBehaviour<PlayerManager> .Instance.GetMyData().SetBaseUnitId(m_baseData.UserUnitId, m_ScreenNo);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("BaseUnit", m_baseData);

		if(m_selectedData != null)
		{
			UserUnitListData listData = m_selectedData;
			// The consumed unit is removed from local player data as well.
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnit(listData);
		}

		// The consumed unit or food item is passed as "EffectList" to the result screen.
		List<object> list = new List<object>();
		if (m_selectedData != null) {
			list.Add(m_selectedData);
		} else {
			list.Add(m_selectedFood);
		}

		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData ("EffectList", list);
		ScreenTransitions(SceneManager.eScreenState.UnitPreResultGradeUpMenu, true, false);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData ("PreLoad2", m_PreLoadList);
		m_isMove = true;
		m_detailReserveDict.Clear();
		// Coming back after a grade-up leads to the unit menu.
		m_returnState = SceneManager.eScreenState.UnitMenu;
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Unit_TitleBarText_UnitGradeUp");
	}
}
