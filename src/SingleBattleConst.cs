/*
 * Constants and one helper shared by the single battle screens: sprite names for log backgrounds,
 * character plates and action cursors, the enemy and team action loop intervals, the continue cost
 * and the list of function kinds. GetUseManaCost computes nothing itself; it passes its arguments
 * unchanged to GuildBattleConst.GetUseManaCost, so single battle gets the same cost as guild
 * battle for the same inputs.
 */
using UnityEngine;


public static class SingleBattleConst
{
	// スプライト
	public const string SPRITE_BACKGROUND_OWN = "guildbattle_frame_ownlog02";
	public const string SPRITE_BACKGROUND_ENEMY = "guildbattle_frame_enemylog02";
	public const string SPRITE_BACKGROUND_SYSTEM = "guildbattle_frame_systemlog01";
	public const string SPRITE_FRAME_OWN = "singlebattle_frame_ownplate01";
	public const string SPRITE_FRAME_ENEMY = "singlebattle_frame_enemyplate01";
	public const string SPRITE_FRAME_SUPPORT = "singlebattle_frame_ownplate02";
	public const string SPRITE_FRAME_GIMMICK = "singlebattle_frame_obplate01";
	public const string SPRITE_ACTION_ATTACK = "singlebattle_other_cursorattack01";
	public const string SPRITE_ACTION_HELP = "singlebattle_other_cursorhelp01";
	public const string SPRITE_ACTION_BLOCK = "singlebattle_other_cursorblock01";

	/// <summary>
	/// Both intervals are 0.5f but are separate constants, so enemy pacing and team pacing can be
	/// changed independently.
	/// </summary>
	public const float ENEMY_ACTION_LOOP_INTERVAL = 0.5f;
	public const float TEAM_ACTION_LOOP_INTERVAL = 0.5f;

	public const int CONTINUE_COST = 1;		// 継続可能なコスト

	public enum eFunctionType
	{
		Arcana,				// 秘技発動
		Yell,				// エール
		Status,				// ステータスリスト表示
		TurnEnd,			// ターン終了
		RegularWithdrawal,	// 通常撤退
		ReinforcementsWithdrawal,	// 増援参加撤退
		InterferenceWithdrawal,	// 横殴り撤退
		Continue,			// 継続
		/// <summary>
		/// Num comes after the last real entry, so with default numbering (Arcana = 0 … Continue =
		/// 7) it equals the count of function kinds, 8.
		/// </summary>
		Num,
	}

	/// <summary>
	/// 必要コストを取得
	/// </summary>
	/// <returns>必要コスト</returns>
	/// <param name="act_cd">行動コード</param>
	/// <param name="mst_arcana_id">秘儀ID</param>
	/// <param name="object_cd">値の対象になるオブジェクトのコード</param>
	public static int GetUseManaCost(GuildBattleConst.eActCd act_cd, long mst_arcana_id = 0L, GuildBattleConst.eObjectCd object_cd = GuildBattleConst.eObjectCd.None)
	{
		// The defaults, an arcana ID of 0 and an object code of None, are also passed through as
		// they are.
		return GuildBattleConst.GetUseManaCost(act_cd, mst_arcana_id, object_cd);
	}
}
