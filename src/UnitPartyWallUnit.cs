/*
 * Runs one wall-unit slot on the party edit screen. InitProc shows the unit's level, stats, cost
 * and shot-type frame, or dashes when the slot is empty. A tap opens the unit select screen for
 * this slot. When that screen returns, OnEnable takes the chosen unit from the scene transfer
 * data, writes it into the party and tells the select listener. A unit dropped on the inner grid
 * item is passed to a checker callback, which decides whether to set it or swap it. A paired slot
 * in m_anotherWallUnit gets the same data and callbacks. InitDragDropFunc, SetFunc and
 * SetSelectUnitListener must run before taps, drops or the return from selection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UnitPartyWallUnit : MonoBehaviour
{
	[SerializeField] private UISprite m_icon;
	//戦術タイプアイコン
	[SerializeField] private UISprite m_unitShotTypeCd;
	[SerializeField] private UILabel m_level;
	[SerializeField] private UILabel m_hp;
	[SerializeField] private UILabel m_atk;
	[SerializeField] private UILabel m_def;
	[SerializeField] private UILabel m_int;
	[SerializeField] private UILabel m_cost;

	[SerializeField] private UnitListDragDropItem m_dragComponent;
	[SerializeField] private BoxCollider m_col;

	[SerializeField] private IconListGridItem m_unitGridItem;

	/// <summary>
	/// Takes the dragged unit id and this slot's unit id, which is 0 when empty. The result picks
	/// the action in OnDrop.
	/// </summary>
	private Func<int, int, int> m_funcSetChecker;
	private Action<UnitPartyWallUnit> m_funcSetListener;
	Action<UnitPartyWallUnit, int> m_funcReplaceListener;
	private Action<UnitPartyWallUnit> m_funcSelectUnitListener;
	
	private UIAtlas m_atlas;
	/// <summary>【編集】ウォールユニットユーザー情報</summary>
	public UserUnitListData m_param;
	public int m_index;

	//石取り高速化対応に採ったアプローチその２。
	//もう一個作るしかない
	//さりとてWallUnit分離できず
	//・・・ということで一個生成、片側のために対になるものを生成
	public UnitPartyWallUnit m_anotherWallUnit;
	
	private UserParty m_party;

	private void OnClick()
	{
		// Taps do nothing during the tutorial.
		if(TutorialManager.Instance.IsTutorial) return;
		OokamiSoundManager.PlaySeOk();
		UnitSelectWallUnitMenu.Prepare(m_index, m_param, m_party);
		SceneManager.Instance.ScreenTransitions(
			SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo(),
			(int)SceneManager.eScreenState.UnitSelectWallUnitMenu
		);
	}

	private void Awake()
	{
		// InitProc waits until this cache is set.
		m_atlas = m_icon.atlas;
	}
	void OnEnable()
	{
		// Only the slot whose m_index matches the stored index uses the data, so other slots
		// enabled later leave it alone. m_party and the select listener must already be set.
		object obj = SceneManager.Instance.GetTransferData("WallIndex");
		if (obj != null)
		{
			var wallIndex = (int)obj;
			if (wallIndex == m_index)
			{
				SceneManager.Instance.GetTransferData("WallIndex", true);//除却
				var unit = SceneManager.Instance.GetTransferData("SelectedUnit", true) as UserUnitListData;//除却

				Init(unit);
				m_party.SetWallUnit(unit, m_index);
				m_funcSelectUnitListener(this);
			}
		}
	}

	public void SetSelectUnitListener (System.Action<UnitPartyWallUnit> callback) {
		// A null callback is ignored and the previous listener is kept.
		if (callback == null) { return; }
		m_funcSelectUnitListener = callback;
	}

	public void SetActive(bool val)
	{
		m_col.enabled = val;
		// Both the grid item component and its collider are toggled.
		m_unitGridItem.enabled = val;
		m_unitGridItem.collider.enabled = val;
	}

	public void Init(UserUnitListData data)
	{
		// InitProc writes the labels and m_param a frame later, so m_param still holds the old
		// unit right after this call.
		MenuManager.Instance.StartCoroutine(InitProc(data));

		//作った&&達もいるなら、こいつは今呼んだ処理を呼ばせよう
		if(m_anotherWallUnit != null)
		{
			// InitOnce does not forward the call, so two slots that point at each other do not
			// call each other forever.
			m_anotherWallUnit.InitOnce(data);
		}
	}
	
	public void InitOnce(UserUnitListData data)
	{
		MenuManager.Instance.StartCoroutine(InitProc(data));
	}

	public void InitDragDropFunc(Action<IconListGridItem, UnitListGridItem, UnitListGridItem>onDrop, Action onDragDropStart, Action<GameObject> onDragDropRelease, UserParty party)
	{
		// The drop action goes to this class's own OnDrop, which adds the checker logic before
		// anything changes.
		m_unitGridItem.Init (
			index:100,
			placement_max:int.MaxValue,	// ウォール枠はロックしない
			onDrop:new Action<IconListGridItem, UnitListGridItem, UnitListGridItem> (OnDrop),
			onDragDropStart:onDragDropStart,
			onDragDropRelease:onDragDropRelease,
			onTap:null,
			onLongTap:new Action<object> (OnLongTap), onNextLevel:-1
		);

		m_party = party;
	}

	public IEnumerator InitProc(UserUnitListData data)
	{
		// Waits one frame before touching the labels.
		yield return null;
		if (data != null)
		{
			OokamiUtil.SetLabelS(m_level, string.Format(TextGetter.Get("Format_Level"),data.Level.ToString()));
			OokamiUtil.SetLabelS(m_hp, data.DisplayStatusString(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both) );
			OokamiUtil.SetLabelS(m_atk, data.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both) );
			OokamiUtil.SetLabelS(m_def,  data.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both));
			OokamiUtil.SetLabelS(m_int,  data.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both));

			OokamiUtil.SetLabelS(m_cost, data.MasterData.unit_cost.ToString());
			
			while (m_atlas == null)
			{
				yield return null;
			}
			m_col.enabled = true;
			m_unitGridItem.enabled = true;
			if(m_unitShotTypeCd != null)
			{
				// Shot types 1 to 4 each get a frame sprite. Any other value leaves the sprite as
				// it was.
				switch(data.MasterData.unit_shot_type_cd)
				{
					case 1:
					m_unitShotTypeCd.spriteName = "unit_frame_knightsstrike01";
					break;
					case 2:
					m_unitShotTypeCd.spriteName = "unit_frame_knightstechnical01";
					break;
					case 3:
					m_unitShotTypeCd.spriteName = "unit_frame_knightsrange01";
					break;
					case 4:
					m_unitShotTypeCd.spriteName = "unit_frame_knightsheal01";
					break;
				}
			}
		}
		else
		{
			// An empty slot shows dashes, turns off input and shows the unattributed frame.
			OokamiUtil.SetLabelS(m_level, string.Empty);
			OokamiUtil.SetLabelS(m_hp, " - ");
			OokamiUtil.SetLabelS(m_atk, " - ");
			OokamiUtil.SetLabelS(m_def, " - ");
			OokamiUtil.SetLabelS(m_int, " - ");
			OokamiUtil.SetLabelS(m_cost, " - ");

			m_col.enabled = false;
			m_unitGridItem.enabled = false;
			
			if(m_unitShotTypeCd != null) m_unitShotTypeCd.spriteName = "unit_frame_knightsunattributed01";
		}
		m_param = data;
		m_icon.color = new UnityEngine.Color(1,1,1);
		m_unitGridItem.OnSetup(data);
	}

	/// <summary>
	/// 部隊ページ「部隊長」「補助ユニット」「支援武器」ボタン以外の場所にドロップされた時の処理
	/// </summary>
	/// <param name="obj">OnDragDropReleaseで渡される引数</param>
	private void OnDrop(GameObject obj)
	{
		//ドラッグ中のアイコンが消えないようにこのタイミングでIconListGridItemを削除しない
		var original = UnitListDragDropItem.GetOriginalIcon();
		// The stored original icon is cleared before any check, so it is cleared even when the
		// method returns early.
		UnitListDragDropItem.SetOriginalIconNull();
		if(original == null)
		{
			//originalがnullだったら処理なし
			return;
		}
		var unitId = original.m_user_unit_id;

		// A drop of the unit already in this slot, or of id -1, is ignored.
		if(m_unitGridItem.m_user_unit_id == unitId || unitId == -1)
		{
			return;
		}
		var clone = obj.GetComponent<IconListGridItem>();
		if (clone == null || original == clone)
		{
			return;
		}
		OnDrop(m_unitGridItem, original, clone);
	}
	
	private void OnDrop(IconListGridItem gridItem, UnitListGridItem original, UnitListGridItem clone)
	{
		int srcUnitID = original.m_user_unit_id;
		if(gridItem == null)
		{
			return;
		}
		if (srcUnitID == gridItem.m_user_unit_id)
		{
			return;
		}
		var uug = original as UnitListGridItem;
		
		// A result of 0 or less sets the unit: its list icon is greyed, the unit is loaded from
		// player data, both slots are filled and the listener runs. A result of 1 hands the
		// dragged unit id to the replace listener. Any other result does nothing.
		var retSetCheckValue = m_funcSetChecker(srcUnitID, m_param == null ? 0 : m_param.UserUnitId);
		if(retSetCheckValue <= 0)
		{
			uug.SetEnableIcon(false);
			m_param = (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(srcUnitID));
			Init(m_param);
			m_funcSetListener(this);
			gridItem.enabled = true;
		}
		else if(retSetCheckValue == 1)
		{
			gridItem.enabled = true;
			// After a swap, the list icon stays active only when the slot already held a unit,
			// that is, when its id is above 0.
			original.enabled = gridItem.m_user_unit_id > 0;
			m_funcReplaceListener(this, uug.m_param.UserUnitId);


		}
	}

	public void SetFunc(Func<int, int, int> SetChecker, Action<UnitPartyWallUnit> SetListener, Action<UnitPartyWallUnit, int> ReplaceListener)
	{
		// Both slots of the pair get the same three callbacks.
		SetFuncAnother(SetChecker, SetListener, ReplaceListener);
		if(m_anotherWallUnit != null) m_anotherWallUnit.SetFuncAnother(SetChecker, SetListener, ReplaceListener);
	}
	
	public void SetFuncAnother(Func<int, int, int> SetChecker, Action<UnitPartyWallUnit> SetListener, Action<UnitPartyWallUnit, int> ReplaceListener)
	{
		m_funcSetChecker = SetChecker;
		m_funcSetListener = SetListener;
		m_funcReplaceListener = ReplaceListener;
		
	}

	public void SetCol(bool val)
	{
		m_col.enabled = val;
	}

	private void OnLongTap (object obj)
	{
		// The current menu must be a UnitPartyEditMenu, because the cast fails for any other menu.
		var currentMenu = SceneManager.Instance.m_CurrentScene.GetCurrentMenu();
			((UnitPartyEditMenu)(object)currentMenu).TransitionUnitDetailMenu((UnitListGridItem)obj);
	}
}
