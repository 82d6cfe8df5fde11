/*
 * A horse unit built on UnitDangan that moves two child models found as "unit1" and "unit2" and
 * reacts when the player taps it. Update runs CheckTask every frame: it polls touch, restarts the
 * child animations when the task has just changed to Idle or MovePos, then calls the handler for
 * the current task. SetChild must run before any animation change, because m_ChildObjA and
 * m_ChildObjB stay null until it does. A completed tap switches the task to Appeal. A coroutine
 * then waits for the appeal animation to finish and changes back to m_TaskBefore.
 */
using System.Collections;
using UnityEngine;

public class UnitHorse : UnitDangan
{
	// - members -

	private GameObject m_ChildObjA;
	private GameObject m_ChildObjB;

	/// <summary>
	/// Set when a touch-down ray hits this horse. A touch-up starts the appeal only while this is
	/// set, so the press must begin on the horse.
	/// </summary>
	private bool m_FlagTapDown = false;

	// Method

	public UnitHorse()
		: base()
	{
	}

	/// <summary>
	/// 攻撃ポイントのNULLを登録
	/// </summary>
	public void SetChild()
	{
		//子供のゲームオブジェクトを登録
		m_ChildObjA = this.transform.FindChild("unit1").gameObject;
		m_ChildObjB = this.transform.FindChild("unit2").gameObject;
		
		//クエストの進撃方向が逆なら戦馬の向きも変える
		if ( SingletonMonoBehaviour<QuestMain>.Instance.HandMode == 2 )
		{
			// HandMode 2 keeps the default facing. Any other value turns the horse 180 degrees
			// about Z, and MovePos moves it the opposite way to match.
			gameObject.transform.eulerAngles = Vector3.zero;
		}
		else
		{
			gameObject.transform.eulerAngles = new Vector3( 0.0f, 0.0f, -180.0f );
		}

	}


	private void Update()
	{
		CheckTask();
		MoveStatusIcon();
	}

	/// <summary>
	/// タスクチェック
	/// </summary>
	private void CheckTask()
	{
		//タップチェック
		CheckTouch();
		
		// Comparing with last frame's task restarts the animations only on the frame the task
		// changes, not on every frame.
		if( m_Task != this.m_TaskCheckBeforeFrame )
		{
			switch( m_Task )
			{
			case e_KindTask.Idle:
				UnitData.eKindAnimation kindAnime = UnitData.eKindAnimation.Idle;
				StartCoroutine( ChangeAnim2Horse( kindAnime ) );
				break;
			case e_KindTask.MovePos:
				kindAnime = UnitData.eKindAnimation.Walk;
				StartCoroutine( ChangeAnim2Horse( kindAnime ) );
				break;
			default:
				break;
			}
		}
		//最終更新タスクを記録
		this.m_TaskCheckBeforeFrame = m_Task;

		// This dispatch runs every frame whether or not the task changed. Lose and any unlisted
		// task do nothing.
		switch( m_Task )
		{
		case e_KindTask.EndInit:
			this.EndInit();
			break;
		case e_KindTask.Action:
			this.Action();
			break;
		case e_KindTask.Walk:
			this.Walk();
			break;
		case e_KindTask.MovePos:
			this.MovePos();
			break;
		case e_KindTask.Lose:
			break;
		default:
			break;
		}
	}


	/// <summary>
	/// 歩く
	/// </summary>
	private void Walk()
	{
		UnitMoveController.Move( UnitMoveController.e_KindMove.Up, transform, m_ScrollSpeed, new Vector3(), 0f );
		CheckPosition();
	}

	/// <summary>
	/// 任意の位置に移動する
	/// </summary>
	private void MovePos( )
	{
		// The move direction follows the same HandMode test as the facing set in SetChild.
		if ( SingletonMonoBehaviour<QuestMain>.Instance.HandMode == 2 )
		{
			UnitMoveController.Move( UnitMoveController.e_KindMove.Left, transform, m_ScrollSpeed, new Vector3(), 0f );
		}
		else
		{
			UnitMoveController.Move( UnitMoveController.e_KindMove.Right, transform, m_ScrollSpeed, new Vector3(), 0f );
		}
		CheckPosition();
	}

	/// <summary>
	/// 馬のアニメーション変更
	/// </summary>
	private IEnumerator ChangeAnim2Horse( UnitData.eKindAnimation anim )
	{
		ChangeAnimation( m_ChildObjA, anim, 0, UnitData.eKindAnimation.None, false );
		// The 0.1 second wait starts the second model slightly after the first, so the pair do not
		// move in lockstep.
		yield return new WaitForSeconds( 0.1f );
		ChangeAnimation( m_ChildObjB, anim, 0, UnitData.eKindAnimation.None, false );
	}

	/// <summary>
	/// アニメーション変更、Wait使わない方法
	/// </summary>
	private void ChangeAnim2HorseSimple( UnitData.eKindAnimation anim )
	{
		// Used for Appeal, so both models switch in the same frame.
		ChangeAnimation( m_ChildObjA, anim, 0, UnitData.eKindAnimation.None, false );
		ChangeAnimation( m_ChildObjB, anim, 0, UnitData.eKindAnimation.None, false );
	}

	/// <summary>
	/// 初期化終了
	/// </summary>
	private void EndInit()
	{

	}

	/// <summary>
	/// 攻撃
	/// </summary>
	private void Action()
	{
		// This is called every frame while the task is Action, passing m_ActionNum and
		// m_AttackTargets.
		SingletonMonoBehaviour<UnitActionController>.Instance.Action( m_ActionNum, this, m_AttackTargets, false );
	}

	/// <summary>
	/// タッチイベント検索&実行
	/// </summary>
	private void CheckTouch()
	{
		//スピードモードでは反応しない、進撃中以外はタップでは動かない
		if ( SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode == QuestConstants.eKindSpeed.Fast ||
		    SingletonMonoBehaviour<QuestMain>.Instance.Task != QuestConstants.eKindQuestTask.Battle) return;

		//マウスへのレイキャスト判定
		RaycastHit hit;

		//タッチダウンでフラグON
		if ( InputManager.IsTouch( 0 ) )
		{
			Vector3 mousePosition = Input.mousePosition;

			Ray ray = SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.ScreenPointToRay( mousePosition );

			// Only the nearest collider hit counts, so any collider in front of the horse takes
			// the tap instead.
			if ( Physics.Raycast( ray, out hit ) )
			{
				GameObject obj = hit.collider.gameObject;
				//自分の馬が見つかったが、すでにアピール中の場合は除く
				if ( obj == this.transform.gameObject && Task != UnitBase.e_KindTask.Appeal )
				{
					m_FlagTapDown = true;
				}
			}
		}

		//タッチアップが検索できたらダウンフラグがONの場合にタッチ実行
		if ( InputManager.IsTouchUp( 0 ) && m_FlagTapDown )
		{
			Vector3 mousePosition = Input.mousePosition;

			Ray ray = SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.ScreenPointToRay( mousePosition );

			if ( Physics.Raycast( ray, out hit ) )
			{
				GameObject obj = hit.collider.gameObject;

				//自分の馬が見つかったが、すでにアピール中の場合は除く
				if ( obj == this.transform.gameObject && Task != UnitBase.e_KindTask.Appeal )
				{
					//人が押した時: 馬アピール
					OokamiSoundManager.PlaySeOneShot( eSeId.Quest_House, 0.0f, 0.0f );
					// Entering Appeal makes both ray checks fail, so further taps are ignored
					// until AnimationCheck changes the task back.
					ChangeTask( e_KindTask.Appeal, false );

					UnitData.eKindAnimation kindAnime = UnitData.eKindAnimation.Appeal;
					ChangeAnim2HorseSimple( kindAnime );
					SingletonMonoBehaviour<UnitManager>.Instance.StopCargo();

					StartCoroutine( AnimationCheck() );
				}
				else
				{
					m_FlagTapDown = false;
				}
			}
		}
	}

	/// <summary>
	/// 戦馬アニメーション終了待機
	/// </summary>
	private IEnumerator AnimationCheck()
	{
		// Polls once per frame while the second model plays the clip named "5".
		while ( m_ChildObjB.animation.IsPlaying( 5.ToString() ) )
		{
			yield return null;
		}

		//見栄えとSE再生タイミングを調整
		yield return new WaitForSeconds( 0.5f );
		// The 0.5 second delay comes first. Then all attacks are ended through UnitManager, and
		// the horse returns to the task it had before Appeal.
		SingletonMonoBehaviour<UnitManager>.Instance.EndAllAttack();

		ChangeTask( this.m_TaskBefore, false );
	}

	// property
	public GameObject ChildObjA
	{
		get { return m_ChildObjA; }
		set { m_ChildObjA = value; }
	}
	public GameObject ChildObjB
	{
		get { return m_ChildObjB; }
		set { m_ChildObjB = value; }
	}




}
