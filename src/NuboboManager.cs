/*
 * Sets up and animates an optional extra enemy figure during a quest. SetData takes its ID and
 * scale from the save when QuestMain flags one, otherwise from the API data, and builds
 * m_NuboboData from the master enemy record; a zero ID clears m_IsNubobo. InitUnit needs SetData
 * first and creates the unit under m_ParentNubobo. AppearBossEnemy, EndNuboboAppear, EndBoss and
 * DamageMotion each return early while m_IsNubobo is false, and otherwise switch the unit's
 * animation and face together, some of them after fixed delays in coroutines.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ベルゼ追加/用管理
/// </summary>
public class NuboboManager : SingletonMonoBehaviour<NuboboManager> 
{
	/// <summary>
	/// ベルゼ親
	/// </summary>
	[SerializeField]
	private Transform m_ParentNubobo;

	/// <summary>
	/// ベルゼのマスターID
	/// </summary>
	public int m_NuboboId;
	
	/// <summary>
	/// 大きさ
	/// </summary>
	public Vector3 m_nuboboScale;


	/// <summary>
	/// ベルゼ
	/// </summary>
	public UnitNubobo m_Nubobo;
	
	/// <summary>
	/// ベルゼデータ
	/// </summary>
	public DataEnemy m_NuboboData = null;


	/// <summary>
	/// ベルゼフラグ
	/// </summary>
	public bool m_IsNubobo;

	/// <summary>
	/// 時間カウント管理
	/// </summary>
	private int m_oldTimeCnt = 0;

	/// <summary>
	/// 設定
	/// </summary>
	public void SetData()
	{
		if(QuestMain.Instance.FlagSave)
		{
			m_NuboboId = QuestMain.Instance.Save.NuboboId;
			m_nuboboScale = QuestMain.Instance.Save.NuboboScale;
		}
		else
		{
			if(QuestMain.Instance.ApiData.m_NuboboData != null)
			{
				m_NuboboId = QuestMain.Instance.ApiData.m_NuboboData.m_nuboboId;
				m_nuboboScale = QuestMain.Instance.ApiData.m_NuboboData.m_scale;
			}
			else
			{
				m_IsNubobo = false;
			}
		}

		// A zero ID means no figure for this quest, and every later method relies on m_IsNubobo to
		// skip all access to m_Nubobo and m_NuboboData.
		if(m_NuboboId == 0)
		{
			m_IsNubobo = false;
			return;
		}
		
		m_IsNubobo = true;

		// ベルゼのstd詳細
		MasterEnemy.MasterEnemyData data = MasterEnemy.Get(m_NuboboId.ToString());
		m_NuboboData = new DataEnemy();
		m_NuboboData.Data = new UserUnitListData();
		m_NuboboData.Master = data;
		m_NuboboData.Data.ModelName = data.enemy_model_name;
		// The texture name is the master enemy ID written as text.
		m_NuboboData.Data.TexName = data.mst_enemy_id.ToString();
		// A weapon code of 0 is replaced by 6, so weapon_cd 0 gives 6 and weapon_cd 3 stays 3;
		// this code is reused by every later ChangeAnimation call.
		m_NuboboData.Data.WeaponCd = data.weapon_cd == 0 ? 6 : data.weapon_cd;
		m_NuboboData.AnimationNo = data.enemy_motion_name;
	}


	/// <summary>
	/// 設置
	/// </summary>
	public void InitUnit()
	{
		if(!m_IsNubobo)
		{
			return;
		}
		
		// m_NuboboData is built only in SetData, so that must have run with a nonzero ID before
		// this.
		GameObject resultObj = UnitFactory.CreateUnit(UnitData.eKindStanding.Nubobo, m_NuboboData.Data.ModelName, m_NuboboData.Data.TexName, m_NuboboData.Data.WeaponCd, m_NuboboData.AnimationNo, m_ParentNubobo);
		
		m_Nubobo = resultObj.GetComponent<UnitNubobo> ();
		m_Nubobo.InitNubobo(m_NuboboData, m_nuboboScale);
	}

	/// <summary>
	/// ベルゼのアニメーション開始時に呼び出し
	/// </summary>
	public void AppearBossEnemy()
	{
		if(!m_IsNubobo)
		{
			return;
		}
		
		m_Nubobo.gameObject.SetActive (true);
		m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle, m_NuboboData.Data.WeaponCd);
		m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle);

		if(m_Nubobo != null)
		{
			// Every animation state on the model gets the speed QuestMain gives for normal speed.
			foreach (AnimationState state in m_Nubobo.ChildObj.animation)
			{
				state.speed = QuestMain.Instance.GetSpeedParam(QuestConstants.eKindSpeed.Normal);
			}
		}

		StartCoroutine (AppearBossEnemyCoroutine());
	}

	private IEnumerator AppearBossEnemyCoroutine()
	{

		// After 0.1 s the unit tweens to (0, -1, 0) over 0.5 s, and the second 0.5 s wait lines up
		// the switch to the Damage animation with the end of that move.
		yield return new WaitForSeconds(0.1f);

		iTween.MoveTo(m_Nubobo.gameObject, iTween.Hash(
			"x", 0f, 
			"y", -1f, 
			"z", 0f,
			"delay", 0,
			"time", 0.5f,
			"oncompletetarget",gameObject
			));
		
		yield return new WaitForSeconds(0.5f);

		m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Damage, m_NuboboData.Data.WeaponCd);
		m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Damage);
	}

	/// <summary>
	/// ベルゼのアニメーションが終わったら呼ぶ
	/// </summary>
	public void EndNuboboAppear()
	{
		if(!m_IsNubobo)
		{
			return;
		}
		
		m_Nubobo.gameObject.SetActive (true);
		// This snaps to the same end point the appear tween uses, so the final state matches
		// whether or not the tween finished.
		m_Nubobo.transform.position = new Vector3(0,-1,0);
		m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle, m_NuboboData.Data.WeaponCd);
		m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle);
	}

	/// <summary>
	/// ベルゼが倒された時
	/// </summary>
	public void EndBoss()
	{
		if(!m_IsNubobo)
		{
			return;
		}
		
		StartCoroutine (EndBossCoroutine());
	}

	private IEnumerator EndBossCoroutine()
	{
		// The Skill animation and Appeal face start 1.5 s after the figure is defeated.
		yield return new WaitForSeconds(1.5f);
		
		m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Skill, m_NuboboData.Data.WeaponCd);
		m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Appeal);
	}

	/// <summary>
	/// 時間カウント表示ごとにベルゼモーションで変化をつける
	/// </summary>
	public void DamageMotion(int timeCnt)
	{
		if(!m_IsNubobo)
		{
			return;
		}
		
		// Repeated calls with an unchanged count do nothing; m_oldTimeCnt starts at 0, and a count
		// of 0 is excluded below anyway.
		if (m_oldTimeCnt == timeCnt) 
		{
			return;
		}

		m_oldTimeCnt = timeCnt;

		//タイム％3=0は3秒ごと
		//時間が0の場合は除く
		if(timeCnt % 3 == 0 && timeCnt != 0)
		{
			//乱数を求める
			int randomDamage = Random.Range(0, 100);

			//乱数が30以下ならダメージモーション
			if(randomDamage <= 30)
			{
				m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Damage, m_NuboboData.Data.WeaponCd);
				m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Damage);

				// The idle animation and face come back 0.5 s later.
				StartCoroutine (ChangeIdleMotion());
			}
		}
	}

	/// <summary>
	/// Change待機モーション
	/// </summary>
	/// <returns>The idle motion.</returns>
	private IEnumerator ChangeIdleMotion()
	{
		yield return new WaitForSeconds(0.5f);

		m_Nubobo.ChangeAnimation (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle, m_NuboboData.Data.WeaponCd);
		m_Nubobo.ChangeFace (m_Nubobo.ChildObj, UnitData.eKindAnimation.Idle);
	}
}
