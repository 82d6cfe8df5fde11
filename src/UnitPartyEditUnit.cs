/*
 * Drives a party-editing screen with a wall layout and a shot layout that both edit one UserParty.
 * Init stores the callbacks and fills WallWidgets and ShotWidgets, which share cost tracking and
 * the CheckAddUnit rule through InitializerUnits. Drop and swap callbacks on the slot widgets
 * write changes back into that party, refresh the cost and count labels, and fire the changed
 * callback. Auto-edit fills a clone of the party greedily from the player's visible units, copies
 * the chosen slots into the live party and reinitialises both widget groups. Other handlers rename
 * the party over the network, use an item to raise the max costs, and tween the movable root
 * between the two layouts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 編成ユニットコントロール
/// </summary>
public class UnitPartyEditUnit : MonoBehaviour
{
	/// <summary>
	/// Selects which cost InitializerUnits reads from UserParty: Wall reads the Wall cost and Shot
	/// reads the Bullet cost.
	/// </summary>
	public enum ePartyType
	{
		Wall = 0,
		Shot,
	}
	
	/// <summary>
	/// ChangeLayout sets this by casting 0 or 1, so Wall must stay first and Shot second.
	/// </summary>
	enum eState
	{
		Wall,
		Shot,
	}
	
	/// <summary>
	/// Master item ids used by OnClickWallCostUp and OnClickShotCostUp; the scene code below is
	/// sent as use_scene_cd when an item is used.
	/// </summary>
	const int ITEM_NIGHTS_CRYSTAL_MSTID			= 128;
	const int ITEM_SLAYER_CRYSTAL_MSTID			= 124;
	const int ITEM_BOOST_UNIT_PARTY_SCENECODE	= 4;
	/// <summary>
	/// ShowItemBoostDialog stores these so SuccessItemUse, which runs later from the network
	/// callback, can reuse the title and party type name in its result popup.
	/// </summary>
	string m_boostDialogTitle	= string.Empty;
	string m_unitPartyTypeName	= string.Empty;

	//=========================================================
	//プロパティ
	//=========================================================
	/// <summary>
	/// カメラ移動フラグ
	/// </summary>
	public bool m_isMoving { get; private set; }

	/// <summary>
	/// ドラッグ中フラグ
	/// </summary>
	public bool m_isDraging { get; private set; }

	/// <summary>
	/// Init puts the leader in slot 0 of m_wallUnits and wall index i in slot i + 1, so callers
	/// such as RemoveUnit add one to a wall index.
	/// </summary>
	[System.Serializable]
	public class WallWidgets : InitializerUnits
	{
		public UILabel m_skillName;
		public UnitPartyWallUnit[] m_wallUnits = new UnitPartyWallUnit[OokamiConst.CNT_PARTY_BULLET_LENGTH + 1];
		public System.Action<UserUnitListData> m_unitListData;
		public System.Action m_setUnitTutorial;
		/// <summary>
		/// The cost comes from the party's Wall cost and the cap from the user's wall max cost.
		/// Every slot gets the same drag callbacks plus CheckAddUnit, SetWallUnit and
		/// ReplaceWallUnit, so drops on any slot resolve through those methods. Empty wall entries
		/// are hidden. Slot 0 is shown even with no leader.
		/// </summary>
		public void Init(MyUserData data, UserParty party, System.Action<int, bool> onIconChange, System.Action unitChanged, System.Action<UnitPartyWallUnit> selectUnit, System.Action OnDragStart, System.Action<GameObject> OnDragRelease)
		{
			InitBase(party, party.GetCost(UserParty.ePartyType.Wall), data.UserWallMaxCost, onIconChange, ePartyType.Wall, unitChanged);

			// The leader skill is looked up with the leader's ActiveSkillId as a string key. "-"
			// is shown when there is no leader or the lookup returns null.
			MasterLeaderSkill.MasterLeaderSkillData skillData = null;
			if (party.GetLeaderUnit() != null)
			{
				skillData = MasterLeaderSkill.Get(party.GetLeaderUnit().ActiveSkillId.ToString());
			}

			if (skillData == null)
			{
				OokamiUtil.SetLabelS(m_skillName, "-");
			}
			else
			{
				OokamiUtil.SetLabelS(m_skillName, skillData.leader_skill_name);
			}

			//選択ユニット(必ず表示)
			m_wallUnits[0].Init(party.GetLeaderUnit());
			m_wallUnits[0].InitDragDropFunc(OnDrop, OnDragStart, OnDragRelease, party);
			m_wallUnits[0].SetSelectUnitListener(selectUnit);
			m_wallUnits[0].SetFunc(CheckAddUnit, SetWallUnit, ReplaceWallUnit);

			UserUnitListData[] WallUnitList = party.GetWallUnitArray();

			for (int i = 0; i < OokamiConst.CNT_PARTY_WALL_LENGTH; ++i)
			{
				m_wallUnits[i + 1].Init(WallUnitList[i]);
				m_wallUnits[i + 1].InitDragDropFunc(OnDrop, OnDragStart, OnDragRelease, party);
				m_wallUnits[i + 1].SetActive(WallUnitList[i] != null);
				m_wallUnits[i + 1].SetSelectUnitListener(selectUnit);
				m_wallUnits[i + 1].SetFunc(CheckAddUnit, SetWallUnit, ReplaceWallUnit);
			}
		}

		private void OnSelectUnit(UnitPartyWallUnit unit)
		{
		}

		void OnDrop(IconListGridItem icon, UnitListGridItem original, UnitListGridItem clone)
		{
		}

		/// <summary>
		/// Swaps the units held by the dragged slot and the slot found by GetWallUnit, then writes
		/// both slot indices back into the party. The leader skill label is recomputed because the
		/// swap can involve the leader slot. After that the cost is refreshed and the changed
		/// callback fires.
		/// </summary>
		public void ReplaceWallUnit(UnitPartyWallUnit drag, int surface)
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);

			// Kept before drag.Init overwrites drag.m_param, so the surface slot can receive the
			// dragged unit.
			UserUnitListData tmpData = drag.m_param;

			// surface is a UserUnitId, not a slot index, and is resolved by scanning the slots.
			UnitPartyWallUnit surfaceData = GetWallUnit(surface);

			//いれかえていく
			drag.Init(surfaceData.m_param);
			if (surfaceData != null)
			{
				//reset drag unit
				surfaceData.Init(tmpData);
			}
			m_party.SetWallUnit(surfaceData.m_param, drag.m_index);
			m_party.SetWallUnit(drag.m_param, surfaceData.m_index);

			MasterLeaderSkill.MasterLeaderSkillData skillData = null;
			if (m_party.GetLeaderUnit() != null)
			{
				skillData = MasterLeaderSkill.Get(m_party.GetLeaderUnit().ActiveSkillId.ToString());
			}
			OokamiUtil.SetLabelS(m_skillName, skillData == null ? "-" : skillData.leader_skill_name);

			UpdateCost();
			if (m_unitChanged != null)
			{
				m_unitChanged();
			}
		}

		/// <summary>
		/// Scans every slot, leader slot included, skipping empty ones. Returns the first slot
		/// whose unit has this UserUnitId, or null when no slot holds it.
		/// </summary>
		public UnitPartyWallUnit GetWallUnit(int UserUnitId)
		{
			foreach (UnitPartyWallUnit unit in m_wallUnits)
			{
				if (unit.m_param == null)
				{
					continue;
				}

				if (unit.m_param.UserUnitId == UserUnitId)
				{
					return unit;
				}
			}
			return null;
		}

		/// <summary>
		/// SetWallUnit calls this callback only while TutorialManager reports a tutorial.
		/// </summary>
		public void SetOnSetUnit(System.Action callback)
		{
			m_setUnitTutorial = callback;
		}
		/// <summary>
		/// Commits the slot's current m_param into the party at the slot's m_index and recalculates
		/// the cost. The icon callback receives the unit id and false. A null m_param clears that
		/// party entry and skips the icon callback. The leader label is refreshed last because the
		/// committed slot may be the leader.
		/// </summary>
		public void SetWallUnit(UnitPartyWallUnit unit)
		{
			//---------------------------------
			// チュートリアル対応
			// ユニットを選択するボタンを押せなくするためを
			// ユニットをセットした時にコールバックする
			//---------------------------------
			if(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial &&
				m_setUnitTutorial != null)
			{
				m_setUnitTutorial();
			}

			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);

			m_party.SetWallUnit(unit.m_param, unit.m_index);
			UpdateCost();
			if (unit.m_param != null)
			{
				m_onIconChange(unit.m_param.UserUnitId, false);
			}
			if (m_unitChanged != null)
			{
				m_unitChanged();
			}

			MasterLeaderSkill.MasterLeaderSkillData skillData = null;
			if (m_party.GetLeaderUnit() != null)
			{
				skillData = MasterLeaderSkill.Get(m_party.GetLeaderUnit().ActiveSkillId.ToString());
			}
			OokamiUtil.SetLabelS(m_skillName, skillData == null ? "-" : skillData.leader_skill_name);
		}
	}

	/// <summary>
	/// Slot i of m_shotUnits maps to bullet index i with no leader offset. m_lblTopLabels must hold
	/// at least five labels for UpdateNum.
	/// </summary>
	[System.Serializable]
	public class ShotWidgets : InitializerUnits
	{
		public UILabel m_partyName;
		public GameObject m_icon;

		public UnitPartyBulletUnit[] m_shotUnits = new UnitPartyBulletUnit[OokamiConst.CNT_PARTY_BULLET_LENGTH];

		public UILabel[] m_lblTopLabels;

		/// <summary>
		/// Uses the party's Bullet cost and the user's shot max cost. The marker icon moves by
		/// party index: index 2 gives x = -70 + 56 = -14. The slot loop runs over the full bullet
		/// array, so m_shotUnits must be at least that long. Null entries are hidden.
		/// </summary>
		public void Init(MyUserData data, UserParty party, System.Action<int, bool> onIconChange, System.Action unitChanged, System.Action OnDragStart, System.Action<GameObject> OnDragRelease)
		{
			InitBase(party, party.GetCost(UserParty.ePartyType.Bullet), data.UserShotMaxCost, onIconChange, ePartyType.Shot, unitChanged);

			m_icon.transform.SetPosX(-70 + 28 * party.index);// iconのLocalPosition.x

			// UpdateNum reads m_party, so it must run after InitBase has assigned the party.
			UpdateNum();
			UserUnitListData[] ShotUnitList = party.GetBulletUnitArray();

			for (int i = 0; i < ShotUnitList.Length; ++i)
			{
				m_shotUnits[i].InitDragDropFunc(OnDrop, OnDragStart, OnDragRelease);
				// Init
				m_shotUnits[i].Init(ShotUnitList[i]);
				m_shotUnits[i].SetActive(ShotUnitList[i] != null);
				// FuncInit
				m_shotUnits[i].SetFunc(CheckAddUnit, SetShotUnit, ReplaceShotUnit);
			}
		}
		/// <summary>
		/// 攻撃力
		/// 壁割
		/// 本体割
		/// 両方
		/// ゲージ
		/// </summary>
		void UpdateNum()
		{
			// Sums each bullet unit's Atk with both cores, and counts unit_shot_type_cd values 1
			// to 4 into the counters shown on labels 1 to 4. Any other code adds only to attack.
			// Example: units with Atk 100 (type 1) and 150 (type 4) show "250", "×1", "×0", "×0",
			// "×1".
			int AttackPower = 0, CountWallCrack = 0, CountBodyCrack = 0, CountBothCrack = 0, CountGaugeCrack = 0;
			List<UserUnitListData> UnitList = m_party.GetBulletUnitList();
			for (int i = 0, Capacity = UnitList.Count; i < Capacity; i++)
			{
				UserUnitListData unit = UnitList[i];
				AttackPower += unit.GetStatus(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both);
				switch (unit.MasterData.unit_shot_type_cd)
				{
					case 1: CountWallCrack++; break;
					case 2: CountBodyCrack++; break;
					case 3: CountBothCrack++; break;
					case 4: CountGaugeCrack++; break;
				}
			}

			OokamiUtil.SetLabelS(m_lblTopLabels[0],	AttackPower.ToString());	// 攻撃力
			OokamiUtil.SetLabelS(m_lblTopLabels[1],	"×" + CountWallCrack);		// 城割力
			OokamiUtil.SetLabelS(m_lblTopLabels[2],	"×" + CountBodyCrack);		// 本丸割力
			OokamiUtil.SetLabelS(m_lblTopLabels[3],	"×" + CountBothCrack);		// 両方割力
			OokamiUtil.SetLabelS(m_lblTopLabels[4],	"×" + CountGaugeCrack);		// ゲージ割力
		}

		/// <summary>
		/// Both arguments are slot components. Their units are swapped and each slot is written
		/// back at its own m_index with the flag true. Only the counts label is refreshed here; the
		/// cost label is left as it is.
		/// </summary>
		public void ReplaceShotUnit(UnitPartyBulletUnit drag, UnitPartyBulletUnit surface)
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);

			// Saved before drag.Init replaces drag.m_param with the surface's unit.
			UserUnitListData tmpData = drag.m_param;

			UnitPartyBulletUnit surfaceData = surface;

			//いれかえていく
			drag.Init(surfaceData.m_param);
			if (surfaceData != null)
			{
				//reset drag unit
				surfaceData.Init(tmpData);
			}
			m_party.SetBulletUnit(surfaceData.m_param, surfaceData.m_index, true);
			m_party.SetBulletUnit(drag.m_param, drag.m_index, true);

			UpdateNum();

			if (m_unitChanged != null)
			{
				m_unitChanged();
			}
		}

		/// <summary>
		/// Same scan as GetWallUnit: skips empty slots, returns the first match or null.
		/// </summary>
		public UnitPartyBulletUnit GetShotUnit(int UserUnitId)
		{
			foreach (UnitPartyBulletUnit unit in m_shotUnits)
			{
				if (unit.m_param == null)
				{
					continue;
				}

				if (unit.m_param.UserUnitId == UserUnitId)
				{
					return unit;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes the slot into the party with the flag false, unlike the swap and auto-edit paths,
		/// which pass true. The icon callback receives 0 rather than the unit id. UpdateNum runs
		/// last so the counts include the new unit.
		/// </summary>
		public void SetShotUnit(UnitPartyBulletUnit unit)
		{
			OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Unit_Composition, 0.0f, 0.0f);

			m_party.SetBulletUnit(unit.m_param, unit.m_index, false);
			UpdateCost();
			m_onIconChange(0, false);
			if (m_unitChanged != null)
			{
				m_unitChanged();
			}

			UpdateNum();
		}

		/// <summary>
		/// original is the dragged item and gridItem is the slot it landed on. A null target, or a
		/// drop onto the same unit, is ignored. CheckAddUnit gets the target's unit id, or -1 when
		/// the target slot is empty. Results 0 and -1 both take the placement branch, 2 swaps, and
		/// any other result does nothing.
		/// </summary>
		void OnDrop(IconListGridItem gridItem, UnitListGridItem original, UnitListGridItem clone)
		{
			int drag_behaviour = original.m_user_unit_id;
			if (null == gridItem)
			{
				return;
			}
			if (drag_behaviour == gridItem.m_user_unit_id)
			{
				return;
			}

			UnitListGridItem drag = original;
			int result = CheckAddUnit(original.m_user_unit_id, gridItem.m_param == null ? -1 : gridItem.m_param.UserUnitId);
			if (result <= 0)
			{
				drag.SetEnableIcon(false);

				// The target slot is loaded with the dragged unit, looked up from player data by
				// id, and then committed through SetShotUnit.
				UnitPartyBulletUnit surface = gridItem.GetComponent<UnitPartyBulletUnit>();
				surface.m_param = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(drag_behaviour);
				surface.Init(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(drag.m_user_unit_id));
				SetShotUnit(surface);
			}
			else if (result == 2)
			{
				// In the swap branch the drop target acts as the dragged slot and the original
				// item's slot acts as the surface.
				UnitPartyBulletUnit surface = original.GetComponent<UnitPartyBulletUnit>();
				ReplaceShotUnit(gridItem.GetComponent<UnitPartyBulletUnit>(), surface);
			}
		}
	}

	/// <summary>
	/// Holds the party reference, cost, cap, type and callbacks shared by both widget groups.
	/// Subclasses call InitBase before anything that reads m_party.
	/// </summary>
	[System.Serializable]
	public class InitializerUnits
	{
		public UILabel m_costMax;
		public UILabel m_cost;
		public UILabel m_costBar;
		public UILabel m_costText;

		public GameObject m_topLayout;

		protected UserParty m_party;
		protected int m_currentCost;
		protected int m_currentCostMax;
		protected ePartyType m_type;

		protected System.Action<int, bool> m_onIconChange;
		protected System.Action m_unitChanged;

		/// <summary>
		/// Null callbacks leave the stored ones in place. This lets AutoEdit2 re-run Init with
		/// nulls and keep the callbacks from the first Init. The cost label passes max + 1 as the
		/// limit to GetLimitOverText.
		/// </summary>
		protected void InitBase(UserParty party, int cost, int max, System.Action<int, bool> onIconChange, ePartyType type, System.Action changed)
		{
			m_party = party;
			m_currentCost = cost;
			m_currentCostMax = max;
			if (onIconChange != null)
			{
				m_onIconChange = onIconChange;
			}
			if (changed != null)
			{
				m_unitChanged = changed;
			}
			m_type = type;

			//---ラベル更新---
			OokamiUtil.SetLabelS(m_cost, OokamiUtil.GetLimitOverText(m_currentCostMax + 1, m_currentCost, UtilColor.Red));
			OokamiUtil.SetLabelS(m_costMax, m_currentCostMax.ToString());
			OokamiUtil.SetLabelS(m_costBar, TextGetter.Get("Unit_Party_Btn_Label_CostBar"), UtilColor.White);
			OokamiUtil.SetLabelS(m_costText, TextGetter.Get("Unit_Party_Btn_Label_CostText"));
		}

		/// <summary>
		/// Re-reads the current cost from the party, then checks whether max &gt;= current + cost -
		/// baseUnitCost. Example: max 30, current 25, adding cost 8 in place of a cost-4 unit gives
		/// 29, so it passes; with no base unit it gives 33 and fails.
		/// </summary>
		bool CheckAdd(int cost, int baseUnitCost = 0)
		{
			if (m_type == ePartyType.Wall)
			{
				m_currentCost = m_party.GetCost(UserParty.ePartyType.Wall);
			}
			else if (m_type == ePartyType.Shot)
			{
				m_currentCost = m_party.GetCost(UserParty.ePartyType.Bullet);
			}
			return (m_currentCostMax >= m_currentCost + cost - baseUnitCost);
		}

		/// <summary>
		/// Re-reads the cost from the party rather than tracking deltas, so it stays correct after
		/// any number of SetWallUnit or SetBulletUnit calls.
		/// </summary>
		public void UpdateCost()
		{
			if (m_type == ePartyType.Wall)
			{
				m_currentCost = m_party.GetCost(UserParty.ePartyType.Wall);
			}
			else if (m_type == ePartyType.Shot)
			{
				m_currentCost = m_party.GetCost(UserParty.ePartyType.Bullet);
			}
			OokamiUtil.SetLabelS(m_cost, OokamiUtil.GetLimitOverText(m_currentCostMax + 1, m_currentCost, UtilColor.Red));
		}

		/// <summary>
		/// Reads the new cap from player data, for example after SuccessItemUse changes it, and
		/// stores it in m_currentCostMax. UpdateCost runs last, so the white cost label set above
		/// is rewritten against the new cap.
		/// </summary>
		public void UpdateCostMaxLabel()
		{
			if (m_type == ePartyType.Wall)
			{
				OokamiUtil.SetLabelS(m_costMax, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost.ToString());
				OokamiUtil.SetLabelS(m_cost, m_currentCost.ToString(), UtilColor.White);

				m_currentCostMax = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost;
			}
			else if (m_type == ePartyType.Shot)
			{
				OokamiUtil.SetLabelS(m_cost, m_currentCost.ToString(), UtilColor.White);
				OokamiUtil.SetLabelS(m_costMax, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost.ToString());

				m_currentCostMax = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost;
			}

			UpdateCost();
		}

		/// <summary>
		/// 追加可能ならば"0"
		/// コスト超過ならば"-1"
		/// 編成済みならばユニットの存在チェック結果
		/// </summary>
		public int CheckAddUnit(int userUnitId, int basedUnitId)
		{
			UserUnitListData unit	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(userUnitId);
			UserUnitListData self	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(basedUnitId);
			int cost				= unit.MasterData.unit_cost;
			int CheckResult			= 0;

			if (userUnitId != 0)
			{
				CheckResult = m_party.CheckExistUnit(userUnitId);	// ユニットの存在チェック
			}
			
			if (CheckResult == 0)
			{
				if (!CheckAdd(cost, self == null ? 0 : self.MasterData.unit_cost))
				{
					return -1;
				}
			}
			return CheckResult;
		}
	}

	[SerializeField]
	GameObject		m_movableObject;
	[SerializeField]
	GameObject		m_topLayout;

	[SerializeField]
	UIButton		m_BtnAuto;
	[SerializeField]
	UIButton		m_BtnAbility;
	[SerializeField]
	UILabel			m_lblBtnAuto;
	[SerializeField]
	UILabel			m_lblBtnAbility;

	[SerializeField]
	UILabel			m_lblDescSkill;

	[SerializeField]
	UIPanel			m_SoftPanel;
	[SerializeField]
	GameObject		m_rootWallBullet;
	/// <summary>
	/// Both groups receive the same UserParty reference in InitParty, so edits through either group
	/// change m_party.
	/// </summary>
	public WallWidgets m_wall;
	public ShotWidgets m_shot;

	eState				m_state;
	GameObject			m_DraggingCloneParent;
	System.Action<bool>	m_changeCallback;
	System.Action		m_autoEditCallback;
	TweenPosition		m_twPosition;
	TweenRotation		m_twRotation;
	/// <summary>
	/// Set by OnClickAutoSet and passed as the OK callback of the auto-edit result popup.
	/// </summary>
	System.Func<bool>	m_TutorialClickCallback;
	bool				m_isTutorial;

	[SerializeField]
	UILabel m_partyName;

	/// <summary>
	/// The live party that every edit writes into. Auto-edit builds a clone and copies its slots
	/// back here.
	/// </summary>
	public UserParty m_party
	{
		get;
		private set;
	}

	// Use this for initialization
	void Awake()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// callback fires from ChangeLayoutPosFinish, and autoEdit is called unconditionally by
	/// AutoEdit2, so it must not be null. ObjPosChange adds offsets to the current positions, so
	/// every call to Init shifts the buttons again.
	/// </summary>
	public void Init(UserParty party, System.Action<bool> callback, System.Action<object> detail, System.Action<int, bool> SetActiveIcons, System.Action changed, System.Action autoEdit, System.Action<UnitPartyWallUnit> selectUnit )
	{
		MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		m_changeCallback	= callback;
		m_autoEditCallback	= autoEdit;
		InitParty(data, party, SetActiveIcons, changed, selectUnit);

		OokamiUtil.SetLabelM(m_partyName, party.GetPartyName());
		OokamiUtil.SetLabelS(m_lblBtnAuto, TextGetter.Get("Unit_Party_Btn_Label_AutoEdit"), UtilColor.White);
		OokamiUtil.SetLabelS(m_lblBtnAbility, TextGetter.Get("Unit_Party_Btn_Label_Ability"), UtilColor.White);
		OokamiUtil.SetLabelSS(m_lblDescSkill, TextGetter.Get("Unit_Party_Label_DescSkill"), UtilColor.White);

		ObjPosChange();
	}

	/// <summary>
	/// ドラッグ開始処理
	/// </summary>
	private void OnDragStart()
	{
		// Set by the drag-start callback handed to every slot, so other code can see that a drag
		// is in progress.
		m_isDraging = true;
	}

	/// <summary>
	/// ドラッグ終了処理
	/// </summary>
	private void OnDragRelease( GameObject obj)
	{
		m_isDraging = false;
	}

	/// <summary>
	/// Both groups receive the same icon and changed callbacks. Only the wall group gets
	/// selectUnit.
	/// </summary>
	public void InitParty(MyUserData myData, UserParty party, System.Action<int, bool> SetActiveIcons, System.Action changed, System.Action<UnitPartyWallUnit> selectUnit)
	{
		m_party = party;
		m_wall.Init(myData, party, SetActiveIcons, changed, selectUnit, OnDragStart, OnDragRelease);
		m_shot.Init(myData, party, SetActiveIcons, changed, OnDragStart, OnDragRelease);
	}

	/// <summary>
	/// Runs after AutoEdit2. It waits 0.2 s, then shows a result message whose key ends with the
	/// button index, e.g. "Message_AutoEditResult1" for wall. Outside the tutorial the click
	/// callback is cleared, so the popup gets null. It also closes the indicator that AutoEdit2
	/// opened.
	/// </summary>
	IEnumerator AutoEditProc( int btn)
	{
		yield return new WaitForSeconds(0.2f);

		//チュートリアルじゃなかったらクリックコールバックを
		//クリアしておく
		if(!m_isTutorial)
		{
			m_TutorialClickCallback = null;
		}

		string message = TextGetter.Get("Message_AutoEditResult" + (int)btn);
		//メッセージボックス
		SingletonMonoBehaviour<MenuManager>.Instance
			.ShowPopupOneBtnPlane(
								  TextGetter.Get("PopupTitle_AutoEdit"),
								  message,
								  m_TutorialClickCallback,
								  TextGetter.Get(TextGetter.eTag.Common_Ok),
								  BaseDialog.eTextAnchor.Center,
								  false );

		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	//===============================================
	// UI定義関数
	//===============================================
	/// <summary>
	/// 自動編成ボタンを押したらコールされる
	/// </summary>
	public void OnClickAutoSet(System.Func<bool> callback = null)
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		m_TutorialClickCallback = callback;

		// チュートリアル中かどうか
		m_isTutorial = false;
		if (null != SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("TutorialNextEditUnit", true))
		{
			m_isTutorial = true;
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
			TextGetter.Get("PopupTitle_AutoEdit"),
			TextGetter.Get("PartyEditTitle_AutoEditSelect"),
			new string[]{
				TextGetter.Get("PartyEdit_AutoEditAll"),
				TextGetter.Get("PartyEdit_AutoEditWall"),
				TextGetter.Get("PartyEdit_AutoEditShot"),
				},
			delegate(int idx, string result)
			{
				AutoEdit2(idx);
				return true;
			}
			, -1
			, -1
			,m_isTutorial
			);
	}

	//名前の変更
	int m_code;
	/// <summary>
	/// Returning false from the input callback keeps the input popup open. An empty name shows an
	/// error, and an unchanged name closes the popup. Otherwise the name is sent to the server and
	/// the popup stays open until the success or error handler closes it through m_code.
	/// m_tmpPartyName holds the pending name until then.
	/// </summary>
	public void OnClickNameChange()
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		m_code = SingletonMonoBehaviour<MenuManager>.Instance.ShowInputPopup(
											   string.Empty,
											   string.Empty,
											   TextGetter.Get("PopupMessage_PartyNameEdit"),
											   m_party.GetPartyName(),
											   TextGetter.Get(TextGetter.eTag.Common_Ok),
											   text =>
											   {
												   if (string.IsNullOrEmpty(text))
												   {
													   SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("PopupMessage_PartyNameSettingError"), null, null, BaseDialog.eTextAnchor.Center, false);
													   return false;
												   }

												   //変更してない時はこのまま入力ポップアップを終了
												   if (m_party.GetPartyName() == text)
												   {
													   return true;
												   }

												   m_tmpPartyName = text;

												   //通信開始
												   new NetworkAPI_DeckNameUpdate().Run(
													   m_party.PartyId,
													   m_tmpPartyName,
													   OnSuccessNameUpdate,
													   OnErrorNameUpdate
													);

												   return false;
											   },
											   OokamiConst.CNT_STRING_LENGTH_PARTY,
											   true,
											   OokamiUtil.eInputOption.RemoveAll,
											   null,
											   true
											   );
	}

	/// <summary>
	/// 編成名変更成功
	/// </summary>
	public void OnSuccessNameUpdate( NetworkAPI_Base api )
	{
		//編成ポップアップは開いてたまま
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( m_code);
		//編成名書き換え
		OokamiUtil.SetLabelM(m_partyName, m_tmpPartyName);
		// The name is applied locally only after the server has accepted it.
		m_party.SetPartyName( m_tmpPartyName);
		m_tmpPartyName = null;
	}


	/// <summary>
	/// 編成名変更失敗
	/// </summary>
	public void OnErrorNameUpdate( NetworkAPI_Base api )
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( m_code);
		m_tmpPartyName = null;
	}

	string m_tmpPartyName;

	/// <summary>
	/// アビリティ一覧ボタンを押したらコールされる
	/// </summary>
	public void OnClickAbilityList()
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupAbilityList(m_party.GetUnitList().ToArray());
	}

	/// <summary>
	/// Hands the party and the currently shown layout to the multi-select screen through transfer
	/// data, then switches screens.
	/// </summary>
	public void OnClickMultiSelect()
	{
		OokamiSoundManager.PlaySeOk(0.0f);
		
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("PartyData", m_party);
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsWall", m_state == eState.Wall);
		SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.UnitSelectMultiMenu, true, false);
	}

	public void UpdateCost()
	{
		m_wall.UpdateCost();
		m_shot.UpdateCost();
	}


	/// <summary>
	/// Clicks during a running tween are ignored unless imediate is set. The animated path tweens
	/// the root over 0.5 s to y 0 for wall or 1136 for shot. Its finish message clears m_isMoving
	/// through ChangeLayoutPosFinish. The immediate path stops both tweens, jumps, shows the wall
	/// top layout and clears the flag. m_state is set at once in both paths, so IsWall reports the
	/// target before the tween ends.
	/// </summary>
	public void ChangeLayout(bool toWall, bool imediate = false)
	{
		if (m_isMoving == false || imediate)
		{
			if (imediate == false)
			{
				// twPosition 取得
				TweenPosition twPosition = UITweener.Begin<TweenPosition>(m_movableObject, 0.5f);
				twPosition.enabled = false;

				// 目標位置設定
				Vector3 to = Vector3.zero;
				to.y = toWall ? 0 : 1136;

				twPosition.from = m_movableObject.transform.localPosition;
				twPosition.to = to;
				twPosition.method = UITweener.Method.EaseInOut;

				// 作成されたら起動
				twPosition.enabled           = true;
				// 終了イベント設定
				twPosition.eventReceiver     = gameObject;
				// Resolved by method name, so it must match ChangeLayoutPosFinish.
				twPosition.callWhenFinished  = "ChangeLayoutPosFinish";

				m_twPosition = twPosition;

				m_isMoving = true;
			}
			else
			{
				// twPosition があるなら動きを止める
				if (m_twPosition != null)
				{
					m_twPosition.enabled = false;
				}
				if (m_twRotation != null)
				{
					m_twRotation.enabled = false;
				}

				Vector3 to = Vector3.zero;
				to.y = toWall ? 0 : 1136;

				m_movableObject.transform.SetPos(to);
				m_wall.m_topLayout.SetActive(true);

				m_isMoving = false;
			}
			m_state = (eState)(toWall ? 0 : 1);
		}
		else
		{
			//変化中のClickに関しては無視でいいかな
			return;
		}
	}

	public bool IsWall()
	{
		return m_state == eState.Wall;
	}

	/// <summary>
	/// Only clears the displayed slot; the party data is not touched. Wall indices are shifted by
	/// one because slot 0 is the leader.
	/// </summary>
	public void RemoveUnit( ePartyType type, int index)
	{
		if (type == ePartyType.Wall)
		{
			m_wall.m_wallUnits[index + 1].Init(null);
		}
		else
		{
			m_shot.m_shotUnits[index].Init(null);
		}
	}

	/// <summary>
	/// Runs when the layout tween ends. It clears the moving flag so ChangeLayout accepts clicks
	/// again and reports the new layout.
	/// </summary>
	public void ChangeLayoutPosFinish()
	{
		m_isMoving = false;

		if (m_changeCallback != null)
		{
			m_changeCallback(IsWall());
		}
	}

	/// <summary>
	/// 自動編成二つになる
	/// m_btn : 0-2
	/// </summary>
	void AutoEdit2( int btn)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);

		UserParty	NewParty	= m_party.Clone();
		MyUserData	myData		= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		List<UserUnitListData> rankingList = new List<UserUnitListData>(myData.UnitList);

		// Walks backwards so removing an entry does not skip the next one.
		for( int i = rankingList.Count - 1; 0 <= i; i-- )
		{
			if(!rankingList[i].MasterData.show_flag)
			{
				rankingList.Remove(rankingList[i]);
			}
		}

		//リセット
		if( btn == 0 )// All
		{
			NewParty.SetLeader(null);
			NewParty.ClearWallUnitList();
			NewParty.ClearBulletUnitList();

			//自動編成
			AutoEditAll( ref rankingList, ref NewParty);

			//リセットしたMyDataからすべて再設定
			m_party.SetLeader( null);
			m_party.ClearWallUnitList();
			m_party.ClearBulletUnitList();
		}
		else if( btn == 1 )//Wall
		{
			NewParty.SetLeader(null);
			NewParty.ClearWallUnitList();

			//自動編成
			AutoEditWallAll( ref rankingList, ref NewParty);

			//リセットしたMyDataからすべて再設定
			m_party.SetLeader( null);
			m_party.ClearWallUnitList();
		}
		else if( btn == 2 )//Bullet
		{
			NewParty.ClearBulletUnitList();
			//自動編成
			AutoEditShotAll( ref rankingList, ref NewParty);

			//リセットしたMyDataからすべて再設定
			m_party.ClearBulletUnitList();
		}

		//------------
		//設定
		//------------
		if( btn != 2)
		{
			// Copies every wall index from the clone, including nulls, so slots the clone left
			// empty are also empty in the live party.
			m_party.SetLeader( NewParty.GetLeaderUnit());
			UserUnitListData[] WallUnitList = NewParty.GetWallUnitArray();
			for (int i = 0; i < WallUnitList.Length; i++)
			{
				m_party.SetWallUnit(WallUnitList[i], i);
			}
		}

		if( btn != 1)
		{
			UserUnitListData[] BulletUnitList = NewParty.GetBulletUnitArray();
			for (int i = 0; i < BulletUnitList.Length; i++)
			{
				m_party.SetBulletUnit(BulletUnitList[i], i, true);
			}
		}

		m_wall.Init(myData, m_party, null, null, null, OnDragStart, OnDragRelease);
		m_shot.Init(myData, m_party, null, null, OnDragStart, OnDragRelease);

		m_autoEditCallback();

		StartCoroutine( AutoEditProc(btn));
	}

	/// <summary>
	/// 全てを自動編成する
	/// </summary>
	void AutoEditAll(ref List<UserUnitListData> list, ref UserParty party)
	{
		this.AutoEditLeader(ref list, ref party);
		this.AutoEditShot1(ref list, ref party);
		this.AutoEditWall(ref list, ref party);
		this.AutoEditShot(ref list, ref party);
	}

	/// <summary>
	/// 壁だけ自動編成する
	/// </summary>
	void AutoEditWallAll(ref List<UserUnitListData> list, ref UserParty party)
	{
		this.AutoEditLeader(ref list, ref party);
		this.AutoEditWall(ref list, ref party);
	}

	/// <summary>
	/// ショットだけ自動編成する
	/// </summary>
	void AutoEditShotAll(ref List<UserUnitListData> list, ref UserParty party)
	{
		this.AutoEditShot1(ref list, ref party);
		this.AutoEditShot(ref list, ref party);
	}


	//====================================================
	void AutoEditLeader(ref List<UserUnitListData> list, ref UserParty party)
	{
		list.Sort(delegate(UserUnitListData a, UserUnitListData b)
		{
			return (int)(b.GetTotalPower(true) - a.GetTotalPower(true));
		});
    
		if (m_party.GetLeaderUnit() != null)
		{
			party.SetWallUnit(m_party.GetLeaderUnit(), -1);
			list.Remove(m_party.GetLeaderUnit());
		}
		else
		{
			party.SetWallUnit(list[0], -1);
			list.Remove(list[0]);
		}
	}

	/// <summary>
	/// Sorts by GetTotalPower(false) and puts the first unit that is not a duplicate and whose own
	/// cost fits the shot cap into bullet slot 0. The loop breaks right after the removal, so the
	/// changed indices do not matter.
	/// </summary>
	void AutoEditShot1(ref List<UserUnitListData> list, ref UserParty party)
	{
		if (list.Count > 1)
		{
			list.Sort(delegate(UserUnitListData a, UserUnitListData b)
				{
					return (int)(b.GetTotalPower(false) - a.GetTotalPower(false));
				});
		}

		int max = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost;
		for (int i = 0; i < list.Count; ++i)
		{
			// 重複ユニットがある場合は、スキップ
			if (CheckMstId(party, list[i].UnitId, list[i].MasterData.unit_class_id))
				continue;

			if (max >= list[i].Cost )
			{
				party.SetBulletUnit(list[i], 0, true);
				list.Remove(list[i]);
				break;
			}
		}
	}

	/// <summary>
	/// とりあえずパワー順でユニットを並べる
	/// </summary>
	void AutoEditWall(ref List<UserUnitListData> list, ref UserParty party)
	{
		// 回復タイプを優先して編成に入れる
		// 配置順
		int[] sposition =
		{
			2,
			3,
			1,
			4,
			0,
		};
		int ssPositionIndex = 0;
		// A separate list, so this pass can remove from list without disturbing its own loop.
		List<UserUnitListData> pickUnitByLargeCategoryIdList = list.FindAll(delegate(UserUnitListData a)
		{
			return (a.MasterData.unit_shot_type_cd == 4);
		});
		if (pickUnitByLargeCategoryIdList.Count > 1)
		{
			// 回復が複数いる場合はパワー順にする
			pickUnitByLargeCategoryIdList.Sort(delegate(UserUnitListData a, UserUnitListData b)
				{
					return b.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both)
						- a.GetStatus(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both);
				});
		}
		for (int j = 0; j < pickUnitByLargeCategoryIdList.Count; j++)
		{
			// 重複ユニットがある場合は、スキップ
			if (CheckMstId(party, pickUnitByLargeCategoryIdList[j].UnitId, pickUnitByLargeCategoryIdList[j].MasterData.unit_class_id))
				continue;

			if (CheckWallCost(party, pickUnitByLargeCategoryIdList[j].MasterData.unit_cost))
			{
				party.SetWallUnit(pickUnitByLargeCategoryIdList[j], sposition[ssPositionIndex]);
				ssPositionIndex++;
				list.Remove(pickUnitByLargeCategoryIdList[j]);
				break;
			}
		}

		// パワー順に並べ替え
		if (list.Count > 1)
		{
			list.Sort(delegate(UserUnitListData a, UserUnitListData b)
			{
				return (int)(b.GetTotalPower(true) - a.GetTotalPower(true));
			});
		}
		// The loop runs over a copy because list loses each placed unit inside the loop.
		List<UserUnitListData> copyList = new List<UserUnitListData>(list);
		for (int i = 0; i < copyList.Count; i++)
		{
			// 重複ユニットがある場合は、スキップ
			if (CheckMstId(party, copyList[i].UnitId, copyList[i].MasterData.unit_class_id))
				continue;

			if (CheckWallCost(party, copyList[i].MasterData.unit_cost))
			{
				party.SetWallUnit(copyList[i], sposition[ssPositionIndex]);
				list.Remove(copyList[i]);
				ssPositionIndex++;
				if (ssPositionIndex == 5)
				{
					break;
				}
			}
		}
	}


	// 編成内に存在するかのチェック
	bool CheckMstId(UserParty party, int mstId, int clsId)
	{
		return (party.ContainsMstUnitId(mstId) || party.ContainsUnitClassId(clsId));
	}


	// 編成コストチェック
	bool CheckWallCost(UserParty party, int cost)
	{
		// 最大コスト
		int maxCost = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost;
		// 現在の編成済みの生動力
		int nowCost = party.GetCost(UserParty.ePartyType.Wall);
		// 最大コストから現在の編成済みの生動力を引く（残りのコスト
		int currentCost = maxCost - nowCost;

		// 編成済みユニット数
		int surfaceNum = party.GetWallUnitList().Count + 1; // リーダーを足す
		// 編成可能ユニット数
		int maxSurface = OokamiConst.CNT_PARTY_WALL_LENGTH + 1; // リーダーを足す
		// 残編成数
		int canBeSetNum = maxSurface - (surfaceNum + 1);// 引数のユニットが選んでいる想定なのでさらに引く
		// 残編成数を一番小さいユニットコストで掛けたもの
		int canBeSetNumCost = canBeSetNum * 3;
		// 引数のcostを追加したときのコスト
		bool decCurrentCost = (currentCost - cost) >= canBeSetNumCost;
		// 引数のcostを追加したときのコスト
		bool decMaxCost = maxCost < (nowCost + cost);

		return decCurrentCost && !decMaxCost;
	}


	/// <summary>
	/// Fills from bullet slot 1 because AutoEditShot1 has already taken slot 0. Units that are
	/// duplicates or would push the bullet cost over the shot cap are skipped. Filling stops when n
	/// reaches UserMaxShot, so a value of 4 fills slots 1 to 3. If AutoEditShot1 found no unit,
	/// slot 0 stays empty.
	/// </summary>
	void AutoEditShot(ref List<UserUnitListData> list, ref UserParty party)
	{
		int n = 1;
		if (list.Count > 1)
		{
			list.Sort(delegate(UserUnitListData a, UserUnitListData b)
			{
				return (int)(b.GetTotalPower(false) - a.GetTotalPower(false));
			});
		}


		List<UserUnitListData> copyList = new List<UserUnitListData>(list);
		int max = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost;
		for (int i = 0; i < copyList.Count; i++)
		{
			// 重複ユニットがある場合は、スキップ
			if (CheckMstId(party, copyList[i].UnitId, copyList[i].MasterData.unit_class_id))
				continue;

			if (max < (party.GetCost(UserParty.ePartyType.Bullet) + copyList[i].Cost))
			{
				continue;
			}

			party.SetBulletUnit(copyList[i], n, true);
			list.Remove(copyList[i]);

			//追加が済んだら編成枠を進める
			n++;
			if (n == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserMaxShot)
			{
				return;
			}
		}
	}

	public void OnClickWallCostUp()
	{
		ShowItemBoostDialog( ITEM_NIGHTS_CRYSTAL_MSTID, TextGetter.Get("Unit_TitleBarSide_Knights") );
	}

	public void OnClickShotCostUp()
	{
		ShowItemBoostDialog( ITEM_SLAYER_CRYSTAL_MSTID, TextGetter.Get("Unit_TitleBarSide_Slayer") );
	}

	/// <summary>
	/// A yes/no popup is shown only when the player holds at least one of the item, and its yes
	/// button sends the use request. Otherwise an information popup names the missing item.
	/// </summary>
	public void ShowItemBoostDialog( int ItemMstId, string unitTypeName )
	{
		OokamiSoundManager.PlaySeOk(0.0f);

		m_boostDialogTitle = TextGetter.Get("Boost_Title_CostUP");
		m_unitPartyTypeName = unitTypeName;
		MasterItem.MasterItemData ItemMstData = null;
		ItemMstData = MasterItem.Get(ItemMstId.ToString());
		string message = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage1"), ItemMstData.name, m_unitPartyTypeName);
		string messageNoUse = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage2"), ItemMstData.name);
		
		if( SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CheckUserItem(ItemMstData.mst_id) > 0 )
		{
			SingletonMonoBehaviour<MenuManager>.Instance
				.ShowPopupYesNoPlane(m_boostDialogTitle,
									 message,
									 () =>
									 {
										 //ここで使用のAPI
										 SendItemUseAPI(ItemMstData.mst_id, ITEM_BOOST_UNIT_PARTY_SCENECODE);
										 return true;
									 }
									 ,null
									 ,BaseDialog.eTextAnchor.Center
									);
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance
				.ShowPopupOneBtnPlane(m_boostDialogTitle,
									  messageNoUse,
									  null,
									  null,
									  BaseDialog.eTextAnchor.Center,
									  false);
		}
	}

	/// <summary>
	/// The request carries the user id, the item id as a string and the scene code.
	/// </summary>
	void SendItemUseAPI(int mst_item_id, int sceneCode = 0)
	{
		NetworkAPI_UseItem api = new NetworkAPI_UseItem();

		Hashtable reqData = new Hashtable();
		reqData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		reqData["mst_item_id"] = mst_item_id.ToString();
		reqData["use_scene_cd"] = sceneCode;

		api.Run(reqData, false, SuccessItemUse, FailedItemUse, true);
    }

	/// <summary>
	/// Without "use_item" in the result it returns with no popup. When "user_data" is present, both
	/// max costs are copied into player data and the labels are refreshed. The result popup is
	/// shown whenever "use_item" exists, even without "user_data".
	/// </summary>
	void SuccessItemUse(NetworkAPI_Base api)
    {
        ResponseData response = api.responce;
		

		Dictionary<string, object> result = response.GetResult();

		if (result.ContainsKey("use_item"))
		{
			Dictionary<string, object> useItemDict = result["use_item"] as Dictionary<string, object>;
			int itemCode = DataGetter.GetDictDataIntZ(useItemDict, "item_cd");
			if (result.ContainsKey("user_data"))
			{
				Dictionary<string, object> userDataDict = result["user_data"] as Dictionary<string, object>;

				int currentShotMaxCost = DataGetter.GetDictDataIntZ(userDataDict, "user_shot_max_cost");
				int currentWallMaxCost = DataGetter.GetDictDataIntZ(userDataDict, "user_wall_max_cost");

				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserShotMaxCost = currentShotMaxCost;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserWallMaxCost = currentWallMaxCost;

				MaxCostLabelUpdate();
			}
		}
		else
		{
			return;
		}

		string messageNoUse = string.Format(TextGetter.Get("Boost_CostUP_PopupMessage3"), m_unitPartyTypeName);

		SingletonMonoBehaviour<MenuManager>.Instance
			.ShowPopupOneBtnPlane(m_boostDialogTitle,
									messageNoUse,
									null,
									null,
									BaseDialog.eTextAnchor.Center,
									false);
    }

	/// <summary>
	/// Refreshes both groups because the server response may change either cap.
	/// </summary>
	public void MaxCostLabelUpdate()
	{
		// ラベルを更新
		m_wall.UpdateCostMaxLabel();
		m_shot.UpdateCostMaxLabel();
	}

	void FailedItemUse(NetworkAPI_Base api)
    {
    }

	/// <summary>
	/// システムボタンの座標を取得する
	/// </summary>
	/// <returns>Yワールド座標</returns>
	public float GetBtnAutoWorldPosY()
	{
		if (m_BtnAuto == null)
			return 0.0f;

		return m_BtnAuto.transform.GetWorldPosY();
	}

	/// <summary>
	/// ボタンの表示場所調整 
	/// </summary>
	private void ObjPosChange()
	{
		float GameHeight = Configuration.DisplayToGame( Screen.height );
		float GameHeight100 = GameHeight / 100.0f;
		if (m_BtnAuto == null || m_BtnAbility == null || m_rootWallBullet == null)
			return;
		m_BtnAuto.transform.SetPosY(m_BtnAuto.transform.GetPosY() + (-85.0f * ((Configuration.DisplayToGame(Screen.height) / Configuration.HEIGHT) - 1.0f)));
		m_BtnAbility.transform.SetPosY(m_BtnAbility.transform.GetPosY() + (-85.0f * ((Configuration.DisplayToGame(Screen.height) / Configuration.HEIGHT) - 1.0f)));
		m_rootWallBullet.transform.SetPosY( m_rootWallBullet.transform.GetPosY() + (-130.0f * ((Configuration.DisplayToGame(Screen.height) / Configuration.HEIGHT) - 1.0f)));

		if (m_SoftPanel != null)
		{
			int offset = (int)(220.0f * ((Configuration.DisplayToGame(Screen.height) / Configuration.HEIGHT) - 1.0f));
			Vector4 clipRegion			= m_SoftPanel.baseClipRegion;
			clipRegion.w				= clipRegion.w + offset;
			m_SoftPanel.baseClipRegion	= clipRegion;
			Vector2 clipOffset			= m_SoftPanel.clipOffset;
			// Moving the clip centre down by half the added height keeps the top edge fixed, so
			// the clip region grows only downward.
			clipOffset.y				= clipOffset.y - (offset >> 1);
			m_SoftPanel.clipOffset		= clipOffset;
		}
	}
}
