/*
 * Builds and manages the player's party units on the quest field. SetData reads the current
 * party's leader and wall units from PlayerManager into m_UnitDataLists, and InitUnits then
 * creates one UnitOther per entry under m_rootParent, so the data list must be filled first. Most
 * other methods apply one action to each created unit: task, animation speed, continue reset,
 * positions, shadow, mask and effects. GetGameObjects and GetClass return fresh lists that can
 * drop downed units, and Release destroys the unit objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherUnitManager : UnitManagerBase 
{
	// OtherUnitの親となるGameObject
	[SerializeField]
	private Transform m_rootParent;
	
	private List<UnitOther> m_OtherUnits = null;
	public List<UnitOther> Units { get { return m_OtherUnits; } set { m_OtherUnits = value; } }
	
	// 味方ユニットの情報
	private List<UnitData> m_UnitDataLists = null;
	public List<UnitData> DataList { get { return m_UnitDataLists; } set { m_UnitDataLists = value; } }

	/// <summary>
	/// Inits the units.
	/// </summary>
	public void InitUnits()
	{
		// Voices, voice resources and sound effects are cleared before the units are created.
		VoiceManager.AllRemoveVoice();
		VoiceManager.AllReleaseResource();
		SoundManager.AllRemoveSe();

		// Each call replaces the list, so units from an earlier call are no longer reached through
		// this manager unless Release ran first.
		m_OtherUnits = new List<UnitOther>();
		
		for(int i=0; i<m_UnitDataLists.Count; i++)
		{
			Transform tfParent = m_rootParent;
			// All units share the one parent transform m_rootParent.
			GameObject resultObj = UnitFactory.CreateUnit(UnitData.eKindStanding.OtherUnit, m_UnitDataLists[i].Data.ModelName, m_UnitDataLists[i].Data.TexName, m_UnitDataLists[i].Data.WeaponCd, m_UnitDataLists[i].AnimationNo, tfParent);
			UnitOther other = resultObj.GetComponent<UnitOther>();
			// SetParam gives the unit its data before Init runs.
			other.SetParam(m_UnitDataLists[i]);
			other.Init();
			m_OtherUnits.Add(other);
		}
	}

	public void SetData()
	{
		m_UnitDataLists = new List<UnitData>();
		UserUnitListData otherUnit = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetLeaderUnit();

		if(otherUnit != null)
		{

			UnitData Param = new UnitData ();
			// The leader always takes number 0.
			Param.MyNumber = 0;
			Param.Data = otherUnit;

			// The animation number is "22" joined with the motion ID as text, so unit_motion_id 5
			// gives "225".
			Param.AnimationNo = "22" + otherUnit.MasterData.unit_motion_id.ToString ();
			m_UnitDataLists.Add (Param);
		}

		UserUnitListData[] otherUnits = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCurrentParty().GetWallUnitArray();
		
		// Returning here keeps the leader entry already added.
		if(otherUnits == null)
		{
			return;
		}

		for(int i=0; i<otherUnits.Length; i++)
		{
			if(otherUnits[i] != null)
			{
				UnitData Param = new UnitData();
				// Wall units are numbered from 1, and a null slot is skipped but still uses its
				// number, so slots [a, null, b] give a 1 and b 3.
				Param.MyNumber = i+1;
				Param.Data = otherUnits[i];

				Param.AnimationNo = "22" + otherUnits[i].MasterData.unit_motion_id.ToString();
				m_UnitDataLists.Add(Param);
			}
		}
	}
	
	/// <summary>
	/// 各ユニットのグリッド番号を取得する
	/// </summary>
	public void SetParams()
	{
		foreach(UnitOther other in m_OtherUnits) 
		{
			QuestHitAreaFactory.GetGridNumber(other.transform.position);
		}
	}
	
	/// <summary>
	/// コンティニュー時の状態を適用する
	/// </summary>
	public void SetParamsContinue()
	{
		foreach(UnitOther other in m_OtherUnits) 
		{
			// The unit and its model are reactivated, then direction, task, HpRest, the walk
			// animation and the target and ailment lists are reset for the continue.
			other.gameObject.SetActive(true);
			other.ChildObj.SetActive(true);
			
			// 初期化
			QuestUtil.ResetLookDir(other.ChildObj.transform.parent, other.MyStanding);
			other.ChangeTask(UnitBase.e_KindTask.Idle, true);
			other.HpRest 	= 0;
			other.ChangeAnimation(other.ChildObj, UnitData.eKindAnimation.Walk, 0);
			other.ChangeFace(other.ChildObj, UnitData.eKindAnimation.Walk);
			other.UpdateHpStatus ();
			other.AttackTargets.Clear ();
			other.HitAreaTargets.Clear();
			other.MyStatusAilment.Clear();

		}
	}

	/// <summary>
	/// UnitOtherのstatusを変更
	/// </summary>
	public void ChangeTask(UnitBase.e_KindTask task)
	{
		foreach(UnitOther other in m_OtherUnits)
		{
			// Every unit gets the same task with 0 as the second argument.
			other.UnitOtherChangeTask(task, 0);
		}
	}

	/// <summary>
	/// 味方ユニットたちのアニメスピードを一括で変更
	/// </summary>
	/// <param name="speed">Speed.</param>
	public void ChangeAnimSpeed(QuestConstants.eKindSpeed speed)
	{
		foreach(UnitOther other in m_OtherUnits)
		{
			//凍結状態でなければ
			if(!other.CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze))
			{
				foreach (AnimationState state in other.ChildObj.animation)
				{
					state.speed = QuestMain.Instance.GetSpeedParam(speed);
				}
			}
		}
	}
	
	/// <summary>
	/// GameObjectを返す
	/// </summary>
	public List<GameObject> GetGameObjects(bool livesFlag = false)
	{
		List<GameObject> temp_result = new List<GameObject>();
		
		// With livesFlag set, units whose Task is Down or DownAnim are left out; otherwise every
		// unit is included. The list holds the model objects (ChildObj), not the unit objects.
		if(livesFlag)
		{
			for(int i=0; i<m_OtherUnits.Count; i++)
			{
				if((m_OtherUnits[i].Task != UnitBase.e_KindTask.Down) &&
				   (m_OtherUnits[i].Task != UnitBase.e_KindTask.DownAnim))
				{
					temp_result.Add(m_OtherUnits[i].ChildObj.gameObject);
				}
			}
		}
		else
		{
			for(int i=0; i<m_OtherUnits.Count; i++)
			{
				temp_result.Add(m_OtherUnits[i].ChildObj.gameObject);
			}
		}
		
		return temp_result;
	}
	
	/// <summary>
	/// Classを返す
	/// </summary>
	public List<UnitOther> GetClass(bool livesFlag = false)
	{
		// A new list is returned, so callers can change it without touching m_OtherUnits.
		List<UnitOther> temp_result = new List<UnitOther>();
		
		if(livesFlag)
		{
			for(int i=0; i<m_OtherUnits.Count; i++)
			{
				if((m_OtherUnits[i].Task != UnitBase.e_KindTask.Down) &&
				   (m_OtherUnits[i].Task != UnitBase.e_KindTask.DownAnim))
				{
					temp_result.Add(m_OtherUnits[i]);
				}
			}
		}
		else
		{
			for(int i=0; i<m_OtherUnits.Count; i++)
			{
				temp_result.Add(m_OtherUnits[i]);
			}
		}
		
		return temp_result;
	}
	
	/// <summary>
	/// 本来のGatePosから発生させる
	/// </summary>
	public void StageInitPosition()
	{
		for(int i=0; i<m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].StageInitPosition();
		}
	}

	/// <summary>
	/// UnitOtherに影を反映させる
	/// </summary>
	/// <param name="obj_shadow">Object shadow.</param>
	public void SetShadow(GameObject obj_shadow)
	{
		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetShadow(obj_shadow);
		}
	}

	/// <summary>
	/// UnitOtherにケムリマスクを反映させる
	/// </summary>
	/// <param name="obj_mask">Object mask.</param>
	public void SetMask(GameObject obj_mask)
	{
		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetMask(obj_mask);
		}
	}

	/// <summary>
	/// UnitOtherに足元エフェクトを反映させる
	/// </summary>
	/// <param name="obj_footEffect">Object foot effect.</param>
	public void SetFootEffect(GameObject obj_footEffect)
	{
		// A null effect is ignored and the units are left unchanged.
		if (obj_footEffect == null)
		{
			return;
		}

		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetFootEffect(obj_footEffect);
		}
	}

	/// <summary>
	/// UnitOtherの足元エフェクトをアクティブにしたりしなかったりする
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActiveFootEffect(bool isActive)
	{
		// Unlike SetFootEffect, this tolerates being called before InitUnits has created the list.
		if(m_OtherUnits == null)
		{
			return;
		}

		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetFootEffectActive(isActive);
		}
	}

	/// <summary>
	/// OtherUnitにタッチエフェクトを反映させる
	/// </summary>
	/// <param name="obj_touchEffect"></param>
	public void SetTouchEffect(GameObject obj_touchEffect)
	{
		if (obj_touchEffect == null)
		{
			return;
		}

		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetTouchEffect(obj_touchEffect);
		}
	}

	/// <summary>
	/// UnitOtherのタッチエフェクトをアクティブにしたりしなかったりする
	/// </summary>
	/// <param name="isActive"></param>
	public void SetActiveTouchEffect(bool isActive)
	{
		if(m_OtherUnits == null)
		{
			return;
		}

		for(int i = 0; i < m_OtherUnits.Count; i++)
		{
			m_OtherUnits[i].SetTouchEffectActive(isActive);
		}
	}

	/// <summary>
	/// リリース
	/// </summary>
	public void Release()
	{
		// Only the unit objects are destroyed; the list keeps its entries, which now refer to
		// destroyed objects.
		for(int i=m_OtherUnits.Count-1; i>=0; --i)
		{
			if(m_OtherUnits[i].gameObject != null)
			{
				GameObject.Destroy(m_OtherUnits[i].gameObject);
			}
		}
	}
}
