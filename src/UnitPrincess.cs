/*
 * Drives the princess unit in a quest. InitPrincess sets her up fresh or from a save. Each frame,
 * Update applies task animations, then regen, poison and status expiry, and ChangeText shows timed
 * speech. Her gauge is created only outside point and WILIDHUNT quests, so m_Gauge can be null and
 * is checked before use.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// お姫様：守る対象。自分では攻撃せず、HPが無くなると負け。戦況に合わせてセリフをしゃべる
/// </summary>
public class UnitPrincess : UnitBase
{
	/// <summary>
	/// セリフの種類。The first five are the idle lines picked at random; the text key is
	/// "Quest_PrincessMsg_" plus the name.
	/// </summary>
	public enum eKind_PrincessMsg
	{
		/// <summary>
		/// Renaming any member changes the text key it looks up.
		/// </summary>
		Normal1,
		Normal2,
		Normal3,
		Normal4,
		Normal5,
		Damage,				// ダメージを受けた
		Danger,				// 敵が近づいた
		EnemyDown,			// 敵を倒した
		FriendDown,			// 味方が倒れた
		FriendPoison,		// 味方が毒
		FriendStatusDown,	// 味方の能力ダウン
		PrincessStatusDown,	// 姫の能力ダウン
		PrincessHp30Per,	// 姫のHPが30%以下
		BossHp30Per,		// ボスのHPが30%以下
		LeaderSkillMax,		// リーダースキルが使える
		EnemyRare,			// レア敵出現
		EnemyLunaticism,	// 狂暴な敵出現
		EnemyBigBody,		// 巨大な敵出現
	}

	// セリフの表示時間（秒）
	private const float TALK_TIME = 3.0f;

	private GameObject m_SkillEffect;	// プリンセススキル演出
	private int m_TalkCnt;				// 最後のセリフの番号（古いセリフの消去を止める）

	public void SetParam(DataPrincess data)
	{
		m_UnitData = data;
	}

	public void InitPrincess()
	{
		// A fresh start uses number 0, the origin, the Init task and an HpRest of 0.
		InitPrincess(0, Vector3.zero, e_KindTask.Init, 0);
	}

	public void InitSavePrincess(QuestSave.UnitSaveParam info)
	{
		InitPrincess(info.myNumber, info.pos, info.task, info.hpRest);
	}

	private void InitPrincess(int num, Vector3 pos, e_KindTask task, int hpRest)
	{
		m_MyNumber = num;
		m_Task = task;
		m_TaskBefore = e_KindTask.Init;
		m_MyStanding = UnitData.eKindStanding.Princess;
		m_HpMax = m_UnitData.Data.Hp;
		m_HpRest = hpRest;
		m_InitPos = pos;
		transform.localPosition = pos;
		ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
		ChangeFace(m_ChildObj, UnitData.eKindAnimation.Walk);

		// スキル演出（アクセサリーでプリンセススキルを持つ場合）
		if (m_UnitData.PrincessSkill != null)
		{
			string modelName = m_UnitData.PrincessSkill.aseet_name;
			// Cuts the asset name at its last underscore, so "abc_01" gives "unit_abc". A name
			// without an underscore makes LastIndexOf return -1, and Substring throws.
			string effectAnimName = "unit_" + modelName.Substring(0, modelName.LastIndexOf("_"));
			m_SkillEffect = QuestResourceManager.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.SkillEffect, 0, effectAnimName);
			m_SkillEffect.transform.AttachParent(transform);
			// Created hidden. ActiveSkillUseEffect shows it.
			m_SkillEffect.SetActive(false);
		}

		if (!QuestMain.Instance.isPointQuest && !QuestMain.Instance.isWILIDHUNTQuest)
		{
			m_Gauge = SingletonMonoBehaviour<UnitManager>.Instance.CreateGauge(this, m_UnitData.PrincessSkill != null);
		}
		UpdateHpStatus();
	}

	private void Update()
	{
		CheckTask();
		CheckRegen();
		CheckPoison();
		CheckEndStatus();
	}

	private void CheckTask()
	{
		// Animations change only on a task transition.
		if (m_Task != m_TaskBefore)
		{
			switch (m_Task)
			{
			case e_KindTask.Walk:
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Walk, 0, UnitData.eKindAnimation.None, false);
				break;
			case e_KindTask.DownAnim:
				ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
				ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);
				break;
			default:
				break;
			}
		}
		// Recorded after the switch, so each task change starts its animation only once.
		m_TaskBefore = m_Task;

		if (m_Task == e_KindTask.EndInit)
		{
			// EndInit moves to Walk on the same frame. The walk animation is applied on the next
			// frame's transition check.
			ChangeTask(e_KindTask.Walk);
		}
	}

	/// <summary>コンティニュー：状態異常を消してゲージを戻す</summary>
	public void Continue()
	{
		m_MyStatusAilment.Clear();
		if (m_Gauge != null)
		{
			// Reactivates a gauge that UpdateHpGauge hid at zero HP, and redraws its bar.
			m_Gauge.gameObject.SetActive(true);
			m_Gauge.UpdateHpGauge();
		}
	}

	/// <summary>負け：やられモーション</summary>
	public void Lose()
	{
		ChangeTask(e_KindTask.Lose, true);
		ChangeAnimation(m_ChildObj, UnitData.eKindAnimation.Dead, 0, UnitData.eKindAnimation.None, false);
		ChangeFace(m_ChildObj, UnitData.eKindAnimation.Dead);
	}

	/// <summary>プリンセススキル演出の表示</summary>
	public void ActiveSkillUseEffect(bool active)
	{
		if (m_SkillEffect != null)
		{
			m_SkillEffect.SetActive(active);
		}
	}

	/// <summary>セリフを吹き出しに出し、しばらくして消す（次のセリフが出ていれば消さない）</summary>
	public IEnumerator ChangeText(eKind_PrincessMsg msg)
	{
		GameObject talk = SingletonMonoBehaviour<QuestMain>.Instance.PrincessTalk;
		talk.GetComponent<PrincessTalk>().Message.text = TextGetter.Get("Quest_PrincessMsg_" + msg.ToString());
		talk.SetActive(true);
		int cnt = ++m_TalkCnt;
		yield return new WaitForSeconds(TALK_TIME);
		// Example: line A at 0s takes count 1 and line B at 1s takes count 2. At 3s, A sees 1≠2
		// and leaves B showing, and B hides the bubble at 4s. This method must be run with
		// StartCoroutine.
		if (cnt == m_TalkCnt)
		{
			talk.SetActive(false);
		}
	}
}
