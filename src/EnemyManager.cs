/*
 * Owns a quest's enemies. SetData flattens the quest API's spawn lines into numbered lists for
 * normal enemies, boss children and rare-boss children, and takes the boss entries. InitUnits then
 * creates both bosses hidden, and CreateEnemy spawns the rest on demand into one unit list per
 * kind. SetData must run before InitUnits, and CreateSkillEffect after it. DownReport counts kills
 * per kind, which CheckAppearBossEnemy compares with the normal list to release the boss; other
 * methods pick spawn columns, step boss intros and spawn drop and knockback effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵を管理するクラス：出現データ、雑魚・ボス・レアボスとその取り巻きの生成、撃破の集計、演出
/// </summary>
public class EnemyManager : UnitManagerBase
{
	/// <summary>
	/// 敵の種類。QuestMain indexes its spawn lists by this order (Normal, BossChild,
	/// RareBossChild); Boss is never spawned from a list.
	/// </summary>
	public enum eKindWeakEnemy
	{
		/// <summary>
		/// The int value indexes m_DownCnt, which has one slot for each of these four kinds.
		/// </summary>
		Normal,			// 雑魚
		BossChild,		// ボスの取り巻き
		RareBossChild,	// レアボスの取り巻き
		Boss,			// ボス・レアボス
	}

	// 出現位置の横幅（グリッド）
	private const int POS_X_MIN = -4;
	/// <summary>
	/// Columns run from -4 to 4 inclusive, nine in all, as whole world x values.
	/// </summary>
	private const int POS_X_MAX = 4;
	// 演出の表示時間
	private const float DROP_EFFECT_TIME = 1.0f;
	/// <summary>
	/// The drop effect is removed by its coroutine after DROP_EFFECT_TIME; the boss-down effect is
	/// removed by a delayed Destroy.
	/// </summary>
	private const float BOSS_DOWN_EFFECT_TIME = 3.0f;

	/// <summary>ボスの定位置（通常・ヌボボがいる時）</summary>
	public Vector3 m_InitPosBossEnemy = new Vector3(0.0f, 3.0f, 0.0f);
	public Vector3 m_InitPosBossEnemyNubobo = new Vector3(0.0f, 3.0f, 0.0f);

	[SerializeField]
	private Transform m_ParentEnemy;		// 敵の親
	// 敵の頭上マーク
	[SerializeField]
	private GameObject m_RareEnemy;
	[SerializeField]
	private GameObject m_CrazyEnemy;
	[SerializeField]
	private GameObject m_BigEnemy;
	[SerializeField]
	private GameObject m_TargetEnemy;
	[SerializeField]
	private GameObject m_HuntEnemy;
	[SerializeField]
	private GameObject m_BigPointEnemy;
	[SerializeField]
	private GameObject m_NotPointEnemy;
	// 演出
	[SerializeField]
	private GameObject m_KnockBackEffect;	// ノックバック
	[SerializeField]
	private GameObject m_BossDownEffect;	// ボス撃破
	[SerializeField]
	private GameObject m_DropEffect;		// コイン・素材のドロップ
	[SerializeField]
	private GameObject m_TreasureEffect;	// 宝箱のドロップ

	/// <summary>
	/// Flattened spawn data; each entry's MyNumber is its index in its list.
	/// </summary>
	private List<DataEnemy> m_EnemyDataList = new List<DataEnemy>();
	private List<DataEnemy> m_BossChildEnemyDataList = new List<DataEnemy>();
	private List<DataEnemy> m_RareBossChildEnemyDataList = new List<DataEnemy>();
	private DataEnemy m_BossEnemyData;
	private DataEnemy m_RareBossEnemyData;

	/// <summary>
	/// Spawned units by kind. InitUnits replaces these lists, and Release destroys their units and
	/// clears them.
	/// </summary>
	private List<UnitEnemy> m_Enemys = new List<UnitEnemy>();
	private List<UnitEnemy> m_BossChildEnemys = new List<UnitEnemy>();
	private List<UnitEnemy> m_RareBossChildEnemys = new List<UnitEnemy>();
	private UnitBossEnemy m_BossEnemy;
	private UnitBossEnemy m_RareBossEnemy;

	// 種類ごとの撃破数（eKindWeakEnemy順）
	private int[] m_DownCnt = new int[4];

	#region Data
	/// <summary>
	/// 出現データの作成. Lines are flattened in order; each entry is numbered within its list and
	/// keeps its line index as appear time.
	/// </summary>
	public void SetData()
	{
		// Reads the quest API data held by QuestMain, so that data must be loaded first.
		QuestGameData api = SingletonMonoBehaviour<QuestMain>.Instance.ApiData;
		m_EnemyDataList = SetDataList(api.m_enemyList, eKindWeakEnemy.Normal);
		m_BossChildEnemyDataList = SetDataList(api.m_bossEnemyList, eKindWeakEnemy.BossChild);
		m_RareBossChildEnemyDataList = SetDataList(api.m_rareBossEnemyList, eKindWeakEnemy.RareBossChild);
		m_BossEnemyData = SetBossData(api.m_bossEnemyData);
		m_RareBossEnemyData = SetBossData(api.m_rareBossEnemyData);
		// Kill counts restart at zero for each new data set.
		m_DownCnt = new int[4];
	}

	private List<DataEnemy> SetDataList(List<List<DataEnemy>> lines, eKindWeakEnemy kind)
	{
		// A null line list gives an empty list; for normal enemies this means the boss may come
		// out with no kills.
		List<DataEnemy> list = new List<DataEnemy>();
		if (lines == null)
		{
			return list;
		}
		foreach (List<DataEnemy> line in lines)
		{
			foreach (DataEnemy data in line)
			{
				// Numbering by list size before Add makes the numbers run across lines: lines
				// [[a,b],[c]] give a=0, b=1, c=2. The API's DataEnemy objects are changed in
				// place.
				data.MyNumber = list.Count;
				data.KindWeakEnemy = kind;
				list.Add(data);
			}
		}
		return list;
	}

	private DataEnemy SetBossData(List<DataEnemy> list)
	{
		// Null or empty gives no boss, so InitUnits creates none; for the normal boss,
		// CheckAppearBossEnemy then stays false. Only the first entry is used.
		if (list == null || list.Count == 0)
		{
			return null;
		}
		DataEnemy data = list[0];
		data.MyNumber = 0;
		data.KindWeakEnemy = eKindWeakEnemy.Boss;
		return data;
	}
	#endregion

	#region Units
	/// <summary>ボスとレアボスの生成（出現するまで非表示）</summary>
	public void InitUnits()
	{
		// Assigns fresh lists; units held in the old lists are destroyed only by Release.
		m_Enemys = new List<UnitEnemy>();
		m_BossChildEnemys = new List<UnitEnemy>();
		m_RareBossChildEnemys = new List<UnitEnemy>();
		// Relies on SetData having set the boss data.
		m_BossEnemy = (m_BossEnemyData != null) ? CreateBoss(m_BossEnemyData, false) : null;
		m_RareBossEnemy = (m_RareBossEnemyData != null) ? CreateBoss(m_RareBossEnemyData, true) : null;
	}

	private UnitBossEnemy CreateBoss(DataEnemy data, bool flagRare)
	{
		GameObject obj = UnitFactory.CreateUnit(UnitData.eKindStanding.BossEnemy, data.Data.ModelName, data.Data.TexName, data.Data.WeaponCd, data.AnimationNo, m_ParentEnemy);
		UnitBossEnemy boss = obj.GetComponent<UnitBossEnemy>();
		// SetParam comes before InitEnemy, which gets the data's MyNumber, set to 0 for bosses.
		boss.SetParam(data);
		boss.SetRareBossFlag(flagRare);
		boss.InitEnemy(data.MyNumber);
		boss.MyStanding = UnitData.eKindStanding.BossEnemy;
		// The boss stays hidden until it appears.
		obj.SetActive(false);
		return boss;
	}

	/// <summary>雑魚・取り巻きの生成。種類のリストに入れて返す（表示はQuestMainが行う）</summary>
	public UnitEnemy CreateEnemy(DataEnemy data, eKindWeakEnemy kind)
	{
		GameObject obj = UnitFactory.CreateUnit(UnitData.eKindStanding.Enemy, data.Data.ModelName, data.Data.TexName, data.Data.WeaponCd, data.AnimationNo, m_ParentEnemy);
		UnitEnemy enemy = obj.GetComponent<UnitEnemy>();
		enemy.SetParam(data);
		enemy.MyStanding = UnitData.eKindStanding.Enemy;
		// The second argument is true for boss and rare-boss children and false for normal
		// enemies.
		enemy.InitEnemy(data.MyNumber, kind != eKindWeakEnemy.Normal);
		GetEnemyList(kind).Add(enemy);
		return enemy;
	}

	private List<UnitEnemy> GetEnemyList(eKindWeakEnemy kind)
	{
		switch (kind)
		{
		case eKindWeakEnemy.BossChild:
			return m_BossChildEnemys;
		case eKindWeakEnemy.RareBossChild:
			return m_RareBossChildEnemys;
		// Normal enemies and any other kind, Boss included, go to m_Enemys.
		default:
			return m_Enemys;
		}
	}

	/// <summary>全ての敵（生成済み）</summary>
	private List<UnitEnemy> GetAllEnemys()
	{
		// Builds a new list on each call, so callers iterate a snapshot: units spawned during
		// iteration are left out, and the source lists may change meanwhile.
		List<UnitEnemy> all = new List<UnitEnemy>(m_Enemys);
		all.AddRange(m_BossChildEnemys);
		all.AddRange(m_RareBossChildEnemys);
		if (m_BossEnemy != null)
		{
			all.Add(m_BossEnemy);
		}
		if (m_RareBossEnemy != null)
		{
			all.Add(m_RareBossEnemy);
		}
		return all;
	}

	/// <summary>ボス・レアボスのスキル演出を作る（スキルの番号順）</summary>
	public void CreateSkillEffect()
	{
		CreateSkillEffect(m_BossEnemy, false);
		CreateSkillEffect(m_RareBossEnemy, true);
	}

	private void CreateSkillEffect(UnitBossEnemy boss, bool flagRare)
	{
		if (boss == null)
		{
			return;
		}
		// Adds one effect per skill in list order, so effects are appended to the boss's
		// SkillEffects in skill order.
		foreach (DataEnemy.EnemySkillParams skill in boss.EnemyData.EnemySkillList)
		{
			// held by the manager: the boss is still hidden here, and an inactive object starts no coroutine
			GameObject obj = new GameObject();
			obj.transform.parent = transform;
			QuestSkillEffect effect = obj.AddComponent<QuestSkillEffect>();
			boss.UnitData.SkillEffects.Add(effect);
			effect.SetEffect(UnitData.eKindStanding.BossEnemy, skill.m_EnemySkill.asset_name, skill.m_EnemySkill.asset_time, flagRare);
		}
	}

	public void ChangeTask(UnitBase.e_KindTask task)
	{
		foreach (UnitEnemy enemy in GetAllEnemys())
		{
			enemy.ChangeTask(task, false);
		}
	}

	/// <summary>コンティニュー時：状態異常と攻撃対象をリセットする</summary>
	public void SetParamsContinue()
	{
		foreach (UnitEnemy enemy in GetAllEnemys())
		{
			// Clears ailments and targets, then refreshes the gauge, if there is one, from the now
			// empty ailment list and resets it.
			enemy.MyStatusAilment.Clear();
			enemy.AttackTargets.Clear();
			enemy.HitAreaTargets.Clear();
			if (enemy.Gauge != null)
			{
				enemy.Gauge.UpdateStatus(enemy.MyStatusAilment);
				enemy.Gauge.ResetStatus();
			}
		}
	}

	/// <summary>能力の反映後、敵のHP状態を一体ずつ更新する</summary>
	public IEnumerator ReflectionAbilitycoroutine()
	{
		// Yields after each enemy, spreading the work over one frame per enemy. The null check
		// covers units destroyed between frames, which Unity reports as null.
		foreach (UnitEnemy enemy in GetAllEnemys())
		{
			if (enemy != null && enemy.Gauge != null)
			{
				enemy.UpdateHpStatus();
			}
			yield return null;
		}
	}

	/// <summary>ダメージ表示を消す</summary>
	public void DestroyDamageUI()
	{
		foreach (UnitEnemy enemy in GetAllEnemys())
		{
			if (enemy == null || enemy.Gauge == null)
			{
				continue;
			}
			// Only direct children of the gauge named damageNum are removed. Destroy takes effect
			// at the end of the frame, so the child loop is not disturbed.
			foreach (Transform trans in enemy.Gauge.transform)
			{
				if (trans.name == "damageNum")
				{
					GameObject.Destroy(trans.gameObject);
				}
			}
		}
	}

	/// <summary>解放</summary>
	public void Release()
	{
		foreach (UnitEnemy enemy in GetAllEnemys())
		{
			if (enemy != null)
			{
				// This includes the hidden bosses, which are destroyed too.
				Destroy(enemy.gameObject);
			}
		}
		m_Enemys.Clear();
		m_BossChildEnemys.Clear();
		m_RareBossChildEnemys.Clear();
		m_BossEnemy = null;
		m_RareBossEnemy = null;
	}
	#endregion

	#region Appear
	/// <summary>雑魚を全て倒したらボスの出番</summary>
	public bool CheckAppearBossEnemy()
	{
		// Example: with 12 normal entries, the boss comes out once 12 normal kills are reported;
		// child kills do not count. Returns false when there is no boss.
		return m_BossEnemy != null && m_DownCnt[(int)eKindWeakEnemy.Normal] >= m_EnemyDataList.Count;
	}

	/// <summary>
	/// 出現位置X. A random grid column, avoiding columns taken by enemies of the same appear time
	/// that are still up.
	/// </summary>
	public float SetPosX(int appearTime, bool bossChildFlag)
	{
		// Boss children are checked against the child list for the current battle task, and normal
		// enemies against m_Enemys.
		List<UnitEnemy> list = bossChildFlag ? GetBattleChildList() : m_Enemys;
		List<int> free = new List<int>();
		for (int x = POS_X_MIN; x <= POS_X_MAX; x++)
		{
			free.Add(x);
		}
		foreach (UnitEnemy enemy in list)
		{
			// Only enemies with the same appear time that are not down or dying take a column,
			// found by their rounded x.
			if (enemy.UnitData.AppearTime == appearTime && !enemy.CheckDownOrDownAnim(false))
			{
				free.Remove(Mathf.RoundToInt(enemy.transform.position.x));
			}
		}
		// With all nine columns taken, any column may be chosen. The int Random.Range excludes its
		// max, hence the + 1.
		if (free.Count == 0)
		{
			return Random.Range(POS_X_MIN, POS_X_MAX + 1);
		}
		// Example: living enemies at 0 and 2 leave seven columns to pick from.
		return free[Random.Range(0, free.Count)];
	}

	/// <summary>チュートリアルの出現位置X：最初の敵は中央（チュートリアルがスレイヤーを止めて撃たせる列）、以降は出現順に2列ずつ右へ</summary>
	public float TutorialSetPosX(int appearTime)
	{
		// width is 9, so appear time 0 gives -4 + 4 = 0, time 1 gives 2, and time 3 gives (6 + 4)
		// % 9 = 1, which is column -3.
		int width = POS_X_MAX - POS_X_MIN + 1;
		return POS_X_MIN + ((appearTime * 2 + width / 2) % width);
	}

	private List<UnitEnemy> GetBattleChildList()
	{
		// A rare boss battle task uses the rare boss children; any other task uses the boss
		// children.
		return (SingletonMonoBehaviour<QuestMain>.Instance.BattleTask == QuestConstants.eKindQuestBattleTask.RareBoss) ? m_RareBossChildEnemys : m_BossChildEnemys;
	}

	/// <summary>ボス出現演出：まず登場のアピール</summary>
	public void EndBossAppear(bool flagRare)
	{
		// Expects the chosen boss to exist. The three End methods step it through appeal, idle and
		// walk.
		UnitBossEnemy boss = flagRare ? m_RareBossEnemy : m_BossEnemy;
		boss.CheckShieldSkill();
		boss.ChangeAnimation(boss.ChildObj, UnitData.eKindAnimation.Appeal, 0, UnitData.eKindAnimation.None, false);
		boss.ChangeFace(boss.ChildObj, UnitData.eKindAnimation.Appeal);
	}

	/// <summary>ボス出現演出の終わり（待ちの前）：待機に戻す</summary>
	public void EndEffectBeforeWait(bool flagRare)
	{
		UnitBossEnemy boss = flagRare ? m_RareBossEnemy : m_BossEnemy;
		boss.ChangeAnimation(boss.ChildObj, UnitData.eKindAnimation.Idle, 0, UnitData.eKindAnimation.None, false);
		boss.ChangeFace(boss.ChildObj, UnitData.eKindAnimation.Idle);
	}

	/// <summary>ボス出現演出の終わり（待ちの後）：戦闘開始</summary>
	public void EndEffectAfterWait(bool flagRare)
	{
		UnitBossEnemy boss = flagRare ? m_RareBossEnemy : m_BossEnemy;
		boss.ChangeTask(UnitBase.e_KindTask.Walk, false);
	}
	#endregion

	#region Down
	/// <summary>撃破の報告（種類ごとに数える）</summary>
	public void DownReport(int myNumber, eKindWeakEnemy kind)
	{
		// Kills of the boss and the rare boss share the Boss slot.
		m_DownCnt[(int)kind]++;
	}

	/// <summary>何か落とすか（onlyTreasure：宝箱だけを見る）</summary>
	public bool IsDrop(UnitEnemy enemy, bool onlyTreasure)
	{
		DataEnemy data = enemy.EnemyData;
		// A treasure box code other than 0 counts as a drop even when onlyTreasure is set. Coins
		// or materials count only when onlyTreasure is false.
		if (data.TreasureBoxDropCd != 0)
		{
			return true;
		}
		return !onlyTreasure && (data.AddCoin > 0 || data.AddMaterial > 0);
	}

	/// <summary>撃破時のドロップ演出</summary>
	public IEnumerator CreateDropDownEffect(UnitEnemy enemy, bool isBoss)
	{
		if (!IsDrop(enemy, false))
		{
			yield break;
		}
		// Treasure boxes get the treasure effect, and coin or material drops get the normal one.
		GameObject effect = (GameObject)Instantiate(IsDrop(enemy, true) ? m_TreasureEffect : m_DropEffect);
		effect.transform.position = enemy.transform.position;
		if (isBoss)
		{
			// Boss drops are shown at twice the prefab scale.
			effect.transform.localScale = effect.transform.localScale * 2.0f;
		}
		// The caller must run this as a coroutine; the effect is destroyed after one second.
		yield return new WaitForSeconds(DROP_EFFECT_TIME);
		Destroy(effect);
	}

	/// <summary>チュートリアルの撃破演出：必ず宝箱を落とす</summary>
	public IEnumerator CreateDropDownEffectTutorial(UnitEnemy enemy, bool isBoss)
	{
		// Skips the IsDrop check, so a treasure effect always shows.
		GameObject effect = (GameObject)Instantiate(m_TreasureEffect);
		effect.transform.position = enemy.transform.position;
		if (isBoss)
		{
			effect.transform.localScale = effect.transform.localScale * 2.0f;
		}
		yield return new WaitForSeconds(DROP_EFFECT_TIME);
		Destroy(effect);
	}

	/// <summary>ボス撃破の演出</summary>
	public void CreateBossDownEffect(Vector3 pos)
	{
		GameObject effect = (GameObject)Instantiate(m_BossDownEffect);
		effect.transform.position = pos;
		// A delayed Destroy removes it after three seconds without a coroutine.
		Destroy(effect, BOSS_DOWN_EFFECT_TIME);
	}

	/// <summary>ノックバック演出（位置は呼び出し側が合わせる）</summary>
	public GameObject CreateKnockBackEffect(UnitEnemy enemy)
	{
		// Named after the enemy; the caller positions and removes it.
		GameObject effect = (GameObject)Instantiate(m_KnockBackEffect);
		effect.name = enemy.name + "KnockBack";
		return effect;
	}
	#endregion

	#region Property
	/// <summary>
	/// The getters return the live lists, so changes made through them affect this manager.
	/// </summary>
	public List<DataEnemy> EnemyDataList { get { return m_EnemyDataList; } }
	public List<DataEnemy> BossChildEnemyDataList { get { return m_BossChildEnemyDataList; } }
	public List<DataEnemy> RareBossChildEnemyDataList { get { return m_RareBossChildEnemyDataList; } }
	public DataEnemy BossEnemyData { get { return m_BossEnemyData; } }
	public DataEnemy RareBossEnemyData { get { return m_RareBossEnemyData; } }
	public List<UnitEnemy> Enemys { get { return m_Enemys; } }
	public List<UnitEnemy> BossChildEnemys { get { return m_BossChildEnemys; } }
	public List<UnitEnemy> RareBossChildEnemys { get { return m_RareBossChildEnemys; } }
	public UnitBossEnemy BossEnemy { get { return m_BossEnemy; } }
	public UnitBossEnemy RareBossEnemy { get { return m_RareBossEnemy; } }
	/// <summary>
	/// Overhead mark objects held by the manager for other code to use.
	/// </summary>
	public GameObject RareEnemy { get { return m_RareEnemy; } }
	public GameObject CrazyEnemy { get { return m_CrazyEnemy; } }
	public GameObject BigEnemy { get { return m_BigEnemy; } }
	public GameObject TargetEnemy { get { return m_TargetEnemy; } }
	public GameObject HuntEnemy { get { return m_HuntEnemy; } }
	public GameObject BigPointEnemy { get { return m_BigPointEnemy; } }
	public GameObject NotPointEnemy { get { return m_NotPointEnemy; } }
	#endregion
}
