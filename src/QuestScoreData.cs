/*
 * Accumulates one quest's play statistics and rewards from the start of a battle, then turns them
 * into the JSON string sent when it ends. The constructor fills in the user, deck and quest.
 * Gameplay code then calls the Add, Set, counting and flag methods as events happen. Every scalar
 * value passes through the DataProtector on write and on read, while the two dictionaries of
 * defeated enemies and treasure boxes are kept plain. The boss damage methods read the live boss
 * from UnitManager and, in raid battles, push the total to QuestMain, and ToJsonString reads
 * everything back with a smaller set of keys when the quest was not won.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

//2014/10/09 ゲーム中のデータを保持するクラス
// ゲーム開始時に作成して保持、ゲーム終了時に送信するデータです
public class QuestScoreData
{
    /// <summary>
    /// Selects which of the three 0/1 flag fields SetFlag writes; the enum values themselves are
    /// neither stored nor serialized.
    /// </summary>
    public enum eFlagType : int
    {
        BossSkillKill,
        RareBossDefeat,
        EnemyAllDefeat,
    }

    //============================================================
    // ローカルで保持する実体データ
    //============================================================
    private      int   _usr_user_id;                // ユーザーID
    /// <summary>
    /// Deck number reported for the run; the constructor picks the raid deck or the normal deck,
    /// and SetDeckNo can replace it later.
    /// </summary>
    private      int   _user_deck_no;               // 所持デッキNO

    private      int   _mst_quest_id;               // クエストID

    /// <summary>
    /// Overall score, grown by AddBattleScore; like the three per-rarity scores below, it stays a
    /// float while accumulating and is truncated to int only in ToJsonString.
    /// </summary>
    private      float _battle_score;               // バトルスコア
    /// <summary>
    /// AddBattleEnemyScore picks which of these three a score goes to: rarity 5 goes to the last
    /// one, 4 to the rare one, and every other value goes here.
    /// </summary>
    private      float _normal_battle_score;        // 雑魚敵撃破点
    private      float _rare_battle_score;          // レア敵撃破点
    private      float _unknownbattle_score;        // 超レア敵撃破点

    /// <summary>
    /// The three flags in this group are written as 0 or 1 by SetFlag, and the two enemy-ID fields
    /// by DefeatBoss and DefeatRareBoss; the IDs are serialized even for a lost quest, the flags
    /// only for a won one.
    /// </summary>
    private int _boss_skill_kill_flag;     // ボスを一撃で倒したか
    private int _boss_appear_enemy_id;     // ボス敵の敵ID
    private int _rare_boss_appear_enemy_id;// レアボス敵の敵ID
    private int _rare_boss_defeat_flag;    // レアボスを倒したか
    private int _enemy_all_defeat_flag;    // 全敵撃破フラグ

    private      int   _princess_skill_count;       // プリンセススキル使用回数
    private      int   _leader_skill_count;         // リーダースキル使用回数
    private      int   _death_count;                // 味方敵対戦死回数

    /// <summary>
    /// Maps enemy ID to number of defeats, filled by DefeatEnemy; it is public and stored without
    /// masking, unlike the scalar fields.
    /// </summary>
    public Dictionary<int, int> defeat_enemy_data = new Dictionary<int, int>();
                                                            // 敵撃破数

    private      int   _max_combo_count;            // 最大同時撃破数

    /// <summary>
    /// Written both by ShotUnit, one shot at a time, and by SetTotalShotCnt or SetShotCnt, which
    /// overwrite the running total.
    /// </summary>
    private      int   _shot_count;                 // 弾数

    /// <summary>
    /// Incremented by Continue or overwritten by SetContinueCnt.
    /// </summary>
    private      int   _continue_count;             // 撤退回数
    
    private      int   _fever_count;                // フィーバー達成回数

    /// <summary>
    /// Each of the five reward totals below is grown by a matching Add method that returns the new
    /// total.
    /// </summary>
    private      int   _get_user_exp;               // 獲得ユーザー経験値
    private      int   _get_unit_exp;               // 獲得姫経験値（合計）
    private      int   _get_coin;                   // 獲得コイン
    private      int   _get_build;                  // 獲得チケット
    private      int   _get_gp;                     // 獲得GP

    /// <summary>
    /// Keys are "&lt;id&gt;_&lt;cd&gt;" strings built in GotTreasure; ToJsonString splits each key
    /// on its underscore to recover the two numbers.
    /// </summary>
    public  Dictionary<string, int> get_treasure_box_data = new Dictionary<string, int>();
                                                        // 獲得レアリティ

    private      int   _attack_damage;              // ボスに与えた累計ダメージ
    private      int   _attack_damage_rare;         // レアボスに与えた累計ダメージ
    /// <summary>
    /// Current kill streak that feeds max_combo_count; ResetCombo and Continue clear it, and it is
    /// never serialized itself.
    /// </summary>
    private      int   _m_tmpCombo;

    private      int   _damage_count;               // ダメージ回数（ダメージが発生した回数、貫通は除く）
    private int _boss_weak_hit_count;       // ボスの弱点に弾を当てた回数（同時着弾は２と数える）
    private int _weak_enemy_weak_hit_count; // 通常敵の弱点に弾を当てた回数（同時着弾・貫通は２と数える）

    /// <summary>
    /// Every underscored field holds the value Mask returned when it was written, and each property
    /// passes it through Mask again on read. So all code, increments such as shot_count++ included,
    /// must go through the properties; touching an underscored field directly skips that step.
    /// </summary>
    private DataProtector    m_DataProtecter = new DataProtector();

    // マスクした値の取り出し処理
    public int usr_user_id { get { return m_DataProtecter.Mask(_usr_user_id); } private set { _usr_user_id = m_DataProtecter.Mask(value); } }
    public int user_deck_no { get { return m_DataProtecter.Mask(_user_deck_no); } private set { _user_deck_no = m_DataProtecter.Mask(value); } }
    public int mst_quest_id { get { return m_DataProtecter.Mask(_mst_quest_id); } private set { _mst_quest_id = m_DataProtecter.Mask(value); } }
    public float battle_score { get { return m_DataProtecter.Mask(_battle_score); } private set { _battle_score = m_DataProtecter.Mask(value); } }
    public float normal_battle_score { get { return m_DataProtecter.Mask(_normal_battle_score); } private set { _normal_battle_score = m_DataProtecter.Mask(value); } }
    public float rare_battle_score { get { return m_DataProtecter.Mask(_rare_battle_score); } private set { _rare_battle_score = m_DataProtecter.Mask(value); } }
    public float unknown_battle_score { get { return m_DataProtecter.Mask(_unknownbattle_score); } private set { _unknownbattle_score = m_DataProtecter.Mask(value); } }
    public int boss_skill_kill_flag { get { return m_DataProtecter.Mask(_boss_skill_kill_flag); } private set { _boss_skill_kill_flag = m_DataProtecter.Mask(value); } }
    public int boss_appear_enemy_id { get { return m_DataProtecter.Mask(_boss_appear_enemy_id); } private set { _boss_appear_enemy_id = m_DataProtecter.Mask(value); } }
    public int rare_boss_appear_enemy_id { get { return m_DataProtecter.Mask(_rare_boss_appear_enemy_id); } private set { _rare_boss_appear_enemy_id = m_DataProtecter.Mask(value); } }
    public int rare_boss_defeat_flag { get { return m_DataProtecter.Mask(_rare_boss_defeat_flag); } private set { _rare_boss_defeat_flag = m_DataProtecter.Mask(value); } }
    public int enemy_all_defeat_flag { get { return m_DataProtecter.Mask(_enemy_all_defeat_flag); } private set { _enemy_all_defeat_flag = m_DataProtecter.Mask(value); } }
    public int princess_skill_count { get { return m_DataProtecter.Mask(_princess_skill_count); } private set { _princess_skill_count = m_DataProtecter.Mask(value); } }
    public int leader_skill_count { get { return m_DataProtecter.Mask(_leader_skill_count); } private set { _leader_skill_count = m_DataProtecter.Mask(value); } }
    public int death_count { get { return m_DataProtecter.Mask(_death_count); } private set { _death_count = m_DataProtecter.Mask(value); } }
    public int max_combo_count { get { return m_DataProtecter.Mask(_max_combo_count); } private set { _max_combo_count = m_DataProtecter.Mask(value); } }
    public int shot_count { get { return m_DataProtecter.Mask(_shot_count); } private set { _shot_count = m_DataProtecter.Mask(value); } }
    public int continue_count { get { return m_DataProtecter.Mask(_continue_count); } private set { _continue_count = m_DataProtecter.Mask(value); } }
    public int fever_count { get { return m_DataProtecter.Mask(_fever_count); } private set { _fever_count = m_DataProtecter.Mask(value); } }
    public int get_user_exp { get { return m_DataProtecter.Mask(_get_user_exp); } private set { _get_user_exp = m_DataProtecter.Mask(value); } }
    public int get_unit_exp { get { return m_DataProtecter.Mask(_get_unit_exp); } private set { _get_unit_exp = m_DataProtecter.Mask(value); } }
    public int get_coin { get { return m_DataProtecter.Mask(_get_coin); } private set { _get_coin = m_DataProtecter.Mask(value); } }
    public int get_build { get { return m_DataProtecter.Mask(_get_build); } private set { _get_build = m_DataProtecter.Mask(value); } }
    public int get_gp { get { return m_DataProtecter.Mask(_get_gp); } private set { _get_gp = m_DataProtecter.Mask(value); } }
    public int attack_damage { get { return m_DataProtecter.Mask(_attack_damage); } private set { _attack_damage = m_DataProtecter.Mask(value); } }
    public int attack_damage_rare { get { return m_DataProtecter.Mask(_attack_damage_rare); } private set { _attack_damage_rare = m_DataProtecter.Mask(value); } }
    /// <summary>
    /// Private property, so the combo counter is masked like the public values while staying hidden
    /// from callers.
    /// </summary>
    private int m_tmpCombo { get { return m_DataProtecter.Mask(_m_tmpCombo); } set { _m_tmpCombo = m_DataProtecter.Mask(value); } }
    public int damage_count { get { return m_DataProtecter.Mask(_damage_count); } private set { _damage_count = m_DataProtecter.Mask(value); } }
    public int boss_weak_hit_count { get { return m_DataProtecter.Mask(_boss_weak_hit_count); } private set { _boss_weak_hit_count = m_DataProtecter.Mask(value); } }
    public int weak_enemy_weak_hit_count { get { return m_DataProtecter.Mask(_weak_enemy_weak_hit_count); } private set { _weak_enemy_weak_hit_count = m_DataProtecter.Mask(value); } }

    /// <summary>
    /// Needs PlayerManager.Instance and QuestMain.Instance to be ready when a run starts, since
    /// both are read here.
    /// </summary>
    public QuestScoreData(int mst_quest_id)
    {
        // ユーザーデータ取得
        MyUserData userData = PlayerManager.Instance.GetMyData();

        // 必要なデータを初期化
        usr_user_id = userData.UserId;
        // Raid battles report the raid deck; every other quest uses the current deck.
        if(QuestMain.Instance.isRaidBossBattle){
            user_deck_no = userData.CurrentRaidDeckNo;
        } else {
            user_deck_no = userData.CurrentDeckNo;    // 編成
        }
        this.mst_quest_id = mst_quest_id;             // クエストID
        // Each zero is written through its setter so the field holds Mask(0); if a field were left
        // at its raw default of 0, its getter would return Mask applied to that 0.
        battle_score = 0.0f;                          // バトルスコア
        normal_battle_score = 0.0f;                   // バトルスコア雑魚敵
        rare_battle_score = 0.0f;                     // バトルスコアレア敵
        unknown_battle_score = 0.0f;                  // バトルスコア超レア敵
        boss_skill_kill_flag = 0;                     // ボス撃破スキルフラグ
        boss_appear_enemy_id = 0;                     // ボスの敵ID
        rare_boss_appear_enemy_id = 0;                // レアボスの敵ID
        rare_boss_defeat_flag = 0;                    // レアボス撃破フラグ
        enemy_all_defeat_flag = 0;                    // 全滅フラグ
        princess_skill_count = 0;                     // スキル姫使用回数
        leader_skill_count = 0;                       // スキルリーダー使用回数
        death_count = 0;                              // 死亡カウント
        max_combo_count = 0;                          // 最大同時キル数
        shot_count = 0;                               // 射撃回数
        continue_count = 0;                           // 撤退回数
        fever_count = 0;                              // フィーバー回数
        get_user_exp = 0;                             // 獲得ユーザー経験値
        get_unit_exp = 0;                             // 獲得ユニット経験値
        get_coin = 0;                                 // 獲得コイン
        get_build = 0;                                // 獲得チケット
        get_gp = 0;                                   // 獲得GP
        attack_damage = 0;                            // ボスへ与えたダメージ
        attack_damage_rare = 0;                       // レアボスへ与えたダメージ
        m_tmpCombo = 0;                               // 一時コンボ数
        damage_count = 0;                             // ダメージ発生カウント
        boss_weak_hit_count = 0;                      // ボスの弱点に弾を当てた回数
        weak_enemy_weak_hit_count = 0;                // 通常敵の弱点に弾を当てた回数
    }

    /// <summary>
    /// デッキ番号をセットする
    /// </summary>
    public void SetDeckNo(int deckNo)
    {
        // Overwrites the deck chosen in the constructor.
        user_deck_no = deckNo;
    }

    /// <summary>
    /// コンティニュー回数をセットする
    /// </summary>
    /// <param name="cnt">回数</param>
    public void SetContinueCnt(int cnt)
    {
        continue_count = cnt;
    }

    /// <summary>
    /// 総合スコアを追加する
    /// </summary>
    /// <param name="score">スコア</param>
    public void AddBattleScore(float score)
    {
        // Reads the unmasked value, adds, and stores the masked sum; the float keeps fractions,
        // e.g. 10.4 + 2.3 = 12.7, which ToJsonString later sends as 12.
        battle_score += score;
    }

    /// <summary>
    /// Routes an enemy's score by its rarity value: 5 adds to unknown_battle_score, 4 to
    /// rare_battle_score, and anything else, such as 1 or 6, to normal_battle_score. It does not
    /// touch battle_score, which only AddBattleScore grows.
    /// </summary>
    public void AddBattleEnemyScore(float score, int rare)
    {
        if (rare == 5) { unknown_battle_score += score; }
        else if (rare == 4) { rare_battle_score += score; }
        else { normal_battle_score += score; }
    }

    /// <summary>
    /// フラグをセットする
    /// </summary>
    public void SetFlag(eFlagType flag, bool ON)
    {
        // An enum value outside the three cases matches no branch and leaves every flag unchanged.
        switch (flag)
        {
            case eFlagType.BossSkillKill:
                boss_skill_kill_flag = ON ? 1 : 0;
                break;

            case eFlagType.RareBossDefeat:
                rare_boss_defeat_flag = ON ? 1 : 0;
                break;

            case eFlagType.EnemyAllDefeat:
                enemy_all_defeat_flag = ON ? 1 : 0;
                break;
        }
    }

    /// <summary>
    /// Returns the running streak m_tmpCombo, not the stored max_combo_count; after a reset it can
    /// be lower than the maximum.
    /// </summary>
    public int GetMaxCombo()
    {
        return m_tmpCombo;
    }

    /// <summary>
    /// 基本的に使わなくて良い
    /// </summary>
    public void ResetCombo()
    {
        m_tmpCombo = 0;
    }

    /// <summary>
    /// コンボカウント計算
    /// </summary>
    public void Combo()
    {
        // Example: three calls give m_tmpCombo 3 and a maximum of 3; after Continue resets the
        // streak, two more calls give 2 and leave the maximum at 3.
        m_tmpCombo++;

        if (max_combo_count < m_tmpCombo)
        {
            max_combo_count = m_tmpCombo;
        }
    }

    /// <summary>
    /// 最大同時キル数をセットする
    /// </summary>
    /// <param name="num">同時キル可能数</param>
    public void SetMaxCombo(int num)
    {
        // Replaces the maximum outright, even with a smaller number, and does not touch the
        // running streak.
        max_combo_count = num;
    }
    /// <summary>
    /// 総射撃数をセットする
    /// </summary>
    ///<param name="num">射撃数</param>
    public void SetTotalShotCnt(int num)
    {
        // Writes the same field as ShotUnit and SetShotCnt; whichever is called last decides the
        // shot_count that is sent.
        shot_count = num;
    }

    /// <summary>
    /// スキル姫使用回数カウントする
    /// </summary>
    public void UsePrincessSkill()
    {
        princess_skill_count++;
    }

    /// <summary>
    /// スキル姫使用回数をセットする
    /// </summary>
    public void SetPrincessSkill(int cnt)
    {
        princess_skill_count = cnt;
    }

    /// <summary>
    /// リーダースキル使用回数カウントする
    /// </summary>
    public void UseLeaderSkill()
    {
        leader_skill_count++;
    }

    /// <summary>
    /// リーダースキル使用回数をセットする
    /// </summary>
    public void SetLeaderSkill(int cnt)
    {
        leader_skill_count = cnt;
    }

    /// <summary>
    /// ユニットのやられ回数をセットする
    /// </summary>
    /// <param name="deathCnt">やられた回数</param>
    public void SetDeathCount(int deathCnt)
    {
        death_count = deathCnt;
    }
    /// <summary>
    /// ユニットのやられ回数をカウントする
    /// </summary>
    public void DeathUnit()
    {
        death_count++;
    }

    /// <summary>
    /// 射撃回数をカウントする
    /// </summary>
    public void ShotUnit()
    {
        shot_count++;
    }

    /// <summary>
    /// 射撃回数をセットする
    /// </summary>
    public void SetShotCnt(int cnt)
    {
        shot_count = cnt;
    }

    /// <summary>
    /// コンティニューをカウントする
    /// </summary>
    public void Continue()
    {
        // The streak restarts at every continue, so a combo cannot carry across one; the maximum
        // already recorded is kept.
        ResetCombo();
        continue_count++;
    }

    public void Fever()
    {
        fever_count++;
    }

    /// <summary>
    /// Each reward adder returns the updated total, read back through the masked getter.
    /// </summary>
    public int AddUserExp(int userExp)
    {
        get_user_exp += userExp;
        return get_user_exp;
    }

    public int AddUnitExp(int unitExp)
    {
        get_unit_exp += unitExp;
        return get_unit_exp;
    }

    public int AddCoin(int coin)
    {
        get_coin += coin;
        return get_coin;
    }

    public int AddBuild(int build)
    {
        get_build += build;
        return get_build;
    }

    public int AddGp(int gp)
    {
        get_gp += gp;
        return get_gp;
    }

    /// <summary>
    /// Counts one defeat per call, creating the entry at 0 first; e.g. defeating enemy 7 twice
    /// leaves defeat_enemy_data[7] = 2.
    /// </summary>
    public void DefeatEnemy(int id)
    {
        if (!defeat_enemy_data.ContainsKey(id))
        {
            defeat_enemy_data.Add(id, 0);
        }

        defeat_enemy_data[id]++;
    }

    /// <summary>
    /// Only records the boss's enemy ID, overwriting any earlier one; damage and flags are left
    /// alone.
    /// </summary>
    public void DefeatBoss(int id)
    {
        boss_appear_enemy_id = id;
    }

    public void DefeatRareBoss(int id)
    {
        rare_boss_appear_enemy_id = id;
    }

    /// <summary>
    /// Merges counts per class-and-rarity pair: GotTreasure(12, 3, 1) followed by GotTreasure(12,
    /// 3, 2) leaves key "12_3" at 3.
    /// </summary>
    public void GotTreasure(int id, int cd, int cnt)
    {
        string key = id + "_" + cd;

        if (!get_treasure_box_data.ContainsKey(key))
        {
            get_treasure_box_data.Add(key, 0);
        }

        get_treasure_box_data[key] += cnt;
    }

    /// <summary>
    /// Adds damage to the boss total, or subtracts it when flagCare is true, and never lets the
    /// total drop below 0; e.g. a total of 20 with damage 150 and flagCare true gives -130, stored
    /// as 0. If the boss's GetHp() is at or below its HpRest, the total is replaced by the boss's
    /// HP value: NowHp in raid battles, GetHp() otherwise. In raid battles the final total is also
    /// sent to QuestMain.
    /// </summary>
    public void AddBossDamage(int damage, bool flagCare)
    {
        if(flagCare){
            damage *= -1;
        }
        attack_damage += damage;
        if (attack_damage < 0) { attack_damage = 0; }

        // ボスモンスターを一撃で倒してたら、ボスが持ってたHPを代わりに入れとく
        if (UnitManager.Instance.EnemyManagerClass.BossEnemy.GetHp() <= UnitManager.Instance.EnemyManagerClass.BossEnemy.HpRest)
        {
            if(QuestMain.Instance.isRaidBossBattle){
                attack_damage = UnitManager.Instance.EnemyManagerClass.BossEnemy.NowHp;
            } else {
                attack_damage = (int)UnitManager.Instance.EnemyManagerClass.BossEnemy.GetHp();
            }
        }
        
        // Runs after the clamp and the replacement, so QuestMain receives the same total that will
        // be serialized.
        if(QuestMain.Instance.isRaidBossBattle){
            QuestMain.Instance.UpdateAttackDamage( attack_damage );
        }
    }

    /// <summary>
    /// Applies the same clamp and replacement as AddBossDamage to the rare boss, but has no raid
    /// branch: it always takes the replacement from GetHp() and reports nothing to QuestMain.
    /// </summary>
    public void AddRareBossDamage(int damage, bool flagCare)
    {
        if(flagCare){
            damage *= -1;
        }
        attack_damage_rare += damage;
        if (attack_damage_rare < 0) { attack_damage_rare = 0; }

        // ボスモンスターを一撃で倒してたら、ボスが持ってたHPを代わりに入れとく
        if (UnitManager.Instance.EnemyManagerClass.RareBossEnemy.GetHp() <= UnitManager.Instance.EnemyManagerClass.RareBossEnemy.HpRest)
        {
            attack_damage_rare = (int)UnitManager.Instance.EnemyManagerClass.RareBossEnemy.GetHp();
        }
    }

    /// <summary>
    /// Adds 1 by default; a caller can pass a larger count for several hits at once.
    /// </summary>
    public void AddDamageCnt(int num = 1)
    {
        damage_count += num;
    }

    public void AddBossWeakHitCnt(int num = 1)
    {
        boss_weak_hit_count += num;
    }

    public void AddWeakEnemyWeakHitCnt(int num = 1)
    {
        weak_enemy_weak_hit_count += num;
    }

    /// <summary>
    /// Json文字列に変換する
    /// </summary>
    public string ToJsonString(bool winFlag = true)
    {
        //============================================================
        // Json文字列にする処理
        //============================================================
        var jsonSource = new Dictionary<string, object>();

        // A won quest sends scores, flags, rewards, treasure boxes and boss damage, while a lost
        // one sends only the play counts and defeated enemies; both end with the keys added after
        // this branch.
        if (winFlag)
        {
            // The int cast truncates each score toward zero, e.g. 99.9 becomes 99.
            jsonSource.Add("battle_score", (int)battle_score);
            jsonSource.Add("unknown_battle_score", (int)unknown_battle_score);
            jsonSource.Add("rare_battle_score", (int)rare_battle_score);
            jsonSource.Add("normal_battle_score", (int)normal_battle_score);
            jsonSource.Add("boss_skill_kill_flag", boss_skill_kill_flag);
            jsonSource.Add("rare_boss_defeat_flag", rare_boss_defeat_flag);
            jsonSource.Add("enemy_all_defeat_flag", enemy_all_defeat_flag);
            jsonSource.Add("princess_skill_count", princess_skill_count);
            jsonSource.Add("leader_skill_count", leader_skill_count);
            jsonSource.Add("death_count", death_count);
            jsonSource.Add("max_combo_count", max_combo_count);
            jsonSource.Add("shot_count", shot_count);
            jsonSource.Add("continue_count", continue_count);
            jsonSource.Add("fever_count", fever_count);
            // Each entry becomes an object with mst_enemy_id and defeat_count, in the dictionary's
            // enumeration order.
            var defeat_enemy_data_list = new List<object>();
            foreach (var pair in defeat_enemy_data)
            {
                var defeatEnemy = new Dictionary<string, object>();
                defeatEnemy.Add("mst_enemy_id", pair.Key);
                defeatEnemy.Add("defeat_count", pair.Value);
                defeat_enemy_data_list.Add(defeatEnemy);
            }
            // The list is serialized to its own JSON string and stored as a string value, so the
            // final output carries this array as escaped text inside the outer object, not as a
            // nested array.
            jsonSource.Add("defeat_enemy_data", Json.Serialize(defeat_enemy_data_list));
            jsonSource.Add("get_user_exp", get_user_exp);
            jsonSource.Add("get_unit_exp", get_unit_exp);
            jsonSource.Add("get_coin", get_coin);
            jsonSource.Add("get_build", get_build);
            jsonSource.Add("get_gp", get_gp);
            var get_treasure_box_data_list = new List<object>();
            foreach (var pair in get_treasure_box_data)
            {
                var getTreasureBox = new Dictionary<string, object>();
                var key_temp = pair.Key.Split('_');
                // Both parts come from splitting the key and stay strings, so they serialize as
                // quoted values such as "12" and "3", unlike get_count, which is a number.
                getTreasureBox.Add("get_treasure_box_class_id", key_temp[0]);
                getTreasureBox.Add("treasure_box_rarity", key_temp[1]);
                getTreasureBox.Add("get_count", pair.Value);
                get_treasure_box_data_list.Add(getTreasureBox);
            }
            jsonSource.Add("get_treasure_box_data", Json.Serialize(get_treasure_box_data_list));
            jsonSource.Add("attack_damage", attack_damage);
            jsonSource.Add("attack_damage_rare", attack_damage_rare);
        }
        else
        {
            jsonSource.Add("princess_skill_count", princess_skill_count);
            jsonSource.Add("leader_skill_count", leader_skill_count);
            jsonSource.Add("death_count", death_count);
            jsonSource.Add("max_combo_count", max_combo_count);
            jsonSource.Add("shot_count", shot_count);
            jsonSource.Add("continue_count", continue_count);
            jsonSource.Add("fever_count", fever_count);
            var defeat_enemy_data_list = new List<object>();
            foreach (var pair in defeat_enemy_data)
            {
                var defeatEnemy = new Dictionary<string, object>();
                defeatEnemy.Add("mst_enemy_id", pair.Key);
                defeatEnemy.Add("defeat_count", pair.Value);
                defeat_enemy_data_list.Add(defeatEnemy);
            }
            jsonSource.Add("defeat_enemy_data", Json.Serialize(defeat_enemy_data_list));
        }

        // These five keys are sent whether or not the quest was won.
        jsonSource.Add("boss_appear_enemy_id", boss_appear_enemy_id);
        jsonSource.Add("rare_boss_appear_enemy_id", rare_boss_appear_enemy_id);
        jsonSource.Add("damage_count", damage_count);
        jsonSource.Add("boss_weak_hit_count", boss_weak_hit_count);
        jsonSource.Add("weak_enemy_weak_hit_count", weak_enemy_weak_hit_count);

        return Json.Serialize(jsonSource);
        //============================================================
        // Json文字列にする処理終了
        //============================================================
    }
}
