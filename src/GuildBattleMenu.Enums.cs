/*
 * Holds the private enums GuildBattleMenu uses for default command button slots, mission collider
 * positions and the states of its internal state machine. The Debug alias makes Debug calls
 * resolve to UnityEngine.Debug, because System.Diagnostics also defines a Debug class.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class GuildBattleMenu : OokamiBaseMenu
{
    // ---------------------------------------------------
    // 緊急用コマンドID用定数(ボタン番号指定で使用
    // ---------------------------------------------------
    private enum eButtonDefaultCommand
    {
        Yell,
        Arcana,
        Revival,
        ManaCharge,
        GPCure,
        ArcanaSupport,

        /// <summary>
        /// Num comes after the six commands, so it equals 6 and can size arrays or bound loops over
        /// these buttons.
        /// </summary>
        Num
    }
    // ---------------------------------------------------
    // ミッションの使用場所用定数
    // ---------------------------------------------------
    private enum eMissionCollider
    {
        Top,
        Center,
        Bottom01,
        Bottom02,

        /// <summary>
        /// Num equals 4, the count of the collider positions above it.
        /// </summary>
        Num
    }
    // ---------------------------------------------------
    // 内部ステート用定数
    // ---------------------------------------------------
    private enum eState
    {
        Init = 0,					// Menuの初期状態

        BattleSetup,				// バトル開始時のセットアップ

        StartPriorWait,				// バトル開始直前の待機(オーバー時の入場不可対策)

        BattleTurnChangeEffect,		// 自分側ターン演出
        BattleTurnJudge,			// 味方側ターンの処理を振り分けにくるステート

        BattleMyTeamTurn,			// 味方側ターンの行動選択
        BattleEnemyTeamTurn,		// 敵側ターンの処理

        BattleNormalAttack,			// 通常攻撃演出(演出演出が長いので狩りの演出に差し込む用)
        BattleChainAttack,			// 連携時の攻撃演出
        BattleArcana,				// アルカナスキル演出

        IntervalEffect,				// ステップ判定、設置位置の決定演出
        IntervalPlacementEnabled,	// 設置位置選択時(アクティブ)
        IntervalPlacementDisasbled,	// 設置位置選択時(非アクティブ)

        GameEndEffect,				// バトル終了時演出
        GameEnd,					// バトル終了時

        ScreenTransitions,			// 画面遷移
        Error,						// エラーステート

        Tutorial,					// チュートリアル中
        TutorialWait,				// チュートリアルの待ち
    };
}
