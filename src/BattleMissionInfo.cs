/*
 * Holds one guild battle mission's progress. The constructor picks a starting state from the
 * mission number, and NextState and PrevState then move that state by one step. The mission flag
 * and number stay fixed after construction, while the cheer rate can be set by any caller.
 */
using UnityEngine;

/// <summary>
/// ミッションデータ管理
/// </summary>
public class BattleMissionInfo
{
	public BattleMissionInfo( bool is_mission, GuildBattleConst.eMissionList mission_number )
	{
		m_isMission = is_mission;
		m_MissionNumber = mission_number;
		// The cheer rate always starts at zero.
		m_fCheerRate = 0f;

		// Each mission starts at its own fixed state value; for example, IntermediateFirst starts
		// at 70, and two NextState calls bring it to 72.
		switch( m_MissionNumber )
		{
			#region [ミッション:導入]
		case GuildBattleConst.eMissionList.ElementaryFirst:

			m_nState = 0;

			break;
			#endregion

			#region [ミッション:2度目の説明]
		case GuildBattleConst.eMissionList.ElementarySecond:

			m_nState = 14;

			break;
			#endregion

			#region [ミッション:3度目の説明]
		case GuildBattleConst.eMissionList.ElementaryThird:

			m_nState = 41;

			break;
			#endregion
		case GuildBattleConst.eMissionList.ElementaryThirdPart2:
			m_nState = 55;
			break;

			#region [ミッション:中級とは！]
		case GuildBattleConst.eMissionList.IntermediateFirst:

			m_nState = 70;

			break;
			#endregion

			#region [ミッション:中級]
		case GuildBattleConst.eMissionList.IntermediateSecond:

			m_nState = 89;

			break;
			#endregion

			#region [ミッション:中級3度目]
		case GuildBattleConst.eMissionList.IntermediateThird:

			m_nState = 108;

			break;
			#endregion
		case GuildBattleConst.eMissionList.IntermediateThirdPart2:
			m_nState = 141;
			break;
		// Any mission number not listed starts at 0, the same as ElementaryFirst.
		default:

			m_nState = 0;

			break;
		}
	}

	/// <summary>
	/// ミッションかどうか
	/// </summary>
	public bool m_isMission
	{
		get; private set;
	}

	/// <summary>
	/// 途中状態ID
	/// </summary>
	public int m_nState
	{
		get; private set;
	}

	/// <summary>
	/// 応援ゲージ増減量
	/// </summary>
	public float m_fCheerRate
	{
		get; set;
	}

	public GuildBattleConst.eMissionList m_MissionNumber
	{
		get; private set;
	}

	/// <summary>
	/// ミッション終了時に呼ぶメソッド
	/// </summary>
	public System.Action m_FinishCallback
	{
		get;
		private set;
	}


	/// <summary>
	/// 進捗更新
	/// </summary>
	public void NextState()
	{
		// No bound is checked, so the state just moves up by one.
		++m_nState;
	}
	/// <summary>
	/// 進捗を一つ戻す
	/// </summary>
	public void PrevState()
	{
		--m_nState;
	}
}
