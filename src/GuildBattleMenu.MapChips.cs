/*
 * Lays out the guild-battle board: each unit's chip goes onto its map tile or into a waiting
 * holder, then chain groups, abnormal-state effects and tile colours for the current turn are
 * worked out, and battle messages are turned into popups, effects or reserve-action API calls.
 * UpdateMapChipPlacement drives the refresh. It first builds the chain set with
 * SearchAroundChainUsrUserId, then updates every chip and tile, and ends with OnRefreshMapChip,
 * which resets the tiles and recolours them from SearchMoveArea. Units and chips are matched by
 * index between the manager's unit list and m_BattleChipList, while m_MapChipArray is indexed by
 * tile number. The recursive searches walk outward through neighbouring tiles, and a dictionary of
 * already-visited keys stops them from looping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// ギルドバトルでのフィールド
public partial class GuildBattleMenu : OokamiBaseMenu
{
	// チップ配置更新
	private void UpdateMapChipPlacement()
	{
		// Index i in this list is also used on m_BattleChipList, so that list must be at least as
		// long as this one and in the same order.
		List<GuildBattleUnitList>		unit_list		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();

		// 自身の連撃範囲
		int								self_no			= 0;

		// Cleared at the first chained foothold with object id 0 that has a chain tile, so later
		// footholds of that kind are given no foothold tile.
		bool							foothold_flg	= true;					// 最初に見つけた拠点を残す

		// チェインブロックのチップ一覧の生成
		Dictionary<long, long>			chain_block_flg = new Dictionary<long, long>();
		bool							footholdChain	= false;
		// The result keys are the user IDs reached from the player's own unit through adjacent
		// allied units. It stays empty outside team turns or when the battle code is Loss.
		SearchAroundChainUsrUserId( ref chain_block_flg, GetMyUnitData(), unit_list, ref footholdChain );
		if( chain_block_flg.Count <= 1 ) // 自分しかいないパターンもあるので、1ユニットしかない場合は除外する
		{
			// 空アイテムにしておく
			chain_block_flg.Clear();
		}

		// マップチップへブラボーユニットを配置する
		GuildBattleEffectManager		effectMan		= SingletonMonoBehaviour<GuildBattleEffectManager>.Instance;
		self_no				= 0;
		// Each pass plays any pending deviate effects, then either parks an unplaced unit's chip
		// or puts it on its tile and pushes the reinforcement, interference and chain values into
		// the chip.
		for( int self_count = 0; self_count < unit_list.Count; ++self_count )
		{
			GuildBattleUnitList			unit_parameter					= unit_list[ self_count ];
			GuildBattleUnitInfo			unit_info						= GetUnitInfo( unit_parameter.m_nUsrUserId );
			GuildBattleChip				battle_chip						= m_BattleChipList[ self_count ];
			if( true == unit_info.m_isReinforcementDeviateEffect )
			{
				 // 援軍がはずれたフラグ
				 effectMan.PlayReinforcementDeviate( unit_info );
			}
			if( true == unit_info.m_isBlockDeviateEffect )
			{
				 // 足止めがはずれたフラグ
				 effectMan.PlayBlockDeviate( unit_info );
			}

			// 配置されていない
			if( false == unit_parameter.IsPlacementEnabled() )
			{
				// 点滅とびだすチェックを外す
				if( true == unit_info.IsDeath() )
				{
					// A dead chip moves into the waiting holder during its first refresh, so this
					// check keeps the voice and death effect from playing again on later
					// refreshes.
					if( battle_chip.transform.parent != m_objPlacementWait.transform )
					{
						if( unit_info.m_nUsrUserId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId() )
						{
							// 死んだ声を流す
							PlayVoice( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyLeaderUnitId(), OokamiConst.eVoiceGroup.VoiceDeath );
						}
						// This is read before the chip is re-parented into the waiting holder
						// below, so the death effect plays on the tile where the unit died.
						int		next_chip_id	= battle_chip.GetMapChipId();
						effectMan.PlayDeadEffect2( unit_info, m_MapChipArray[ next_chip_id ] );						
					}
				}

				// 待機倉庫に入れる
				battle_chip.transform.AttachParent			( m_objPlacementWait );
				// Unplaced units skip the parameter setup, and both later loops skip every unit
				// that is neither regular nor a foothold.
				continue;
			}

			 GetEffectMan().PlaySpawnEffect( unit_info, m_MapChipArray, false, true );

			// 指定マップチップIDに親子付け
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd() != ( int )GuildBattleConst.eBattleEventParam.ChapterInterval2 
				&& SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd() != ( int )GuildBattleConst.eBattleEventParam.ChapterBoss )
			{
				// In the ChapterInterval2 and ChapterBoss states the chip keeps its current parent
				// and is not moved to its tile.
				battle_chip.transform.AttachParent( m_MapChipArray[ unit_parameter.m_nThipNo ].gameObject );
			}

			// パラメーターセットだよ
			bool			r_flg		= false;
			// Allied reinforcements on the tile give a positive count. Only when there are none is
			// the interference count used, and that count is negative: two reinforcements give 2,
			// while none plus three interferences give -3. r_flg comes from whichever call ran
			// last.
			int				r_count		= CheckReinforcementCount( out r_flg, unit_parameter, unit_list );
			if( 0 >= r_count )
			{
				r_count	= CheckInterferenceCount( out r_flg, unit_parameter, unit_list );			
			}
			bool			ren_flg		= chain_block_flg.ContainsKey( unit_parameter.m_nUsrUserId );
			// Units in the chain set pass CONST_MAP_CELL_SIZE as their chain value. All other
			// units pass CONST_CHAR_SIZE.
			int				ren_count	= ren_flg ? GuildBattleManager.CONST_MAP_CELL_SIZE : GuildBattleManager.CONST_CHAR_SIZE;
			battle_chip.SetParameter(  r_count, r_flg, ren_count, unit_info, true );
			// Runs after the deviate flags above have been read and the chip has been given its
			// parameters.
			unit_info.OnRefreshEnd();
		}

		// チェインのタイルを画面サイズよりも大きくしちゃう
		for( int position_count = 0; position_count < unit_list.Count; ++position_count )
		{
			GuildBattleUnitList 		unit_parameter		= unit_list[ position_count ];
			// Only regular and foothold units get chain tiles and abnormal-state marks. Other
			// units keep whatever their chip already shows.
			if( unit_parameter.IsRegular() == false && unit_parameter.IsFoothold() == false )
			{
				continue;
			}
			GuildBattleChip				battle_chip			= m_BattleChipList[ position_count ];
			bool						ren_flg				= chain_block_flg.ContainsKey( unit_parameter.m_nUsrUserId );

			// 連撃範囲ビックリマークタイルを適用する
			if( ren_flg && battle_chip.HaveChainTileObject() == false )
			{
				// A chained foothold with object id 0 can only take the foothold tile, and only
				// while foothold_flg is still set. Every other chained unit takes the normal chain
				// tile.
				if( unit_parameter.IsFoothold() && unit_parameter.m_lObjectId == 0 )
				{
					if( foothold_flg )
					{
						// 一つめの拠点
						battle_chip.SetChainTileObject( GetEffectMan().GetChainTileFootholdObject() );
					}
				}
				else
				{
					battle_chip.SetChainTileObject( GetEffectMan().GetChainTileObject() );
				}
			}

			// This also clears the flag when the foothold's chain tile was attached on an earlier
			// refresh, so the order of the unit list decides which foothold keeps it.
			if( ren_flg && battle_chip.HaveChainTileObject() && unit_parameter.IsFoothold() && unit_parameter.m_lObjectId == 0 )
			{
				foothold_flg	= false;
			}

			// This runs for every regular or foothold chip, so a chip that has left the chain is
			// updated with false as well.
			battle_chip.UpdateChainTileObject( ren_flg );


			// バフデバフの付け外しだよ
			GuildBattleMapChip			battle_map_chip		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMapChip( battle_chip.GetMapChipId() );
			// A chip state is lit if either the unit or the tile it stands on carries that state
			// code.
			if( unit_parameter.m_nAbnormalStateCds != null && battle_map_chip != null )
			{
				for( int state_cd=0; state_cd < (int)GuildBattleConst.eAbnormalStateCd.Num; ++state_cd )
				{
					// During an interval, every state object on the chip is turned off instead of
					// updated.
					if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus() )
					{
						battle_chip.UpdateAbNormalStateObjectAllNone();
					}
					else
					{
						bool	chip_state_flg	= unit_parameter.IsAbnormalState( (GuildBattleConst.eAbnormalStateCd)state_cd );
						bool	map_chip_state_flg	= battle_map_chip.IsHaveMapChipEffectCd( state_cd );
						 // 自バフ、マップバフ でフラグたてる
						battle_chip.AddChipAbnormalEffectCd( chip_state_flg || map_chip_state_flg, (GuildBattleConst.eAbnormalStateCd)state_cd );					
					}
				}
			}
		}

		// マップ状態異常の付け外しだよ
		for( int i = 0; i < m_MapChipArray.Length; ++i )
		{
			// Tile effects are checked per tile. A state's effect object is created the first time
			// its flag is set and after that is only switched on or off.
			GuildBattleMapChip		battle_map_chip				= m_MapChipArray[ i ];
			if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus() )
			{
				battle_map_chip.UpdateAbNormalStateObjectAllNone();
			}
			else if( ( null != battle_map_chip.m_lMapChipEffectCds ) && ( 0 < battle_map_chip.m_lMapChipEffectCds.Count ) )
			{
				for( int j=0; j < (int)GuildBattleConst.eAbnormalStateCd.Num; ++j )
				{
					// Tiles whose effect-code list is null or empty skip this and have all state
					// objects turned off.
					bool					flag_cd_bit				= battle_map_chip.IsHaveMapChipEffectCd(j);
					bool					map_chip_have_bit		= battle_map_chip.HaveAbnormalStateObject((GuildBattleConst.eAbnormalStateCd)j);

					// フラグ出してて、エフェクトなしならエフェクト発火
					if( ( true == flag_cd_bit ) && ( false == map_chip_have_bit ) )
					{
						battle_map_chip.SetAbnormalStateObject( GetEffectMan().GetAbnormalStateObject( (GuildBattleConst.eAbnormalStateCd)j ), (GuildBattleConst.eAbnormalStateCd)j );
					}
					battle_map_chip.UpdateAbnormalStateObject( flag_cd_bit, (GuildBattleConst.eAbnormalStateCd)j );
				}
			}
			else
			{
				battle_map_chip.UpdateAbNormalStateObjectAllNone();
			}
		}
		// cell_y ends up equal to CONST_MAP_CELL_SIZE. With a cell size of 100, cell_x is 200,
		// cell_y is 100, and the foothold sprite below is offset by -50 on x and y.
		int						cell_x					= (GuildBattleManager.CONST_MAP_CELL_SIZE << 1);
		int						cell_y					= (cell_x >> 1);

		// 拠点で孤立したユニットにマークを付与
		for( int i = 0; i < m_sprFootholds.Length; ++i )
		{
			Guild			guild_obj					= GetGuildIdxToGuild( i );
			// Guilds that report a single foothold are skipped, so their foothold root and sprite
			// are left as they are.
			if( guild_obj.IsSingleFoothold() == true )
			{
				continue;
			}
			UISprite		foothold_sprite				= m_sprFootholds[ i ];
			// The position is read before re-parenting and written back after, so moving the root
			// under the guild's tile does not shift it on screen.
			Vector3			foothold_root_position		= m_rootFootholds[ i ].transform.GetPos();
			m_rootFootholds[ i ].transform.AttachParent	( m_MapChipArray[ guild_obj.m_nThipNo ].gameObject );
			m_rootFootholds[ i ].transform.SetPos		( foothold_root_position );
			foothold_sprite.transform.SetPos			( (float)( -(cell_y>>1) ), (float)( -(cell_y>>1) ), 0.0f );
			foothold_sprite.depth		= 0;
			foothold_sprite.atlas		= guild_obj.m_uiAtlas;
			foothold_sprite.spriteName	= guild_obj.m_strSpriteName;
			foothold_sprite.MakePixelPerfect			();
			foothold_sprite.gameObject	.SetActive		( true );
		}

		// 色とかなんやかんやを更新してもらう
		OnRefreshMapChip();
	}

	// 指定ユニットのブラボー援軍確認
	private int CheckReinforcementCount( out bool isMyRecement, GuildBattleUnitList target, List<GuildBattleUnitList> unit_list )
	{
		// Counts units of the player's guild that are reinforcements and stand on the target's
		// tile. The out flag is set when one of them is the player's own unit.
		long	my_guild	= GetMyGuildId();
		isMyRecement		= false;

		// 援軍アイコン設定
		if( false == target.IsRegular() && false == target.IsFoothold() )
		{
			// Targets that are neither regular nor a foothold return 0, which makes the caller try
			// the interference count next.
			return	0;
		}

		long	my_usr_user_id	= GetMyUnitData().m_nUsrUserId;

		int	count	= 0;
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList	unit_info	= unit_list[ i ];
			if( unit_info.IsReinforcement() && unit_info.m_nTrnGuildId == my_guild && unit_info.m_nThipNo == target.m_nThipNo )
			{
				if( unit_info.m_nUsrUserId == my_usr_user_id )
				{
					// 自分の援軍だよ
					isMyRecement		= true;
				}
				++count;
			}
		}
		return	count;
	}

	// 指定ユニットのブラボー敵対妨害確認
	private int CheckInterferenceCount( out bool isMyRecement, GuildBattleUnitList target, List<GuildBattleUnitList> unit_list )
	{
		// Counts interference units from any guild on the target's tile. The out flag marks the
		// player's own unit among them.
		isMyRecement	= false;

		if( false == target.IsRegular() && false == target.IsFoothold() )
		{
			return	0;
		}

		long	my_usr_user_id	= GetMyUnitData().m_nUsrUserId;

		int	count	= 0;
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList	unit_info	= unit_list[ i ];
			if( unit_info.IsInterference() && unit_info.m_nThipNo == target.m_nThipNo )
			{
				if( unit_info.m_nUsrUserId == my_usr_user_id )
				{
					// 自分の妨害だよ
					isMyRecement		= true;
				}
				++count;
			}
		}
		// Returned negated so the caller can tell interference from reinforcement by sign. Three
		// interferers give -3, and none gives 0.
		return	-( + count );
	}

	private void OnResetMapChip()
	{
		// Puts every tile back to its reset state before it is recoloured.
		for( int i = 0; i < m_MapChipArray.Length; ++i )
		{
			m_MapChipArray[ i ].Reset();
		}
	}

	// マップチップ配色
	private void OnRefreshMapChip()
	{
		// Because the reset comes first, every early return below leaves a plain board.
		OnResetMapChip();

		if( IsMove() || IsAttackProduction() )
		{
			// While a move or attack production is playing, the recolour is put off and
			// m_isRefreshDisp records that one is still owed.
			m_isRefreshDisp	= true;
			return;
		}

		// 休憩中か
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.IsIntervalStatus() || !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn() )
		{
			// Tiles are only coloured during the player's own team turn outside an interval, and
			// only while the player's unit is alive.
			return;
		}

		// 自分のターンは盤面を色付け
		GuildBattleMyUnitData		my_unit					= GetMyUnitData();

		// 私が死んでいないか
		if( my_unit.IsDeath() )
		{
			return;
		}

		// 操作待ちの状態
		List<GuildBattleUnitList>		unit_list		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();

		// ブラボーユニットだよ
		if( my_unit.IsRegular() )
		{	// 移動領域は連撃だけ
			// The keys are the tile numbers the player's regular unit can reach, including the
			// reach that passes through adjacent allied units.
			Dictionary<ushort, ushort>		dic_move_area	= new Dictionary<ushort, ushort>();
			SearchMoveArea( ref dic_move_area, my_unit, unit_list, false );

			GuildBattleMapChip.eThipType	cMove			= GuildBattleMapChip.eThipType.Move;
			GuildBattleMapChip.eThipType	cMovePlus		= GuildBattleMapChip.eThipType.MovePlus;
			GuildBattleMapChip.eThipType	cElAttack		= GuildBattleMapChip.eThipType.Attack;

			// With no mana left the same layout is drawn, but with the disabled tile types.
			if( 0 >= my_unit.m_nManaPoint )
			{
				cMove			= GuildBattleMapChip.eThipType.MoveDisabled;
				cMovePlus		= GuildBattleMapChip.eThipType.MovePlusDisabled;
				cElAttack		= GuildBattleMapChip.eThipType.AttackDisabled;
			}

			// 攻撃範囲
			int[]							atk_area		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMoveAreaChipIdx( my_unit, true );

			// Only tiles in the reachable set are coloured. The loop bound comes from
			// GetMapCellNum, so m_MapChipArray must hold at least that many tiles.
			for( int no = 0; no < GuildBattleManager.GetMapCellNum(); ++no )
			{
				if( dic_move_area.ContainsKey( ( ushort )no ) == false )
				{
					continue;
				}

				GuildBattleMapChip		map_chip	= m_MapChipArray[ no ];
				if( map_chip.CheckDeathUnit() )
				{
					continue;
				}
				GuildBattleUnitList				placement_unit_raw			= SingletonMonoBehaviour<GuildBattleManager>.Instance.SearchPlacementUnit( map_chip.GetNo() );
				// A living enemy on a reachable tile is marked Attack only if that tile is also
				// within the unit's own direct range. Otherwise the tile keeps its reset look.
				if( placement_unit_raw != null && placement_unit_raw.m_nTrnGuildId != my_unit.m_nTrnGuildId )
				{
					if( placement_unit_raw.IsDeath() )
					{
						continue;
					}

					// 攻撃対象です
					bool		isAttack		= false;
					for( int i = 0; i < atk_area.Length; ++i )
					{
						if( atk_area[i] == map_chip.GetNo() )
						{
							isAttack		= true;
							break;
						}
					}
					if( true == isAttack )
					{
						map_chip.ChangeThip( cElAttack );
					}
				}
				else
				{
					// An empty or allied tile inside the unit's own range becomes Move. A tile
					// reached only through allies becomes MovePlus.
					bool		isNotAttack		= true;
					for( int i = 0; i < atk_area.Length; ++i )
					{
						if( atk_area[i] == map_chip.GetNo() )
						{
							isNotAttack		= false;
							break;
						}
					}

					// 攻撃対象ではない

					bool		is_plus		= isNotAttack;
					map_chip.ChangeThip( is_plus ? cMovePlus : cMove );
				}
			}

			// After colouring, tiles of this guild's own regular and foothold units go back to
			// Default, so they never show as move targets.
			for( int i = 0; i < unit_list.Count; ++i )
			{
				GuildBattleUnitList	battle_unit		= unit_list[ i ];
				// そのまんま盤面を置くユニットにフラグを刺す
				if( battle_unit.IsFoothold() || battle_unit.IsRegular() )
				{
					if( battle_unit.m_nTrnGuildId == GetMyGuildId() && battle_unit.m_nThipNo >= 0 )
					{
						m_MapChipArray[ battle_unit.m_nThipNo ].ChangeThip( GuildBattleMapChip.eThipType.Default );
					}
				}
			}
			dic_move_area.Clear();
			dic_move_area	= null;
		}
		else
		{
			// 行動力のないユニットはスルー
			if( 0 >= my_unit.m_nManaPoint )
			{
				// A non-regular unit gets tile colours only while it has mana and is not placed
				// yet (a negative tile number).
				return;
			}

			// 設置済みはスルー
			if( my_unit.m_nThipNo >= 0 )
			{
				return;
			}

			// 治療師タートだよ
			Dictionary<ushort, ushort>		dic_cure_area	= new Dictionary<ushort, ushort>();
			// Collects the tiles of every placed unit, except footholds that belong to other
			// guilds.
			for( int i = 0; i < unit_list.Count; ++i )
			{
				GuildBattleUnitList		placement_unit_raw		= unit_list[ i ];

				if( false == placement_unit_raw.IsPlacementEnabled() || ( placement_unit_raw.m_nTrnGuildId != GetMyGuildId() && placement_unit_raw.IsFoothold() ) )
				{
					continue;
				}

				// Units that share a tile number keep a single entry for that tile.
				dic_cure_area[ ( ushort )placement_unit_raw.m_nThipNo ] = ( ushort )placement_unit_raw.m_nThipNo;
			}

			// The values match the keys, so this is the list of distinct occupied tiles.
			ushort[]	key_array	= dic_cure_area.Values.ToArray();

			for( int i = 0; i < key_array.Length; ++i )
			{
				// キーがダミーだったらスルー
				if( key_array[ i ] == GuildBattleManager.CONST_DUMMY_ID )
				{
					continue;
				}

				// The unit found on the tile decides the colour. Enemy tiles with an interference
				// marker show Interference, own-guild units that pass IsHelp show Reinforcement,
				// and all others stay reset.
				GuildBattleMapChip		map_chip	= m_MapChipArray[ ( int )key_array[ i ] ];
				GuildBattleUnitList		placement_unit_raw			= SingletonMonoBehaviour<GuildBattleManager>.Instance.SearchPlacementUnit( map_chip.GetNo() );
				if( placement_unit_raw == null )
				{
					// 何もいない
					continue;
				}

				// 敵対勢力のチップ
				if( placement_unit_raw.m_nTrnGuildId != my_unit.m_nTrnGuildId )
				{
					if( placement_unit_raw.IsInterferenceMarker() )
					{
						map_chip.ChangeThip( GuildBattleMapChip.eThipType.Interference );
					}
					continue;
				}

				// 味方勢力での援軍
				if( placement_unit_raw.IsHelp() )
				{
					map_chip.ChangeThip( GuildBattleMapChip.eThipType.Reinforcement );
					continue;
				}

			}

			dic_cure_area.Clear();
			dic_cure_area	= null;
		}
	}

	// 一定範囲内のUserIdを返します( 連撃の合算と今回のAPI向け )
	private void SearchAroundUsrUserId( ref Dictionary<long, long> result_flg, GuildBattleUnitList target_unit, List<GuildBattleUnitList> unit_list, ref bool footholdChain )
	{
		// A recursive flood fill keyed by user ID. A unit already in the result is skipped, so
		// each unit is expanded at most once.
		if( result_flg.ContainsKey( target_unit.m_nUsrUserId ) )
		{
			return;
		}

		// Other units that are interfered with or under Restriction stop the spread, but the
		// player's own unit is never stopped by these checks.
		if( ( target_unit.IsAreInterference() && target_unit.m_nUsrUserId != GetMyUnitData().m_nUsrUserId ) ||
			( target_unit.IsAbnormalState( GuildBattleConst.eAbnormalStateCd.Restriction ) && target_unit.m_nUsrUserId != GetMyUnitData().m_nUsrUserId ) )
		{
			return;
		}

		result_flg.Add( target_unit.m_nUsrUserId, target_unit.m_nUsrUserId );

		int[]					range_chip_arr		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetAroundChipIdx( target_unit.m_nThipNo );
		for( int i = 0; i < range_chip_arr.Length; ++i )
		{
			if( range_chip_arr[ i ] == GuildBattleManager.CONST_DUMMY_ID )
			{
				continue;
			}
			// Only neighbours found for the player's guild are followed, and only when they are
			// corps or foothold units.
			GuildBattleUnitList	placement_unit_raw		= SingletonMonoBehaviour<GuildBattleManager>.Instance.SearchPlacementUnit( range_chip_arr[ i ], GetMyGuildId() );
			if( placement_unit_raw == null )
			{
				continue;
			}
			if( placement_unit_raw.IsCorps() || placement_unit_raw.IsFoothold() )
			{
				SearchAroundUsrUserId( ref result_flg, placement_unit_raw, unit_list, ref footholdChain );
			}
		}
	}

	private void SearchAroundChainUsrUserId( ref Dictionary<long, long> result_flg, GuildBattleUnitList target_unit, List<GuildBattleUnitList> unit_list, ref bool footholdChain )
	{
		// Chains are only built during either team's turn and never when the battle code is Loss.
		// Otherwise the result is left untouched.
		if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() == ( int )GuildBattleConst.eBattleEventParam.Loss )
		{
			return;
		}
		switch( (eState)m_StateCtrl.GetState() )
		{
		case eState.BattleMyTeamTurn:
		case eState.BattleEnemyTeamTurn:
			break;
		default:
			return;
		}

		// 敵対ユニットの一覧を作成するぜ
		Dictionary<long, long>	enemy		= new Dictionary<long, long>();
		// Builds the set of units the chain walk may not enter: every unit not in the player's
		// guild, every non-regular, non-foothold unit, and own regular or foothold units that are
		// restricted or interfered with by someone else.
		for( int i = 0; i < unit_list.Count; ++i )
		{
			GuildBattleUnitList		uint_info		= unit_list[ i ];
			if( uint_info.IsFoothold() || uint_info.IsRegular() )
			{
				// 友軍ならスルーだ
				if( uint_info.m_nTrnGuildId == GetMyGuildId() )
				{
					// Unlike the other searches, Restriction here also blocks the player's own
					// unit, and in that case the chain stays empty.
					if( !( uint_info.IsAreInterference() && uint_info.m_nUsrUserId != GetMyUnitData().m_nUsrUserId ) &&
						!uint_info.IsAbnormalState( GuildBattleConst.eAbnormalStateCd.Restriction ) )
					{
						continue;						
					}
				}
			}

			// Dictionary.Add throws on a repeated key, so user IDs in the unit list must be
			// unique.
			enemy.Add( uint_info.m_nUsrUserId, uint_info.m_nUsrUserId );
		}

		_SearchAroundChainUsrUserId( ref result_flg, target_unit, unit_list, enemy, ref footholdChain );
	}

	private void _SearchAroundChainUsrUserId( ref Dictionary<long, long> result_flg, GuildBattleUnitList target_unit, List<GuildBattleUnitList> unit_list, Dictionary<long, long> filter_flg, ref bool footholdChain )
	{
		// Blocked units are checked before the visited check, so they never enter the result and
		// never spread the chain.
		if( null != filter_flg )
		{
			if( true == filter_flg.ContainsKey( target_unit.m_nUsrUserId ) )
			{
				return;
			}
		}

		if( result_flg.ContainsKey( target_unit.m_nUsrUserId ) )
		{
			return;
		}

		result_flg.Add( target_unit.m_nUsrUserId, target_unit.m_nUsrUserId );

		// Tells the caller whether the chain reached any foothold.
		if( !footholdChain && target_unit.IsFoothold() )
		{
			footholdChain	= true;
		}

		int[]					range_chip_arr		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetAroundChipIdx( target_unit.m_nThipNo );
		for( int i = 0; i < range_chip_arr.Length; ++i )
		{
			if( range_chip_arr[ i ] == GuildBattleManager.CONST_DUMMY_ID )
			{
				continue;
			}
			// Neighbours are searched within the player's guild, and only corps or foothold units
			// carry the chain further.
			GuildBattleUnitList	placement_unit_raw		= SingletonMonoBehaviour<GuildBattleManager>.Instance.SearchPlacementUnit( range_chip_arr[ i ], GetMyGuildId() );
			if( placement_unit_raw == null )
			{
				continue;
			}
			if( placement_unit_raw.IsCorps() || placement_unit_raw.IsFoothold() )
			{
				_SearchAroundChainUsrUserId( ref result_flg, placement_unit_raw, unit_list, filter_flg, ref footholdChain );
			}
		}
	}

	// 移動範囲の情報を取得
	private void SearchMoveArea( ref Dictionary<ushort, ushort> result_flg, GuildBattleUnitList target_unit, List<GuildBattleUnitList> unit_list, bool isSupport = false )
	{
		// A flood fill keyed by tile number rather than by user ID, so each tile is expanded at
		// most once.
		int		target_no		= target_unit.m_nThipNo;
		if( result_flg.ContainsKey( ( ushort )target_no ) )
		{
			return;
		}

		// Same stop rule as SearchAroundUsrUserId: other interfered or restricted units add
		// nothing, not even their own tile.
		if( ( target_unit.IsAreInterference() && target_unit.m_nUsrUserId != GetMyUnitData().m_nUsrUserId ) ||
			( target_unit.IsAbnormalState( GuildBattleConst.eAbnormalStateCd.Restriction ) && target_unit.m_nUsrUserId != GetMyUnitData().m_nUsrUserId ) )
		{
			return;
		}

		result_flg.Add( ( ushort )target_no, ( ushort )target_no );

		// A normal search adds the unit's move range. A support search adds only the surrounding
		// tiles.
		int[]			range_chip_arr		= !isSupport ? SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMoveAreaChipIdx( target_unit, true ) : SingletonMonoBehaviour<GuildBattleManager>.Instance.GetAroundChipIdx( target_no );
		foreach( int range_chip_idx in range_chip_arr )
		{
			if( range_chip_idx == GuildBattleManager.CONST_DUMMY_ID )
			{
				continue;
			}

			if( result_flg.ContainsKey( ( ushort )range_chip_idx ) )
			{
				continue;
			}

			// A range tile is reachable unless a regular or foothold unit of the target's own
			// guild already stands on it. Enemy-held tiles are still added so they can be marked
			// for attack.
			bool		is_corps		= true;
			for( int i = 0; i < unit_list.Count; ++i )
			{
				GuildBattleUnitList placement_unit_raw		= unit_list[ i ];
				if( placement_unit_raw.IsRegular() || placement_unit_raw.IsFoothold() )
				{
					if( placement_unit_raw.m_nThipNo == range_chip_idx && placement_unit_raw.m_nTrnGuildId == target_unit.m_nTrnGuildId )
					{
						is_corps	= false;
						break;
					}
				}
			}

			if( is_corps )
			{
				result_flg		.Add( ( ushort )range_chip_idx, ( ushort )range_chip_idx );
			}
		}

		// 状態異常なら自分配下は増やさない
		if( true == target_unit.IsAbnormalState( GuildBattleConst.eAbnormalStateCd.Restriction ) )
		{
			// A restricted unit adds its own range but does not pass movement on through its
			// neighbours.
			return;
		}

		if( isSupport )
		{
			return;
		}

		// Through each adjacent allied corps or foothold unit the search runs again, so the reach
		// grows along connected allies.
		int[]			around_chip_arr		= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetAroundChipIdx( target_no );
		for( int i = 0; i < around_chip_arr.Length; ++i )
		{
			if( around_chip_arr[ i ] == GuildBattleManager.CONST_DUMMY_ID )
			{
				continue;
			}

			GuildBattleUnitList	placement_unit_raw		= SingletonMonoBehaviour<GuildBattleManager>.Instance.SearchPlacementUnit( around_chip_arr[ i ], GetMyGuildId() );
			if( placement_unit_raw == null )
			{
				continue;
			}
			if( placement_unit_raw.IsCorps() || placement_unit_raw.IsFoothold() )
			{
				SearchMoveArea( ref result_flg, placement_unit_raw, unit_list, isSupport );
			}
		}
	}

	// ブラボー名前消す
	private void RemoveUnitName()
	{
		// Hides the name label on the chip of every regular unit in the manager's list.
		List<GuildBattleUnitList>	battle_list			= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		foreach( GuildBattleUnitList key_value in battle_list )
		{
			GuildBattleUnitInfo		battle_unit_info	= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo	( key_value.m_nUsrUserId );
			if( battle_unit_info.IsRegular() )
			{
				battle_unit_info.m_Chip.DisPlayName( false );
			}
		}
	}

	// メッセージ受け取りくん
	private void OnReciveMessage( GuildBattleManager.eMessage message, object param )
	{
		// Each manager message is turned into a popup, an effect or a reserve-action request.
		switch( message )
		{
			case GuildBattleManager.eMessage.OnClickGuilManaGet:
			{
				// With no guild mana, or with personal mana already at its maximum, only a message
				// is shown. Otherwise a yes/no popup asks first and sends the ManaCharge action on
				// yes.
				if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuilManaPoint() <= 0 )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get( "Guild_Battle_GuildMana_Nothing" ) );
				}
				else if( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMaxMana() <= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowManaPoint() )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( string.Empty, TextGetter.Get( "Guild_Battle_GuildMana_Hold_Max" ) );
				}
				else
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane( string.Empty, TextGetter.Get( "Guild_Battle_GuildMana_Get" ), ()=>
					{
						RunApiBattleReserveAction( 1, GuildBattleConst.eActCd.ManaCharge );
						return	true;
					});
				}
				break;
			}
			case GuildBattleManager.eMessage.GPRecovery:
			{
				// Sends the foothold GP-cure action with 0 as its first argument.
				RunApiBattleReserveAction( 0, GuildBattleConst.eActCd.FootholdTapGpCure );
				break;
			}
			case GuildBattleManager.eMessage.RunReserveAction:
			{
				// param must box an stMessageRunReserveAction, or the cast throws.
				GuildBattleManager.stMessageRunReserveAction		data		= (GuildBattleManager.stMessageRunReserveAction)param;
				RunApiBattleReserveAction( data.target_unit, data.act_cd, 0 );
				break;
			}
			case GuildBattleManager.eMessage.RunReserveActionForArcana:
			{
				long		battle_arcana_id	= (long)param;

				GuildBattleArcanaList		arcana_list			= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleArcanaIdToArcanaList( battle_arcana_id );
				MasterArcana.Data			arcana_master_data	= MasterArcana.Get( arcana_list.mst_arcana_id.ToString() );
				// The GP cost starts from the master use_gp and is passed by ref, so GetUseGpCost
				// can change it for the player's unit type before the GP check below.
				int							maxCost				= arcana_master_data.use_gp;

				arcana_master_data.GetUseGpCost( GetMyUnitData().m_eUnitType, ref maxCost );

				// 戦場の秘術の対象
				if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsArcanaTarget( arcana_master_data ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Target_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Target_Message") );
				}

				// 戦場の秘術の使用タイミング
				else if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsArcanaTurn( arcana_master_data ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Turn_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Turn_Message") );
				}

				// 所持回数
				else if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsArcanaCount( arcana_list ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Count_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Count_Message") );
				}

				// gp
				else if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsUseGp( maxCost ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Gp_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Gp_Message") );
				}

				else if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsUseMana( arcana_master_data ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Mana_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Mana_Message") );
				}

				// 戦場の秘術の使用可否
				else if( !SingletonMonoBehaviour<GuildBattleManager>.Instance.IsUseArcanaList( arcana_list ) )
				{
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(	TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Title"),
																						TextGetter.Get("Guild_Battle_Arcana_Use_Popup_Not_Message") );
				}
				else
				{
					// The arcana is sent only after target, turn, count, GP, mana and list checks
					// all pass. Each failed check shows its own popup, and only the first failure
					// is reported.
					RunApiBattleReserveAction( -1, GuildBattleConst.eActCd.Arcana, battle_arcana_id );
				}
				break;
			}
			case GuildBattleManager.eMessage.Damage:
			{
				GuildBattleManager.stMessageDamage		data		= (GuildBattleManager.stMessageDamage)param;
				switch( data.damage_kind )
				{
				case GuildBattleConst.eDamageKind.ArcanaAttack:
				case GuildBattleConst.eDamageKind.FromOtherOwnAttack:
				case GuildBattleConst.eDamageKind.FromOwnOtherAttack:
				case GuildBattleConst.eDamageKind.FromOtherOtherAttack:
				case GuildBattleConst.eDamageKind.ChainAttack:
				case GuildBattleConst.eDamageKind.ArcanaCannon:
				{
					long	target_user_id	= data.target_usr_user_id;
					// For the listed damage kinds, a negative target ID is treated as a foothold:
					// that guild's foothold root shakes, the whole map shakes if the foothold is
					// the player's own, and a dead one plays the collapse effect on its tile.
					if( 0 > target_user_id )
					{
						GuildBattleUnitInfo	battle_unit_info	= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo		( target_user_id );
						int					target_idx			= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToIdx	( battle_unit_info.m_nTrnGuildId );
						if( m_rootFootholds[ target_idx ].activeInHierarchy )
						{
							// 拠点攻撃したら震わせる
							iTween.ShakePosition( m_rootFootholds[ target_idx ], iTween.Hash( "x", 2, "isLocal", true, "amount", Vector3.one * 5.0f, "time", 0.5f ) );
						}
						if( battle_unit_info.m_nTrnGuildId == GetMyGuildId() )
						{
							// 自分のギルドの拠点への攻撃だよ
							iTween.ShakePosition( m_rootMapArea, iTween.Hash( "x", 2, "isLocal", true, "amount", Vector3.one * 5.0f, "time", 0.5f ) );
						}
						if( battle_unit_info.IsDeath() )
						{
							// 拠点の崩壊演出
							GetEffectMan().PlayCollapseCastleEffect( m_MapChipArray[ battle_unit_info.m_nThipNo ].gameObject );
						}
					}

					// Every listed kind gets DamageMissChange before the hit effect. Other kinds
					// go straight to the hit effect.
					data.DamageMissChange();
					break;
				}
				}
				GetEffectMan().PlayHitEffect( data );
				break;
			}
			case GuildBattleManager.eMessage.OpenMyMemberList:
			{
				OnClickIntervalMyMemberList();
				break;
			}
			case GuildBattleManager.eMessage.OpenEnemyMemberList:
			{
				OnClickIntervalEnenmyMemberList();
				break;
			}
			case GuildBattleManager.eMessage.OpenWatchingMenberList:
			{
				OnClickIntervalWatchingMemberList( (long)param );
				break;
			}
			case GuildBattleManager.eMessage.Revival:
			{
				// The revive effect plays only during either team's turn.
				switch( (eState)m_StateCtrl.GetState() )
				{
				case eState.BattleMyTeamTurn:
				case eState.BattleEnemyTeamTurn:
				{
					GetEffectMan().PlayReviveEffect();
					break;
				}
				default:
					break;
				}
				break;
			}
		}
    }

	// 自分のギルドの鼓舞
	private void ShowMyMemberList()
	{
		// Fetches the member list of the player's guild and, unless the API reports an error,
		// opens the inspiration dialog built from the response.
		RunApiBattleMember( SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(), ( NetworkAPI_Base api_base )=>
		{
			if( api_base.IsError() )
			{
				return;
			}
			List<GuildBattleInspirationGridItem.InitData>		init_data_list		= SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateInspirationInitList( api_base.responce.GetResult(), true );
			SingletonMonoBehaviour<MenuManager>.Instance.ShowGuildInspirationDialog( SingletonMonoBehaviour<GuildBattleManager>.Instance.CreateMemberStatusInfo(), init_data_list );
		});
	}

	// 指定のユーザーIDを持っているチップを返します
	private GuildBattleChip SearchUnitChip( long usr_user_id )
	{
		// A linear search that returns the first chip with a matching user ID, or null when none
		// matches.
		for( int i = 0; i < m_BattleChipList.Count; ++i )
		{
			if( m_BattleChipList[ i ].GetUsrUserId() == usr_user_id )
			{
				return m_BattleChipList[ i ];
			}
		}
		return null;
	}

	// バトル情報を取得しに行く
	private void RunApiBattleInfo()
	{
		// The flag and the interval are set before the null check, so the countdown restarts even
		// when there is no battle-info API object to run.
		m_IsRunBattleInfoApiTime		= true;
		m_fRunBattleInfoApiTime			= SingletonMonoBehaviour<GuildBattleManager>.Instance.GetConectIntervalTime();
		if( m_BattleInfoApi != null )
		{
			m_BattleInfoApi.Run( GetMyGuildId(), SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime(), ( api_base ) => OnApiCallbackToBattleInfo( api_base ) );
		}
	}

	private void RunApiBattleReserveAction( GuildBattleUnitInfo unit, GuildBattleConst.eActCd act_cd, long battle_arcana_id = 0, long usr_user_id = 0 )
	{
		// Forwards the unit's tile number and object code, then stores the unit's user ID on the
		// reserve-action API object after that call returns.
		RunApiBattleReserveAction( unit.m_nThipNo, act_cd, battle_arcana_id, (GuildBattleConst.eObjectCd)(unit.m_nObjectCd), 0, usr_user_id );
		m_BattleReserveActionApi.SetTargetUsrUserId( unit.m_nUsrUserId );
	}
}
