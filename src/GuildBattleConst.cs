/// <summary>
/// 遠征中規約
/// </summary>
public static class GuildBattleConst
{
    // 通常ヤルアクションで増えるマンア量
    public const int CONST_YELL_BONUS = 5;
    // 遠征中で使用するアトラスのデフォルト名
    public const string CONST_GUILDBATTLE_DEFAULT_ATLAS_NAME = "guildbattle_001";
    // 遠征フィールドアイコンのデフォルト名	
    public const string CONST_FOOTHOLD_DEFAULT_NAME = "guildbattle_other_fort01";  
	// 遠征フィールドアイコンのデフォルト名(シングル再生時)
	public const string CONST_FOOTHOLD_SINGLE_DEFAULT_NAME = "guildbattle_other_fortsmall";			
    /// <summary>
    /// 遠征中の戦場アクション行動種別
    /// </summary>
    public enum eActivityCd
    {
            /// <summary>
            /// Activity codes are explicit and jump from 19 to 23. The members are therefore not a
            /// dense range, and a loop from None to Num would meet the unnamed values 20 to 22.
            /// </summary>
            None                        = 0,
            NormalAtk                   = 1,    // 通常ヤルアクション
            Arcana                      = 2,    // 奥義
            JobSkill                    = 3,    // 職スキル
            Yell                        = 4,    // ヤル
            Stormed                     = 5,    // 強襲
            GuildMana                   = 6,    // Mana授与
            /// <summary>
            /// Reserve7 to Reserve9 occupy codes 7 to 9, which keeps AdminMessage and the codes
            /// after it at their fixed numbers.
            /// </summary>
            Reserve7                    = 7,    // 予約
            Reserve8                    = 8,    // 予約
            Reserve9                    = 9,    // 予約
            AdminMessage                = 10,   // 運営メッセージ
            ReinforcementAttack         = 11,   // 援軍アタック
            ReInfocement                = 12,   // 援軍処理            
            Interference                = 13,   // 妨害処理
            MyActionReInforcementWithdrawal = 14,   // アクション起因の援軍処理による撤退
            MyActionInterference        = 15,   // アクション起因の妨害処理
            ReInfocementOnInterference  = 16,   // 妨害中の援軍処理
            InterferenceOnReInfocement  = 17,   // 援軍中の妨害処理
            MoveOutReInforcementWithdrawal = 18,   // 移動起因の援軍処理による撤退
            MoveOutInterference         = 19,   // 移動起因の妨害処理            
            TrapArcana                  = 23,   // 配置罠
            /// <summary>
            /// Num follows TrapArcana and so takes 24; it is one past the highest code, not a count
            /// of the named members.
            /// </summary>
            Num
    };
    
    /// <summary>
    /// 遠征中の戦場アクションの対象エフェクト表示処理
    /// </summary>
    public enum eActivityEffectCd
    {
            None = 0,
            
            NormalAttack        = 1,    // 通常ヤルアクション
            NormalArcana        = 2,    // 単体奥義
            NormalArcanaCannon  = 3,    // 複数対象奥義
            StrongArcana        = 4,    // 特別奥義
            Reinforcement       = 5,    // 援軍
            Interference        = 6,    // 妨害
            /// <summary>
            /// The effect codes run without gaps from 0 to 6, so Num is 7 and equals the number of
            /// codes before it.
            /// </summary>
            Num
    };

    /// <summary>
    /// 遠征中の戦場アクションの行動結果状態種別
    /// </summary>
    public enum eActivityBitStatus
    {
            None                = 0,
            /// <summary>
            /// These are flags and combine: a result with both a reinforcement attack and
            /// interference holds 3.
            /// </summary>
            ReinforcementAtk    = (1 << 0), // 援軍アタック
            Interference        = (1 << 1), // 妨害
    }

    /// <summary>
    /// キャラチップユニットが使用するバトル行動コマンド種別
    /// </summary>
    public enum eActCd
    {
        /// <summary>
        /// These command codes differ from eActivityCd for the same actions. For example, NormalAtk
        /// is 2 here but 1 there, and Arcana is 3 here but 2 there, so values cannot be cast from
        /// one enum to the other.
        /// </summary>
        None                    = 0,    // 無し
        Move                    = 1,    // 移動
        NormalAtk               = 2,    // 通常攻撃
        Arcana                  = 3,    // 奥義
        Dead                    = 4,    // 死亡
        Revival                 = 5,    // 復活
        SPCommand               = 6,
        Yell                    = 7,    // 増援コマンド
        Reinforcement           = 8,    // 掩護コマンド
        Stormed                 = 9,    // 強襲コマンド
        Withdrawal              = 10,   // 撤退コマンド
        Help                    = 11,   // 助力
        Way                     = 12,   // 通過コマンド
        FootholdTapGpCure       = 13,   // フィールドタップ戦力回復
        SupportCancel           = 14,   // 支援無効化
        ManaCharge               = 15,   // マナ授与
        IntervalVanguardEntry   = 16,   // 合戦中前線配置
        Interference            = 17,   // 妨害
        InterferenceIndication  = 18,   // 妨害表示
        AttackIndication        = 19,   // 攻撃対象表示  
        IntervalWithdrawal      = 20,   // 合戦中撤退
        Continue                = 21,   // ジュア
        TurnEnd	                = 22,   // ターンエンド.
        /// <summary>
        /// Num is 23, one past TurnEnd; codes 0 to 22 have no gaps.
        /// </summary>
        Num,
    }

        /// <summary>
    /// サーバー受信ダメージ種別.
    /// </summary>
    public enum eDamageKind
    {
        /// <summary>
        /// Only None has an explicit value, and each later member is one more than the one before.
        /// ArcanaAttack is 1, ArcanaCannon 12 and Num 13, so inserting a member shifts every value
        /// after it.
        /// </summary>
        None            = 0,    // 無し.
        ArcanaAttack        ,   // 攻撃奥義.
        ArcanaDefence       ,   // 防御奥義.
        ArcanaCure          ,   // 治療奥義.
        ArcanaEvil          ,   // 状態異常奥義.
        ArcanaSpecial       ,   // 特殊奥義.
        FromOtherOwnAttack  ,   // 他から自攻撃.
        FromOwnOtherAttack  ,   // 自から他攻撃.
        FromOtherOtherAttack,   // 他から他攻撃.
        ChainAttack         ,   // 鎖攻撃.
        ArcanaMiss          ,   // 奥義ミス.
        AttackMiss          ,   // 攻撃ミス.
        ArcanaCannon        ,   // 奥義大砲.

        Num ,
    }

    /// <summary>
    /// Result flags may be combined; for example, Win with GetPoint is 1 | 16 = 17.
    /// GetFinishBitCdToIconSpriteName looks only at Win and Lose.
    /// </summary>
    public enum eFinishBitCd
    {
        None            = 0,       
        Win             = 1 << 0,
        Lose            = 1 << 1,
        Draw            = 1 << 2,
        UnearnedWin     = 1 << 3,
        GetPoint        = 1 << 4,
        FootholdBreak   = 1 << 5,
    }

    /// <summary>
    /// ビット異常状態
    /// </summary>
    public enum eBitAbnormalStatus
    {
        None       = 0,         // 無し.

        /// <summary>
        /// These are flags, unlike the sequential eAbnormalStateCd codes. Confusion is 1 in both,
        /// but Paralysis is 2 here and 4 there, so the two enums cannot be converted by casting.
        /// </summary>
        Confusion  = 1 << 0,    // 混乱.
        Paralysis  = 1 << 1,    // 麻痺.

    }

    /// <summary>
    /// 異常状態
    /// </summary>
    public enum eAbnormalStateCd
    {
        None                = 0,    // 無し.
        Confusion           = 1,    // 混乱.
        DamageCut           = 2,    // 被ダメージカット.
        Darkness            = 3,    // 暗黒.
        Paralysis           = 4,    // 麻痺.
        Poison              = 5,    // 毒.
        Shield              = 6,    // シールド.
        Restriction         = 7,    // 行動制限.
        DefenseUp           = 8,    // 防御力アップ.
        ScapegoatInvoker    = 9,    // 身代わり発動者.
        ScapegoatRecipient  = 10,   // 身代わり対象者.
        Sleep               = 11,   // 睡眠.
        Seal                = 12,   // 行動封印.
        AttackUp            = 13,   // 攻撃力アップ.
      
        /// <summary>
        /// Num is 14, one past AttackUp; the codes 0 to 13 have no gaps.
        /// </summary>
        Num,
    };

    /// <summary>
    /// マッチング処理.
    /// </summary>
    public enum eMatchingStatus
    {
        None                    = 0,

        Regular                 = 1,                                                // 通常配置手番（1）.
        /// <summary>
        /// These members copy eBattleStatusCd values: Position 5, BattleEnd 10, BattleEndCalc 20
        /// and BattleEndCalcEnd 30. Changing those status codes changes the matching statuses too.
        /// </summary>
        Position                = (int)GuildBattleConst.eBattleStatusCd.StartPrior, // 戦場配置手番（5）.
        BattleEnd               = (int)GuildBattleConst.eBattleStatusCd.Battle,     // 戦闘終了済み（10）.
        BattleEndCalc           = (int)GuildBattleConst.eBattleStatusCd.BattleEndCalc,          // 戦闘終了処理待機（20）.
        BattleEndCalcEnd        = (int)GuildBattleConst.eBattleStatusCd.BattleEndCalcEnd,       // 戦闘終了処理済み（30）.

        // ローカルで使用するマッチングステータス.
        RemunerateStart         = 31,                                               // 傭兵配置終了判定開始（31）.
        RemunerateEnd           = 32,                                               // 傭兵配置終了判定終了(32).
    }

    /// <summary>
    /// バトル種別
    /// </summary>
    public enum eBattleKind
    {
        None                    = 0,

        Normal                  = 1,    // 通常.
        Ranking                 = 2,    // ランキング.
        /// <summary>
        /// No battle kind uses 3 or 4; the codes jump from Ranking 2 to ExBattle 5.
        /// </summary>
        ExBattle                = 5,    // 考査.
        Rate                    = 6,    // レート.
        Battlefield             = 7,    // 戦場.
        BattleSandbag           = 8,    // サンドバッグ.
        TournamentQualFication  = 9,    // トーナメント予選.
        TournamentMain          = 10,   // トーナメント本戦.
        Watching                = 11,   // 観戦しているギルドバトル.
    }

    /// <summary>
    /// バトルステータスCD.
    /// </summary>
    public enum eBattleStatusCd
    {
        None                    = 0,

        StartPrior              = 5,    // 通常戦闘開始（概念）. <<通常配置>>.

        Battle                  = 10,   // 通常戦闘中（概念）. <<戦場配置>>.

        /// <summary>
        /// GuildBattleChipUnit.SetParameter compares the current status with IntervalInit and skips
        /// its whole update while that status holds.
        /// </summary>
        IntervalInit            = 14,   // 手番（概念）の間のイベント中間状態（14）.
        IntervalPlacementEnabled= 15,   // 配置手番（概念）の間のイベント中間状態（15）.
        IntervalPlacementDisasbled= 16, // シミュレーション手番（概念）の間のイベント中間状態（16）.

        BattleCheckEnd          = 19,   // 通常戦闘終了（概念）. <<戦闘終了>>

        BattleEndCalc           = 20,   // ギルドバトル終了判定開始（20）.
        BattleEndCalcEnd        = 30,   // ギルドバトル終了判定終了（30）.

        /// <summary>
        /// The members from here on are aliases that share values with the status codes above. For
        /// a shared value, Enum.ToString and Enum.GetName may return either name, so compare
        /// numbers rather than names.
        /// </summary>
        IsStartPriorCheckStart  = StartPrior,                           // StartPrior（概念開始値）
        IsStartPriorCheckEnd    = StartPrior,                           // StartPrior（概念終了値）
        
        IsBattleCheckStart      = Battle,                               // Battle（概念開始値）
        IsBattleCheckEnd        = Battle,                               // Battle（概念終了値）

        /// <summary>
        /// Taken as an inclusive range, 14 to 16 covers exactly IntervalInit,
        /// IntervalPlacementEnabled and IntervalPlacementDisasbled.
        /// </summary>
        IsIntervalCheckStart    = IntervalInit,                         // 中間状態イベント開始値
        IsIntervalCheckEnd      = IntervalPlacementDisasbled,           // 中間状態イベント終了値

        /// <summary>
        /// Both ends are None (0), so this range holds only the value 0.
        /// </summary>
        IsStatusScheduleStart   = None,                                 // 合戦スケジュール判定開始値
        IsStatusScheduleEnd     = None,                                 // 合戦スケジュール判定終了値

        /// <summary>
        /// As an inclusive range, 5 to 19 covers StartPrior, Battle, the three interval states and
        /// BattleCheckEnd.
        /// </summary>
        IsStatusBattleStart     = StartPrior,                           // 合戦進行中判定開始値
        IsStatusBattleEnd       = BattleCheckEnd,                       // 合戦進行中判定終了値

        /// <summary>
        /// As an inclusive range, 20 to 30 covers BattleEndCalc and BattleEndCalcEnd.
        /// </summary>
        IsStatusFinishStart     = BattleEndCalc,                        // 合戦終了判定開始値
        IsStatusFinishEnd       = BattleEndCalcEnd,                     // 合戦終了判定終了値
    }
    
    /// <summary>
    /// AIチップに定義するビットステータス
    /// </summary>
    public enum eBitStatus
    {
        None                = 0,          // 拡張用

        /// <summary>
        /// Each member from Regular to MapChip is a single bit, so one status can hold several; for
        /// example, Regular | MyUnit | Friend = 1 + 16 + 1024 = 1041.
        /// </summary>
        Regular             = 1 << 0,     // 普通のキャラチップの場合 
        Foothold            = 1 << 1,     // 遠征用支配施設の場合
        Support             = 1 << 2,     // 支援の場合
        Reinforcement       = 1 << 3,     // 遠征用援軍の場合
        MyUnit              = 1 << 4,     // 自分の小隊の場合
        Interference        = 1 << 5,     // 遠征用妨害の場合
        Gimmick             = 1 << 6,     // 遠征用ギミックの場合
        Dummy2              = 1 << 7,     // 予約領域的なやつ
        InterferenceMarker  = 1 << 8,     // 遠征用妨害マーカーの場合
        AttackMarker        = 1 << 9,     // 遠征用ターゲットマーカーの場合
        Friend              = 1 << 10,    // 味方の場合
        Enemy               = 1 << 11,    // 敵の場合
        MapChip             = 1 << 12,    // マップチップの場合
        /// <summary>
        /// Bits 29 and 30 are the highest used; because the enum is int, a member at bit 31 would
        /// be negative.
        /// </summary>
        AreReinforcement    = 1 << 29,     // ターゲット援軍のいる場合
        AreInterference     = 1 << 30,     // ターゲット妨害のいる場合
        /// <summary>
        /// Mask values: ArcanaUseRegularMask is 1, ArcanaUseSupportMask 8 | 32 = 40,
        /// ArcanaUseCorpsFootholdMask 1 | 2 = 3, Corps 1 | 4 | 8 | 32 = 45, and AreResistanceMask
        /// 536870912 + 1073741824 = 1610612736.
        /// </summary>
        ArcanaUseRegularMask= (Regular),
        ArcanaUseSupportMask= (Reinforcement | Interference),
        ArcanaUseCorpsFootholdMask = (Regular | Foothold),
        Corps               = ( Regular | Support | Reinforcement | Interference ),
        AreResistanceMask   = ( AreReinforcement | AreInterference ),    // 増援・妨害のいる印
    }

    /// <summary>
    /// ミッション用ユニットの bit_status（eBitStatus の組み合わせ）
    /// </summary>
    public enum eBitType
    {
        /// <summary>
        /// Several names share a value: Friend and StormFailure are both 1, and Dead and
        /// EnemyHelpCenceled are both 4, so a stored value cannot tell them apart. The marker types
        /// add a marker bit to Regular: EnemyNext is 1 | 512 = 513 and CantArcana is 1 | 256 = 257.
        /// </summary>
        Friend              = eBitStatus.Regular,                                   // 強襲：前線に出た
        Dead                = eBitStatus.Support,                                   // 撤退・待機（盤外）
        Help                = eBitStatus.Reinforcement,                             // 掩護中
        EnemyHelp           = eBitStatus.Interference,                              // 妨害中
        EnemyHelpCenceled   = eBitStatus.Support,                                   // 妨害の解除（盤外）
        EnemyNext           = eBitStatus.Regular | eBitStatus.AttackMarker,         // 攻撃対象の表示
        CantArcana          = eBitStatus.Regular | eBitStatus.InterferenceMarker,   // 妨害対象の表示
        StormFailure        = eBitStatus.Regular,                                   // 逆撃された強襲
    }

    /// <summary>
    /// ユニットのチームでの状態（eBitStatus のビット番号）
    /// </summary>
    public enum eTeamStatus
    {
        /// <summary>
        /// These are bit positions, not flags: 1 &lt;&lt; value gives the eBitStatus bit named in
        /// each comment. For example, 1 &lt;&lt; Surrender = 32 = Interference, and 1 &lt;&lt;
        /// ManeuverCheck = 1 = Regular.
        /// </summary>
        ManeuverCheck       = 0,    // 前線（Regular）
        Stealth             = 2,    // 支援（Support）
        SurrenderOk         = 3,    // 援軍（Reinforcement）
        Surrender           = 5,    // 妨害（Interference）
    }

    /// <summary>
    /// 応援要請（want_cd）
    /// </summary>
    public enum eWantCd
    {
        None                = 0,
        HELP                = 1,    // 応援要請中
    }

    /// <summary>
    /// バトルのイベント（battle_cd / battle_status_cd に入る値）
    /// </summary>
    public enum eBattleEventParam
    {
        Loss                = 12,   // 敗北
        ChapterInterval2    = 40,   // 章の作戦タイム2
        ChapterBoss         = 41,   // 章のボス戦
    }

    /// <summary>
    /// ギルドバトルの種類（battle_cd）
    /// </summary>
    public enum eGuildBattleMode
    {
        StartThird          = 3,    // 最初のバトルチュートリアル
    }

    /// <summary>
    /// ミッションリスト
    /// </summary>
    public enum eMissionList
    {
        /// <summary>
        /// The two Part2 entries are negative and sit outside the 0 to 8 run, so a loop over 0 to 8
        /// never reaches them. eMissionState has members with the same names but values 55 and 141.
        /// </summary>
        IntermediateThirdPart2 = -11,    // 中級3

        ElementaryThirdPart2 = -10,    // 初級3

        ElementaryFirst = 0,
        ElementarySecond = 1,
        ElementaryThird = 2,
        IntermediateFirst = 3,
        IntermediateSecond = 4,
        IntermediateThird = 5,
        SeniorFirst = 6,
        SeniorSecond = 7,
        SeniorThird = 8,
    }
    /// <summary>
    /// 進捗状態
    /// </summary>
    public enum eMissoinProgress
    {
        /// <summary>
        /// Progress codes rise by 10 in the order listed, so a later stage always has a larger
        /// value; for example, ElementaryThirdClear is 40, GetElementaryReward 50 and Intermediate
        /// 60.
        /// </summary>
        None = 0,
        NoneClear = 10,     // 未クリア

        ElementaryFirstClear = 20,     // 初級1クリア
        ElementarySecondClear = 30,    // 初級2クリア
        ElementaryThirdClear = 40,     // 初級3クリア
        GetElementaryReward = 50,      // 初級報酬獲得済み

        Intermediate = 60,               // 中級

        IntermeiateFirstClear = 70,     // 中級1クリア
        IntermeiateSecondClear = 80,    // 中級2クリア
        IntermeiateThirdClear = 90,     // 中級3クリア
        GetIntermediateReward = 100,      // 中級報酬獲得済み

        Senior = 110,               // 上級

        SeniorFirstClear = 120,     // 上級1クリア
        SeniorSecondClear = 130,    // 上級2クリア
        SeniorThirdClear = 140,     // 上級3クリア
        GetSeniorReward = 150,      // 上級報酬獲得済み
    }

    public enum eMissionState
    {
        /// <summary>
        /// Each stage is a run bounded by its Start and Finish codes, and each Start is one more
        /// than the previous Finish. Initial 1 covers 0 to 13 with missions 1 to 12, initial 2
        /// covers 14 to 40, initial 3 covers 41 to 69, intermediate 1 covers 70 to 88, intermediate
        /// 2 covers 89 to 107, and intermediate 3 covers 108 to 148.
        /// </summary>
        ElementaryFirstStart = 0,       // 初級1開始

        /// <summary>
        /// 初級1のバトルミッション
        /// </summary>
        BattleMission01 = 1,
        BattleMission02 = 2,
        BattleMission03 = 3,
        BattleMission04 = 4,
        BattleMission05 = 5,
        BattleMission06 = 6,
        BattleMission07 = 7,
        BattleMission08 = 8,
        BattleMission09 = 9,
        BattleMission10 = 10,
        BattleMission11 = 11,
        BattleMission12 = 12,

        ElementaryFirstFinish = 13,      // 初級1終了

        ElementarySecondStart = 14,      // 初級2開始

        /// <summary>
        /// 初級2のバトルミッション
        /// </summary>
        BattleMission15 = 15,
        BattleMission16 = 16,
        BattleMission17 = 17,
        BattleMission18 = 18,
        BattleMission19 = 19,
        BattleMission20 = 20,
        BattleMission21 = 21,
        BattleMission22 = 22,
        BattleMission23 = 23,
        BattleMission24 = 24,
        BattleMission25 = 25,
        BattleMission26 = 26,
        BattleMission27 = 27,
        BattleMission28 = 28,
        BattleMission29 = 29,
        BattleMission30 = 30,
        BattleMission31 = 31,
        BattleMission32 = 32,
        BattleMission33 = 33,
        BattleMission34 = 34,
        BattleMission35 = 35,
        BattleMission36 = 36,
        BattleMission37 = 37,
        BattleMission38 = 38,
        BattleMission39 = 39,

        ElementarySecondFinish = 40,     // 初級2終了

        ElementaryThirdStart = 41,       // 初級3開始

        /// <summary>
        /// 初級3のバトルミッション
        /// </summary>
        BattleMission42 = 42,
        BattleMission43 = 43,
        BattleMission44 = 44,
        BattleMission45 = 45,
        BattleMission46 = 46,
        BattleMission47 = 47,
        BattleMission48 = 48,
        BattleMission49 = 49,
        BattleMission50 = 50,
        BattleMission51 = 51,
        BattleMission52 = 52,
        BattleMission53 = 53,
        BattleMission54 = 54,
		/// <summary>
		/// ElementaryThirdPart2 takes 55 inside the initial-3 run, where a BattleMission55 would
		/// otherwise sit.
		/// </summary>
		ElementaryThirdPart2 = 55,
        BattleMission56 = 56,
        BattleMission57 = 57,
        BattleMission58 = 58,
        BattleMission59 = 59,
        BattleMission60 = 60,
        BattleMission61 = 61,
        BattleMission62 = 62,
        BattleMission63 = 63,
        BattleMission64 = 64,
        BattleMission65 = 65,
        BattleMission66 = 66,
        BattleMission67 = 67,
        BattleMission68 = 68,

        ElementaryThirdFinish = 69,      // 初級3終了

        IntermediateFirstStart = 70,        // 中級1開始

        /// <summary>
        /// 中級1のバトルミッション
        /// </summary>
        BattleMission71 = 71,
        BattleMission72 = 72,
        BattleMission73 = 73,
        BattleMission74 = 74,
        BattleMission75 = 75,
        BattleMission76 = 76,
        BattleMission77 = 77,
        BattleMission78 = 78,
        BattleMission79 = 79,
        BattleMission80 = 80,
        BattleMission81 = 81,
        BattleMission82 = 82,
        BattleMission83 = 83,
        BattleMission84 = 84,
        BattleMission85 = 85,
        BattleMission86 = 86,
        BattleMission87 = 87,

        IntermediateFirstFinish = 88,      // 中級1終了

        IntermediateSecondStart = 89,       // 中級2開始

        /// <summary>
        /// 中級2のバトルミッション
        /// </summary>
        BattleMission90 = 90,
        BattleMission91 = 91,
        BattleMission92 = 92,
        BattleMission93 = 93,
        BattleMission94 = 94,
        BattleMission95 = 95,
        BattleMission96 = 96,
        BattleMission97 = 97,
        BattleMission98 = 98,
        BattleMission99 = 99,
        BattleMission100 = 100,
        BattleMission101 = 101,
        BattleMission102 = 102,
        BattleMission103 = 103,
        BattleMission104 = 104,
        BattleMission105 = 105,
        BattleMission106 = 106,

        IntermediateSecondFinish = 107,    // 中級2終了
        IntermediateThirdStart = 108,       // 中級3開始

        /// <summary>
        /// 中級3のバトルミッション
        /// </summary>
        BattleMission109 = 109,
        BattleMission110 = 110,
        BattleMission111 = 111,
        BattleMission112 = 112,
        BattleMission113 = 113,
        BattleMission114 = 114,
        BattleMission115 = 115,
        BattleMission116 = 116,
        BattleMission117 = 117,
        BattleMission118 = 118,
        BattleMission119 = 119,
        BattleMission120 = 120,
        BattleMission121 = 121,
        BattleMission122 = 122,
        BattleMission123 = 123,
        BattleMission124 = 124,
        BattleMission125 = 125,
        BattleMission126 = 126,
        BattleMission127 = 127,
        BattleMission128 = 128,
        BattleMission129 = 129,
        BattleMission130 = 130,
        BattleMission131 = 131,
        BattleMission132 = 132,
        BattleMission133 = 133,
        BattleMission134 = 134,
		BattleMission135 = 135,
        BattleMission136 = 136,
		BattleMission137 = 137,
		BattleMission138 = 138,
        BattleMission139 = 139,
        BattleMission140 = 140,
		/// <summary>
		/// IntermediateThirdPart2 takes 141 inside the intermediate-3 run in the same way.
		/// </summary>
		IntermediateThirdPart2 = 141,
        BattleMission142 = 142,
        BattleMission143 = 143,
        BattleMission144 = 144,
        BattleMission145 = 145,
        BattleMission146 = 146,
        BattleMission147 = 147,
		IntermediateThirdFinish = 148,      // 中級3終了
    };

    /// <summary>
    /// オブジェクトCD
    /// </summary>
    public enum eObjectCd
    {
        /// <summary>
        /// Values are implicit: Foothold 1, Treasure 2, Corps 3, FootholdSingle 4, GimmickFort 5,
        /// GimmickCorps 6, GimmickEtc 7 and Num 8.
        /// </summary>
        None = 0,
        Foothold, // 支配施設
        Treasure,   // 宝箱
        Corps,      // 小隊
        FootholdSingle, // 支配施設(シングルバトル用)
        GimmickFort, // ギミック:フォート
        GimmickCorps, // ギミック:小隊
        GimmickEtc,         // ギミック:その他
        Num,

        /// <summary>
        /// GimmickStart and GimmickEnd are aliases for 5 and 7, so the gimmick codes must stay
        /// contiguous between them. A new gimmick kind placed after GimmickEtc would fall outside
        /// this pair unless GimmickEnd is moved with it.
        /// </summary>
        GimmickStart    = GimmickFort,     // ギミックの開始
        GimmickEnd      = GimmickEtc      // ギミックの末尾
    };

    /// <summary>
    /// チームCD
    /// </summary>
    public enum eTeamTypeCd
    {
        None    = 0,

        Own     = 1,    // 自地域.
        Enemy   = 2,    // 敵地域.
        Neutral = 3,    // 中立地域.

        Num,
    }
    /// <summary>
    /// フレンドタイプCD
    /// </summary>
    public enum eFriendTypeCd
    {
        None = 0,
        Friend,     // フレンド
        Follow,     // フォロー
        Follower,   // フォロワー
        GuildMember,    // ギルドメンバー

        /// <summary>
        /// Num is 5, since Friend to GuildMember take 1 to 4 implicitly.
        /// </summary>
        Num,
    }

    /// <summary>
    /// ギミックCD
    /// </summary>
    public enum eGimmickCd
    {
        None    = 0,

        Fort    = 1,    // フォート.
        Wall    = 2,    // 障壁.
        Sphere  = 3,    // スフィア.
        Box     = 4,    // 宝箱.
        Treasure     = 5,    // 財宝装置.
        MoveAssist     = 6,    // 移動補助ギミック.
        /// <summary>
        /// Special (7) is the code GuildBattleChipUnit's move completion handler checks before
        /// playing its up or down sound.
        /// </summary>
        Special     = 7,    // 特殊.

        Num,
    }

    /// <summary>
    /// ギミックサポートCD
    /// </summary>
    public enum eGimmickSupportCd
    {
        None                = 0,

        HpHeal              = 1,    // HP回復.
        GpHeal              = 2,    // GP回復（戦力回復）.
        ArcanaHeal          = 3,    // 奥義回復.
        ItemDrop            = 4,    // アイテムドロップ.
        MovePlus            = 5,    // 移動補正.
        AtkUp               = 6,    // 攻撃力補正.
        DefUp               = 7,    // 防御力補正.
        HealUp              = 8,    // 回復補正.
        NotAttack           = 9,    // 攻撃無効.
        NotStop             = 10,   // 移動停止無効.
        ArcanaHealAttack    = 11,   // 攻撃奥義回復.
        ArcanaHealDefance    = 12,   // 防御奥義回復.
        ArcanaHealEvil      = 13,   // 状態異常奥義解除
        ArcanaHealCure      = 14,   // 治療奥義回復.
        /// <summary>
        /// Num is 15, one past ArcanaHealCure; codes 1 to 14 have no gaps.
        /// </summary>
        Num,
    }

    /// <summary>
    /// 奥義範囲識別CD
    /// プログラム中ではこの数値からマスターの各アクションのidは導き出せる
    /// </summary>
    public enum eArcanaRangeCd
    {
        /// <summary>
        /// The eight directions run clockwise from Right through Down, Left and Up, so opposite
        /// directions differ by 4; for example, Right is 1 and Left 5, Down 3 and Up 7.
        /// </summary>
        Right = 1, //右
        RightDown = 2, //右下
        Down = 3, //下
        LeftDown = 4, //左下
        Left = 5, //左
        LeftUp = 6, //左上
        Up = 7, //上
        RightUp = 8, //右上
        Center = 9, //中心（射程1の複数対象）
        CenterMine = 10, //対自支配領域から選択所属の範囲

        /// <summary>
        /// UnitTypeRange and ChainRange sit well apart from the 1 to 10 run of real ranges.
        /// </summary>
        UnitTypeRange = 77, //ダミー：属性毎のランダム範囲
        ChainRange = 88, //チェイン範囲
    }

    /// <summary>
    /// 終了ビットCDから結果アイコンのスプライト名を取得
    /// </summary>
    public static string GetFinishBitCdToIconSpriteName(uint finish_bit_cd)
    {
        // Win is tested before Lose, so a value passing both tests returns the win sprite. A value
        // passing neither falls through to the draw sprite, and the Draw bit itself is never
        // tested.
        if (Util.IsBit(finish_bit_cd, (uint)eFinishBitCd.Win))
        {
            return "guildbattleresult_other_win01";
        }
        if (Util.IsBit(finish_bit_cd, (uint)eFinishBitCd.Lose))
        {
            return "guildbattleresult_other_lose01";
        }
        return "guildbattleresult_other_draw01";
    }

    /// <summary>
    /// 消費GP取得
    /// </summary>
    public static int GetUseGpCost(eActCd act_cd, long mst_arcana_id = 0)
    {
        // Only Revival has a cost, 50; every other command, whatever arcana id is passed, costs 0.
        switch (act_cd)
        {
            case eActCd.Revival:
            {
                return 50;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Returns the mana a command costs; any command not listed in the switch costs 0.
    /// </summary>
    public static int GetUseManaCost(eActCd act_cd, long mst_arcana_id = 0, eObjectCd object_cd = eObjectCd.None)
    {
        switch (act_cd)
        {
            case eActCd.Move:
            case eActCd.NormalAtk:
            case eActCd.Yell:
                return 1;
                
            // The arcana cost comes from the MasterArcana entry found by the id as a string; when
            // no entry is found, the break leads to the final return of 0.
            case eActCd.Arcana:
            {
                // QuestArcanaデータを取得
                MasterArcana.Data data = MasterArcana.Get(mst_arcana_id.ToString());
                if (null != data)
                {
                    return data.use_mana;
                }
                break;
            }
            
            case eActCd.Reinforcement:
            {
                // Reinforcement costs 3 on a Foothold or GimmickFort, and 2 on a Corps,
                // GimmickCorps or any other object code, FootholdSingle and None included.
                switch (object_cd)
                {
                    case eObjectCd.Corps:
                    case eObjectCd.GimmickCorps:
                        return 2;
                    case eObjectCd.Foothold:
                    case eObjectCd.GimmickFort:
                        return 3;
                }
                return 2;
            }
                
            case eActCd.Stormed:
            {
                // The storm cost is not fixed but computed from the regular count that
                // GuildBattleManager returns at call time.
                return GuildDataManager.GetBurstUseMana(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetRegularNum());
            }
                
            // Withdrawal and Interference have fixed costs of 1 and 2.
            case eActCd.Withdrawal:
            {
                return 1;
            }
            case eActCd.Interference:
            {
                // 遠征専用妨害は使用Manaが設定されていないのでここで設定
                return 2;
            }
        }
        return 0;
    }
}
