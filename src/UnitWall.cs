/*
 * A stationary allied unit for quest battles, set up from a DataWall by SetParam and then
 * InitWall, or by InitSaveWall when a saved quest is restored. Each frame, Update reads touches,
 * picks targets and runs a small task state machine (EndInit → Walk ⇄ Action, then DownAnim →
 * Down). Collision messages fill m_HitAreaTargets, and LotteryAttackTarget rebuilds
 * m_AttackTargets from that list. m_ActionNum decides whether the unit targets enemies (0) or
 * friends (1), and attacks go out through UnitActionController.Action on a timer kept in
 * m_AttackFrameCnt. WriteSaveData and LoadSaveData share one newline-separated field order.
 */
using UnityEngine;
using System.Collections;

public class UnitWall : UnitBase {

	/// <summary>
	/// Seconds the appeal animation has been playing; Walk compares it against m_AppealMax and
	/// resets it to 0 when the appeal ends.
	/// </summary>
	float m_AppealCnt;
	/// <summary>
	/// Seconds of walk animation; at 3 the unit switches to appeal. It is seeded from
	/// m_OffsetAnimTable so units start at different points of that cycle.
	/// </summary>
	float m_WalkCnt;
	/// <summary>
	/// Seconds the current touch has been held on this unit; reset to 0 on touch release.
	/// </summary>
	float m_TouchTimeCnt;
	/// <summary>
	/// Set only when a touch ray hits this unit during battle; hold time is counted only while it
	/// is set.
	/// </summary>
	bool m_TouchFlag;
	/// <summary>
	/// True only when this unit opened the info window, so CloseInfo closes just a window it opened
	/// itself.
	/// </summary>
	bool m_DrawInfoFlag;
	/// <summary>
	/// While true, the next Action frame with targets attacks at once, without waiting for the
	/// attack timer.
	/// </summary>
	bool m_isTargetInitAction;
	/// <summary>
	/// Cleared in OnEnable so that the blink coroutine can start again after the object is
	/// reactivated.
	/// </summary>
	bool m_EndDownStarted;	// ダウン終了処理の開始済みフラグ

	// アニメが重ならないようにオフセットを設定する
	private float[] m_OffsetAnimTable = {0.8f, 0.4f, 0f, 0.6f, 0.2f, 1f};

	// アピールする時間と頻度をランダムに変更する
	private float m_AppealMax = 1f;

	public UnitWall(){
	}

	/// <summary>
	/// Must be called before InitWall or InitSaveWall, because both read m_UnitData.Data.
	/// </summary>
	public void SetParam(DataWall data){
		m_UnitData = data;
	}

	//-----------------------------------
	//初期化
	//-----------------------------------
	public void InitWall(int num){
		// The unit number indexes offsetX (5 entries) and m_OffsetAnimTable (6 entries), so here
		// it has to be 0 to 4.
		m_MyNumber = m_UnitData.MyNumber;
		m_Task = e_KindTask.Init;
		m_WalkSpeed = 15f;
		m_AtkCountMax = m_UnitData.Data.AtkCountMax;
		m_HpMax = m_UnitData.Data.Hp;
		m_HpRest = 0;
		m_AttackTargets = new System.Collections.Generic.List<UnitBase>();
		m_HitAreaTargets = new System.Collections.Generic.List<UnitBase>();
		// Weapon codes listed here set m_ActionNum to 1, which makes the collision handlers and
		// LotteryAttackTarget take friends as targets; every other code sets 0 and enemies are
		// taken. The same index is passed to UnitActionController.Action.
		switch (m_UnitData.Data.WeaponCd) {
			//祝福の旗・豹（防御）
		case 20901:
		case 20902:
		case 20903:
			//プリンセスのHP回復（弓二連撃）
		case 10009:
			m_ActionNum = 1;
			break;
		default:
			m_ActionNum = 0;
			break;
		}
		// The timer starts at 0; because m_isTargetInitAction is set below, the first attack after
		// targets appear still fires at once.
		m_AttackFrameCnt = 0;

		//その場に異なるObjが重なると困るのでずらす
		float[] offsetX = {0,1,-1,2,-2};
		// Spreads units along X by number, e.g. number 3 gets x = 2 and number 4 gets x = -2.
		transform.localPosition = new Vector3(offsetX[m_MyNumber],0,0);

		//アニメーション
		ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
		ChangeFace(m_ChildObj,UnitData.eKindAnimation.Walk);

		// ポイント討伐以外の時はゲージを作る
		if ((!SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest) && !SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest){
			// In point and wild-hunt quests no gauge is made and m_Gauge stays unassigned; code
			// further down checks it for null before use.
			m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge(this, false);
			MoveGauge(transform, Vector3.zero);
			UpdateHpStatus();
		}

		// Copies the factory's hit-area box onto the collider and keeps its size in m_HitAreaSize.
		QuestHitAreaFactory.HitAreaParam param = QuestHitAreaFactory.GetHitArea(this);
		m_HitArea.size = param.size;
		m_HitArea.center = param.center;
		m_HitAreaSize = param.size;
		m_AppealCnt = 0;
		// Each appeal lasts a random 0.5 to 3 seconds; Walk rolls a new value every time an appeal
		// ends.
		m_AppealMax = Random.Range(0.5f,3f);
		// Number 0 starts at 0.8 and number 2 at 0, so number 0 reaches the 3-second appeal
		// threshold 0.8 seconds earlier.
		m_WalkCnt = m_OffsetAnimTable[m_MyNumber];
		m_isTargetInitAction = true;

		// Effect objects are made only for weapons in use. Each one is parented to this unit at
		// zero offset and left hidden until an action shows it.
		if(SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_UnitData.Data.WeaponCd)){
			if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_UnitData.Data.WeaponCd)){
				//エリアスキル表示用
				m_ShockEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShock,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_ShockEffect.transform.parent = transform;
				m_ShockEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_ShockEffect.SetActive(false);
				//単体スキルの尻尾エフェクト
				m_TailEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectTail,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_TailEffect.transform.parent = transform;
				m_TailEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_TailEffect.SetActive(false);
			}
			if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_UnitData.Data.WeaponCd)){
				//単体投射時表示用
				m_ShotEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShot,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_ShotEffect.transform.parent = transform;
				m_ShotEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_ShotEffect.SetActive(false);
			}
			//着弾時表示用
			m_HitEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectHit,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
			m_HitEffect.transform.parent = transform;
			m_HitEffect.transform.localPosition = UnityEngine.Vector3.zero;
			m_HitEffect.SetActive(false);
		}
	}
	//壁の初期データセーブ
	public void InitSaveWall(QuestSave.UnitSaveParam info)
	{
		m_MyNumber = info.myNumber;
		m_Task = info.task;
		ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
		ChangeFace(m_ChildObj,UnitData.eKindAnimation.Walk);
		m_WalkSpeed = 15f;
		m_AtkCountMax = m_UnitData.Data.AtkCountMax;
		m_HpMax = m_UnitData.Data.Hp;
		m_HpRest = info.hpRest;

		// The saved world position replaces the offsetX spread that InitWall applies.
		transform.localPosition = Vector3.zero;
		transform.position = info.pos;

		m_AttackTargets = new System.Collections.Generic.List<UnitBase>();
		m_HitAreaTargets = new System.Collections.Generic.List<UnitBase>();
		switch (m_UnitData.Data.WeaponCd) {
			//祝福の旗・豹（防御）
		case 20901:
		case 20902:
		case 20903:
			//プリンセスのHP回復（弓二連撃）
		case 10009:
			m_ActionNum = 1;
			break;
		default:
			m_ActionNum = 0;
			break;
		}
		// The restored timer keeps attack timing across a reload.
		m_AttackFrameCnt = info.atkFrameCnt;

		// ポイント討伐以外の時はゲージを作る
		if ((!SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest) && !SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest){
			m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge(this, false);
			MoveGauge(transform, Vector3.zero);
			UpdateHpStatus();
		}

		QuestHitAreaFactory.HitAreaParam param = QuestHitAreaFactory.GetHitArea(this);
		m_HitArea.size = param.size;
		m_HitArea.center = param.center;
		m_HitAreaSize = param.size;
		m_AppealCnt = 0;
		m_AppealMax = Random.Range(0.5f,3f);
		m_WalkCnt = m_OffsetAnimTable[m_MyNumber];
		m_isTargetInitAction = true;

		if(SingletonMonoBehaviour<UnitManager>.Instance.IsWeaponUse(m_UnitData.Data.WeaponCd)){
			if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedEffect(m_UnitData.Data.WeaponCd)){
				//エリアスキル表示用
				m_ShockEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShock,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_ShockEffect.transform.parent = transform;
				m_ShockEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_ShockEffect.SetActive(false);
				//単体スキルの尻尾エフェクト
				m_TailEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectTail,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_TailEffect.transform.parent = transform;
				m_TailEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_TailEffect.SetActive(false);
			}
			if (SingletonMonoBehaviour<UnitActionController>.Instance.CheckNeedShotEffect(m_UnitData.Data.WeaponCd)){
				//単体投射時表示用
				m_ShotEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectShot,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
				m_ShotEffect.transform.parent = transform;
				m_ShotEffect.transform.localPosition = UnityEngine.Vector3.zero;
				m_ShotEffect.SetActive(false);
			}
			//着弾時表示用
			m_HitEffect = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.WeaponEffectHit,uint.Parse(m_UnitData.Data.WeaponCd.ToString()),string.Empty);
			m_HitEffect.transform.parent = transform;
			m_HitEffect.transform.localPosition = UnityEngine.Vector3.zero;
			m_HitEffect.SetActive(false);
		}
		//ダウン中の時は非表示にする
		if(CheckDownOrDownAnim(false)){
			gameObject.SetActive(false);
			if (m_Gauge != null)
				m_Gauge.gameObject.SetActive(false);
		}
	}
	//---------
	//更新
	//---------
	void Update(){
		// Order per frame: touch input, then target choice (only in battle and when not already
		// acting), then the task dispatch, then the regen, poison and status timers.
		CheckTouch();

		//戦闘状態か
		if(SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle && m_Task != e_KindTask.Action){
			// When targets are found this moves the task to Action, so later frames skip this
			// call.
			CheckTargets();	//攻撃対象
		}
		CheckTask();	//各タスクのチェック
		CheckRegen();	//リジェネのチェック
		CheckPoison();	//毒のチェック
		CheckEndStatus(); //状態異常終了チェック
		// Unitは高さ0のはずなのでY座標は修正しておく
		transform.SetPosY(0);
	}
	//タッチしたかチェック
	void CheckTouch(){
		// Touches are ignored during the early tutorial steps, while the tutorial state index is
		// below 7.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial && SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex<7) {
			return;
		}
		// The flag is raised only if the ray's collider is the parent of the model object, the
		// game speed is not Stop and the quest is in battle.
		if(InputManager.IsTouch(0)){
			RaycastHit hit;
			Vector3 pos = Input.mousePosition;					// タッチしている座標を取得(マウスクリックの位置を取得)
			Ray ray = SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.ScreenPointToRay(pos);		// タッチ位置からRayを打つ(カメラから見て、クリックした位置をRayでチェック)
			if (Physics.Raycast(ray, out hit)){
				GameObject obj = hit.collider.gameObject;
				//同じオブジェクトならタッチフラグを立てる
				if(obj == this.m_ChildObj.transform.parent.gameObject && SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode != QuestConstants.eKindSpeed.Stop && SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle)
					m_TouchFlag = true;
			}
		}

		if(InputManager.IsTouchDown(0)){
			//タッチしているかチェック
			if(m_TouchFlag){
				// Once the hold reaches 0.5, the window request is sent again on every frame the
				// touch stays held.
				m_TouchTimeCnt = QuestUtil.CountFrame(m_TouchTimeCnt);
				//長押し判定が出たら情報を表示　but:一人しか表示しない処理になっています
				if(0.5f <= m_TouchTimeCnt){
					m_DrawInfoFlag = true;
					SingletonMonoBehaviour<UnitManager>.Instance.ShowUnitInfoWindow(m_MyNumber+1,this);
				}
			}
		}

		//タッチ終了したらタッチフラグを折る
		if(InputManager.IsTouchUp(0)){
			// Release clears the hold state for any touch, even one that missed this unit.
			m_TouchTimeCnt = 0;
			m_TouchFlag = false;
			CloseInfo();
		}
	}
	//攻撃対象決め
	void CheckTargets(){
		// Downed units and units already in Action pick no targets here.
		if(!CheckDownOrDownAnim() && m_Task != e_KindTask.Action){
			LotteryAttackTarget();
			if(0<m_AttackTargets.Count){
				ChangeTask(e_KindTask.Action);
				// レイドボスまだ出てきてないから抜ける
				if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle && !SingletonMonoBehaviour<QuestMain>.Instance.isBossBattleStart)
					return;
				// Here an attack fires only when the timer is at or below 0, as it is right after
				// InitWall.
				if(m_AttackFrameCnt <= 0.0f){
					SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum,this,m_AttackTargets);
				}
			}
		}
	}
	//状態機械
	void CheckTask(){
		CheckAps();
		// Keeps the task as it stood before this frame's dispatch. Tasks with no case here, such
		// as Init and Down, do nothing in this method.
		m_TaskBefore = m_Task;
		switch(m_Task){
		case e_KindTask.EndInit:{
			EndInit();
			break;}
		case e_KindTask.Action:{
			Action();
			break;}
		case e_KindTask.Walk:{
			Walk();
			break;}
		case e_KindTask.DownAnim:{
			DownAnim();
			break;}
		}
	}
	//初期化終了
	void EndInit(){
		ChangeTask(e_KindTask.Walk);
	}
	//敵と戦う
	void Action(){
		// The attack timer runs only in an active battle and while the unit is neither frozen nor
		// knocked out.
		if(SingletonMonoBehaviour<QuestMain>.Instance.Task == QuestConstants.eKindQuestTask.Battle && SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle() && !CheckActiveStatus(e_KindUnitStatus.Freeze) && !CheckActiveStatus(e_KindUnitStatus.KnockOut)){
			//攻撃アップでスピードアップ（aps短縮）だとライフゲージに影響があるので注意
			m_AttackFrameCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
			// Targets are re-drawn every frame from the hit-area list, so units that leave the
			// area drop out.
			LotteryAttackTarget();
			//攻撃してればアニメと会わせる
			if(0 < m_AttackTargets.Count){
				//最初のターゲットがPrincessだったら使用者に向くようにする
				if(m_AttackTargets[0].MyStanding == m_MyStanding && m_AttackTargets[0].MyNumber == m_MyNumber){
					QuestUtil.LookAtTarget(m_ChildObj.transform.parent,m_MyStanding,SingletonMonoBehaviour<UnitManager>.Instance.Princess.transform.position,Vector2.up);
				}else{
					QuestUtil.LookAtTarget(m_ChildObj.transform.parent,m_MyStanding,m_AttackTargets[0].transform.position,Vector2.up);
				}

				// The first action after targets appear fires at once and restarts the timer from
				// 0.
				if (m_isTargetInitAction)
				{
					// レイドボスまだ出てきてないから抜ける
					if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle && !SingletonMonoBehaviour<QuestMain>.Instance.isBossBattleStart)
						return;
					SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum, this, m_AttackTargets);
					m_AttackFrameCnt = 0;
					m_isTargetInitAction = false;
				}
				else 
				{
					//最終攻撃から攻撃速度経っていたら攻撃
					if (m_AttackFrameCnt >= m_MyAps/1000f){
						m_AttackFrameCnt = 0;
						SingletonMonoBehaviour<UnitActionController>.Instance.Action(m_ActionNum,this,m_AttackTargets);
					}
					else if(CheckPlayAnimation(m_ChildObj,UnitData.eKindAnimation.Appeal) && (int)SingletonMonoBehaviour<QuestMain>.Instance.Task <= (int)QuestConstants.eKindQuestTask.BossBattle){
						ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
						ChangeFace(m_ChildObj,UnitData.eKindAnimation.Walk);
					}
				}
			}else{
				// With no targets left, the unit faces its default direction again and returns to
				// Walk. Setting m_isTargetInitAction means the next target gets an immediate
				// attack.
				if ((int)SingletonMonoBehaviour<QuestMain>.Instance.Task <= (int)QuestConstants.eKindQuestTask.BossBattle)
				{
					//ターゲット無くなったら元の向きに
					m_isTargetInitAction = true;
					QuestUtil.ResetLookDir(m_ChildObj.transform.parent,MyStanding);
					ChangeTask(e_KindTask.Walk);
					ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
					ChangeFace(m_ChildObj,UnitData.eKindAnimation.Walk);
				}
			}
		}
	}
	//移動
	void Walk(){
		//攻撃速度をためる
		if(m_AttackFrameCnt < m_MyAps){
			//攻撃アップでスピードアップ（aps短縮）
			m_AttackFrameCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
		}

		MoveGauge(transform, new Vector3(0, 0, 0));
		//アピールのアニメーション
		if(CheckPlayAnimation(m_ChildObj,UnitData.eKindAnimation.Appeal)){
			if(m_AppealCnt >= m_AppealMax){
				m_AppealCnt = 0;
				m_AppealMax = Random.Range(0.5f,3f);
				ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Walk,0,UnitData.eKindAnimation.None,false);
				ChangeFace(m_ChildObj,UnitData.eKindAnimation.Walk);
			}else{
				m_AppealCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
			}
		}else{
			if(m_WalkCnt >= 3f){
				m_WalkCnt = 0f;
				ChangeAnimation(m_ChildObj,UnitData.eKindAnimation.Appeal,0,UnitData.eKindAnimation.None,false);
				ChangeFace(m_ChildObj,UnitData.eKindAnimation.Appeal);
			}else{
				m_WalkCnt += TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
			}
		}
	}
	//ダウンアニメーション
	void DownAnim(){
		// The gauge is held 50 units higher while the down animation runs.
		MoveGauge(transform, new Vector3(0, 50, 0));
		// Nothing happens while the dead animation is still playing; once it has finished, the
		// blink coroutine starts, guarded by m_EndDownStarted.
		if(CheckPlayAnimation(m_ChildObj,UnitData.eKindAnimation.Dead)){
			//ReportDownUnitが呼ばれたタイミング更新不能->ダウンシーケンス再生不能
		}else if(!m_EndDownStarted){
			// DownAnim runs every frame while the task stays DownAnim, so the coroutine is started
			// only once per enable.
			m_EndDownStarted = true;
			StartCoroutine(EndDownAnim());
		}
	}

	void OnEnable(){
		// The guard is reset here, so a unit that is hidden after going down and later enabled
		// again can run the down sequence again.
		m_EndDownStarted = false;
	}
	
	IEnumerator EndDownAnim(){
		// If the object is already inactive, the coroutine ends without reporting the down.
		if (transform.gameObject.activeSelf){				
			// Blink interval per frame of the blink: 0.05 s by default, 0.035 s at Normal speed
			// and 0.02 s at Fast speed.
			float time = 0.05f;
			switch(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode){
				case QuestConstants.eKindSpeed.Fast:
					time = 0.02f;
					break;
				case QuestConstants.eKindSpeed.Normal:
					time = 0.035f;
					break;
			}
			// Ten steps hide the model on even i and show it on odd i, so it blinks five times and
			// ends visible. At Normal speed this takes 10 × 0.035 = 0.35 s.
			for(int i=0 ; i<10 ; i++){
				bool b = (i%2==0)? false:true;
				m_ChildObj.SetActive(b);
				yield return new WaitForSeconds(time);
			}
			yield return null;
			//使用者を記録
			SingletonMonoBehaviour<UnitManager>.Instance.ReportDownUnit(this);
			// 守り手ダウンのプリンセス台詞
			SingletonMonoBehaviour<UnitManager>.Instance.UpdatePrincessTalk(UnitPrincess.eKind_PrincessMsg.FriendDown);
			m_ChildObj.SetActive(true);
			if (Gauge != null)
				Gauge.gameObject.SetActive(false);
			CloseInfo();
			//ここでDownに移行してます
			ChangeTask(e_KindTask.Down);
			// Deactivating the object ends its Update calls; the next OnEnable clears
			// m_EndDownStarted.
			transform.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This unit needs no cleanup when an action ends.
	/// </summary>
	public override void EndAction(){
	}

	//味方的中
	protected override void OnCollisionEnterMessage(object obj){
		// objs[0] must be a "model" object whose parent holds a UnitBase; objs[1] must be named
		// "hitArea" or "model".
		GameObject[] objs = (GameObject[])obj;
		if((((objs[0]).name == "model") && (objs[1]).name == "hitArea") || ((objs[0]).name == "model") && (objs[1]).name == "model"){
			if(objs[0].transform.parent.gameObject.GetComponent<UnitBase>()){

				UnitBase unitBase = objs[0].transform.parent.gameObject.GetComponent<UnitBase>();
				//対象が敵なら
				if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase) && (m_ActionNum==0)){
					bool isHit = true;
					// A unit is treated as already listed if one with the same standing and number
					// is in the list, which prevents duplicates.
					for (int i=m_HitAreaTargets.Count-1;0<=i;i--){
						if(m_HitAreaTargets[i].MyStanding == unitBase.MyStanding && m_HitAreaTargets[i].MyNumber == unitBase.MyNumber){
							isHit = false;
						}
					}
					if (isHit){
						if (SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, unitBase))
						{
							// Enemies that are not breaking away and have move type 15 or 16 are
							// never added to either list.
							if (unitBase.MyStanding == UnitData.eKindStanding.Enemy && unitBase.Task != e_KindTask.Breakaway)
							{
								if (unitBase.UnitData.MoveType == 15 || unitBase.UnitData.MoveType == 16)
									return;
							}
							m_HitAreaTargets.Add(unitBase);
							//最大攻撃数未満ならターゲットに
							if(m_AttackTargets.Count < m_AtkCountMax){
								m_AttackTargets.Add(unitBase);
							}
						}
					}
				}else if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(unitBase) && (m_ActionNum==1)){
					bool isHit = true;
					for (int i=m_HitAreaTargets.Count-1;0<=i;i--){
						if(m_HitAreaTargets[i].MyStanding == unitBase.MyStanding && m_HitAreaTargets[i].MyNumber == unitBase.MyNumber){
							isHit = false;
						}
					}
					if(isHit){
						// The friend path requires IsEnemy to be false, the mirror of the enemy
						// path.
						if (!SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, unitBase))
						{
							if (unitBase.MyStanding == UnitData.eKindStanding.Enemy && unitBase.Task != e_KindTask.Breakaway)
							{
								if (unitBase.UnitData.MoveType == 15 || unitBase.UnitData.MoveType == 16)
									return;
							}
							m_HitAreaTargets.Add(unitBase);
							//最大攻撃数未満ならターゲットに
							if(m_AttackTargets.Count < m_AtkCountMax){
								m_AttackTargets.Add(unitBase);
							}
						}

					}
				}
			}
		}
	}

	//味方的が離れた
	protected override void OnCollisionExitMessage(object obj){
		GameObject[] objs = (GameObject[])obj;
		// Only model-and-hitArea pairs remove a target; a model-and-model exit is ignored here.
		if((((objs[0]).gameObject.name == "model") && (objs[1]).name == "hitArea")){
			if(objs[0].transform.parent.gameObject.GetComponent<UnitBase>()){

				UnitBase unitBase = objs[0].transform.parent.gameObject.GetComponent<UnitBase>();
				if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingEnemy(unitBase) && (m_ActionNum==0)){
					RemoveTarget(unitBase);
				}else if (SingletonMonoBehaviour<UnitManager>.Instance.CheckStandingFriend(unitBase) && (m_ActionNum==1)){
					RemoveTarget(unitBase);
				}
			}
		}
	}

	protected override void ChangeHpStatus(){
		//初期化処理に入らないように
		if(	m_HpStatusBefore != e_KindHpStatus.None){
			if(m_HpStatus == e_KindHpStatus.Danger){
				// Entering Danger sinks the unit by 0.5 over 0.5 s. Leaving Danger for Soso or
				// Good raises it by 0.5 again, and other changes do not move it.
				iTween.MoveAdd(gameObject,iTween.Hash("y",-0.5f,"time",0.5f,"easetype","easeOutQuart"));
			}else{
				//警告→安全に戻ったら
				if(m_HpStatusBefore == e_KindHpStatus.Danger){
					if(m_HpStatus == e_KindHpStatus.Soso || m_HpStatus == e_KindHpStatus.Good){					
						iTween.MoveAdd(gameObject,iTween.Hash("y",0.5f,"time",0.5f,"easetype","easeOutQuart"));
					}
				}
			}
		}
	}
	//攻撃対象の選出
	public override void LotteryAttackTarget(){
		// The method works on a copy so that m_HitAreaTargets is left intact while m_AttackTargets
		// is rebuilt from empty.
		System.Collections.Generic.List<UnitBase> hit = new System.Collections.Generic.List<UnitBase>(m_HitAreaTargets);
		m_AttackTargets.Clear();

		// The loop runs at most the starting candidate count and stops adding at AtkCountMax. For
		// example, with 3 enemies and a cap of 2, the nearest is taken and removed, then the next
		// nearest is taken, and the third is never added.
		for(int i= hit.Count-1; 0<=i;i--){
			if(m_AttackTargets.Count < AtkCountMax){
				if (m_ActionNum==0){
					UnitBase unit = UtilCalc.FindNearEnemyClassAtk(this,hit);
					if (unit != null && SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, unit)){
						m_AttackTargets.Add(unit);	
						for(int j=hit.Count-1 ; 0 <=j ; j--){
							// Removal matches MyNumber only, so every candidate sharing the picked
							// unit's number is dropped, whatever its standing.
							if ((hit[j]).MyNumber == unit.MyNumber){
								hit.RemoveAt(j);
							}
						}
					}
				}else{
					// In friend mode, FindWeakenedUnit chooses among the remaining candidates
					// instead of the nearest-enemy search.
					UnitBase unit = UtilCalc.FindWeakenedUnit(hit);
					if (unit != null && !SingletonMonoBehaviour<UnitManager>.Instance.IsEnemy(this, unit)){
						// A friend with no damage taken (HpRest 0) is dropped from the
						// candidates but not targeted.
						if (unit.HpRest > 0) {
							m_AttackTargets.Add(unit);	
						}
						for(int j=hit.Count-1 ; 0 <=j ; j--){
							if ((hit[j]).MyNumber == unit.MyNumber){
								hit.RemoveAt(j);
							}
						}
					}
				}
			}
		}
	}
	//タッチ操作の解除
	void CloseInfo(){
		// The window is closed only if this unit opened it.
		if(m_DrawInfoFlag){
			m_DrawInfoFlag = false;
			SingletonMonoBehaviour<UnitManager>.Instance.CloseUnitInfoWindow();
		}
	}
	//データのload,save

	public void WriteSaveData(ref FileIO.IFileWriter writer)
	{
		// The object is made active for the write, and its previous active state is restored at
		// the end.
		bool curActive = gameObject.activeSelf;
		gameObject.SetActive (true);
		// Each value takes one line, and LoadSaveData reads the same order field by field; for
		// example, the 15th line is the task as an integer.
		writer.Write((int)MyStanding + System.Environment.NewLine);
		writer.Write(MyNumber + System.Environment.NewLine);
		writer.Write(UnitData.Data.UnitId + System.Environment.NewLine);
		writer.Write(UnitData.Data.ModelName + System.Environment.NewLine);
		writer.Write(UnitData.Data.WeaponCd + System.Environment.NewLine);
		writer.Write(UnitData.Type + System.Environment.NewLine);
		writer.Write(UnitData.Data.SexCd + System.Environment.NewLine);
		writer.Write(UnitData.Data.BreedType + System.Environment.NewLine);
		writer.Write(UnitData.Data.PassiveSkillId + System.Environment.NewLine);
		writer.Write(UnitData.Data.PassiveSkillLevel + System.Environment.NewLine);
		writer.Write(UnitData.AbilityEndFlag + System.Environment.NewLine);
		writer.Write(UnitData.Data.Range + System.Environment.NewLine);
		writer.Write(UnitData.Data.AtkCountMax + System.Environment.NewLine);
		writer.Write(UnitData.Data.Aps + System.Environment.NewLine);
		writer.Write((int)Task + System.Environment.NewLine);
		writer.Write(AttackFrameCnt + System.Environment.NewLine);
		writer.Write(UnitData.Data.Level + System.Environment.NewLine);
		writer.Write(transform.position.x + System.Environment.NewLine);
		writer.Write(transform.position.y + System.Environment.NewLine);
		writer.Write(transform.position.z + System.Environment.NewLine);
		writer.Write(UnitData.Data.Hp + System.Environment.NewLine);
		writer.Write(HpRest + System.Environment.NewLine);
		// コア
		if (UnitData.Data.Core1 != null)
			writer.Write(UnitData.Data.Core1.UserCoreId + System.Environment.NewLine);
		else
			writer.Write(0 + System.Environment.NewLine);
		if (UnitData.Data.Core2 != null)
			writer.Write(UnitData.Data.Core2.UserCoreId + System.Environment.NewLine);
		else
			writer.Write(0 + System.Environment.NewLine);
		writer.Write(UnitData.Data.Atk + System.Environment.NewLine);
		writer.Write(UnitData.Data.Def + System.Environment.NewLine);
		writer.Write(UnitData.Data.Cure + System.Environment.NewLine);
		writer.Write(UnitData.AnimationNo + System.Environment.NewLine);
		// Each list is written as its count followed by one MyNumber per entry; the standing of
		// each target is not stored.
		writer.Write(AttackTargets.Count + System.Environment.NewLine);
		for(int i=0 ; i<AttackTargets.Count ;i++){
			writer.Write(AttackTargets[i].MyNumber + System.Environment.NewLine);
		}
		writer.Write(HitAreaTargets.Count + System.Environment.NewLine);
		for(int i=0 ; i<HitAreaTargets.Count ;i++){
			writer.Write(HitAreaTargets[i].MyNumber + System.Environment.NewLine);
		}
		writer.Write(UnitData.AbilityRandomNum + System.Environment.NewLine);
		gameObject.SetActive (curActive);
	}

	/// <summary>
	/// nIdx advances one entry per field and ends just past this unit's record, so the caller can
	/// go on reading the next record from the same array.
	/// </summary>
	public static void LoadSaveData(string[] strArray,ref int nIdx,ref QuestSave.UnitInitParam wallInitParam,ref QuestSave.UnitSaveParam wallSaveParam)
	{
		wallInitParam.standing = (UnitData.eKindStanding)(int.Parse(strArray[nIdx++]));
		wallSaveParam.myNumber = int.Parse(strArray[nIdx++]);
		wallInitParam.unitId = int.Parse(strArray[nIdx++]);
		wallInitParam.modelId = strArray[nIdx++];
		wallInitParam.weaponId = int.Parse(strArray[nIdx++]);
		wallInitParam.type = int.Parse(strArray[nIdx++]);
		wallInitParam.sexCd = int.Parse(strArray[nIdx++]);
		wallInitParam.breedCd = int.Parse(strArray[nIdx++]);
		wallInitParam.skillId = int.Parse(strArray[nIdx++]);
		wallInitParam.skillLv = int.Parse(strArray[nIdx++]);
		// bool.Parse accepts the "True" or "False" text that the write side produces.
		wallInitParam.abilityEndFlag = bool.Parse(strArray[nIdx++]);
		wallInitParam.rangeCd = int.Parse(strArray[nIdx++]);
		wallInitParam.atkMaxCnt = int.Parse(strArray[nIdx++]);
		wallInitParam.aps = int.Parse(strArray[nIdx++]);
		// The task is read back as the integer WriteSaveData wrote and is later restored by
		// InitSaveWall.
		wallSaveParam.task =(UnitBase.e_KindTask) (int.Parse(strArray[nIdx++]));
		wallSaveParam.atkFrameCnt = float.Parse(strArray[nIdx++]);
		wallInitParam.level = int.Parse(strArray[nIdx++]);
		float posX = float.Parse(strArray[nIdx++]);
		float posY = float.Parse(strArray[nIdx++]);
		float posZ = float.Parse(strArray[nIdx++]);
		wallSaveParam.pos = new Vector3(posX,posY,posZ);
		wallInitParam.hpMax = int.Parse(strArray[nIdx++]);
		wallSaveParam.hpRest = int.Parse(strArray[nIdx++]);
		// コア
		wallInitParam.core1 = int.Parse(strArray[nIdx++]);
		wallInitParam.core2 = int.Parse(strArray[nIdx++]);
		wallInitParam.atk = int.Parse(strArray[nIdx++]);
		wallInitParam.def = int.Parse(strArray[nIdx++]);
		wallInitParam.cure = int.Parse(strArray[nIdx++]);
		wallInitParam.animationNo = strArray[nIdx++];

		// Each count line says how many MyNumber entries follow, mirroring the two lists written
		// at the end of WriteSaveData.
		int atkTargetsCount = int.Parse(strArray[nIdx++]);
		wallSaveParam.atkTargets = new System.Collections.Generic.List<int>();
		for(int i=0;i<atkTargetsCount;i++){
			wallSaveParam.atkTargets.Add(int.Parse(strArray[nIdx++]));
		}
		int areaTargetsCount = int.Parse(strArray[nIdx++]);
		wallSaveParam.areaTargets = new System.Collections.Generic.List<int>();
		for(int i=0;i<areaTargetsCount;i++){
			wallSaveParam.areaTargets.Add(int.Parse(strArray[nIdx++]));
		}
		// This is the last field of the record; the array must hold every line written, or
		// indexing past its end throws.
		wallInitParam.abilityRandomNum = int.Parse(strArray[nIdx++]);
	}
}
