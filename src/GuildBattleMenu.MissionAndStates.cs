/*
 * Runs the guild battle tutorial missions and the battle state handlers for this menu.
 * CallbackNextMission advances a BattleMissionInfo by one step only when three flags allow it.
 * Depending on the state, it fires scripted chat messages, enemy attacks, turn changes or a screen
 * reload, then starts MissionManager_tutorial for the next prompt. Finish states instead go
 * through MissionFinish, whose failure callback sets m_isNextMission again. MessageSet clears
 * m_isMessageZoom, and ZoomInComplete or HeightZoomInComplete set it back, so the message zoom
 * gates the next step. The remaining methods place highlight circles and form Ctor/Main/Dtor
 * groups that route states by GuildBattleManager status.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GuildBattleMenu : OokamiBaseMenu
{
	// ********************************************************************************
	// ミッション関連
	// ********************************************************************************
	// memo
	// ミッション進行は通信前、通信後でコールバック非同期。↑しているので少し注意。
	// ---------------------------------------
	// ミッションコールバック処理
	public void CallbackNextMission()
	{
		// A step runs only when missions are on, a step is pending and the message zoom has
		// finished. If any of the three flags is false, the call does nothing, so extra calls
		// during a zoom are ignored.
		BattleMissionInfo mission_info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo();
		if (mission_info.m_isMission == false || m_isNextMission == false || m_isMessageZoom == false)
		{
			return;
		}
		// The pending flag is cleared before branching, so a second call is rejected until
		// something sets m_isNextMission again. MissionFinish's failure callback is one such
		// place.
		m_isNextMission = false;

		// 次のステートへ移行
		switch ((GuildBattleConst.eMissionState)mission_info.m_nState)
		{
			// Before advancing, InitTimeStamp is called with a fixed negative id.
			// ElementaryThirdPart2 below follows the same pattern with its own id.
			case GuildBattleConst.eMissionState.ElementaryThirdStart:
				{
					GuildBattleMissionDataCreator.InitTimeStamp(-22L);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.ElementaryThirdPart2:
				{
					GuildBattleMissionDataCreator.InitTimeStamp(-24L);
					mission_info.NextState();
				}	break;
			// The finish cases return at once and skip MissionManager_tutorial. The next step comes from the
			// clear request's callback, not from the mission coroutine.
			case GuildBattleConst.eMissionState.ElementaryFirstFinish:
				{
					MissionFinish(GuildBattleConst.eMissoinProgress.ElementaryFirstClear, mission_info.m_MissionNumber);
					return;
				}
			case GuildBattleConst.eMissionState.ElementarySecondFinish:
				{
					MissionFinish(GuildBattleConst.eMissoinProgress.ElementarySecondClear, mission_info.m_MissionNumber);
					return;
				}
			case GuildBattleConst.eMissionState.ElementaryThirdFinish:
				{
					// Unlike the first and second finishes, this one passes a fixed mission number
					// instead of mission_info.m_MissionNumber. IntermediateThirdFinish does the
					// same.
					MissionFinish(GuildBattleConst.eMissoinProgress.ElementaryThirdClear, GuildBattleConst.eMissionList.ElementaryThird);
					return;
				}
			case GuildBattleConst.eMissionState.IntermediateFirstFinish:
				{
					MissionFinish(GuildBattleConst.eMissoinProgress.IntermeiateFirstClear, mission_info.m_MissionNumber);
					return;
				}
			case GuildBattleConst.eMissionState.IntermediateSecondFinish:
				{
					MissionFinish(GuildBattleConst.eMissoinProgress.IntermeiateSecondClear, mission_info.m_MissionNumber);
					return;
				}
			case GuildBattleConst.eMissionState.IntermediateThirdFinish:
				{
					MissionFinish(GuildBattleConst.eMissoinProgress.IntermeiateThirdClear, GuildBattleConst.eMissionList.IntermediateThird);
					return;
				}
			// Chat states send scripted messages under fixed negative sender ids and then advance.
			// Here, as in BattleMission44, 63 and 73, an empty-text message is sent before the
			// stamp message from the same sender.
			case GuildBattleConst.eMissionState.BattleMission27:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-7L, string.Empty);
					GuildBattleMissionDataCreator.SendChatMessage(-7L, GuildDataManager.CONST_STAMP_TAG + "1053");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission28:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-9L, TextGetter.Get("GuildBattleMissoin_Yell"));
					// UserYell receives the cheer combo count held in m_nTmpCheerComboCount at the
					// moment this state runs.
					GuildBattleMissionDataCreator.UserYell(mission_info, -9L, m_nTmpCheerComboCount);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission33:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-7L, GuildDataManager.CONST_STAMP_TAG + "1053");
					GuildBattleMissionDataCreator.SendChatMessage(-6L, GuildDataManager.CONST_STAMP_TAG + "1053");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission34:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-9L, TextGetter.Get("GuildBattleMissoin_Yell"));
					GuildBattleMissionDataCreator.UserYell(mission_info, -9L, m_nTmpCheerComboCount);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission36:
				{
					// Starts two independent repeating stamp loops. The first waits 0.5s before
					// each send, then 5s after it. The second sends at once, then waits 4s. Both
					// stop at their first check after m_nState is at least 38.
					StartCoroutine(ChatMessageRoop(GuildDataManager.CONST_STAMP_TAG + "1044", 5f, mission_info, 38, 0.5f));
					StartCoroutine(ChatMessageRoop(GuildDataManager.CONST_STAMP_TAG + "1044", 4f, mission_info, 38, 0f));
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission38:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1053");
					GuildBattleMissionDataCreator.SendChatMessage(-2L, GuildDataManager.CONST_STAMP_TAG + "1053");
					GuildBattleMissionDataCreator.SendChatMessage(-7L, GuildDataManager.CONST_STAMP_TAG + "1012");
					GuildBattleMissionDataCreator.SendChatMessage(-6L, GuildDataManager.CONST_STAMP_TAG + "1053");
					GuildBattleMissionDataCreator.SendChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1012");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission43:
				{
					// The message box is hidden before the scripted enemy attack is issued.
					// BattleMission44, 56 and 62 also hide it first.
					MessageActive(false);
					
					GuildBattleMissionDataCreator.EnemyAttack(mission_info, -22, -1, 0, 0);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission44:
				{
					MessageActive(false);

					GuildBattleMissionDataCreator.SendChatMessage(-1L, string.Empty);
					GuildBattleMissionDataCreator.SendChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1036");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission49:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1011");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission50:
				{
					// Unlike BattleMission43, this attack targets the player's own user id, taken
					// from GetMyUnitInfo.
					GuildBattleMissionDataCreator.EnemyAttack(mission_info, -22, GetMyUnitInfo().m_nUsrUserId, 1, 0);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission51:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1053");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission53:
				{
					// The state is advanced before the reload is requested. The continuation
					// mission number goes through SceneManager transfer data under
					// GuildBattleMissionNumber. m_isRunUpdate is set and OnHalt runs before the
					// current menu reloads its own screen number.
					mission_info.NextState();

					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionNumber", GuildBattleConst.eMissionList.ElementaryThirdPart2);
                    m_isRunUpdate = true;
                    OnHalt();

                    BaseMenu base_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
					base_menu.OtherMenuCallScreenReloadTransitions(base_menu.m_ScreenNo, 5000, true);
				}	break;
			case GuildBattleConst.eMissionState.BattleMission56:
				{
					MessageActive(false);

					Int64 id = 0;
					// Scans every unit for one on map chip 18 that is a foothold and has guild id
					// -1000. If several match, the last one in the list wins; if none match, id
					// stays 0 and the attack is sent with 0.
					List<GuildBattleUnitList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
					foreach (GuildBattleUnitList ele in list)
					{
						if (ele.m_nThipNo == 18 && ele.IsFoothold() && ele.m_nTrnGuildId == -1000)
						{
							id = ele.m_nUsrUserId;
						}
					}

					GuildBattleMissionDataCreator.EnemyAttack(mission_info, -24, id, 0, 0);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission62:
				{
					MessageActive(false);

					Int64 id = 0;
					List<GuildBattleUnitList> list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
					foreach (GuildBattleUnitList ele in list)
					{
						if (ele.m_nThipNo == 18 && ele.IsFoothold() && ele.m_nTrnGuildId == -1000)
						{
							id = ele.m_nUsrUserId;
						}
					}

					// Same target lookup as BattleMission56. Only the fourth EnemyAttack argument
					// differs, 2 instead of 0.
					GuildBattleMissionDataCreator.EnemyAttack(mission_info, -24, id, 2, 0);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission63:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-5L, string.Empty);
					GuildBattleMissionDataCreator.SendChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1053");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission73:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-5L, string.Empty);
					GuildBattleMissionDataCreator.SendChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1047");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission76:
				{
					GuildBattleMissionDataCreator.SendChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1007");
					GuildBattleMissionDataCreator.SendChatMessage(-6L, GuildDataManager.CONST_STAMP_TAG + "1007");
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission104:
				{
					// Makes the previous step run twice. With the counter at 0, it becomes 1 and
					// PrevState steps back. On the next arrival here with the counter at 1, five
					// staggered stamps go out, the counter resets to 0 and the state advances.
					if (m_nTutorialOneStateCount < 1)
					{
						m_nTutorialOneStateCount++;
						mission_info.PrevState();
					}
					else
					{
						// Each message is its own coroutine, so the delays (0, 0.5, 0.5, 0.2, 0)
						// run in parallel rather than adding up. Messages therefore go out in
						// order of delay, not in order of these lines.
						StartCoroutine(ChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1053", 0.0f));
						StartCoroutine(ChatMessage(-2L, GuildDataManager.CONST_STAMP_TAG + "1053", 0.5f));
						StartCoroutine(ChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.5f));
						StartCoroutine(ChatMessage(-9L, GuildDataManager.CONST_STAMP_TAG + "1053", 0.2f));
						StartCoroutine(ChatMessage(-8L, GuildDataManager.CONST_STAMP_TAG + "1053", 0.0f));

						m_nTutorialOneStateCount = 0;
						mission_info.NextState();
					}
				}	break;
			case GuildBattleConst.eMissionState.BattleMission127:
				{
					mission_info.NextState();

					// Same reload sequence as BattleMission53, carrying IntermediateThirdPart2 as
					// the mission number to continue with.
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionNumber", GuildBattleConst.eMissionList.IntermediateThirdPart2);
                    m_isRunUpdate = true;
                    OnHalt();

                    BaseMenu base_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
					base_menu.OtherMenuCallScreenReloadTransitions(base_menu.m_ScreenNo, 5000, true);
				}	break;
			case GuildBattleConst.eMissionState.BattleMission134:
			case GuildBattleConst.eMissionState.BattleMission135:
			case GuildBattleConst.eMissionState.BattleMission139:
			case GuildBattleConst.eMissionState.BattleMission140:
				{
					// All four listed states share this branch: each calls TurnChange with 0 and
					// advances one step.
					GuildBattleMissionDataCreator.TurnChange(mission_info, 0);
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission144:
				{
					// Same one-time repeat as BattleMission104. The first arrival steps back; the
					// second sends eight staggered stamps, resets the counter and advances.
					if (m_nTutorialOneStateCount < 1)
					{
						m_nTutorialOneStateCount++;
						mission_info.PrevState();
					}
					else
					{
						StartCoroutine(ChatMessage(-5L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.0f));
						StartCoroutine(ChatMessage(-8L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.5f));
						StartCoroutine(ChatMessage(-1L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.5f));
						StartCoroutine(ChatMessage(-2L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.2f));
						StartCoroutine(ChatMessage(-9L, GuildDataManager.CONST_STAMP_TAG + "1012", 0.0f));
						StartCoroutine(ChatMessage(-3L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.3f));
						StartCoroutine(ChatMessage(-6L, GuildDataManager.CONST_STAMP_TAG + "1012", 0.2f));
						StartCoroutine(ChatMessage(-4L, GuildDataManager.CONST_STAMP_TAG + "1052", 0.0f));

						m_nTutorialOneStateCount = 0;
						mission_info.NextState();
					}
				}	break;
			case GuildBattleConst.eMissionState.BattleMission86:
				{
					// Resets the shared counter so the hold in BattleMission87 counts from zero.
					m_nTutorialOneStateCount = 0;
					mission_info.NextState();
				}	break;
			case GuildBattleConst.eMissionState.BattleMission87:
				{
					// Holds this state for five callbacks. For example, counts 1 to 4 break and
					// stay, and the fifth call moves on and resets the counter to 0. MissionManager_tutorial
					// still runs on every pass.
					m_nTutorialOneStateCount++;
					if (5 > m_nTutorialOneStateCount)
					{
						break;
					}
					mission_info.NextState();
					m_nTutorialOneStateCount = 0;
				}	break;
			default:
				{
					// Any state without its own case just advances one step here before
					// MissionManager_tutorial runs.
					mission_info.NextState();
				}	break;
		}

		// タイミングよくコメントや指示を出すためにコルーチンにする
		StartCoroutine(MissionManager_tutorial(mission_info));
	}

	// 遅延チャットメッセージ
	private IEnumerator ChatMessage(Int64 id, string str, float wait_time)
	{
		// Delays one chat message by wait_time seconds of scaled game time. Several started
		// together run independently and finish in order of their delays.
		yield return new WaitForSeconds(wait_time);

		GuildBattleMissionDataCreator.SendChatMessage(id, str);
	}

	// チャットメッセージ繰り返し
	private IEnumerator ChatMessageRoop(string str, float wait_time, BattleMissionInfo mission_info, int state, float delay_time = 0)
	{
		// The state is checked only at the top of each pass, so a message can still be sent after
		// the state moves past the limit mid-pass. Each pass waits delay_time, sends, then waits
		// wait_time. With 0.5 and 5, sends come about every 5.5 seconds.
		while (mission_info.m_nState < state)
		{
			yield return new WaitForSeconds(delay_time);

			// Random.Range with int arguments excludes the upper bound, so the sender id is one of
			// -1 to -9.
			int id = -UnityEngine.Random.Range(1, 10);

			GuildBattleMissionDataCreator.SendChatMessage(id, str);

			yield return new WaitForSeconds(wait_time);
		}
	}

	// ミッション終了処理
	private void MissionFinish(GuildBattleConst.eMissoinProgress next_progress, GuildBattleConst.eMissionList mission_number)
	{
		// シーン移行
		NetworkAPI_TutorialGuildBattle api_tutorial = new NetworkAPI_TutorialGuildBattle();

		// Sends the clear progress through the tutorial API. On success, the cleared mission
		// number is stored as transfer data and the screen state changes. On failure, only
		// m_isNextMission is set; the finish state was not advanced, so the next
		// CallbackNextMission reaches the same finish case and retries.
		api_tutorial.Run(next_progress,
			delegate(NetworkAPI_Base api_base)
			{
				NetworkAPI_TutorialGuildBattle api = (NetworkAPI_TutorialGuildBattle)api_base;
				MissionRewardList reward = api.GetRewardList();
				// A reward is handled only when the list exists and present_cd is non-zero.
				// Otherwise, the else branch stores the clear number without a popup callback.
				if (reward != null && reward.present_cd != 0)
				{
					// The item is looked up now, but the popup text is built only when the stored
					// callback is later invoked by whoever reads GuildBattleMissionCallback.
					BaseItem item = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(reward.present_cd, reward.present_id);

					System.Action rewardCallback = delegate()
					{
						SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, string.Format(TextGetter.Get("GuildBattleMission_Reward_Text"), item.name, reward.present_count), null);
					};

					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionClearNumber", (int)mission_number);
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionCallback", rewardCallback);

					// The screen to return to is read from the GuildBattleLessonOnEndReturnScreen
					// transfer entry and cast through int to eScreenState. The same read happens
					// in both branches.
					int next_scene = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleLessonOnEndReturnScreen", true);
					ChangeStateScreenState((SceneManager.eScreenState)next_scene);
				}
				else
				{
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GuildBattleMissionClearNumber", (int)mission_number);

					int next_scene = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("GuildBattleLessonOnEndReturnScreen", true);
					ChangeStateScreenState((SceneManager.eScreenState)next_scene);
				}
			},
			delegate(NetworkAPI_Base api_base)
			{
				m_isNextMission = true;
			}
			);
	}

	// メッセージ表示
	private void MessageActive(bool is_active)
	{
		// MessageActive, TargetActive and TapTargetActive only toggle the GameObjects; positions
		// and tweens are left as they were.
		m_objMissionMessage.gameObject.SetActive(is_active);
	}
	private void TargetActive(bool is_active)
	{
		m_objMissionTarget.gameObject.SetActive(is_active);
	}
	private void TapTargetActive(bool is_active, bool tween_enable = false)
	{
		// With tween_enable, the alpha tweens on the cursor and tap text are re-enabled even when
		// is_active is false.
		if (tween_enable == true)
		{
			m_objCursor.GetComponent<TweenAlphaDefaultZero>().enabled = true;
			m_animMissionTapTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		m_objMissionTapTarget.gameObject.SetActive(is_active);
	}
	private void MessageSet(BattleMissionInfo mission_info, float pos_y)
    {
        string format_text = TextGetter.Get("Format_GuildBattleMission_Message");
        // Builds a text key from the state number padded to three digits. For example, state 7
        // puts "007" into the format string, and the result is looked up again as a key.
        string text = TextGetter.Get(string.Format(format_text, mission_info.m_nState.ToString("000")));

		MessageSet(text, pos_y);
    }
	private void MessageSet(string str, float pos_y)
	{
		m_objMissionMessage.transform.SetPosY(pos_y);

		OokamiUtil.SetLabelTutorial(m_lblMissionLabel, str, UtilColor.BrownFont);

		// Visibility is read before activation. The first display gets a full zoom; while the box
		// stays shown, later calls only animate its height.
		bool is_before_active = m_objMissionMessage.activeSelf;

		m_objMissionMessage.SetActive(true);
		// Clearing m_isMessageZoom blocks CallbackNextMission until a zoom completion handler sets
		// it again.
		m_isMessageZoom = false;

		// 一度でもメッセージが出ている=縦の伸び縮みのみ
		if (is_before_active == false)
		{
			Util.ZoomIn(m_objMissionMessage, gameObject);
		}
		else
		{
			Util.HeightZoomIn(m_objMissionMessageBg, gameObject);
		}
	}
	private void TargetSet(int width, int height, int thip_no, float pos_y = 0, bool text_active = false, bool arrow_active = false, Vector3 text_pos = default(Vector3), Vector3 arrow_pos = default(Vector3), float arrow_rot = 0f, bool arrow_revese = false, ArrowAnimation.eArrowVector arrow_vector = ArrowAnimation.eArrowVector.Right)
	{
		m_sprMissionCircle.width = width;
		m_sprMissionCircle.height = height;

		// Map-chip overload: moves the circle to the chip's world position, then shifts its local
		// Y by pos_y.
		Vector3 mapchip_pos = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(thip_no).transform.GetWorldPos();
		m_objMissionTarget.transform.SetWorldPos(mapchip_pos);
		m_objMissionTarget.transform.SetPosY(m_objMissionTarget.transform.GetPosY() + pos_y);
		TargetActive(true);

		if (text_active == true)
		{
			m_animMissionTargetText.transform.SetPos(text_pos);
			m_animMissionTargetText.SetDefault();
			m_animMissionTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		if (arrow_active == true)
		{
			m_animMissionTargetArrow.transform.SetPos(arrow_pos);
			m_animMissionTargetArrow.transform.SetRotZ(arrow_rot);
			m_animMissionTargetArrow.SetDefault();
			m_animMissionTargetArrow.GetComponent<TweenAlphaDefaultZero>().enabled = true;
			m_animMissionTargetArrow.m_vector = arrow_vector;

			// arrow_revese flips the arrow with a Y scale of -1. Otherwise the scale is reset to
			// 1, so a flip from an earlier call does not carry over.
			if (arrow_revese == true)
			{
				m_animMissionTargetArrow.transform.SetScaleY(-1);
			}
			else
			{
				m_animMissionTargetArrow.transform.SetScale(1);
			}

		}

		// Visibility is applied after setup, so passing false hides a text or arrow left over from
		// an earlier target.
		m_animMissionTargetText.gameObject.SetActive(text_active);
		m_animMissionTargetArrow.gameObject.SetActive(arrow_active);
	}
	private void TargetSet(int width, int height, Vector3 pos = default(Vector3), bool text_active = false, bool arrow_active = false, Vector3 text_pos = default(Vector3), Vector3 arrow_pos = default(Vector3), float arrow_rot = 0f, bool arrow_revese = false, ArrowAnimation.eArrowVector arrow_vector = ArrowAnimation.eArrowVector.Right)
	{
		// Position overload: hides the target, sets its local position directly and shows it
		// again, with no map-chip lookup.
		TargetActive(false);

		m_sprMissionCircle.width = width;
		m_sprMissionCircle.height = height;
		
		m_objMissionTarget.transform.SetPos(pos);
		
		TargetActive(true);

		if (text_active == true)
		{
			m_animMissionTargetText.transform.SetPos(text_pos);
			m_animMissionTargetText.SetDefault();
			m_animMissionTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		if (arrow_active == true)
		{
			m_animMissionTargetArrow.transform.SetPos(arrow_pos);
			m_animMissionTargetArrow.transform.SetRotZ(arrow_rot);
			m_animMissionTargetArrow.SetDefault();
			m_animMissionTargetArrow.GetComponent<TweenAlphaDefaultZero>().enabled = true;
			m_animMissionTargetArrow.m_vector = arrow_vector;

			if (arrow_revese == true)
			{
				m_animMissionTargetArrow.transform.SetScaleY(-1);
			}
			else
			{
				m_animMissionTargetArrow.transform.SetScale(1);
			}

		}

		m_animMissionTargetText.gameObject.SetActive(text_active);
		m_animMissionTargetArrow.gameObject.SetActive(arrow_active);
	}
	private void TapTargetSet(int width, int height, int thip_no, float pos_y = 0, bool text_active = false, bool cursor_active = false, Vector3 text_pos = default(Vector3), Vector3 cursor_pos = default(Vector3))
	{
		m_sprMissionTapCircle.width = width;
		m_sprMissionTapCircle.height = height;

		// Same placement as the map-chip TargetSet, but for the tap circle, with its own text and
		// cursor instead of an arrow.
		Vector3 mapchip_pos = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip(thip_no).transform.GetWorldPos();
		m_objMissionTapTarget.transform.SetWorldPos(mapchip_pos);
		m_objMissionTapTarget.transform.SetPosY(m_objMissionTapTarget.transform.GetPosY() + pos_y);
		TapTargetActive(true);

		if (text_active == true)
		{
			m_animMissionTapTargetText.transform.SetPos(text_pos);
			m_animMissionTapTargetText.SetDefault();
			m_animMissionTapTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		if (cursor_active == true)
		{
			m_objCursor.transform.SetPos(cursor_pos);
			m_objCursor.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		m_animMissionTapTargetText.gameObject.SetActive(text_active);
		m_objCursor.gameObject.SetActive(cursor_active);
	}
	private void TapTargetSet(int width, int height, Vector3 pos = default(Vector3), bool text_active = false, bool cursor_active = false, Vector3 text_pos = default(Vector3), Vector3 cursor_pos = default(Vector3))
	{
		m_sprMissionTapCircle.width = width;
		m_sprMissionTapCircle.height = height;

		// Puts the tap target back under m_objMission before using a local position. This undoes a
		// parent set by the Transform overload.
		m_objMissionTapTarget.transform.SetParent(m_objMission.transform);
		m_objMissionTapTarget.transform.SetPos(pos);
		TapTargetActive(true);

		if (text_active == true)
		{
			m_animMissionTapTargetText.transform.SetPos(text_pos);
			m_animMissionTapTargetText.SetDefault();
			m_animMissionTapTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		if (cursor_active == true)
		{
			m_objCursor.transform.SetPos(cursor_pos);
			m_objCursor.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		m_animMissionTapTargetText.gameObject.SetActive(text_active);
		m_objCursor.gameObject.SetActive(cursor_active);
	}
	private void TapTargetSet(int width, int height, Transform obj, bool text_active = false, bool cursor_active = false, Vector3 text_pos = default(Vector3), Vector3 cursor_pos = default(Vector3))
	{
		m_sprMissionTapCircle.width = width;
		m_sprMissionTapCircle.height = height;

		// Parents the tap target to obj and centres it at local zero, so it follows that object
		// until another overload reparents it.
		m_objMissionTapTarget.transform.SetParent(obj);
		m_objMissionTapTarget.transform.SetPos(0, 0, 0);
		TapTargetActive(true);

		if (text_active == true)
		{
			m_animMissionTapTargetText.transform.SetPos(text_pos);
			m_animMissionTapTargetText.SetDefault();
			m_animMissionTapTargetText.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		if (cursor_active == true)
		{
			m_objCursor.transform.SetPos(cursor_pos);
			m_objCursor.GetComponent<TweenAlphaDefaultZero>().enabled = true;
		}

		m_animMissionTapTargetText.gameObject.SetActive(text_active);
		m_objCursor.gameObject.SetActive(cursor_active);
	}

	// アニメーション
	private void ZoomInComplete()
	{
		// Both handlers set m_isMessageZoom, which releases the gate in CallbackNextMission after
		// MessageSet cleared it.
		m_isMessageZoom = true;
	}
	private void HeightZoomInComplete()
	{
		m_isMessageZoom = true;
	}
	// ********************************************************************************

	// ********************************************************************************
	// ステート処理
	// ********************************************************************************
	// ---------------------------------------
	private void StateBattleInitCtor()
	{
		// Map chip tap and long-tap callbacks are cleared before OnInit starts, so taps are
		// ignored during initialisation.
		GuildBattleMapChip.SetClickCallback(null);
		GuildBattleMapChip.SetLongTapCallback(null);
		StartCoroutine(OnInit());
	}
	// ---------------------------------------
	private void StateBattleSetupCotr()
	{
		PlayBgm();
		SetupBg();

		List<Guild> guild_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildList();
		for (int i = 0; i < guild_list.Count; i++)
		{
			guild_list[i].OnTemporarilySavedDestroyNum();
		}

		m_Header.ChangeTurn(false, true);

		// Waits one second only when coming straight from Init. Otherwise it passes through
		// on the first frame.
		m_fLocalTime = m_StateCtrl.GetPrevState() == (int)eState.Init ? 1.0f : 0;

		// 最初のバトルチュートリアル
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == (int)GuildBattleConst.eGuildBattleMode.StartThird)
		{
			// In StartThird battle mode, the big default button, mana charge button, GP root and
			// my-info root are hidden; any other mode shows them.
			m_objDefaultButtonBig.SetActive(false);
			m_btnManaCharge.gameObject.SetActive(false);
			m_rootGp.SetActive(false);
			m_rootMyInfo.SetActive(false);
		}
		else
		{
			m_objDefaultButtonBig.SetActive(true);
			m_btnManaCharge.gameObject.SetActive(true);
			m_rootGp.SetActive(true);
			m_rootMyInfo.SetActive(true);
		}
	}
	// ---------------------------------------
	private void StateBattleSetupMain(float deltaTime)
	{
		// Runs each frame during setup, keeping the battle updated, map chips reset and default
		// commands disabled while m_fLocalTime counts down.
		UpdateBattle();
		OnResetMapChip();
		SetDefaultCommandEnabled(false);

		m_fLocalTime -= deltaTime;
		if (m_fLocalTime > 0f)
		{
			return;
		}
		m_StateCtrl.OnRetryMain();

		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsStartPriorStatus())
		{
			ChangeState(eState.StartPriorWait);
		}
		else if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus())
		{
			ChangeState(eState.IntervalEffect);
		}
		else if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsBattleStatus())
		{
			// In battle status, arriving from an interval or prior-wait state goes straight to
			// turn judgement. Any other previous state plays the turn-change effect first.
			switch ((eState)m_StateCtrl.GetPrevState())
			{
				case eState.IntervalEffect:
				case eState.IntervalPlacementEnabled:
				case eState.IntervalPlacementDisasbled:
				case eState.StartPriorWait:
					{
						ChangeState(eState.BattleTurnJudge);
					}	break;
				default:
					{
						ChangeState(eState.BattleTurnChangeEffect);
					}	break;
			}
		}
		else
		{
			// If none of the prior, interval or battle statuses hold, setup treats the game as
			// ended.
			ChangeState(eState.GameEndEffect);
		}
	}
	// ---------------------------------------
	private void StateBattleSetupDtor()
	{
		SetMapSideButtonCallback(OnClickMapSideButtonBattle);
	}
	// ---------------------------------------
	private void StateBattleStartPriorWaitCtor()
	{
		SetupBg();

		SetMapSideButtonCallback(OnClickMapSideButtonStartPriorWait);
	}
	// ---------------------------------------
	private void StateBattleStartPriorWaitMain(float deltaTime)
	{
		// Leaves prior wait once the status ends. It plays the battle start effect, and the leader
		// voice only when the leader's master data exists with is_other_voice set.
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsStartPriorStatus() == false)
		{
			GetEffectMan().PlayBattleStart();

            //リーダーのボイスを再生する。
            MasterUnit.MasterUnitData leader_master_data = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId().ToString());
            if (leader_master_data != null && leader_master_data.is_other_voice == true)
            {
                VoiceManager.PlayVoice(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), OokamiConst.eVoiceGroup.VoiceBattleStart, ref m_voiceHandle, true);
            }

			ChangeState(eState.BattleTurnJudge);
		}
		// These lines still run on the frame ChangeState was called, so the battle updates once
		// more and the two Arcana buttons stay enabled.
		UpdateBattle();
		OnResetMapChip();

		SetDefaultCommandEnabled(false);
		// During prior wait, every default command is disabled except the Arcana and ArcanaSupport
		// buttons.
		GetButtonBig(eButtonDefaultCommand.Arcana).isEnabled = true;
		GetButtonBig(eButtonDefaultCommand.ArcanaSupport).isEnabled = true;
	}
	// ---------------------------------------
	private void StateBattleStartPriorWaitDtor()
	{
		SetMapSideButtonCallback(OnClickMapSideButtonBattle);
	}
	// ---------------------------------------
	private void StateBattleTurnChangeCtor()
	{
		// The turn-change effect receives whose turn it is, the current and maximum turn, and the
		// battle mode.
		SingletonMonoBehaviour<GuildBattleEffectManager>.Instance.PlayChangeTurn(SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxBattleTurn(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd());
	}
	// ---------------------------------------
	private void StateBattleTurnChangeMain(float deltaTime)
	{
		m_StateCtrl.OnRetryMain();

		// Main moves to turn judgement on its first run; it does not wait for the effect started
		// in the Ctor.
		ChangeState(eState.BattleTurnJudge);
	}
	// ---------------------------------------
	private void StateBattleTurnJudgeMain(float deltaTime)
	{
		m_StateCtrl.OnRetryMain();
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn())
		{
			ChangeState(eState.BattleMyTeamTurn);
		}
		else
		{
			ChangeState(eState.BattleEnemyTeamTurn);
		}
	}
	// ---------------------------------------
	private void StateBattleMyTeamTurnCtor()
	{
		m_Header.ChangeTurn(true, false);
	}
	// ---------------------------------------
	private void StateBattleMyTeamTurnMain(float deltaTime)
	{
		// My turn counts as over once GuildBattleManager no longer reports my team's turn. The
		// enemy handler mirrors this with IsEnemyTeamTurn.
		bool isChangeTurn = !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn();
		TurnProc(isChangeTurn);
	}
	// ---------------------------------------
	private void StateBattleEnemyTurnCtor()
	{
		m_Header.ChangeTurn(false, false);
	}
	// ---------------------------------------
	private void StateBattleEnemyTurnMain(float deltaTime)
	{
		bool isChangeTurn = !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsEnemyTeamTurn();
		TurnProc(isChangeTurn);
	}
	// ---------------------------------------
	private void TurnProc(bool isChangeTurn)
	{
		// Starts from the current state, so with nothing to change there is no transition.
		// Priority is game end, then interval, then turn change; if the game ended and the turn
		// changed together, GameEndEffect wins.
		eState  nextState = (eState)m_StateCtrl.GetState();
		if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsGameEnd())
		{
			nextState = eState.GameEndEffect;
		}
		else if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus())
		{
			nextState = eState.IntervalEffect;
		}
		else if (isChangeTurn)
		{
			nextState = eState.BattleTurnChangeEffect;
		}

		if (m_StateCtrl.GetState() != (int)nextState)
		{
			m_StateCtrl.OnRetryMain();
			ChangeState(nextState);
			return;
		}
		
		// UpdateBattle runs only on frames that stay in the turn state.
		UpdateBattle();
	}
	// ---------------------------------------
	private void StateBattleBattleNormalAttackCtor()
	{
		// Entering the normal attack state restarts its step counter at 0 and resets the map
		// chips.
		m_nStep = 0;
		OnResetMapChip();
	}
}
