/*
 * Builds the quest's wall units and keeps their stats, animation and gauges in step with quest
 * state. SetData first fills the wall data list from the save when the quest's save flag is set,
 * otherwise from the party API data. InitUnits then spawns one unit per data entry into the walls
 * list, and SetParams collects the walls' abilities before asking the UnitManager singleton to
 * apply them. The remaining methods act on that shared walls list: continue reset, task and
 * animation-speed changes, gauge cleanup, live-wall queries and Release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallManager : UnitManagerBase {

	[SerializeField] Transform m_ParentWallF;
	[SerializeField] GameObject m_InfoWindowPrefab;
	
	//リストは壁監視クラスが保管
	List<UnitWall>		m_Walls;
	List<DataWall>		m_WallDataList;
	List<MasterAbility.MasterAbilityData> m_WallAbilitys;


	public void InitUnits() {
		m_Walls = new List<UnitWall>();

		// Counts units in list order and is passed to InitWall, or picks the matching save entry
		// when resuming.
		int i = 0;
		// ユーザーデータから生成
		foreach( DataWall wall in m_WallDataList ) {
			UnityEngine.Transform parent = m_ParentWallF;

			GameObject obj = UnitFactory.CreateUnit( UnitData.eKindStanding.Wall, wall.Data.ModelName, wall.Data.TexName, wall.Data.WeaponCd, wall.AnimationNo, parent );
			UnitWall unit = obj.GetComponent<UnitWall>();
			unit.SetParam(wall);
			if(SingletonMonoBehaviour<QuestMain>.Instance.FlagSave)
				unit.InitSaveWall(SingletonMonoBehaviour<QuestMain>.Instance.Save.WallSaveParam[i]);
			else
				unit.InitWall(i);
			m_Walls.Add( unit );
			i++;
		}

	}

	public void SetData(){
		m_WallDataList = new List<DataWall>();
		// The slot count comes from the save's wall entries or from the length of the party's wall
		// array.
		int WallMax=0;
		if(SingletonMonoBehaviour<QuestMain>.Instance.FlagSave)
			WallMax = SingletonMonoBehaviour<QuestMain>.Instance.Save.WallInitParam.Count;
		else
			WallMax = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetWallUnitArray().Length;	
		
		for(int i=0; i<WallMax; i++){
			if(SingletonMonoBehaviour<QuestMain>.Instance.FlagSave){
				// A unitId of 0 marks an empty save slot, so no data is created for it; a null
				// array entry is skipped the same way.
				if(SingletonMonoBehaviour<QuestMain>.Instance.Save.WallInitParam[i].unitId != 0){
					DataWall p_wall = new DataWall();
					p_wall.SetSaveParam(SingletonMonoBehaviour<QuestMain>.Instance.Save.WallInitParam[i]);
					m_WallDataList.Add(p_wall);
				}
			}
			else if(SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetWallUnitArray()[i] != null){
				DataWall p_wall = new DataWall();
				// The slot index i goes with the party data, so gaps from skipped slots keep their
				// original position.
				p_wall.setParam(SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetWallUnitArray()[i], i);				
				m_WallDataList.Add(p_wall);
			}
		}
	}

	public void SetParams() {
		foreach( UnitWall wall in m_Walls ) {
			int[] gridArea = QuestHitAreaFactory.GetGridNumber(wall.transform.position);
		}
		// Runs only after every wall exists, because the ability list is read from the spawned
		// units.
		SetAbility();
	}
	/// <summary>
	/// コンティニュー時に位置や状態をリセットする
	/// </summary>
	public void SetParamsContinue(){
		foreach(UnitWall wall in m_Walls){
			//力尽きるとGameObjectがfalseになる。
			wall.gameObject.SetActive(true);
			// Re-enabled right after the root so that the look-direction, task and animation calls
			// below act on an active model.
			wall.ChildObj.SetActive(true);
			//リセットパラメータ
			QuestUtil.ResetLookDir(wall.ChildObj.transform.parent,wall.MyStanding);
			wall.ChangeTask(UnitBase.e_KindTask.Idle, true);
			wall.HpRest = 0;
			//歩くモーションに変える
			wall.ChangeAnimation(wall.ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
			wall.ChangeFace(wall.ChildObj,UnitData.eKindAnimation.Walk);
			wall.UpdateHpStatus();
			wall.AttackTargets.Clear();
			wall.HitAreaTargets.Clear();
			wall.MoveGauge(wall.transform, new Vector3());
			//フリーズ用データとゲージをリセットする
			wall.MyStatusAilment.Clear();
			// Some walls have no gauge, so the ailment refresh is skipped for them.
			if(wall.Gauge!=null){
				wall.Gauge.UpdateStatus(wall.MyStatusAilment);
				wall.Gauge.ResetStatus();
			}
		}
	}
	
	/// <summary>
	/// モーションを変更する
	/// </summary>
	/// <param name="task">Task.</param>
	public void ChangeTask(UnitBase.e_KindTask task){
		foreach(UnitWall wall in m_Walls){
			wall.ChangeTask(task, false);
		}
	}

	/// <summary>
	/// アニメーションスピードを変更
	/// </summary>
	public void ChangeAnimSpeed(QuestConstants.eKindSpeed speed){
		foreach(UnitWall wall in m_Walls){
			// Frozen walls keep their current animation speed so the freeze stays visible.
			if(!wall.CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze)){
				foreach(AnimationState action in wall.ChildObj.animation){
					action.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);
				}
			}
		}
	}

	public void DestroyDamageUI(){
		//背景ダメージ
		foreach(UnitWall wall in m_Walls){
			// Assumes every wall has a Gauge, unlike DestroyGauge, which checks for null.
			foreach(Transform trans in wall.Gauge.transform){
				if(trans.name=="damageNum"){
					GameObject.Destroy(trans.gameObject);
				}
			}
		}
	}
	/// <summary>
	/// 作戦失敗ゲージを消す
	/// </summary>
	public void DestroyGauge(){
		foreach(UnitWall wall in m_Walls){
			if(wall!=null && wall.Gauge!=null){
				wall.Gauge.gameObject.SetActive(false);
			}
		}
	}

	
	public void SetAbility() {
		m_WallAbilitys = new List<MasterAbility.MasterAbilityData>();
		for( int idx = 0; idx < m_Walls.Count; idx++ ) {
			if( m_Walls[idx].UnitData.Ability != null ){
				// An ability is collected only when it exists and its master ability id is
				// nonzero.
				if(m_Walls[idx].UnitData.Data.MasterData.mst_ability_id != 0)
					 m_WallAbilitys.Add( m_Walls[idx].UnitData.Ability );
			}
		}
		SingletonMonoBehaviour<UnitManager>.Instance.ReflectionAbility();
	}

	public void ReflectionAbility() {
		// UnitDataのAbility配列を元に, スキルの効果を反映させる(スキルが無くても 0クリア は行う)
		for( int idx = 0; idx < m_Walls.Count; idx++ ) {
			// HpMax restarts from the unit's status value on every call, so repeated calls don't
			// compound bonuses.
			m_Walls[idx].HpMax = m_Walls[idx].UnitData.Data.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);

			// スキル効果計算,HP割合上昇 HP HitAreaは 単項目&%UPの順で反映させる
			List<float> hpMul = QuestAbility.CalcAbilityParam( m_Walls[idx], UnitBase.e_KindUnitStatus.HpUp, 2 );
			// Percentage bonus first, rounded up: base 1000 with multiplier 1.25 gives 1250.
			m_Walls[idx].HpMax = UnitActionController.ToRoundUp(m_Walls[idx].HpMax * hpMul[0]);
		}

		// スキル効果計算,HP単項目上昇,スコープ上昇
		for( int idx = 0; idx < Walls.Count; idx++ ) {
			List<float> hpPlus = QuestAbility.CalcAbilityParam( Walls[idx], UnitBase.e_KindUnitStatus.HpUp, 1 );
			// The flat bonus is truncated to int: 1250 plus 30.9 gives 1280.
			Walls[idx].HpMax = m_Walls[idx].HpMax + (int)hpPlus[0];

			//スキル効果計算,HitArea変更
			List<float> range = QuestAbility.CalcAbilityParam( m_Walls[idx], UnitBase.e_KindUnitStatus.RangeUp, 7);
			// The size is rebuilt from HitAreaSize each time; range[0] and range[1] widen x and y,
			// and z is kept.
			m_Walls[idx].HitArea.size = new Vector3(m_Walls[idx].HitAreaSize.x + range[0], 
			                                        m_Walls[idx].HitAreaSize.y + range[1],
			                                        m_Walls[idx].HitAreaSize.z );
		}
		
	}
	

	/// <summary>
	/// コルーチンで動かすステータス変化
	/// </summary>
	public IEnumerator ReflectionAbilityCoroutine() {
		
		// Same calculation as ReflectionAbility, but one wall per frame; walls not yet reached
		// keep their old HpMax until the coroutine gets to them.
		for(int i = 0; i < Walls.Count; i ++ ) {
			m_Walls[i].HpMax = m_Walls[i].UnitData.Data.GetStatus(OokamiConst.eStatusType.Hp, UserUnitListData.eCoreSelect.both);
			// スキル効果計算,HP割合上昇 HP HitAreaは 単項目&%UPの順で反映させる
			List<float> hpMul = QuestAbility.CalcAbilityParam( m_Walls[i], UnitBase.e_KindUnitStatus.HpUp, 2 );
			m_Walls[i].HpMax = UnitActionController.ToRoundUp(m_Walls[i].HpMax * hpMul[0]);

			// スキル効果計算,HP単項目上昇,スコープ上昇
			List<float> hpPlus = QuestAbility.CalcAbilityParam( Walls[i], UnitBase.e_KindUnitStatus.HpUp, 1 );
			Walls[i].HpMax = m_Walls[i].HpMax + (int)hpPlus[0];

			//スキル効果計算,HitArea変更
			List<float> range = QuestAbility.CalcAbilityParam( m_Walls[i], UnitBase.e_KindUnitStatus.RangeUp, 7);
			m_Walls[i].HitArea.size = new Vector3(m_Walls[i].HitAreaSize.x + range[0], 
			                                      m_Walls[i].HitAreaSize.y + range[1],
			                                      m_Walls[i].HitAreaSize.z );


			yield return null;
		}
	}







	/// <summary>
	/// 壁の子オブジェクトをListで返す(途中で消えないもの限定)
	/// </summary>
	public List<UnityEngine.GameObject> GetGameObjects(bool livesFlag=false){
		// A new list is returned on each call, so callers may change it without touching the walls
		// list.
		List<UnityEngine.GameObject> p_objList = new List<UnityEngine.GameObject>();

		if(livesFlag){
			for( int i = 0; i < m_Walls.Count; i ++ ) {
				// Walls in the Down or DownAnim task are left out when only live walls are asked
				// for.
				if(m_Walls[i].Task != UnitBase.e_KindTask.Down && m_Walls[i].Task != UnitBase.e_KindTask.DownAnim ){
					p_objList.Add(m_Walls[i].ChildObj.gameObject);
				}
			}
		}
		else{
			for( int i = 0; i < m_Walls.Count; i ++ ) {
				p_objList.Add(m_Walls[i].ChildObj.gameObject);
			}
		}
		return p_objList;
	}
	
	
	/// <summary>
	/// Class(スクリプト)をListで取得する(途中で消えないもの限定)
	/// </summary>
	public List<UnitWall> GetClass(bool livesFlag=false){
		List<UnitWall> p_objList = new List<UnitWall>();
		
		if(livesFlag){
			for( int i = 0; i < m_Walls.Count; i ++ ) {
				// Uses the same live-wall filter as GetGameObjects.
				if(m_Walls[i].Task != UnitBase.e_KindTask.Down && m_Walls[i].Task != UnitBase.e_KindTask.DownAnim ){
					p_objList.Add(m_Walls[i]);
				}
			}

			return p_objList;
		}
		else{
			for( int i = 0; i < m_Walls.Count; i ++ ) {
				p_objList.Add(m_Walls[i]);
			}
			return p_objList;
		}
	}

	/// <summary>
	/// Barrier削除によるゲージ移動
	/// </summary>
	public void UpdateHpGauge() {
		// Reads the walls through the UnitManager singleton rather than this instance's list.
		foreach( UnitWall unit in SingletonMonoBehaviour<UnitManager>.Instance.Walls ) {
			unit.MoveGauge(unit.transform, new Vector3( ));
			unit.UpdateHpStatus();
		}
	}

	public void Release() {
		// Destroys every wall object but leaves the list itself unchanged.
		for( int idx = m_Walls.Count - 1; idx >= 0; idx-- ) {
			if( m_Walls[idx].gameObject != null )
				GameObject.Destroy( m_Walls[idx].gameObject );
		}
	}

	/// <summary>
	/// The setter replaces the whole walls list that every other method iterates.
	/// </summary>
	public List<UnitWall> Walls { get { return m_Walls; } set { m_Walls = value; } }
	public List<DataWall> WallDataList { get { return m_WallDataList; } set { m_WallDataList = value; } }
	public List<MasterAbility.MasterAbilityData> WallAbilitys { get { return m_WallAbilitys; } }
	public GameObject 	  InfoWindowPrefab { get { return m_InfoWindowPrefab; } }
}
