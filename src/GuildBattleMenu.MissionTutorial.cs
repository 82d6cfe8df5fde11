/*
 * Runs one step of the guild battle tutorial as a coroutine. It first waits for the battle to
 * leave its opening states, then switches on the current mission state to show a message,
 * highlight an area or require a tap. Tap steps switch off tap guards and map scrolling, poll
 * mission_info.m_nState until it moves past a threshold, then restore that input. Many steps also
 * flip m_isNextMission and wait a few seconds. The coroutine ends by setting m_isNextMission to
 * true and, only when the step set nextFlg, calling CallbackNextMission so the next step is
 * requested.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GuildBattleMenu : OokamiBaseMenu {
		/// <summary>
		/// Coroutine for a single tutorial mission step, driven by mission_info.m_nState. Each
		/// yield hands control back to Unity for a frame or a timed delay, so the UI calls in a
		/// case are spread across frames. The step must finish (every inner wait satisfied) before
		/// m_isNextMission is set back to true and the next step can be requested. A state with no
		/// matching case falls through the switch and only sets m_isNextMission to true, without
		/// advancing.
		/// </summary>
		private IEnumerator MissionManager_tutorial(BattleMissionInfo mission_info) {
						// Polls once per frame while the battle is still in an opening status
						// (init, setup, start-prior wait, interval effect). If the status never leaves these four values, the step never
						// runs. The state is read fresh on every check, so a change between frames
						// is seen on the next frame.
						while(m_StateCtrl.GetState() == (int)eState.Init
							 || m_StateCtrl.GetState() == (int)eState.BattleSetup
							 || m_StateCtrl.GetState() == (int)eState.StartPriorWait
							 || m_StateCtrl.GetState() == (int)eState.IntervalEffect
						     ) {
							yield return null;
						}
							string msg = TextGetter.Get("Format_GuildBattleMission_Message");
							// Set by cases that advance on their own, after an animation, a delay
							// or a player tap. When it stays false, the step ends without calling
							// CallbackNextMission and shows only its message or highlight.
							bool nextFlg = false;
							// The state is read once here. The inner while loops read
							// mission_info.m_nState again on each frame to see it move forward.
							switch(mission_info.m_nState) {
								// Message-only steps: each shows the mission text with -680 as the
								// second argument and leaves nextFlg false, so the tutorial does
								// not advance from here.
								case (int)GuildBattleConst.eMissionState.BattleMission01:
								case (int)GuildBattleConst.eMissionState.BattleMission02:
								case (int)GuildBattleConst.eMissionState.BattleMission03:
								case (int)GuildBattleConst.eMissionState.BattleMission04:
								case (int)GuildBattleConst.eMissionState.BattleMission05:
								case (int)GuildBattleConst.eMissionState.BattleMission09:
								case (int)GuildBattleConst.eMissionState.BattleMission15:
								case (int)GuildBattleConst.eMissionState.BattleMission16:
								case (int)GuildBattleConst.eMissionState.BattleMission17:
								case (int)GuildBattleConst.eMissionState.BattleMission18:
								case (int)GuildBattleConst.eMissionState.BattleMission42:
								case (int)GuildBattleConst.eMissionState.BattleMission43:
								case (int)GuildBattleConst.eMissionState.BattleMission46:
								case (int)GuildBattleConst.eMissionState.BattleMission47:
								case (int)GuildBattleConst.eMissionState.BattleMission53:
								case (int)GuildBattleConst.eMissionState.BattleMission56:
								case (int)GuildBattleConst.eMissionState.BattleMission58:
								case (int)GuildBattleConst.eMissionState.BattleMission59:
								case (int)GuildBattleConst.eMissionState.BattleMission60:
								case (int)GuildBattleConst.eMissionState.BattleMission66:
								case (int)GuildBattleConst.eMissionState.BattleMission67:
								case (int)GuildBattleConst.eMissionState.BattleMission68:
								case (int)GuildBattleConst.eMissionState.BattleMission80:
								case (int)GuildBattleConst.eMissionState.BattleMission83:
								case (int)GuildBattleConst.eMissionState.BattleMission91:
								case (int)GuildBattleConst.eMissionState.BattleMission92:
								case (int)GuildBattleConst.eMissionState.BattleMission98:
								case (int)GuildBattleConst.eMissionState.BattleMission99:
								case (int)GuildBattleConst.eMissionState.BattleMission100:
								case (int)GuildBattleConst.eMissionState.BattleMission117:
									MessageSet(mission_info, -680);
									break;
								// Same message-only handling as the group above, but with -430 as
								// the second argument. The Elementary/Intermediate finish states
								// in this list are handled like ordinary missions.
								case (int)GuildBattleConst.eMissionState.BattleMission21:
								case (int)GuildBattleConst.eMissionState.BattleMission23:
								case (int)GuildBattleConst.eMissionState.BattleMission24:
								case (int)GuildBattleConst.eMissionState.BattleMission25:
								case (int)GuildBattleConst.eMissionState.BattleMission30:
								case (int)GuildBattleConst.eMissionState.ElementarySecondFinish:
								case (int)GuildBattleConst.eMissionState.BattleMission71:
								case (int)GuildBattleConst.eMissionState.BattleMission72:
								case (int)GuildBattleConst.eMissionState.BattleMission79:
								case (int)GuildBattleConst.eMissionState.BattleMission85:
								case (int)GuildBattleConst.eMissionState.BattleMission86:
								case (int)GuildBattleConst.eMissionState.BattleMission106:
								case (int)GuildBattleConst.eMissionState.IntermediateSecondFinish:
								case (int)GuildBattleConst.eMissionState.BattleMission110:
								case (int)GuildBattleConst.eMissionState.BattleMission111:
								case (int)GuildBattleConst.eMissionState.BattleMission124:
								case (int)GuildBattleConst.eMissionState.BattleMission125:
								case (int)GuildBattleConst.eMissionState.BattleMission127:
								case (int)GuildBattleConst.eMissionState.BattleMission146:
								case (int)GuildBattleConst.eMissionState.BattleMission147:
								case (int)GuildBattleConst.eMissionState.IntermediateThirdFinish:
									MessageSet(mission_info, -430);
									break;
								// Message-only steps that pass -280 as the second argument.
								case (int)GuildBattleConst.eMissionState.BattleMission78:
								case (int)GuildBattleConst.eMissionState.BattleMission84:
								case (int)GuildBattleConst.eMissionState.BattleMission120:
								case (int)GuildBattleConst.eMissionState.BattleMission121:
								case (int)GuildBattleConst.eMissionState.BattleMission122:
									MessageSet(mission_info, -280);
									break;
								// Highlights a map cell: the first two arguments are cell size
								// plus margins, 18 is the cell index, and the fourth argument is
								// minus half a cell. Integer division truncates that half-cell
								// offset when the cell size is odd. The arrow points right.
								case (int)GuildBattleConst.eMissionState.BattleMission06:
									MessageSet(mission_info, -680);
									TargetSet(GuildBattleManager.CONST_MAP_CELL_SIZE + 30, GuildBattleManager.CONST_MAP_CELL_SIZE * 2 + 160, 18, -(GuildBattleManager.CONST_MAP_CELL_SIZE/2),
									               true, false, new Vector3(73,24,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									break;
								// Swipe lesson. The highlight is hidden, guard 1 is removed so the
								// map can be dragged, and the swipe hint is shown until the map
								// scroll view has moved far enough to the left.
								case (int)GuildBattleConst.eMissionState.BattleMission07:
									TargetActive(false);
									MessageSet(mission_info, -680);
									// Cleared while the player is swiping. The assignment after
									// the switch sets it back to true.
									m_isNextMission = false;
									m_objMissionTapGuard[1].SetActive(false);
									m_objSwipe.SetActive(true);
									// Loops while the scroll view's x position is above -560. For
									// example, at -400 it keeps waiting and at -560 or lower it
									// exits. If the player never drags that far, the step never
									// finishes.
									while(ClassExtension.GetPosX(m_uiMapScrollView.transform) > -560) {
										yield return null;
									}
									m_objSwipe.SetActive(false);
									nextFlg = true;
									break;
								// Turns off map scrolling via the creator, highlights cell 26
								// (same geometry as mission 06 but with a different arrow offset),
								// and puts guard 1 back to block map input during this message.
								case (int)GuildBattleConst.eMissionState.BattleMission08:
									m_creator.SetScrollViewEbabled2(false);
									MessageSet(mission_info, -680);
									TargetSet(GuildBattleManager.CONST_MAP_CELL_SIZE + 30, GuildBattleManager.CONST_MAP_CELL_SIZE * 2 + 160, 26, -(GuildBattleManager.CONST_MAP_CELL_SIZE/2),
									               true, false, new Vector3(-245,28,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									m_objMissionTapGuard[1].SetActive(true);
									break;
								// Uses the TargetSet overload that takes an explicit offset vector
								// instead of a cell index. With the two true flags, a second arrow
								// position and a -130 value are also passed.
								case (int)GuildBattleConst.eMissionState.BattleMission10:
									MessageSet(mission_info, -680);
									TargetSet(160, 130, new Vector3(0, 0, 0), true, true,
	           			               new Vector3(-172, -419, 0), new Vector3(66, -152, 0), -130, false, ArrowAnimation.eArrowVector.Default);
									break;
								// Same layout as mission 10 with a smaller box, moved down by 85.
								case (int)GuildBattleConst.eMissionState.BattleMission11:
									MessageSet(mission_info, -680);
									TargetSet(140, 70, new Vector3(0, -85, 0), true, true,
	           			               new Vector3(-160, -387, 0), new Vector3(78, -116, 0), -130, false, ArrowAnimation.eArrowVector.Default);
									break;
								// Wide, short highlight (480 by 80) with a right-pointing arrow.
								// Message only, so it does not advance.
								case (int)GuildBattleConst.eMissionState.BattleMission12:
									MessageSet(mission_info, -680);
									TargetSet(480, 80, new Vector3(0, -47, 0), true, false,
	           			               new Vector3(-50,-120,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									break;
								// Shows the finish text and clears any highlight left over from
								// the earlier missions.
								case (int)GuildBattleConst.eMissionState.ElementaryFirstFinish:
									MessageSet(mission_info, -680);
									TargetActive(false);
									break;
								// Highlight boxes for missions 19 and 20 are placed by explicit
								// offsets near y -800. Both are message-only.
								case (int)GuildBattleConst.eMissionState.BattleMission19:
									MessageSet(mission_info, -430);
									TargetSet(360, 100, new Vector3(27, -824, 0), true, false,
										              new Vector3(-288,42,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									break;
								case (int)GuildBattleConst.eMissionState.BattleMission20:
									MessageSet(mission_info, -430);
									TargetSet(180, 90, new Vector3(230, -752, 0), true, false,
										              new Vector3(-156,46,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									break;
								// Message-only step that removes the highlight from the step
								// before.
								case (int)GuildBattleConst.eMissionState.BattleMission22:
									MessageSet(mission_info, -430);
									TargetActive(false);
									break;
								// First tap lesson. The circle tap target is shown, guard 2 is
								// removed so only the tap can get through, and the coroutine waits
								// for the state to advance.
								case (int)GuildBattleConst.eMissionState.BattleMission26:
									MessageSet(mission_info, -430);
									
									TapTargetSet(200, 200, new Vector3(-225, -774, 0), true, true,
										              new Vector3(-82,89,0), new Vector3(16,-100,0));
									m_objMissionTapGuard[2].SetActive(false);
									
									// Holds the step here until the mission state reaches 27 or
									// more, checked once per frame. The change is expected to come
									// from the tap being handled elsewhere. If the state never
									// advances, the coroutine stays here.
									while(mission_info.m_nState < 27) {
										yield return null;
									}
									// Restores guard 2 and hides the message and tap target before
									// the short pause, so no stale prompt stays on screen during
									// the delay.
									m_objMissionTapGuard[2].SetActive(true);
									MessageActive(false);
									TapTargetActive(false,false);
									nextFlg = true;
									// nextFlg is already true, but CallbackNextMission runs only
									// after this 1.5 s delay and the switch exits. WaitForSeconds
									// uses scaled game time.
									yield return new WaitForSeconds(1.5f);
									break;
								// Pause steps after a tap: the tap target is hidden,
								// m_isNextMission is held false for 2 s, then the step advances.
								case (int)GuildBattleConst.eMissionState.BattleMission27:
								case (int)GuildBattleConst.eMissionState.BattleMission33:
								case (int)GuildBattleConst.eMissionState.BattleMission38:
									TapTargetActive(false,false);
									m_isNextMission = false;
									yield return new WaitForSeconds(2);
									nextFlg = true;
									break;
								// Plain 1 s pause with m_isNextMission false, then advance.
								case (int)GuildBattleConst.eMissionState.BattleMission45:
									m_isNextMission = false;
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								// Advances after 1 s. nextFlg is set before the wait, which makes
								// no difference because it is only read after the switch.
								case (int)GuildBattleConst.eMissionState.BattleMission28:
									nextFlg = true;
									yield return new WaitForSeconds(1);
									break;
								// Waits 1 s with m_isNextMission false, then shows the message. It
								// does not advance.
								case (int)GuildBattleConst.eMissionState.BattleMission29:
									m_isNextMission = false;
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -430);
									break;
								// Highlight placed left of the earlier tap circle position, with
								// the arrow pointing right. Message only.
								case (int)GuildBattleConst.eMissionState.BattleMission31:
									MessageSet(mission_info, -430);
									TargetSet(200, 70, new Vector3(-225, -824, 0), true, false,
										              new Vector3(-70,67,0), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									break;
								// Repeats the mission 26 tap lesson, this time waiting for state
								// 33, and also clears the highlight from mission 31 first.
								case (int)GuildBattleConst.eMissionState.BattleMission32:
									MessageSet(mission_info, -430);
									TargetActive(false);
									
									TapTargetSet(200, 200, new Vector3(-225, -774, 0), true, true,
										              new Vector3(-82,89,0), new Vector3(16,-100,0));
									m_objMissionTapGuard[2].SetActive(false);
									
									while(mission_info.m_nState < 33) {
										yield return null;
									}
									m_objMissionTapGuard[2].SetActive(true);
									TapTargetActive(false,false);
									MessageActive(false);
									nextFlg = true;
									yield return new WaitForSeconds(1.5f);
									break;
								// Same 1 s pause-then-advance pattern as mission 45.
								case (int)GuildBattleConst.eMissionState.BattleMission34:
									m_isNextMission = false;
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								// Delay, then a message with -280. It does not advance.
								case (int)GuildBattleConst.eMissionState.BattleMission35:
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -280);
									break;
								// Hides the tap target and advances on the next frame, with no
								// delay.
								case (int)GuildBattleConst.eMissionState.BattleMission36:
									TapTargetActive(false,false);
									m_isNextMission = false;
									nextFlg = true;
									break;
								// Same tap lesson as mission 26, but waits 1 s before showing the
								// circle and ends when the state reaches 38.
								case (int)GuildBattleConst.eMissionState.BattleMission37:
									yield return new WaitForSeconds(1);
									TapTargetSet(200, 200, new Vector3(-225, -774, 0), true, true,
										              new Vector3(-82,89,0), new Vector3(16,-100,0));
									m_objMissionTapGuard[2].SetActive(false);
									while(mission_info.m_nState < 38) {
										yield return null;
									}
									m_objMissionTapGuard[2].SetActive(true);
									TapTargetActive(false,false);
									MessageActive(false);
									nextFlg = true;
									yield return new WaitForSeconds(1.5f);
									break;
								// Both of these show a delayed message and do not advance: mission
								// 39 after 1 s with -280, missions 44 and 57 after 2 s with -680.
								case (int)GuildBattleConst.eMissionState.BattleMission39:
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -280);
									break;
								case (int)GuildBattleConst.eMissionState.BattleMission44:
								case (int)GuildBattleConst.eMissionState.BattleMission57:
									yield return new WaitForSeconds(2);
									MessageSet(mission_info, -680);
									break;
								// Map-cell tap lesson on cell 11. The tap target is sized one cell
								// plus 60. Both guards are removed, map scrolling is locked, and
								// the action panel is told a tap target is active.
								case(int)GuildBattleConst.eMissionState.BattleMission48:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 11, 0,
		                 				true,true,new Vector3(-140,58), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_isNextMission = false;
									// Turned off again once the tap is done. Each case that sets
									// this flag to true clears it before leaving.
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Waits for the state to reach 49 or more.
									while(mission_info.m_nState < 49) {
										yield return null;
									}
									// Undoes every input change made above, in the same set: both
									// guards, scrolling and the panel flag. This case hides the
									// tap target object directly instead of calling
									// TapTargetActive.
									m_objMissionTapGuard[1].SetActive(true);
									m_objMissionTapGuard[2].SetActive(true);
									m_objMissionTapTarget.gameObject.SetActive(false);
									m_creator.SetScrollViewEbabled2(true);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									nextFlg = true;
									yield return new WaitForSeconds(1);
									break;
								// Delayed message-only steps, each waiting 1 s before showing the
								// text with -680.
								case (int)GuildBattleConst.eMissionState.BattleMission50:
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -680);
									break;
								// Hides the message, holds m_isNextMission false for 2 s, then
								// advances.
								case (int)GuildBattleConst.eMissionState.BattleMission51:
									MessageActive(false);
									m_isNextMission = false;
									yield return new WaitForSeconds(2);
									nextFlg = true;
									break;
								case (int)GuildBattleConst.eMissionState.BattleMission52:
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -680);
									break;
								// Tap lesson on cell 19, set up like mission 48. After the tap it
								// shows a message instead of advancing, so nextFlg stays false.
								case (int)GuildBattleConst.eMissionState.BattleMission61:
									m_objMissionMessage.SetActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 19, 0,
		                 				true,true,new Vector3(-137,56), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_isNextMission = false;
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Waits for the state to reach 62 or more.
									while(mission_info.m_nState < 62) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_objMissionTapGuard[2].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									// The message is shown only after a 1 s delay, once input has
									// been restored.
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -680);
									break;
								// Short steps: mission 63 advances after 1 s, mission 64 shows a
								// message after 0.5 s, and mission 65 advances at once.
								case(int)GuildBattleConst.eMissionState.BattleMission63:
									m_isNextMission = false;
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								case(int)GuildBattleConst.eMissionState.BattleMission64:
									yield return new WaitForSeconds(0.5f);
									MessageSet(mission_info, -680);
									break;
								case(int)GuildBattleConst.eMissionState.BattleMission65:
									m_isNextMission = false;
									nextFlg = true;
									break;
								// Same 1 s pause-then-advance pattern with m_isNextMission false.
								case(int)GuildBattleConst.eMissionState.BattleMission74:
									m_isNextMission = false;
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								// Tall rectangular tap target placed by offset instead of by cell.
								// Only guard 1 is removed and scrolling is locked until the state
								// reaches 76.
								case(int)GuildBattleConst.eMissionState.BattleMission75:
									TapTargetSet(250, 640, new Vector3(-300,-392), true, true,
										              new Vector3(80,-171), new Vector3(68, -256));
									m_objMissionTapGuard[1].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);

									while(mission_info.m_nState < 76) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									nextFlg = true;
									// Once the tap is done, calls OnReset on the player's own unit
									// info before the 1 s pause and advance.
									SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitInfo().OnReset();
									yield return new WaitForSeconds(1);
									break;
								// Tap target anchored to the transform of map chip 29 instead of a
								// cell index. This overload takes the transform directly.
								case(int)GuildBattleConst.eMissionState.BattleMission81:
									MessageActive(false);
									m_objMissionTapGuard[1].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);

									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(29).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));

									// Waits for the state to reach 82 or more.
									while(mission_info.m_nState < 82) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									// Turns the tap circle sprite back on just before
									// TapTargetActive(false,false) hides the tap target.
									m_sprMissionTapCircle.gameObject.SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// Hides the message and advances on the next frame.
								case(int)GuildBattleConst.eMissionState.BattleMission73:
									MessageActive(false);
									nextFlg = true;
									break;
								// Message-only step shown after 1 s with -430.
								case(int)GuildBattleConst.eMissionState.BattleMission77:
									yield return new WaitForSeconds(1);
									MessageSet(mission_info, -430);
									break;
								// Unit-type explanation. m_nTutorialOneStateCount chooses which of
								// five messages and move-area sprites to show. For example, count
								// 2 shows the range text and the Range sprite.
								case(int)GuildBattleConst.eMissionState.BattleMission87:
									switch(m_nTutorialOneStateCount) {
										case 0: {
											MessageSet(TextGetter.Get("GuildBattleMission_MessageStrinke"),-200);
											m_sprMoveType.spriteName = OokamiConst.GetAttributeMoveAreaSpriteName(OokamiConst.eUnitType.Strike);
										} break;
										case 1:	{
											MessageSet(TextGetter.Get("GuildBattleMission_MessageTechnical"),-200);
											m_sprMoveType.spriteName = OokamiConst.GetAttributeMoveAreaSpriteName(OokamiConst.eUnitType.Technical);
										} break;
										case 2: {
											MessageSet(TextGetter.Get("GuildBattleMission_MessageRange"),-200);
											m_sprMoveType.spriteName = OokamiConst.GetAttributeMoveAreaSpriteName(OokamiConst.eUnitType.Range);
										} break;
										case 3: {
											MessageSet(TextGetter.Get("GuildBattleMission_MessageHeal"),-200);
											m_sprMoveType.spriteName = OokamiConst.GetAttributeMoveAreaSpriteName(OokamiConst.eUnitType.Heal);
										} break;
										case 4: {
											MessageSet(TextGetter.Get("GuildBattleMission_MessageUnattributed"),-200);
											m_sprMoveType.spriteName = OokamiConst.GetAttributeMoveAreaSpriteName(OokamiConst.eUnitType.None);
										} break;
									}
									// Runs for any count. A value outside 0 to 4 sets no message
									// or sprite name, but still shows the sprite with whatever
									// name it last had.
									m_sprMoveType.gameObject.SetActive(true);
									break;
								// Hides the move-type sprite shown by mission 87 before the finish
								// message.
								case (int)GuildBattleConst.eMissionState.IntermediateFirstFinish:
									m_sprMoveType.gameObject.SetActive(false);
									MessageSet(mission_info, -430);
									break;
								// Sets the map scroll view drag amount to 0.255 horizontally and 0
								// vertically. Missions 109 and 142 use the same call.
								case (int)GuildBattleConst.eMissionState.BattleMission90:
									MessageSet(mission_info, -430);
									m_uiMapScrollView.SetDragAmount(0.255f,0,false);
									break;
								// Tap lesson on cell 24. Only guard 1 and scrolling are locked,
								// and the action panel flag is not used here.
								case (int)GuildBattleConst.eMissionState.BattleMission93:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 24, 0,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);

									// Waits for the state to reach 94 or more.
									while(mission_info.m_nState < 94) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// Message-only step with -680.
								case (int)GuildBattleConst.eMissionState.BattleMission95:
									MessageSet(mission_info, -680);
									break;
								// Tap lesson on cell 25 that also removes guard 2 and sets the
								// action panel tap flag, like mission 48.
								case (int)GuildBattleConst.eMissionState.BattleMission96:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 25, 0,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Ends at state 97 or more.
									while(mission_info.m_nState < 97) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_objMissionTapGuard[2].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									// Long 6 s wait after the tap before advancing.
									yield return new WaitForSeconds(6);
									nextFlg = true;
									break;
								// Tap lesson on cell 25 again, with only guard 1 and scrolling
								// locked. It ends at state 102.
								case (int)GuildBattleConst.eMissionState.BattleMission101:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 25, 0,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);

									while(mission_info.m_nState < 102) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// Tap lesson on cell 26 with both guards and the panel flag. Its
								// ending depends on how many times this part of the tutorial has
								// run.
								case (int)GuildBattleConst.eMissionState.BattleMission103:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 26, 0,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Waits for the state to reach 104 or more.
									while(mission_info.m_nState < 104) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_objMissionTapGuard[2].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									// On the first pass (count 0) it shows the message after 5.5 s
									// and does not advance. On later passes it waits the same 5.5
									// s, moves the battle into the interval placement state and
									// advances.
									if(m_nTutorialOneStateCount < 1) {
										yield return new WaitForSeconds(5.5f);
										MessageSet(mission_info, -680);
									}else {
										yield return new WaitForSeconds(5.5f);
										m_StateCtrl.ChangeState((int)eState.IntervalPlacementEnabled, false);
										nextFlg = true;
									}
									break;
								// Message after a 2 s delay, and message with a scroll reset for
								// mission 109. Neither advances.
								case (int)GuildBattleConst.eMissionState.BattleMission105:
									yield return new WaitForSeconds(2);
									MessageSet(mission_info, -430);
									break;
								case (int)GuildBattleConst.eMissionState.BattleMission109:
									MessageSet(mission_info, -430);
									m_uiMapScrollView.SetDragAmount(0.255f,0,false);
									break;
								// Tap lesson on cell 26. After the tap it moves both the battle
								// state controller and the mission data into interval placement,
								// then advances.
								case (int)GuildBattleConst.eMissionState.BattleMission112:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), 26, 0,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Waits for the state to reach 113 or more.
									while(mission_info.m_nState < 113) {
										yield return null;
									}
									m_objMissionTapGuard[2].SetActive(true);
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									// After 3 s the local state changes first. The one-frame yield
									// comes before the mission data state is changed too.
									yield return new WaitForSeconds(3);
									m_StateCtrl.ChangeState((int)eState.IntervalPlacementEnabled, false);
									yield return null;
									GuildBattleMissionDataCreator.ChangeState(mission_info, GuildBattleConst.eBattleStatusCd.IntervalPlacementEnabled);
									// Holds until the effect tracked by m_eEffectCtrlCheck stops
									// playing, checked each frame, then waits 1 s more before
									// advancing.
									while(GetEffectMan().IsPlaying(m_eEffectCtrlCheck)) {
										yield return null;
									}
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								// Message-only step with -430.
								case (int)GuildBattleConst.eMissionState.BattleMission114:
									MessageSet(mission_info, -430);
									break;
								// Wide highlight placed by offset, followed by its message. It
								// does not advance.
								case (int)GuildBattleConst.eMissionState.BattleMission115:
									TargetSet(600, 100, new Vector3(0, -115, 0), true, false,
										              new Vector3(-64,-114), new Vector3(), 0, false, ArrowAnimation.eArrowVector.Right);
									MessageSet(mission_info, -680);
									break;
								// Clears the mission 115 highlight after showing the next message.
								case (int)GuildBattleConst.eMissionState.BattleMission116:
									MessageSet(mission_info, -430);
									TargetActive(false);
									break;
								// Tall tap target similar to mission 75 with slightly different
								// offsets. Guard 1 and scrolling are locked until the state
								// reaches 119.
								case (int)GuildBattleConst.eMissionState.BattleMission118:
									MessageActive(false);
									TapTargetSet(250, 640, new Vector3(-318,-392), true, true,
										              new Vector3(82,-205), new Vector3(64, -277));
									m_objMissionTapGuard[1].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);

									while(mission_info.m_nState < 119) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									nextFlg = true;
									yield return new WaitForSeconds(0.5f);
									break;
								// Highlight with two arrow positions, -130 and a true flag before
								// the arrow direction. This is the only TargetSet call here that
								// passes true in that position.
								case (int)GuildBattleConst.eMissionState.BattleMission123:
									MessageSet(mission_info, -430);
									TargetSet(100, 80, new Vector3(178, -46), true, true,
										              new Vector3(-356,-96), new Vector3(-144, 32), -130,
										              true, ArrowAnimation.eArrowVector.Right);
									break;
								// Switches the mission data to the battle status, clears the
								// message and highlight, and resets every unit's info.
								case (int)GuildBattleConst.eMissionState.BattleMission126:
									GuildBattleMissionDataCreator.ChangeState(mission_info, GuildBattleConst.eBattleStatusCd.Battle);
									MessageActive(false);
									TargetActive(false);
									// Looks up each unit's info by its user id and calls OnReset
									// on it. An empty unit list skips the loop, and the step still
									// advances after 3 s.
									foreach(var item in SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList()) {
										SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(item.m_nUsrUserId).OnReset();
									}
									yield return new WaitForSeconds(3);
									nextFlg = true;
									break;
								// Hides the message and advances on the next frame.
								case (int)GuildBattleConst.eMissionState.BattleMission128:
									MessageActive(false);
									nextFlg = true;
									break;
								// Tap lesson on map chip 29 after a 1 s delay. Only guard 1 is
								// removed and scrolling is not locked. It ends when the state
								// reaches 130.
								case (int)GuildBattleConst.eMissionState.BattleMission129:
									yield return new WaitForSeconds(1);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(29).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);

									while(mission_info.m_nState < 130) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// The same chip tap lesson for chip 30, ending when the state
								// reaches 132.
								case (int)GuildBattleConst.eMissionState.BattleMission131:
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(30).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);

									while(mission_info.m_nState < 132) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// The same chip tap lesson for chip 31, ending when the state
								// reaches 134.
								case (int)GuildBattleConst.eMissionState.BattleMission133:
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(31).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);

									while(mission_info.m_nState < 134) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// Plain 1 s delay, then advance. m_isNextMission is not cleared
								// here.
								case (int)GuildBattleConst.eMissionState.BattleMission135:
								case (int)GuildBattleConst.eMissionState.BattleMission145:
									yield return new WaitForSeconds(1);
									nextFlg = true;
									break;
								// Chip 32 tap lesson started after a 1 s delay, ending when the
								// state reaches 137.
								case (int)GuildBattleConst.eMissionState.BattleMission136:
									yield return new WaitForSeconds(1);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(32).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);

									while(mission_info.m_nState < 137) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(0.5f);
									nextFlg = true;
									break;
								// Chip 33 tap lesson with a longer 2.5 s pause after the tap,
								// ending when the state reaches 139.
								case (int)GuildBattleConst.eMissionState.BattleMission138:
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(33).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);

									while(mission_info.m_nState < 139) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									TapTargetActive(false,false);
									yield return new WaitForSeconds(2.5f);
									nextFlg = true;
									break;
								// Resets the scroll position before the message, like missions 90
								// and 109.
								case (int)GuildBattleConst.eMissionState.BattleMission142:
									m_uiMapScrollView.SetDragAmount(0.255f,0,false);
									MessageSet(mission_info, -680);
									break;
								// Chip 35 tap lesson with both guards, locked scrolling and the
								// panel flag. It ends like mission 103, depending on the pass
								// count.
								case (int)GuildBattleConst.eMissionState.BattleMission143:
									MessageActive(false);
									TapTargetSet((GuildBattleManager.CONST_MAP_CELL_SIZE + 60), (GuildBattleManager.CONST_MAP_CELL_SIZE + 60), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(35).transform,
		                 				true,true,new Vector3(-150,55), new Vector3(20,-92));
									m_objMissionTapGuard[1].SetActive(false);
									m_objMissionTapGuard[2].SetActive(false);
									m_creator.SetScrollViewEbabled2(false);
									m_ActionSelectPanel.SetTapTargetFlg(true);

									// Waits for the state to reach 144 or more.
									while(mission_info.m_nState < 144) {
										yield return null;
									}
									m_objMissionTapGuard[1].SetActive(true);
									m_objMissionTapGuard[2].SetActive(true);
									m_creator.SetScrollViewEbabled2(true);
									TapTargetActive(false,false);
									m_ActionSelectPanel.SetTapTargetFlg(false);
									// First pass: message after 5.5 s, no advance. Later passes:
									// wait 6 s, move to interval placement, wait 2 s more, then
									// advance.
									if(m_nTutorialOneStateCount < 1) {
										yield return new WaitForSeconds(5.5f);
										MessageSet(mission_info, -680);
									}else {
										yield return new WaitForSeconds(6);
										m_StateCtrl.ChangeState((int)eState.IntervalPlacementEnabled, false);
										yield return new WaitForSeconds(2);
										nextFlg = true;
									}
									break;
								// Finish state that advances with no message or delay.
								case (int)GuildBattleConst.eMissionState.ElementaryThirdFinish:
									nextFlg = true;
									break;
							}

							// Runs after every case, so the flag is true again even for steps that
							// cleared it. Any state not listed also reaches here.
							m_isNextMission = true;
							// Only steps that set nextFlg request the next mission. Message-only
							// steps end here without one.
							if(nextFlg)
							CallbackNextMission();
							// Yields one more frame after the callback before the coroutine ends.
							yield return null;
		}
}
