/*
 * Drives the quest pause window: UpdatePauseWindow takes a PauseInfo snapshot and fills the
 * labels, enables or greys out the princess and leader skill buttons, and lays out one to three
 * leader-skill rows. Unit state comes from the UnitManager singleton (Guard and Princess), and
 * battle and quest-type flags come from QuestMain. Needed shot counts are computed first into the
 * m_LeaderNeedShotCnt fields. SetLeaderSkill then fills rows in order through a shared counter,
 * and SetLayout positions the window for that row count. Half a second later ButtonCoroutine turns
 * every skill button off if the battle is no longer active, and point or wild hunt quests hide
 * both skill sections after they have been filled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Makes Unity run this component's callbacks in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class QuestPause : SingletonMonoBehaviour<QuestPause> {
	/////////////////////////////////////////////////////
	// ポーズ情報.

	public struct	PauseInfo
	{
		public string		questName;		// クエスト名.
		public int		questId;		// クエストID.
		/// <summary>
		/// The three shot counters pair by index with leader skills 0, 1 and 2 in
		/// UpdatePauseWindow, each against its own needed count.
		/// </summary>
		public int		fireDanganCnt;			// リーダースキルまでの弾数.
		public int		fireDanganCnt2;		// リーダースキルまでの弾数2.
		public int		fireDanganCnt3;		// リーダースキルまでの弾数3.
		/// <summary>
		/// Compared in whole seconds against princessMaster.need_time divided by 1000 with integer
		/// division.
		/// </summary>
		public float	questTime;				// 出撃してからの時間(秒).
		public int		princessId;				// プリンセスID.
		public MasterPrincessSkill.MasterPrincessSkillData princessMaster;
		public int		leaderId;			// リーダーID.
		public MasterLeaderSkill.MasterLeaderSkillData leaderMaster;
		public bool		leaderDownFlag;			// リーダーダウンフラグ.
		public int		leaderSkillLv;			// リーダースキルのレベル.
		public UserCoreData core1;
		public UserCoreData core2;
		public float	score;					// スコア.
		public int		build;					// ビルド（壊したビルド）
		public int		coin;				// コイン獲得
		/// <summary>
		/// Must hold at least three entries, because UpdatePauseWindow reads indices 0 to 2 without
		/// a length check.
		/// </summary>
		public int[]	treasures;			// 宝箱獲得.
	}

	/// <summary>
	/// ボタンの種類.
	/// </summary>
	enum		eButtonKind
	{
		/// <summary>
		/// These values index m_uiButtons, so the serialized array must keep the Return, Option,
		/// GiveUp order.
		/// </summary>
		Return = 0,
		Option,
		GiveUp,
		Num,
	}

	/////////////////////////////////////////////////////
	// ラベル参照.
	[SerializeField]
	UILabel		m_QuestName;
	[SerializeField]
	UISprite	m_QuestDifficultySprite;

	[SerializeField]
	UISprite	m_PrincessThum;
	[SerializeField]
	UILabel		m_PrincessSkillName;
	[SerializeField]
	UILabel		m_PrincessSkillDescription;
	[SerializeField]
	UILabel		m_PrincessSkillState;
	[SerializeField]
	UISprite	m_PrincessSkillButtonSprite;
	[SerializeField]
	UIButton	m_PrincessSkillButton;
	[SerializeField]
	UISprite	m_PrincessSkillStateSprite;
	[SerializeField]
	UILabel		m_PrincessSkillInvalidSkillTitle;
	[SerializeField]
	UILabel		m_PrincessSkillInvalidSkillMessage;

	[SerializeField]
	UITexture	m_LeaderThum;
	[SerializeField]
	UILabel		m_LeaderSkillName;
	[SerializeField]
	UILabel		m_LeaderDescription;
	[SerializeField]
	UILabel		m_LeaderSkillState;
	[SerializeField]
	UISprite	m_LeaderSkillButtonSprite;
	[SerializeField]
	UIButton	m_LeaderSkillButton;
	[SerializeField]
	UISprite	m_LeaderSkillStateSprite;
	[SerializeField]
	GameObject	m_LeaderDown;
	[SerializeField]
	UISprite	m_LeaderDownBgSprite;
	[SerializeField]
	UISprite	m_LeaderDownTextSprite;
	[SerializeField]
	GameObject	m_LeaderLine;
	[SerializeField]
	GameObject	m_LeaderSkillDialogButton;
	[SerializeField]
	UISprite	m_LeaderSkillStateSpriteCount1;
	[SerializeField]
	UILabel		m_LeaderSkillStateCount1;
	[SerializeField]
	UILabel		m_LeaderSkillInvalidSkillTitle;
	[SerializeField]
	UILabel		m_LeaderSkillInvalidSkillMessage;

	[System.Serializable]
	public struct stLeaderSkillObjects
	{
		/// <summary>
		/// One leader-skill row of the window. SetLeaderSkill fills these in order, so
		/// m_leaderSkills needs at least as many entries as the guard has non-null leader skills.
		/// </summary>
		public GameObject m_LeaderSkillRoot;
		public UILabel m_LeaderSkillName;
		public UILabel m_LeaderSkillState;
		public UISprite m_LeaderSkillButtonSprite;
		public UIButton m_LeaderSkillButton;
		public UISprite m_LeaderSkillStateSprite;
		public UISprite m_LeaderSkillStateSpriteCount1;
		public UILabel m_LeaderSkillStateCount1;
	}

	[SerializeField]
	stLeaderSkillObjects[] m_leaderSkills;
	[SerializeField]
	LoadIcon	m_LoadIconLeader;

	[SerializeField]
	UILabel m_ScoreLabel;
	[SerializeField]
	UILabel m_BuildLabel;
	[SerializeField]
	UILabel m_CoinLabel;
	[SerializeField]
	UILabel[]	m_TreasureLabels;
	[SerializeField]
	UIButton[] m_uiButtons;
	[SerializeField]
	GameObject	m_TopLayout;
	[SerializeField]
	GameObject	m_BottomLayout;
	[SerializeField]
	GameObject	m_innderDef;
	[SerializeField]
	GameObject	m_innder2;
	[SerializeField]
	GameObject	m_innder3;
	[SerializeField]
	GameObject  m_skillButton;
	[SerializeField]
	GameObject  m_SkillTItle;
	[SerializeField]
	UISprite	m_Background;

	/// <summary>
	/// Cached needed shot counts for leader skill slots 0 to 2, refreshed at the start of every
	/// UpdatePauseWindow and left at zero when the guard has no leader skill.
	/// </summary>
	int m_LeaderNeedShotCnt;
	int m_LeaderNeedShotCnt2;
	int m_LeaderNeedShotCnt3;

	[SerializeField]
	UISprite	m_ScoreSprite;

	/// <summary>
	/// Returns 0 for an empty slot. Otherwise it takes need_shot_count, subtracts
	/// subtract_shot_count once per skill level above 1, scales by down[0], truncates to int and
	/// then subtracts up[0] truncated. For example, 30 needed, 2 per level, level 3, down 1.0 and
	/// up 3 gives (30 - 4) * 1.0 = 26, then 26 - 3 = 23.
	/// </summary>
	int GetLeaderSkillNeedCnt(int index, PauseInfo info)
	{
		var units = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data;

		var leaderSkill = units.GetLeaderSkill(index);
		if( leaderSkill == null )
		{
			return 0;
		}

		var up = QuestAbility.CalcAbilityParam(SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 9);	// 覚醒によるリーダー弾数軽減
		var down = QuestAbility.CalcAbilityParam( SingletonMonoBehaviour<UnitManager>.Instance.Guard, UnitBase.e_KindUnitStatus.SkillChargeUp, 15 );	// 弱体化によるリーダー弾数増加

		// There is no lower clamp, so the result can be zero or negative. SetLeaderSkill treats
		// fired >= needed as ready, so such a skill counts as usable at once.
		int needShotCnt = (int)(((float)leaderSkill.need_shot_count - leaderSkill.subtract_shot_count * (units.GetLeaderSkillLevel(index) - 1)) * down[0]) - (int)up[0];

		return needShotCnt;
	}
	/// <summary>
	/// ポーズ情報更新処理.
	/// </summary>
	public void	UpdatePauseWindow (QuestPause.PauseInfo info) {
		// リーダースキルの必ス数を事前に計算(リーダー以外で弾を撃ってしまうとフレーム落ちする為).
		if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.FlagLeaderSkill)
		{
			// Always queries three fixed slots whatever the guard's actual skill count, and slots
			// with no skill yield 0.
			m_LeaderNeedShotCnt = GetLeaderSkillNeedCnt(0, info);
			m_LeaderNeedShotCnt2 = GetLeaderSkillNeedCnt(1, info);
			m_LeaderNeedShotCnt3 = GetLeaderSkillNeedCnt(2, info);
		}
		else
		{
			m_LeaderNeedShotCnt = 0;
			m_LeaderNeedShotCnt2 = 0;
			m_LeaderNeedShotCnt3 = 0;
		}

		// チュートリアルの場合は、ボタンの数を制限する.
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
		{
			// In a tutorial only Return can stay, centred at x 0, and it is hidden during the
			// tutorial battle itself. Nothing in this method makes Option or GiveUp visible again.
			m_uiButtons[(int)eButtonKind.Return].transform.SetPosX( 0f );
			m_uiButtons[(int)eButtonKind.Return].gameObject.SetActive( !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorialBattle() );
			m_uiButtons[(int)eButtonKind.Option].gameObject.SetActive( false );
			m_uiButtons[(int)eButtonKind.GiveUp].gameObject.SetActive( false );
		}

		// クエスト名.
		m_QuestName.text = info.questName;

		// スコア, 撃ったビルド数, 獲得コイン, 宝箱数.
		m_ScoreLabel.text		= ((int)info.score).ToString( string.Empty );
		// The score is cast to int first, so its fractional part is dropped rather than rounded.
		m_BuildLabel.text	= info.build.ToString( string.Empty );
		m_CoinLabel.text	= info.coin.ToString( string.Empty );
		m_TreasureLabels[0].text = info.treasures[0].ToString( string.Empty );
		m_TreasureLabels[1].text = info.treasures[1].ToString( string.Empty );
		m_TreasureLabels[2].text = info.treasures[2].ToString( string.Empty );

		// プリンセススキル.
		if ( SingletonMonoBehaviour<UnitManager>.Instance.FlagPrincessSkill )
		{
			// プリンセススキル情報を渡す.
			m_PrincessSkillName.text		= info.princessMaster.princess_skill_name;
			// The princess skill is usable only when the elapsed seconds reach need_time / 1000,
			// the princess is not frozen and the battle is active. For example, need_time 15500
			// becomes 15 seconds.
			m_PrincessSkillDescription.text	= info.princessMaster.princess_skill_desc;

			// 使用可能かどうか判定する.
			if (info.questTime >= (info.princessMaster.need_time / 1000)
				&& !(SingletonMonoBehaviour<UnitManager>.Instance.Princess).CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze)
				&& SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle()
			   )
			{
				// 使用可能.
				m_PrincessSkillButton.enabled = true;
				// An empty state text and the shown state sprite mark the ready state, replacing
				// any countdown from an earlier update.
				m_PrincessSkillState.text = "";
				m_PrincessSkillButtonSprite.spriteName = "common_btn_ssizeon02";
				m_PrincessSkillStateSprite.gameObject.SetActive( true );
			}
			else
			{
                // 使用不可能.
				m_PrincessSkillButton.enabled = false;

				// Remaining whole seconds, e.g. need_time 30000 and questTime 12.7 give 30 - 12 =
				// 18. It is clamped to 0 because the time may already have passed while the skill
				// is blocked by freeze or an inactive battle.
				int leftTime = (info.princessMaster.need_time / 1000) - (int)info.questTime;
				if (leftTime < 0) leftTime = 0;

				m_PrincessSkillState.text = string.Format(TextGetter.Get("Quest_PauseStateNeedTime"), leftTime.ToString());
				m_PrincessSkillState.color = UtilColor.White;
				m_PrincessSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
				m_PrincessSkillStateSprite.gameObject.SetActive( false );
			}
		}
		else
		{
			// With no princess skill the name is cleared, a not-found text is shown and the button
			// is hidden entirely.
			m_PrincessSkillName.text		= "";
			m_PrincessSkillDescription.text	= TextGetter.Get("Quest_NotFoundPrincessSkill");
			m_PrincessThum.color			= UtilColor.White;
            m_PrincessSkillButtonSprite.color = UtilColor.White;
			m_PrincessSkillButton.enabled = false;
			m_PrincessSkillState.text = "";
			m_PrincessSkillState.color = UtilColor.White;
			m_PrincessSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
			m_PrincessSkillStateSprite.gameObject.SetActive(false);
			m_PrincessSkillButton.gameObject.SetActive(false);
		}
			
		// リーダースキル.
		if ( SingletonMonoBehaviour<UnitManager>.Instance.Guard.FlagLeaderSkill )
		{
			// Counts rows actually filled. SetLeaderSkill skips null masters without incrementing
			// it, so filled rows stay packed from index 0.
			int setCnt = 0;

			var units = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data;
			// Any index of 2 or above reuses the third slot's needed count and third fire counter.
			for (int i = 0; i < units.GetLeaderSkillsLength(); i++)
			{
				MasterLeaderSkill.MasterLeaderSkillData leaderSkillMaster = units.GetLeaderSkill(i);
				int need;
				int firedg;
				if (i == 0)
				{
					need = m_LeaderNeedShotCnt;
					firedg = info.fireDanganCnt;
				}
				else if (i == 1)
				{
					need = m_LeaderNeedShotCnt2;
					firedg = info.fireDanganCnt2;
				}
				else
				{
					need = m_LeaderNeedShotCnt3;
					firedg = info.fireDanganCnt3;
				}

				SetLeaderSkill(leaderSkillMaster, units.GetLeaderSkillLevel(i), need, firedg, ref setCnt);
			}
			// The number of filled rows decides the window height and positions.
			SetLayout(setCnt);
		}
		else
		{
			// With no leader skill, every single-skill widget is reset to a disabled, empty state,
			// the layout collapses to zero rows and an optional no-skill title is shown.
			m_LeaderSkillName.text		= "";
			m_LeaderDescription.text	= TextGetter.Get("Quest_NotFoundLeaderSkill");
			m_LeaderDescription.gameObject.SetActive(true);
			m_LeaderThum.color			= UtilColor.White;
			m_LeaderSkillButtonSprite.color = UtilColor.White;
			m_LeaderSkillButton.enabled = false;
			m_LeaderSkillState.text = "";
			m_LeaderSkillState.color = UtilColor.White;
			m_LeaderSkillStateCount1.text = "";
			m_LeaderSkillStateCount1.color = UtilColor.White;
			m_LeaderSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
			m_LeaderSkillStateSprite.gameObject.SetActive(false);
			m_LeaderSkillStateSpriteCount1.gameObject.SetActive(false);
			m_LeaderSkillButton.gameObject.SetActive(false);
			m_skillButton.SetActive(false);
			SetLayout(0);
			m_LeaderSkillDialogButton.gameObject.SetActive(false);

			// The invalid-skill labels are optional references, so each use is null-checked.
			if(m_LeaderSkillInvalidSkillTitle != null)
			{
				m_LeaderSkillInvalidSkillTitle.gameObject.SetActive(true);
				m_LeaderSkillInvalidSkillTitle.GetComponent<UILabel>().text = TextGetter.Get("Quest_PauseStateNoSkill");
			}
		}
		
		/*リーダー画像のセット*/
		m_LoadIconLeader.SetIconSprite( 1, (long)SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data.UnitId);

		/* クエストの難易度画像のセット */
		SetQuestDifficultySpriteName(info.questId);

		// Re-applies the guard's down state after SetLeaderSkill, which also sets m_LeaderDown. It
		// also covers the no-leader-skill branch, which never touches it.
		m_LeaderDown.SetActive(SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownOrDownAnim(false));
		// A new coroutine starts on every call, so repeated updates each schedule their own
		// delayed check.
		StartCoroutine(ButtonCoroutine());

		// ポイントクエスト.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest || SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest)
		{
			// Point and wild hunt quests override everything set above, hiding both skill sections
			// and showing invalid-skill messages in their place.
			m_PrincessSkillName.gameObject.SetActive(false);
			m_PrincessSkillDescription.gameObject.SetActive(false);
			m_PrincessSkillButton.gameObject.SetActive(false);

			if (m_PrincessSkillInvalidSkillTitle != null)
			{
				m_PrincessSkillInvalidSkillTitle.gameObject.SetActive(true);
				m_PrincessSkillInvalidSkillTitle.GetComponent<UILabel>().text = TextGetter.Get("Quest_PauseStateInvalidSkill");
			}
			if (m_PrincessSkillInvalidSkillMessage != null)
			{
				m_PrincessSkillInvalidSkillMessage.gameObject.SetActive(true);
				m_PrincessSkillInvalidSkillMessage.GetComponent<UILabel>().text = TextGetter.Get("Quest_PauseStateInvalidPrincessSkill");
			}

			m_LeaderSkillName.gameObject.SetActive(false);
			m_LeaderDescription.gameObject.SetActive(false);
			m_LeaderSkillButton.gameObject.SetActive(false);
			m_LoadIconLeader.gameObject.SetActive(false);

			for (int i = 0; i < m_leaderSkills.Length; ++i)
			{
				// Hides the parent object of each row's single-skill count label, which takes that
				// row's count display with it.
				m_leaderSkills[i].m_LeaderSkillStateCount1.transform.parent.gameObject.SetActive(false);
			}

			if (m_LeaderSkillInvalidSkillTitle != null)
			{
				m_LeaderSkillInvalidSkillTitle.gameObject.SetActive(true);
				m_LeaderSkillInvalidSkillTitle.GetComponent<UILabel>().text = TextGetter.Get("Quest_PauseStateInvalidSkill");
			}
			if (m_LeaderSkillInvalidSkillMessage != null)
			{
				m_LeaderSkillInvalidSkillMessage.gameObject.SetActive(true);
				m_LeaderSkillInvalidSkillMessage.GetComponent<UILabel>().text = TextGetter.Get("Quest_PauseStateInvalidLeaderSkill");
			}
			m_LeaderSkillDialogButton.gameObject.SetActive(false);
		}

		// WILD HUNT
		if (SingletonMonoBehaviour<QuestMain>.Instance.isWILIDHUNTQuest && m_ScoreSprite != null)
		{
			// The score icon is swapped, and MakePixelPerfect resizes it to the new sprite's
			// native size.
			m_ScoreSprite.spriteName = "Point";
			m_ScoreSprite.MakePixelPerfect();
		}
	}

	IEnumerator ButtonCoroutine()
	{
		// After half a second it re-checks the battle state. If the battle has ended, every skill
		// button is forced off whatever readiness SetLeaderSkill computed. It never re-enables a
		// button.
		yield return new WaitForSeconds(0.5f);

		if (SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle() == false)
		{
			m_PrincessSkillButton.enabled = false;
			m_PrincessSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
			for (int i = 0; i < m_leaderSkills.Length; i++)
			{
				var leaderObject = m_leaderSkills[i];
				leaderObject.m_LeaderSkillButton.enabled = false;
				leaderObject.m_LeaderSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
				leaderObject.m_LeaderSkillStateSprite.gameObject.SetActive(false);
				leaderObject.m_LeaderSkillStateSpriteCount1.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills the row at the current value of cnt and then increments it. A null master returns
	/// before the increment, so no row is consumed.
	/// </summary>
	void SetLeaderSkill(MasterLeaderSkill.MasterLeaderSkillData master, int level, int shotCout, int fireCnt, ref int cnt)
	{
		if (master == null) return;

		int index = cnt++;
		// The struct is copied, but its fields reference scene components, so the changes below
		// still reach the shown widgets.
		stLeaderSkillObjects leaderObject = m_leaderSkills[index];

		// リーダー情報を渡す.
		leaderObject.m_LeaderSkillName.text		= master.leader_skill_name;

		var units = SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data;

		// m_LeaderDescription is shared by all rows, so the last filled skill's description is the
		// one that remains.
		m_LeaderDescription.text	= master.leader_skill_desc;

		// ダウン状態か否か.
		if ( SingletonMonoBehaviour<UnitManager>.Instance.Guard.CheckDownOrDownAnim(false) )
		{
			m_LeaderDown.SetActive( true );
			m_LeaderThum.color = UtilColor.Gray;
			leaderObject.m_LeaderSkillButton.enabled = false;
			leaderObject.m_LeaderSkillState.text = "";
			leaderObject.m_LeaderSkillStateCount1.text = "";
			leaderObject.m_LeaderSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
			leaderObject.m_LeaderSkillButtonSprite.color = UtilColor.Gray;
			leaderObject.m_LeaderSkillStateSprite.gameObject.SetActive(false);
			leaderObject.m_LeaderSkillStateSpriteCount1.gameObject.SetActive(false);
		}
		else
		{
			m_LeaderThum.color = UtilColor.White;
			m_LeaderDown.SetActive( false );
			leaderObject.m_LeaderSkillButtonSprite.color = UtilColor.White;
			// Sets the button's own normal and disabled sprites so that toggling isEnabled shows
			// the matching image.
			leaderObject.m_LeaderSkillButton.disabledSprite = "common_btn_ssizeoff01";
			leaderObject.m_LeaderSkillButton.normalSprite = "common_btn_ssizeon02";

			// 使用可能かどうか判定する.
			if (fireCnt >= shotCout
				&&!(SingletonMonoBehaviour<UnitManager>.Instance.Guard).CheckActiveStatus(UnitBase.e_KindUnitStatus.Freeze)
				&& SingletonMonoBehaviour<QuestMain>.Instance.IsActiveBattle()
			   )
			{
				// 使用可能.
				leaderObject.m_LeaderSkillButton.enabled = true;
				leaderObject.m_LeaderSkillButton.isEnabled = true;
				leaderObject.m_LeaderSkillState.text = "";
				leaderObject.m_LeaderSkillStateCount1.text = "";
				leaderObject.m_LeaderSkillButtonSprite.spriteName = "common_btn_ssizeon02";

				// リーダースキルが２個の場合、位置調整をしないといけない
				if (units.GetLeaderSkillsLength() == 1)
				{
					leaderObject.m_LeaderSkillStateSpriteCount1.gameObject.SetActive(true);
					leaderObject.m_LeaderSkillStateSprite.gameObject.SetActive(false);
				}
				else
				{
					leaderObject.m_LeaderSkillStateSprite.gameObject.SetActive(true);
					leaderObject.m_LeaderSkillStateSpriteCount1.gameObject.SetActive(false);
				}
			}
			else
			{
				// 使用不可能.
				leaderObject.m_LeaderSkillButton.enabled = false;
				// Shots still to fire, e.g. 23 needed and 20 fired leave 3. It is clamped at 0
				// because a blocked skill may already have enough shots.
				int leftShotCnt = shotCout - fireCnt;
				if (leftShotCnt < 0) leftShotCnt = 0;

				leaderObject.m_LeaderSkillButton.isEnabled = false;
				leaderObject.m_LeaderSkillButtonSprite.spriteName = "common_btn_ssizeoff01";
				leaderObject.m_LeaderSkillStateSprite.gameObject.SetActive(false);
				leaderObject.m_LeaderSkillStateSpriteCount1.gameObject.SetActive(false);

				// リーダースキルが２個の場合、位置調整をしないといけない
				if (units.GetLeaderSkillsLength() == 1)
				{
					leaderObject.m_LeaderSkillStateCount1.text = string.Format(TextGetter.Get("Quest_PauseStateNeedCount"), leftShotCnt.ToString());
					leaderObject.m_LeaderSkillStateCount1.color = UtilColor.White;
					leaderObject.m_LeaderSkillStateCount1.gameObject.SetActive(true);
					leaderObject.m_LeaderSkillState.gameObject.SetActive(false);
				}
				else
				{
					leaderObject.m_LeaderSkillState.text = string.Format(TextGetter.Get("Quest_PauseStateNeedCount"), leftShotCnt.ToString());
					leaderObject.m_LeaderSkillState.color = UtilColor.White;
					leaderObject.m_LeaderSkillState.gameObject.SetActive(true);
					leaderObject.m_LeaderSkillStateCount1.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// クエストの難易度によって、表示する「ハード」「ヘル」の難易度を変更する.
	/// </summary>
	/// <param name="mst_quest_id">クエストのマスターID</param>
	private void SetQuestDifficultySpriteName(int mst_quest_id)
	{
		// Raid boss battles show no difficulty sprite and skip the master lookup.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
		{
			m_QuestDifficultySprite.gameObject.SetActive(false);
			return;
		}

		// The quest master is looked up by the id's string form, and the sprite is then sized to
		// its atlas entry's width and height.
		MasterQuest.MasterQuestData data = MasterBase<MasterQuest, MasterQuest.MasterQuestData>.Get(mst_quest_id.ToString());

		m_QuestDifficultySprite.spriteName = OokamiConst.GetQuestDifficultySprite(data.difficulty_cd);
		m_QuestDifficultySprite.width = m_QuestDifficultySprite.GetAtlasSprite().width;
		m_QuestDifficultySprite.height = m_QuestDifficultySprite.GetAtlasSprite().height;
	}

	/// <summary>
	/// Applies fixed y positions and heights for 1, 2 or 3 leader rows. Zero and any other count
	/// take the last branch, which keeps the single-row height but shows the dialog button and
	/// hides the description. The 2- and 3-row branches leave m_innderDef's active state as it was.
	/// </summary>
	void SetLayout(int cnt)
	{
		int topY;
		int bottomY;
		int innderDefY;
		int innder2Y;
		int innder3y;
		int skillButtonY;
		int skillTitleY;
		int backUndY;

		if (cnt == 1)
		{
			topY = 0;
			bottomY = 20;
			innderDefY = 0;
			innder2Y = 0;
			innder3y = 0;
			skillButtonY = 0;
			skillTitleY = 920;
			backUndY = 823;
			// In this branch cnt is 1, so m_innderDef is always shown.
			m_innderDef.SetActive(!(cnt == 0));
			m_innder2.SetActive(false);
			m_innder3.SetActive(false);
			m_Background.height = 140;
			m_LeaderDownBgSprite.height = 140;
			m_LeaderSkillButton.transform.SetPosY(800);
			m_LeaderDescription.gameObject.SetActive(true);
			m_LeaderSkillDialogButton.SetActive(false);
			m_LeaderLine.SetActive(false);
		}
		else if (cnt == 2)
		{
			topY = 50;
			bottomY = -10;
			innderDefY = 35;
			innder2Y = -40;
			innder3y = 0;
			skillButtonY = -35;
			skillTitleY = 956;
			backUndY = 823;
			m_innder2.SetActive(true);
			m_innder3.SetActive(false);
			m_Background.height = 210;
			m_LeaderDownBgSprite.height = 210;
			m_LeaderDownTextSprite.transform.SetPosY(35);
			m_LoadIconLeader.transform.SetPosY(856);
			m_LeaderSkillButton.transform.SetPosY(846);
			m_LeaderDescription.gameObject.SetActive(false);
			m_LeaderSkillDialogButton.SetActive(true);
			m_LeaderLine.SetActive(true);
		}
		else if (cnt == 3)
		{
			topY = 70;
			bottomY = -35;
			innderDefY = 68;
			innder2Y = -4;
			innder3y = -78;
			skillButtonY = -73;
			skillTitleY = 988;
			backUndY = 821;
			m_innder2.SetActive(true);
			m_innder3.SetActive(true);
			m_Background.height = 276;
			m_LeaderDownBgSprite.height = 276;
			m_LeaderDownTextSprite.transform.SetPosY(65);
			m_LoadIconLeader.transform.SetPosY(886);
			m_LeaderSkillButton.transform.SetPosY(846);
			m_LeaderDescription.gameObject.SetActive(false);
			m_LeaderSkillDialogButton.SetActive(true);
			m_LeaderLine.SetActive(true);
		}
		else
		{
			topY = 0;
			bottomY = 20;
			innderDefY = 0;
			innder2Y = 0;
			innder3y = 0;
			skillButtonY = 0;
			skillTitleY = 920;
			backUndY = 823;
			// Hidden only when cnt is 0 and shown for any count above 3.
			m_innderDef.SetActive(!(cnt == 0));
			m_innder2.SetActive(false);
			m_innder3.SetActive(false);
			m_Background.height = 140;
			m_LeaderDownBgSprite.height = 140;
			m_LeaderSkillButton.transform.SetPosY(846);
			m_LeaderDescription.gameObject.SetActive(false);
			m_LeaderSkillDialogButton.SetActive(true);
			m_LeaderLine.SetActive(true);
		}
		// Positions are applied only after the branch, so every branch must assign all eight y
		// values. m_Background and m_LeaderDown share the same y.
		m_TopLayout.transform.SetPosY(topY);
		m_BottomLayout.transform.SetPosY(bottomY);
		m_innderDef.transform.SetPosY(innderDefY);
		m_innder2.transform.SetPosY(innder2Y);
		m_innder3.transform.SetPosY(innder3y);
		m_skillButton.transform.SetPosY(skillButtonY);
		m_SkillTItle.transform.SetPosY(skillTitleY);
		m_Background.transform.SetPosY(backUndY);
		m_LeaderDown.transform.SetPosY(backUndY);
	}

	/// <summary>
	/// The OK sound plays before the check, so it is heard even when the guard has no leader skill
	/// and no dialog opens.
	/// </summary>
	public void OnClickSkillDialog()
	{
		OokamiSoundManager.PlaySeOk();

		if (SingletonMonoBehaviour<UnitManager>.Instance.Guard.FlagLeaderSkill == false)
		{
			return;
		}

		// The dialog receives the guard's unit data, the same source used to compute the rows in
		// this window.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowQuestLeaderSkillDialog(SingletonMonoBehaviour<UnitManager>.Instance.Guard.UnitData.Data);
	}
}
