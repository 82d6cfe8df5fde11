/*
 * Builds the dictionaries that stand in for guild battle server responses in a scripted mission,
 * so the battle screen can run offline against a fixed cast of allied and opposing units. Setup
 * calls produce the start payload (GetDataBattleStart), the full board snapshot
 * (GetDataBattleInfo) and fixed status values. Each player action then goes through
 * GetDataReserveAction, which advances the mission state and rebuilds a payload with the changed
 * units, one activity log entry, both rooms and the arcana list. EnemyAttack, TurnChange,
 * UserYell, ChangeState, SendChatMessage and InitTimeStamp build their own payloads and hand them
 * straight to GuildBattleManager through UpdateData or UpdateActivity. Most payloads mix fixed
 * numbers with live values read back from GuildBattleManager, PlayerManager and GuildDataManager,
 * so those managers must already hold the state applied from earlier payloads. Guild id -1000 is
 * the player's side and -1001 the opposing side throughout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


// 適当にダミーで入れてるので色々おかしい所あります。
public static class GuildBattleMissionDataCreator
{
	//JSONのリストをCharの要素にする用辞書を作る。
	static Dictionary<string,object> GetCharDic(long id,string name,long mst_unit_id)
	{
		// Builds one user_list entry; the id passed here is the same negative id that
		// GetInitInfoDic stores as usr_user_id, which is how a board unit is paired with its name
		// and leader unit.
		var dic = new Dictionary<string,object>();
		dic["usr_user_id"] = id;
		dic["user_name"] = name;
		dic["leader_unit_id"] = mst_unit_id;

		return dic;
	}

	//ユーザー情報用ディック
	static Dictionary<string,object> GetInitInfoDic(bool friend,long mst_unit_id,int battle_unit_id,long id,int thip_no,int bit_status)
	{
		// Builds one board unit entry for a scripted character. The friend flag picks side and
		// strength together: true gives trn_guild_id -1000, atk and def 10000 and hp 30000, false
		// gives -1001, atk and def 100 and hp 1000, and reverse_flag is 1 only on the friend side.
		var dic = new Dictionary<string,object>();

		dic["trn_guild_id"] = (friend) ? -1000 : -1001;
		dic["battle_unit_id"] = battle_unit_id;
		dic["usr_user_id"] = id;
		dic["def"] = (friend) ? 10000 : 100;
		dic["update_time"] = 0;
		dic["reverse_flag"] = (friend) ? 1 : 0;
		dic["mana_point"] = 2;
		dic["status"] = 1;
		// object_id mirrors battle_unit_id, so each scripted unit's object id equals its unit id.
		dic["object_id"] = battle_unit_id;
		dic["want_cd"] = 0;
		dic["def_plus"] = 0;
		dic["cure_gp_flag"] = 0;
		// thip_no is the board cell index; callers pass -1 for units kept off the board, which
		// they pair with the Dead bit status.
		dic["thip_no"] = thip_no;
		dic["atk"] = (friend) ? 10000 : 100;
		dic["action_end_date"] = -1;
		dic["base_def"] = (friend) ? 10000 : 100;
		// The shot type is read from the unit master by the leader unit id as a string, and the
		// result is dereferenced without a check, so every mst_unit_id passed in needs a master
		// entry.
		dic["unit_shot_type_cd"] = MasterUnit.Get(mst_unit_id.ToString()).unit_shot_type_cd;
		dic["hp"] = (friend) ? 30000 : 1000;
		dic["bit_status"] = bit_status;
		dic["battle_room_id"] = -1;
		dic["mana_last_cure_turn"] = 1;
		dic["max_hp"] = (friend) ? 30000 : 1000;
		dic["object_cd"] = 3;
		dic["total_param"] = 11000;
		dic["tmp_place_flag"] = 0;
		dic["atk_plus"] = 0;
		dic["cure"] = 0;
		dic["base_cure"] = 0;
		dic["base_atk"] = (friend) ? 10000 : 100;
		dic["mana_max_cure_time"] = 0;

		return dic;
	}

	//User_Listの情報　味方使わないからフレンドの情報だけでいい。
	static List<Dictionary<string,object>> GetStartUserData()
	{
		// Returns 15 entries: nine with ids -1 to -9 and six with ids -20 to -25. These ids and
		// leader unit ids match the unit entries that GetInfoUserData places on the board, and
		// GetDataBattleStart appends them after the player's own entry.
		var list = new List<Dictionary<string,object>>();
		list.Add(GetCharDic(-1,"団長",109701));
		list.Add(GetCharDic(-2,"ロジェ",101401));
		list.Add(GetCharDic(-3,"ジーク",108601));
		list.Add(GetCharDic(-4,"テラー",110701));
		list.Add(GetCharDic(-5,"イルル",110501));
		list.Add(GetCharDic(-6,"シープル",110201));
		list.Add(GetCharDic(-7,"メリル",104901));
		list.Add(GetCharDic(-8,"マルアス",102801));
		list.Add(GetCharDic(-9,"７５３",106001));

		// Entries from -20 on are the opposing characters; GetInfoUserData builds their units with
		// friend set to false.
		list.Add(GetCharDic(-20,"ヴェルダンディ",117201));
		list.Add(GetCharDic(-21,"レイヴン",117302));
		list.Add(GetCharDic(-22,"ヘンズ・リー",117501));
		list.Add(GetCharDic(-23,"クララ",115001));
		list.Add(GetCharDic(-24,"カルン",114601));
		list.Add(GetCharDic(-25,"テスカ",114701));

		return list;
	}

	//Info　v0のデータ
	static List<Dictionary<string,object>> GetInfoUserData(BattleMissionInfo mission_info,bool forthold = true)
	{
		// Each mission case lists the same 15 characters with the same battle_unit_ids (5 to 13
		// for allies, 25 to 30 for opponents); the cases differ only in starting cells and in
		// which units start Dead on cell -1.
		var list = new List<Dictionary<string,object>>();
		var init_dic = new Dictionary<string,object>();

		// A mission number with no case leaves the character list empty, so only the forthold
		// entries added below are returned.
		switch(mission_info.m_MissionNumber){
		case GuildBattleConst.eMissionList.ElementaryFirst:
			{
				// Arguments are friend flag, leader unit id, battle_unit_id, user id, starting
				// cell and bit status; live units in these tables are passed bit status 1.
				list.Add(GetInitInfoDic(true,109701,5,-1,11,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,20,1));
				list.Add(GetInitInfoDic(true,108601,7,-3,29,1));
				list.Add(GetInitInfoDic(true,110701,8,-4,46,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,37,1));
				list.Add(GetInitInfoDic(true,110201,10,-6,37,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,104901,11,-7,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,102801,12,-8,1,1));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,6,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,52,1));
				list.Add(GetInitInfoDic(false,117501,27,-22,24,1));
				list.Add(GetInitInfoDic(false,115001,28,-23,15,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,43,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,34,1));
			}
			break;
		case GuildBattleConst.eMissionList.ElementarySecond:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,11,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,108601,7,-3,29,1));
				list.Add(GetInitInfoDic(true,110701,8,-4,46,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110201,10,-6,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,104901,11,-7,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,102801,12,-8,10,1));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,21,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,41,1));
				list.Add(GetInitInfoDic(false,117501,27,-22,12,1));
				list.Add(GetInitInfoDic(false,115001,28,-23,15,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,13,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,14,1));
			}
			break;
		case GuildBattleConst.eMissionList.ElementaryThird:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,11,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,108601,7,-3,29,1));
				list.Add(GetInitInfoDic(true,110701,8,-4,36,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110201,10,-6,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,104901,11,-7,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,102801,12,-8,19,1));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,21,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,30,1));
				list.Add(GetInitInfoDic(false,117501,27,-22,12,1));
				list.Add(GetInitInfoDic(false,115001,28,-23,15,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,13,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,14,1));
			}
			break;
		case GuildBattleConst.eMissionList.ElementaryThirdPart2:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,101401,6,-2,45,1));
				list.Add(GetInitInfoDic(true,108601,7,-3,29,1));
				list.Add(GetInitInfoDic(true,110701,8,-4,36,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,10,1));
				list.Add(GetInitInfoDic(true,110201,10,-6,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,104901,11,-7,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,21,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,30,1));
				list.Add(GetInitInfoDic(false,117501,27,-22,12,1));
				list.Add(GetInitInfoDic(false,115001,28,-23,20,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,19,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,14,1));
			}
			break;
		case GuildBattleConst.eMissionList.IntermediateFirst:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,22,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,37,1));
				list.Add(GetInitInfoDic(true,108601,7,-3,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110701,8,-4,21,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110201,10,-6,20,1));
				list.Add(GetInitInfoDic(true,104901,11,-7,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,23,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,24,1));
				list.Add(GetInitInfoDic(false,117501,27,-22,14,1));
				list.Add(GetInitInfoDic(false,115001,28,-23,32,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,33,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,43,1));
			}
			break;
		case GuildBattleConst.eMissionList.IntermediateSecond:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,22,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,37,1));
				list.Add(GetInitInfoDic(true,108601,7,-3,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110701,8,-4,14,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,16,1));
				list.Add(GetInitInfoDic(true,110201,10,-6,13,1));
				list.Add(GetInitInfoDic(true,104901,11,-7,15,1));
				list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

				list.Add(GetInitInfoDic(false,117201,25,-20,25,1));
				list.Add(GetInitInfoDic(false,117302,26,-21,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,117501,27,-22,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,115001,28,-23,32,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,34,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,-1,(int)GuildBattleConst.eBitType.Dead));
			}
			break;
		case GuildBattleConst.eMissionList.IntermediateThird:
			{
				// This mission splits on its current state: BattleMission126 uses the first layout
				// with all opponents alive, every other state the second, in which four of the six
				// opponents start Dead.
				var mission_state = (GuildBattleConst.eMissionState)mission_info.m_nState;
				if((mission_state == GuildBattleConst.eMissionState.BattleMission126))
				{
					list.Add(GetInitInfoDic(true,109701,5,-1,20,1));
					list.Add(GetInitInfoDic(true,101401,6,-2,37,1));
					list.Add(GetInitInfoDic(true,108601,7,-3,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(true,110701,8,-4,10,1));
					list.Add(GetInitInfoDic(true,110501,9,-5,46,1));
					list.Add(GetInitInfoDic(true,110201,10,-6,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(true,104901,11,-7,1,1));
					list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

					list.Add(GetInitInfoDic(false,117201,25,-20,6,1));
					list.Add(GetInitInfoDic(false,117302,26,-21,52,1));
					list.Add(GetInitInfoDic(false,117501,27,-22,24,1));
					list.Add(GetInitInfoDic(false,115001,28,-23,15,1));
					list.Add(GetInitInfoDic(false,114601,29,-24,43,1));
					list.Add(GetInitInfoDic(false,114701,30,-25,34,1));
				}
				else
				{
					list.Add(GetInitInfoDic(true,109701,5,-1,22,1));
					list.Add(GetInitInfoDic(true,101401,6,-2,37,1));
					list.Add(GetInitInfoDic(true,108601,7,-3,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(true,110701,8,-4,14,1));
					list.Add(GetInitInfoDic(true,110501,9,-5,31,1));
					list.Add(GetInitInfoDic(true,110201,10,-6,23,1));
					list.Add(GetInitInfoDic(true,104901,11,-7,21,1));
					list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));

					list.Add(GetInitInfoDic(false,117201,25,-20,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(false,117302,26,-21,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(false,117501,27,-22,-1,(int)GuildBattleConst.eBitType.Dead));
					list.Add(GetInitInfoDic(false,115001,28,-23,32,1));
					list.Add(GetInitInfoDic(false,114601,29,-24,33,1));
					list.Add(GetInitInfoDic(false,114701,30,-25,-1,(int)GuildBattleConst.eBitType.Dead));
				}
			}
			break;
		case GuildBattleConst.eMissionList.IntermediateThirdPart2:
			{
				list.Add(GetInitInfoDic(true,109701,5,-1,24,1));
				list.Add(GetInitInfoDic(true,101401,6,-2,37,1));
				list.Add(GetInitInfoDic(true,108601,7,-3,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,110701,8,-4,23,1));
				list.Add(GetInitInfoDic(true,110501,9,-5,25,1));
				list.Add(GetInitInfoDic(true,110201,10,-6,32,1));
				list.Add(GetInitInfoDic(true,104901,11,-7,22,1));
				list.Add(GetInitInfoDic(true,102801,12,-8,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(true,106001,13,-9,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,117201,25,-20,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,117302,26,-21,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,117501,27,-22,-1,(int)GuildBattleConst.eBitType.Dead));
				list.Add(GetInitInfoDic(false,115001,28,-23,41,1));
				list.Add(GetInitInfoDic(false,114601,29,-24,33,1));
				list.Add(GetInitInfoDic(false,114701,30,-25,-1,(int)GuildBattleConst.eBitType.Dead));
			}
			break;
		}
		// ChangeState passes false to get only the characters; the default appends the four
		// forthold entries after them.
		if(forthold)
		{
			GetInfoFortholdData(ref list,mission_info);
		}
		return list;
	}
	/// <summary>
	/// Chooses the guild whose turn it is from the mission and its current state: for the two
	/// ElementaryThird variants only BattleMission64 and BattleMission65 give -1000, for
	/// IntermediateThird the listed states give -1001, and every other mission gives -1000. Because
	/// it reads m_nState, its answer inside GetDataReserveAction reflects the state after
	/// NextState.
	/// </summary>
	static int GetActionGuild(BattleMissionInfo mission_data)
	{
		switch((GuildBattleConst.eMissionList)mission_data.m_MissionNumber){
		case GuildBattleConst.eMissionList.ElementaryThird:
		case GuildBattleConst.eMissionList.ElementaryThirdPart2:
			{
				switch((GuildBattleConst.eMissionState)mission_data.m_nState){
				case GuildBattleConst.eMissionState.BattleMission64:
				case GuildBattleConst.eMissionState.BattleMission65:
					{
						return -1000;
					}
				default:
					{
						return -1001;
					}
				}
			}
		case GuildBattleConst.eMissionList.IntermediateThird:
			{
				switch((GuildBattleConst.eMissionState)mission_data.m_nState){
				case GuildBattleConst.eMissionState.BattleMission118:
				case GuildBattleConst.eMissionState.BattleMission119:
				case GuildBattleConst.eMissionState.BattleMission120:
				case GuildBattleConst.eMissionState.BattleMission121:
				case GuildBattleConst.eMissionState.BattleMission122:
				case GuildBattleConst.eMissionState.BattleMission123:
				case GuildBattleConst.eMissionState.BattleMission124:
				case GuildBattleConst.eMissionState.BattleMission125:
				case GuildBattleConst.eMissionState.BattleMission126:
				case GuildBattleConst.eMissionState.BattleMission134:
				case GuildBattleConst.eMissionState.BattleMission139:
				case GuildBattleConst.eMissionState.BattleMission144:
					{
						return -1001;
					}
				default:
					{
						return -1000;
					}
				}
			}
		}
		return -1000;
	}

	/// <summary>
	/// Starting mana for the player's unit per mission; missions without a case, such as
	/// ElementaryFirst or IntermediateThird, start at 2.
	/// </summary>
	static int GetInitMana(BattleMissionInfo mission_data)
	{
		switch((GuildBattleConst.eMissionList)mission_data.m_MissionNumber){
		case GuildBattleConst.eMissionList.ElementarySecond:
			{
				return 5;
			}
		case GuildBattleConst.eMissionList.ElementaryThird:
			{
				return 4;
			}
		case GuildBattleConst.eMissionList.IntermediateFirst:
			{
				return 3;
			}
		case GuildBattleConst.eMissionList.IntermediateSecond:
			{
				return 5;
			}
		}
		return 2;
	}


	//プレイヤー設置場所
	static void GetMyUnitInitThip(BattleMissionInfo mission_data,ref Dictionary<string,object> dic)
	{
		// Overwrites the status, thip_no and bit_status that GetDataBattleInfo set from its
		// IntermediateFirst comparison, so it must run after those assignments. Missions up to
		// IntermediateFirst and any unlisted one, such as ElementaryThirdPart2, keep the unit off
		// the board with cell -1 and bit status 4; IntermediateSecond, IntermediateThird and
		// IntermediateThirdPart2 place it on cells 23, 25 and 34.
		switch(mission_data.m_MissionNumber)
		{
			case GuildBattleConst.eMissionList.ElementaryFirst:
			{
				dic["status"] = 3;
				dic["thip_no"] = -1;
				dic["bit_status"] = 4;
			}
			break;
			case GuildBattleConst.eMissionList.ElementarySecond:
			{
				dic["status"] = 3;
				dic["thip_no"] = -1;
				dic["bit_status"] = 4;
			}
			break;
			case GuildBattleConst.eMissionList.ElementaryThird:
			{
				dic["status"] = 3;
				dic["thip_no"] = -1;
				dic["bit_status"] = 4;
			}
			break;
			case GuildBattleConst.eMissionList.IntermediateFirst:
			{
				dic["status"] = 3;
				dic["thip_no"] = -1;
				dic["bit_status"] = 4;
			}
			break;
			case GuildBattleConst.eMissionList.IntermediateSecond:
			{
				dic["status"] = 1;
				dic["thip_no"] = 23;
				dic["bit_status"] = 1;
			}
			break;
			case GuildBattleConst.eMissionList.IntermediateThird:
			{
				dic["status"] = 1;
				dic["thip_no"] = 25;
				dic["bit_status"] = 1;
			}
			break;
			case GuildBattleConst.eMissionList.IntermediateThirdPart2:
			{
				dic["status"] = 1;
				dic["thip_no"] = 34;
				dic["bit_status"] = 1;
			}
			break;
			default:
			{
				dic["status"] = 3;
				dic["thip_no"] = -1;
				dic["bit_status"] = 4;
			}
			break;
		}
	}

	//勢力Infoから設置用のデータを作る　少し汚いけど、配置データを別で作るよりはイテレータ周り最小かも
	static void GetInfoFortholdData(ref List<Dictionary<string,object>> dic_list,BattleMissionInfo mission_info)
	{
		// Appends four forthold entries to the list, two per side. limit is 0 for the first two
		// iterations and becomes 1 after i == 1, which moves the last two to guild -1001 with
		// reverse_flag 0 and mana_last_cure_turn 1.
		var tmp_dic = new Dictionary<string,object>();
		int limit = 0;

		switch((GuildBattleConst.eMissionList)mission_info.m_MissionNumber){
		case GuildBattleConst.eMissionList.IntermediateThird:
			{
				for(int i = 0; i < 4; i++)
				{
					tmp_dic = new Dictionary<string,object>();

					tmp_dic["trn_guild_id"] = -1000 - limit;
					tmp_dic["battle_unit_id"] = 1 + i;
					tmp_dic["usr_user_id"] = 0;
					tmp_dic["def"] = 700;
					tmp_dic["update_time"] = 0;
					tmp_dic["reverse_flag"] = 1- limit;
					tmp_dic["mana_point"] = 2;
					tmp_dic["status"] = 2;
					tmp_dic["object_id"] = 0;
					tmp_dic["want_cd"] = 0;
					tmp_dic["def_plus"] = 0;
					tmp_dic["cure_gp_flag"] = 0;
					// Cell formula: with a map width X from GetMapCellX, i = 0..3 give 18, 18 + X,
					// 17 + X and 17 + 2X; for X = 9 that is cells 18, 27, 26 and 35.
					tmp_dic["thip_no"] = 18 + (i % 2 * GuildBattleManager.GetMapCellX()) + (GuildBattleManager.GetMapCellX() - 1 )* limit;
					tmp_dic["atk"] = 0;
					tmp_dic["action_end_date"] = -1;
					tmp_dic["base_def"] = 700;
					tmp_dic["unit_shot_type_cd"] = 99;
					// In this mission the third forthold (i == 2, the first one on guild -1001)
					// starts at 3000, half of its 6000 max hp.
					tmp_dic["hp"] = (i == 2) ? 3000 : 6000;
					tmp_dic["bit_status"] = 2;
					tmp_dic["battle_room_id"] = -1;
					tmp_dic["mana_last_cure_turn"] = 2 - limit;
					tmp_dic["max_hp"] = 6000;
					tmp_dic["object_cd"] = 1;
					tmp_dic["total_param"] = 0;
					tmp_dic["tmp_place_flag"] = 0;
					tmp_dic["atk_plus"] = 0;
					tmp_dic["cure"] = 0;
					tmp_dic["base_cure"] = 0;
					tmp_dic["base_atk"] = 0;
					tmp_dic["mana_max_cure_time"] = 0;

					dic_list.Add(tmp_dic);

					if(i == 1)
					{
						++limit;
					}
				}

			}
			break;
		case GuildBattleConst.eMissionList.IntermediateThirdPart2:
			{
				for(int i = 0; i < 4; i++)
				{
					tmp_dic = new Dictionary<string,object>();

					tmp_dic["trn_guild_id"] = -1000 - limit;
					tmp_dic["battle_unit_id"] = 1 + i;
					tmp_dic["usr_user_id"] = 0;
					tmp_dic["def"] = 700;
					tmp_dic["update_time"] = 0;
					tmp_dic["reverse_flag"] = 1- limit;
					tmp_dic["mana_point"] = 2;
					tmp_dic["status"] = 2;
					tmp_dic["object_id"] = 0;
					tmp_dic["want_cd"] = 0;
					tmp_dic["def_plus"] = 0;
					tmp_dic["cure_gp_flag"] = 0;
					tmp_dic["thip_no"] = 18 + (i % 2 * GuildBattleManager.GetMapCellX()) + (GuildBattleManager.GetMapCellX() - 1 )* limit;
					tmp_dic["atk"] = 0;
					tmp_dic["action_end_date"] = -1;
					tmp_dic["base_def"] = 700;
					tmp_dic["unit_shot_type_cd"] = 99;
					// Here the same third forthold starts at 0 hp while the other three keep 6000.
					tmp_dic["hp"] = (i == 2) ? 0 : 6000;
					tmp_dic["bit_status"] = 2;
					tmp_dic["battle_room_id"] = -1;
					tmp_dic["mana_last_cure_turn"] = 2 - limit;
					tmp_dic["max_hp"] = 6000;
					tmp_dic["object_cd"] = 1;
					tmp_dic["total_param"] = 0;
					tmp_dic["tmp_place_flag"] = 0;
					tmp_dic["atk_plus"] = 0;
					tmp_dic["cure"] = 0;
					tmp_dic["base_cure"] = 0;
					tmp_dic["base_atk"] = 0;
					tmp_dic["mana_max_cure_time"] = 0;

					dic_list.Add(tmp_dic);

					if(i == 1)
					{
						++limit;
					}
				}
			}
			break;
		default:
			{
				// Every other mission gets the same four forts, all at full 6000 hp.
				for(int i = 0; i < 4; i++)
				{
					tmp_dic = new Dictionary<string,object>();

					tmp_dic["trn_guild_id"] = -1000 - limit;
					tmp_dic["battle_unit_id"] = 1 + i;
					tmp_dic["usr_user_id"] = 0;
					tmp_dic["def"] = 700;
					tmp_dic["update_time"] = 0;
					tmp_dic["reverse_flag"] = 1- limit;
					tmp_dic["mana_point"] = 2;
					tmp_dic["status"] = 2;
					tmp_dic["object_id"] = 0;
					tmp_dic["want_cd"] = 0;
					tmp_dic["def_plus"] = 0;
					tmp_dic["cure_gp_flag"] = 0;
					tmp_dic["thip_no"] = 18 + (i % 2 * GuildBattleManager.GetMapCellX()) + (GuildBattleManager.GetMapCellX() - 1 )* limit;
					tmp_dic["atk"] = 0;
					tmp_dic["action_end_date"] = -1;
					tmp_dic["base_def"] = 700;
					tmp_dic["unit_shot_type_cd"] = 99;
					tmp_dic["hp"] = 6000;
					tmp_dic["bit_status"] = 2;
					tmp_dic["battle_room_id"] = -1;
					tmp_dic["mana_last_cure_turn"] = 2 - limit;
					tmp_dic["max_hp"] = 6000;
					tmp_dic["object_cd"] = 1;
					tmp_dic["total_param"] = 0;
					tmp_dic["tmp_place_flag"] = 0;
					tmp_dic["atk_plus"] = 0;
					tmp_dic["cure"] = 0;
					tmp_dic["base_cure"] = 0;
					tmp_dic["base_atk"] = 0;
					tmp_dic["mana_max_cure_time"] = 0;

					dic_list.Add(tmp_dic);

					if(i == 1)
					{
						++limit;
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Returns fixed battle status values; the 9 by 6 board size gives the 54 cells that
	/// GetStromThipNo draws from.
	/// </summary>
	public static Dictionary<string,object> GetDataBattleStatus()
	{
		var user_data = new Dictionary<string,object>();

		user_data["battle_room_id"] = -1;
		user_data["battle_status_cd"] = 10;
		user_data["max_gp"] = 200;
		user_data["max_mana"] = 5;
		user_data["width_size"] = 9;
		user_data["height_size"] = 6;

		return user_data;
	}

	//バトルスタート情報　BattleStart
	public static Dictionary<string,object> GetDataBattleStart(BattleMissionInfo mission_data)
	{
		//自分のデータをここに入れるならDataCreatorでPlayerManagerを参照せざるの得ない
		//よくないので、CreateはGuildBattleManagerから行い、情報を渡す形にした方がいいと
		//は思う。めんどくさくなるので、PlayerManagerからデータもらう感じでやる。
		var my_user_data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// The payload's user_list starts with the player's own entry (id and name from
		// PlayerManager, leader unit from GuildDataManager) followed by the 15 scripted users.
		var dic = new Dictionary<string,object>();

		var my_dic = new Dictionary<string,object>();
		my_dic["usr_user_id"] = my_user_data.UserId;
		my_dic["user_name"] = my_user_data.UserName;
		my_dic["leader_unit_id"] = GuildDataManager.GetMissionUnitId();

		var user_list = new List<object>();
		user_list.Add(my_dic);
		foreach(var user in GetStartUserData())
		{
			user_list.Add(user);
		}
		dic["user_list"] = user_list;

		var guild_list = new List<object>();
		// Two guild entries with the ids used everywhere else in this class: i = 0 gives -1000 and
		// i = 1 gives -1001.
		for(int i = 0; i < 2; i++)
		{
			var guild_dic = new Dictionary<string,object>();
			guild_dic["trn_guild_id"] = -1000 - i;
			if(i == 0)
			{
				guild_dic["guild_name"] = "アオバラ騎士団";
			}
			else
			{
				guild_dic["guild_name"] = "ハクオウ騎士団";
			}

			guild_dic["guild_castle_img"] = "guildbattle_other_fort01";
			guild_dic["guild_castle_hp_pos"] = 0;

			guild_list.Add(guild_dic);
		}
		dic["guild_list"] = guild_list;


		var arcana_list = new List<object>();
		// Reads the first ten units of the player's data, so UnitList must hold at least ten
		// entries; each arcana takes its use count from the master and gets battle_arcana_id
		// 2375711 + i, so 2375711 to 2375720.
		for(int i = 0; i < 10; i++)
		{
			var arcana_dic = new Dictionary<string,object>();
			var my_data = MasterArcana.Get(my_user_data.UnitList[i].MstArcanaId.ToString());

			arcana_dic["sort_no"] = my_data.sort_no;
			arcana_dic["limit_use_count"] = my_data.use_count;
			arcana_dic["battle_arcana_id"] = 2375711 + i;
			arcana_dic["random_flag"] = 0;
			arcana_dic["mst_arcana_id"] = my_data.mst_arcana_id;

			arcana_list.Add(arcana_dic);
		}
		dic["arcana_list"] = arcana_list;

		dic["chain_damage_csv"] = "1.1,1.2,1.3,1.5,1.6,1.8,2,2.2,2.5";
		dic["battle_max_turn"] = 40;
		dic["battle_trn_guild_id"] = -1000;

		return dic;
	}

	//バトル情報　BattleInfo	　開始時に使う、データの生成のみ。
	public static Dictionary<string,object> GetDataBattleInfo(BattleMissionInfo mission_data)
	{
		// Builds the full board snapshot that the other payload builders start from and then
		// override. Times come from NetworkAPI.GetServerTime, with end_date 30 minutes and
		// turn_end_date 50 seconds after it.
		var user_data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		var corps_data = GuildDataManager.GetGuildCorpsData();
		var dic = new Dictionary<string,object>();

		//日付系、実際に日付を取るようもしたいけど、フェイルセーフが走ったり、宣戦布告に移行するときにバグっぽいので、弱めのダミー
		dic["start_date"] = NetworkAPI.GetServerTime();
		dic["end_date"] = NetworkAPI.GetServerTime().AddMinutes(30);
		dic["interval_end_date"] = "0000-00-00 00:00:00";

		dic["battle_room_id"] = -1;
		dic["battle_round"] = 1;
		dic["battle_status_cd"] = 10;
		// action_guild_id follows the mission state through GetActionGuild.
		dic["action_guild_id"] = GetActionGuild(mission_data);
		dic["battle_turn"] = 1;
		dic["turn_end_date"] = NetworkAPI.GetServerTime().AddSeconds(50);
		dic["last_update_time"] = 1;
		dic["online_count"] = 1;
		//敵対勢力
		var enemy_list = new List<object>();
		// Two room entries for guilds -1000 and -1001 with zeroed cheer data; MakeRoomList builds
		// the same shape later from live values.
		for(int i = 0; i < 2; i++)
		{
			var enemy_dic = new Dictionary<string,object>();

			enemy_dic["battle_id"] = 0;
			enemy_dic["battle_point"] = 0;
			enemy_dic["cheer_combo_count"] = 0;
			enemy_dic["trn_guild_id"] = -1000 - i;
			enemy_dic["cheer_last_user_id"] = 0;
			enemy_dic["cheer_count"] = 0;
			enemy_dic["cheer_rate"] = 0;
			enemy_dic["battle_room_id"] = -1;
			enemy_dic["maricar_boost_point"] = 0;
			enemy_dic["mana_last_cure_turn"] = 0;
			enemy_dic["guild_mana_point"] = 3;
			enemy_dic["mst_skin_id"] = 0;
			enemy_dic["remain_point"] = 2;

			enemy_list.Add(enemy_dic);
		}
		dic["battle_room_list"] = enemy_list;

		//自分用データ警護少し共有ユニット
		//従来の戦術データ
		var my_unit_data = new Dictionary<string,object>();

		my_unit_data["trn_guild_id"] = -1000;
		my_unit_data["battle_unit_id"] = 0;
		my_unit_data["usr_user_id"] = user_data.UserId;
		my_unit_data["def"] = 1000;
		my_unit_data["update_time"] = 0;
		my_unit_data["reverse_flag"] = 0;
		my_unit_data["mana_point"] = GetInitMana(mission_data);
		// Missions after IntermediateFirst start on the board (status 1, cell 20, bit status 1),
		// earlier ones off it (status 3, cell -1, bit status 4); GetMyUnitInitThip then replaces
		// these three values per mission.
		my_unit_data["status"] = ((int)mission_data.m_MissionNumber > (int)GuildBattleConst.eMissionList.IntermediateFirst) ? 1 : 3;
		my_unit_data["object_id"] = 0;
		my_unit_data["want_cd"] = 0;
		my_unit_data["def_plus"] = 0;
		my_unit_data["cure_gp_flag"] = 0;
		my_unit_data["thip_no"] =  ((int)mission_data.m_MissionNumber > (int)GuildBattleConst.eMissionList.IntermediateFirst) ? 20 : -1;
		my_unit_data["atk"] = 1000;
		my_unit_data["action_end_date"] = -1;
		my_unit_data["base_def"] = 1000;
		my_unit_data["unit_shot_type_cd"] = 3;
		my_unit_data["hp"] = 10000;
		my_unit_data["bit_status"] = mission_data.m_MissionNumber > GuildBattleConst.eMissionList.IntermediateFirst ? 1 : 4;
		my_unit_data["battle_room_id"] = -1;
		my_unit_data["mana_last_cure_turn"] = 0;
		my_unit_data["max_hp"] = 10000;
		my_unit_data["object_cd"] = 3;
		my_unit_data["total_param"] = 20000;
		my_unit_data["tmp_place_flag"] = 0;
		my_unit_data["atk_plus"] = 0;
		my_unit_data["cure"] = 0;
		my_unit_data["base_cure"] = 10000;
		my_unit_data["base_atk"] = 1000;
		my_unit_data["mana_max_cure_time"] = 0;

		GetMyUnitInitThip(mission_data,ref my_unit_data);

		var unit_list = new List<object>();
		// unit_list holds the player's unit first, then the scripted characters and forts; for
		// ElementaryFirst that is 1 + 15 + 4 = 20 entries.
		unit_list.Add(my_unit_data);
		foreach(var user in GetInfoUserData(mission_data))
		{
			unit_list.Add(user);
		}
		dic["unit_list"] =  unit_list;

		//情報群
		var std_unit_data = new Dictionary<string,object>();

		// my_unit_data repeats the player's unit as a separate dictionary with user_gp 200 added,
		// so later edits to one copy do not reach the one in unit_list.
		std_unit_data["trn_guild_id"] = -1000;
		std_unit_data["battle_unit_id"] = 0;
		std_unit_data["usr_user_id"] = user_data.UserId;
		std_unit_data["def"] = 1000;
		std_unit_data["update_time"] = 0;
		std_unit_data["reverse_flag"] = 0;
		std_unit_data["mana_point"] = GetInitMana(mission_data);
		std_unit_data["status"] = (int)mission_data.m_MissionNumber > (int)GuildBattleConst.eMissionList.IntermediateFirst ? 1 : 3;
		std_unit_data["object_id"] = 0;
		std_unit_data["want_cd"] = 0;
		std_unit_data["def_plus"] = 0;
		std_unit_data["cure_gp_flag"] = 0;
		std_unit_data["thip_no"] = (int)mission_data.m_MissionNumber > (int)GuildBattleConst.eMissionList.IntermediateFirst ? 20 : -1;
		std_unit_data["atk"] = 1000;
		std_unit_data["action_end_date"] = -1;
		std_unit_data["base_def"] = 1000;
		std_unit_data["unit_shot_type_cd"] = 3;
		std_unit_data["hp"] = 10000;
		std_unit_data["bit_status"] = mission_data.m_MissionNumber > GuildBattleConst.eMissionList.IntermediateFirst ? 1 : 4;
		std_unit_data["battle_room_id"] = -1;
		std_unit_data["mana_last_cure_turn"] = 0;
		std_unit_data["max_hp"] = 10000;
		std_unit_data["object_cd"] = 3;
		std_unit_data["total_param"] = 20000;
		std_unit_data["tmp_place_flag"] = 0;
		std_unit_data["atk_plus"] = 0;
		std_unit_data["cure"] = 0;
		std_unit_data["base_cure"] = 10000;
		std_unit_data["base_atk"] = 1000;
		std_unit_data["mana_max_cure_time"] = 0;
		std_unit_data["user_gp"] = 200;

		GetMyUnitInitThip(mission_data,ref std_unit_data);

		dic["my_unit_data"] =  std_unit_data;
		return dic;
	}

	//ユーザーリスト
	static Dictionary<string,object> MakeUserList(long usr_user_id,bool friend = true,bool reverse = true)
	{
		// Rebuilds a unit entry from the manager's current state for that user, so the result
		// reflects whatever earlier payloads applied. Side and reverse flag come from the
		// arguments rather than the stored unit: calls with false, false mark the unit as guild
		// -1001 with reverse_flag 0.
		GuildBattleUnitInfo unit_info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(
			usr_user_id);
		GuildBattleUnitList user_list = unit_info.m_BattleUnit;
		var dic = new Dictionary<string,object>();

		dic["trn_guild_id"] = (friend) ? -1000 : -1001;
		dic["battle_unit_id"] = user_list.m_lBattleUnitId;
		dic["usr_user_id"] = user_list.m_nUsrUserId;
		dic["def"] = user_list.m_nDef;
		// update_time is one past the stored value.
		dic["update_time"] = user_list.m_lUpdateTime + 1;
		dic["reverse_flag"] = (reverse) ? 1 : 0;
		dic["mana_point"] = user_list.m_nManaPoint;
		dic["status"] = 1;
		dic["object_id"] = user_list.m_lObjectId;
		dic["want_cd"] = user_list.m_nWantCd;
		dic["def_plus"] = user_list.m_nDefPlus;
		dic["cure_gp_flag"] = user_list.m_IsCureGpFlag;
		dic["thip_no"] = user_list.m_nThipNo;
		dic["atk"] = user_list.m_nAtk;
		dic["action_end_date"] = user_list.m_ActionEndDate;
		// base_def, base_cure and base_atk repeat the current def, cure and atk; status is always
		// 1 and battle_room_id -1.
		dic["base_def"] = user_list.m_nDef;
		dic["unit_shot_type_cd"] = user_list.m_eUnitType;
		dic["hp"] = user_list.m_nHp;
		dic["bit_status"] = user_list.m_uBitStatus;
		dic["battle_room_id"] = -1;
		dic["mana_last_cure_turn"] = 0;
		dic["max_hp"] = user_list.m_nMaxHp;
		dic["object_cd"] = user_list.m_nObjectCd;
		dic["total_param"] = user_list.m_lTotalParam;
		dic["tmp_place_flag"] = user_list.m_TmpPlaceFlag;
		dic["atk_plus"] = user_list.m_nAtkPlus;
		dic["cure"] = user_list.m_nCure;
		dic["base_cure"] = user_list.m_nCure;
		dic["base_atk"] = user_list.m_nAtk;
		dic["mana_max_cure_time"] = 0;

		return dic;
	}

	//Activity_List
	static Dictionary<string,object> MakeMyUnitList(long usr_user_id)
	{
		// The player's own entry is the user_list shape plus user_gp taken from the manager's
		// own-unit data.
		var dic = MakeUserList(usr_user_id);
		dic["user_gp"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUnitData().GetUseGp();

		return dic;
	}

	//活動リスト　アルカナ使用時はBattleArcanaの情報も入れる
	static Dictionary<string,object> MakeActivityList(long usr_user_id,GuildBattleConst.eActCd act_cd,long battle_arcana_id = 0)
	{
		// Builds one activity log entry whose target fields start as placeholders (0 or -1);
		// GetDataReserveAction and EnemyAttack overwrite them for attacks and moves.
		var dic = new Dictionary<string,object>();
		GuildBattleUnitInfo unit_info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id);

		long mst_arcana_id = 0;

		// A nonzero battle_arcana_id is resolved to its master arcana id by scanning the manager's
		// arcana list for the first match; with no match mst_arcana_id stays 0.
		if(battle_arcana_id != 0)
		{
			List<GuildBattleArcanaList> arcana_list =
				SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList();
			foreach(var my_arcana in arcana_list)
			{
				if(my_arcana.battlearcana_id == battle_arcana_id)
				{
					mst_arcana_id = my_arcana.mst_arcana_id;
					break;
				}
				
			}
			MasterArcana.Data data = MasterArcana.Get(mst_arcana_id.ToString());
		}

		//基本ダミー値
		dic["summary_flag"] = 1;
		// Maps the action to an activity code; actions without a case, such as Move, get 0, and
		// IntervalVanguardEntry shares code 5 with Stormed.
		switch(act_cd)
		{
			case GuildBattleConst.eActCd.NormalAtk:
			{
				dic["activity_cd"] = 1;
			}
			break;
			case GuildBattleConst.eActCd.Arcana:
			{
				dic["activity_cd"] = 2;
			}
			break;
			case GuildBattleConst.eActCd.Yell:
			{
				dic["activity_cd"] = 4;
			}
			break;
			case GuildBattleConst.eActCd.Stormed:
			{
				dic["activity_cd"] = 5;
			}
			break;
			case GuildBattleConst.eActCd.ManaCharge:
			{
				dic["activity_cd"] = 6;
			}
			break;
			case GuildBattleConst.eActCd.Reinforcement:
			{
				dic["activity_cd"] = 12;
			}
			break;
			case GuildBattleConst.eActCd.Interference:
			{
				dic["activity_cd"] = 13;
			}
			break;
			case GuildBattleConst.eActCd.Withdrawal:
			{
				// Withdrawal's code depends on what the unit is doing: 14 while reinforcing, 15
				// while interfering, otherwise 0.
				if(unit_info.IsReinforcement())
				{
					dic["activity_cd"] = 14;
				}
				else if(unit_info.IsInterference())
				{
					dic["activity_cd"] = 15;
				}
				else
				{
					dic["activity_cd"] = 0;
					break;
				}
			}
			break;
			case GuildBattleConst.eActCd.IntervalVanguardEntry:
			{
				dic["activity_cd"] = 5;
			}
			break;
			default:
			{
				dic["activity_cd"] = 0;
			}
			break;
		}
		dic["chain"] = 0;
		dic["thip_no"] = unit_info.m_nThipNo;
		dic["bit_status"] = unit_info.m_uBitStatus;
		dic["mst_arcana_id"] = mst_arcana_id;
		dic["activity_bit_status"] = 0;
		dic["trn_guild_id"] = unit_info.m_nTrnGuildId;
		dic["battle_room_id"] = -1;
		dic["usr_user_id"] = usr_user_id;
		// The timestamp is two past the last log timestamp the manager holds.
		dic["timestamp"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp() + 2;
		dic["regist_date"] = NetworkAPI.GetServerTime();
		dic["titme"] =unit_info.m_strUserName + "の行動";
		dic["sub_title"] = unit_info.m_strUserName + "の行動";
		dic["message"] = unit_info.m_strUserName + "が行動した"; 
		// These target fields start as numbers; the Arcana branch of GetDataReserveAction turns
		// them into comma-separated strings when it finds more than one target.
		dic["target_bit_statuses"] = 0;
		dic["target_thip_nos"] = -1;
		dic["battle_point_csv"] = 0;
		dic["target_unit_ids"] = 0;
		dic["bonus_bp_csv"] = 0;
		dic["param1"] = 0;
		dic["param2"] = 0;
		dic["param3"] = 0;
		dic["param4"] = 0;
		dic["param5"] = 0;

		return dic;
	}

	//戦場情報　BattleRoomList
	static Dictionary<string,object> MakeRoomList(long trn_guild_id,int yell_count,float cheer_rate,int yell_combo_count)
	{
		var dic = new Dictionary<string,object>();
		// remain_point is the only live value besides the arguments, read from the manager's guild
		// for trn_guild_id; that guild must exist, since the result is dereferenced without a
		// check.
		Guild enemy = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetGuildIdToGuild(trn_guild_id);

		dic["battle_id"] = 0;
		dic["battle_point"] = 0;
		dic["cheer_combo_count"] = yell_combo_count;
		dic["trn_guild_id"] = trn_guild_id;
		dic["cheer_last_user_id"] = 0;
		dic["cheer_count"] = yell_count;
		dic["cheer_rate"] = cheer_rate;
		dic["battle_room_id"] = -1;
		dic["maricar_boost_point"] = 0;
		dic["mana_last_cure_turn"] = 0;
		// guild_mana_point always starts at 3 here; the ManaCharge action lowers it.
		dic["guild_mana_point"] = 3;
		dic["mst_skin_id"] = 0;
		dic["remain_point"] = enemy.m_nRemainPoint;

		return dic;
	}


	//ここから空のスクを受けて自分が次を作るようにする。

	//行動予約
	public static Dictionary<string,object> GetDataReserveAction(BattleMissionInfo mission_info,long usr_user_id,int push_thip_no,
			int thip_no,GuildBattleConst.eActCd act_cd,long battle_arcana_id,int yell_combo_count = 0,int chain = 1)
	{
		//==============これ以下が共通項目となる。==============

		mission_info.NextState();
		// NextState has already run above, so GetDataBattleInfo and GetActionGuild below see the
		// next mission state, including the state-dependent layouts in GetInfoUserData.
		Dictionary<string,object> dic = GetDataBattleInfo(mission_info);

		var unit_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		var unit_data = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id);

		// my_p_data is the acting unit as it appears in unit_list, my_data is the player's own
		// unit with user_gp; when the actor is the player, each branch edits both so they stay in
		// step.
		var my_p_data = MakeUserList(usr_user_id);
		var my_data = MakeMyUnitList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());
		var update_user_list = new List<Dictionary<string,object>>();
		var activity_list = MakeActivityList(usr_user_id,act_cd,battle_arcana_id);
		var arcana_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList();

		// The player's room is built from the yell count and the cheer rate stored on
		// mission_info; the opposing room at -1001 uses zero cheer values.
		var my_room = MakeRoomList(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
			GuildDataManager.GetYellCount(),
			mission_info.m_fCheerRate,
			yell_combo_count);
		var enemy_room = MakeRoomList(-1001,0,0.0f,0);

		//ここまで共通項目　バトル情報
		dic["battle_round"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleRound();
		dic["battle_status_cd"] = (int)GuildBattleConst.eBattleStatusCd.Battle;

		var tmp_mana = (int)my_data["mana_point"];

		dic["action_guild_id"] = GetActionGuild(mission_info);
		dic["battle_turn"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn();
		// turn_end_date is replaced by the plain number 50 instead of the date built by
		// GetDataBattleInfo.
		dic["turn_end_date"] = 50;
		dic["last_update_time"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime() + 1;

		my_data["mana_point"] = tmp_mana;

		switch(act_cd)
		{
			case GuildBattleConst.eActCd.Move:
			{
				// Move: the actor goes to the chosen cell and pays 1 mana.
				my_p_data["thip_no"] = thip_no;
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 1;
				// The own-unit copy changes only when the actor is the logged-in player, compared
				// by PlayerManager's user id.
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = thip_no;
					my_data["mana_point"] = (int)my_data["mana_point"] - 1;
				}
				activity_list["thip_no"] = thip_no;
			}
			break;
			case GuildBattleConst.eActCd.NormalAtk:
			{
				// Every unit on the target cell is hit, since the loop does not stop at the first
				// match; each becomes a guild -1001 entry with its hp reduced by GetDamageMyUnit
				// and floored at 0.
				foreach(var thip in unit_list)
				{
					if(thip.m_nThipNo == thip_no)
					{
						var imitation_dic = MakeUserList(thip.m_nUsrUserId,false,false);
						// A nonzero battle_arcana_id adds the arcana bonus to the damage.
						var hp = (int)imitation_dic["hp"] - GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true);
						imitation_dic["hp"] = (hp >= 0) ? hp : 0;
						update_user_list.Add(imitation_dic);

						activity_list["target_bit_statuses"] = thip.m_uBitStatus;
						activity_list["target_thip_nos"] = thip.m_nThipNo;
						activity_list["battle_point_csv"] = GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true);
						activity_list["target_unit_ids"] =	thip.m_lBattleUnitId;
						activity_list["bonus_bp_csv"] = GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true);
					}
				}
				activity_list["chain"] = chain;

				// A normal attack costs 1 mana.
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 1;
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["mana_point"] = (int)my_data["mana_point"] - 1;
				}
			}
			break;
			case GuildBattleConst.eActCd.Arcana:
			{
				// The arcana comes from the mst_arcana_id that MakeActivityList resolved, and its
				// use_mana is the mana cost.
				var arcana = MasterArcana.Get(activity_list["mst_arcana_id"].ToString());

				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - arcana.use_mana;
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["mana_point"] = (int)my_data["mana_point"] - arcana.use_mana;
				}

				// Targets are taken from the cells returned by GetMoveAreaChipIdx for the actor's
				// unit, in that order, up to the arcana's atk_count; each cell contributes at most
				// one unit because the inner loop breaks on the first match.
				var area_chip = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMoveAreaChipIdx(
					SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id).m_BattleUnit);
				var target_count = 0;

				for(int j = 0; j < area_chip.Length; j++)
				{

					if(target_count >= arcana.atk_count)
					{
						break;
					}
					foreach(var thip in unit_list)
					{
						if(thip.m_nThipNo == area_chip[j])
						{
							var imitation_dic = MakeUserList(thip.m_nUsrUserId,false,false);
							var hp = (int)imitation_dic["hp"] - GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true);
							imitation_dic["hp"] = (hp >= 0) ? hp : 0;
							update_user_list.Add(imitation_dic);



							// After the first target each field is extended as a comma-separated
							// list, so cells 27 then 28 give target_thip_nos "27,28". Damage is
							// written only when target_status is above 2000; otherwise the damage
							// entries are "0".
							if(target_count > 0)
							{
								activity_list["target_bit_statuses"] += ",";
								activity_list["target_thip_nos"] += ",";
								activity_list["battle_point_csv"] += ",";
								activity_list["target_unit_ids"] += ",";
								activity_list["bonus_bp_csv"] += ",";

								activity_list["target_bit_statuses"] += thip.m_uBitStatus.ToString();
								activity_list["target_thip_nos"] += thip.m_nThipNo.ToString();
								if(arcana.target_status > 2000)
								{
									activity_list["battle_point_csv"] += GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true).ToString();
									activity_list["bonus_bp_csv"] += GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true).ToString();
								}
								else
								{
									activity_list["battle_point_csv"] += "0";
									activity_list["bonus_bp_csv"] += "0";
								}
								activity_list["target_unit_ids"] +=  thip.m_lBattleUnitId.ToString();
							}
							else
							{

								// The first target replaces the placeholders with plain values;
								// bonus_bp_csv keeps the 0 from MakeActivityList before later
								// entries are appended to it.
								activity_list["target_bit_statuses"] = thip.m_uBitStatus;
								activity_list["target_thip_nos"] = thip.m_nThipNo;
								if(arcana.target_status > 2000)
								{
									activity_list["battle_point_csv"] = GetDamageMyUnit(unit_data.m_nAtk,thip.m_nDef,chain,(battle_arcana_id == 0) ? false : true);
								}
								else
								{
									activity_list["battle_point_csv"] = 0;
								}
								activity_list["target_unit_ids"] =	thip.m_lBattleUnitId;
							}
							++target_count;
							break;
						}
					}
				}
			}
			break;
			case GuildBattleConst.eActCd.Stormed:
			{
				var rnd_thip = -1;
				// Mission state 76 always storms onto cell 28; any other state draws a random free
				// cell from GetStromThipNo, which skips every occupied cell and columns 3 to 8 of
				// each 9-cell row.
				if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 76)
				{
					rnd_thip = 28;
				}
				else
				{
					var used_thips = new List<int>();
					foreach(var unit in SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList())
					{
						used_thips.Add(unit.m_nThipNo);
					}
					rnd_thip = GetStromThipNo(used_thips,true,true);
				}

				//対象情報
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 2;
				my_p_data["thip_no"] = rnd_thip;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.Friend;
				//自身情報
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = rnd_thip;
					my_data["mana_point"] = (int)my_data["mana_point"] - 2;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.Friend;
				}
				//アクティビティログ
				activity_list["thip_no"] = rnd_thip;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.Friend;
			}
			break;
			case GuildBattleConst.eActCd.Withdrawal:
			{
				//対象情報
				my_p_data["thip_no"] = -1;
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 1;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
				//自身情報
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = -1;
					my_data["mana_point"] = (int)my_data["mana_point"] - 1;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
				}
				//アクティビティログ
				activity_list["thip_no"] = -1;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
			}
			break;
			case GuildBattleConst.eActCd.Reinforcement:
			{
				//対象情報
				my_p_data["thip_no"] = thip_no;
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 2;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.Help;
				//自身情報
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = thip_no;
					my_data["mana_point"] = (int)my_data["mana_point"] - 2;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.Help;
				}
				//アクティビティログ
				activity_list["thip_no"] = thip_no;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.Help;
			}
			break;
			case GuildBattleConst.eActCd.Interference:
			{
				//対象情報
				my_p_data["thip_no"] = thip_no;
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 2;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelp;
				//自身情報
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = thip_no;
					my_data["mana_point"] = (int)my_data["mana_point"] - 2;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelp;
				}
				//アクティビティログ
				activity_list["thip_no"] = thip_no;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelp;
			}
			break;
			case GuildBattleConst.eActCd.Dead:
			case GuildBattleConst.eActCd.Revival:
			{
				// Dead and Revival share this branch: the unit leaves the board with the Dead bit
				// and its hp reset to the corps hp from GuildDataManager, with no mana spent.
				var corps_data = GuildDataManager.GetGuildCorpsData();

				//対象情報
				my_p_data["thip_no"] = -1;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
				my_p_data["hp"] = corps_data.m_nCorpsHp;
				//自身情報
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = -1;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
					my_data["hp"] = corps_data.m_nCorpsHp;
				}
				//アクティビティログ
				activity_list["thip_no"] = -1;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.Dead;
			}
			break;
			
			case GuildBattleConst.eActCd.Yell:
			{
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 1;
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["mana_point"] = (int)my_data["mana_point"] - 1;
				}
			
				// Each yell adds 1 to cheer_count and the combo and 0.5 to cheer_rate, plus
				// another 0.5 when the new count is a multiple of 5: from count 4 and rate 1.0 the
				// result is count 5 and rate 2.0. The rate is written back to mission_info so the
				// next room build starts from it.
				my_room["cheer_count"] = (int)my_room["cheer_count"] + 1;
				my_room["cheer_combo_count"] = (int)my_room["cheer_combo_count"] + 1;
				my_room["cheer_rate"] = (float)my_room["cheer_rate"] + 0.5f;
				if(((int)my_room["cheer_count"]) % 5 == 0)
				{
					my_room["cheer_rate"] = (float)my_room["cheer_rate"] + 0.5f;
				}
				//ここでmission_infoのchearを操作。
				mission_info.m_fCheerRate = (float)my_room["cheer_rate"];
			}
			break;
			case GuildBattleConst.eActCd.Help:
			{
			}
			break;
			case GuildBattleConst.eActCd.FootholdTapGpCure:
			{
				// Tapping a foothold sets the GP cure flag and refills user_gp to 200 on the
				// player's own data only.
				my_data["cure_gp_flag"] = 1;
				my_data["user_gp"] = 200;
			}
			break;
			case GuildBattleConst.eActCd.SupportCancel:
			{
				// Support cancel leaves the board for 2 mana with the EnemyHelpCenceled bit.
				my_p_data["thip_no"] = -1;
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 2;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelpCenceled;

				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = -1;
					my_data["mana_point"] = (int)my_data["mana_point"] - 2;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelpCenceled;
				}

				activity_list["thip_no"] = -1;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.EnemyHelpCenceled;
			}
			break;
			case GuildBattleConst.eActCd.ManaCharge:
			{
				// Mana rises by 1 only when it is 5 or less, so 5 becomes 6 and 6 stays 6; the
				// room's guild mana drops by 1 and is left as is once it is 0 or less.
				my_p_data["mana_point"] = (int)my_p_data["mana_point"] > 5 ? (int)my_p_data["mana_point"] : (int)my_p_data["mana_point"] + 1;
				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["mana_point"] = (int)my_data["mana_point"] > 5 ? (int)my_data["mana_point"] : (int)my_data["mana_point"] + 1;
				}

				my_room["guild_mana_point"] = (int)my_room["guild_mana_point"] <= 0 ? (int)my_room["guild_mana_point"] : (int)my_room["guild_mana_point"] - 1;
			}
			break;

			case GuildBattleConst.eActCd.AttackIndication:
			{
				// Marks the first unit on the target cell as EnemyNext without changing its hp.
				foreach(var thip in unit_list)
				{
					if(thip.m_nThipNo == thip_no)
					{
						var imitation_dic = MakeUserList(thip.m_nUsrUserId,false,false);
						imitation_dic["bit_status"] = (int)GuildBattleConst.eBitType.EnemyNext;
						update_user_list.Add(imitation_dic);
						break;
					}
				}
			}
			break;
			case GuildBattleConst.eActCd.InterferenceIndication:
			{
				// Same as AttackIndication but with the CantArcana bit.
				foreach(var thip in unit_list)
				{
					if(thip.m_nThipNo == thip_no)
					{
						var imitation_dic = MakeUserList(thip.m_nUsrUserId,false,false);
						imitation_dic["bit_status"] = (int)GuildBattleConst.eBitType.CantArcana;
						update_user_list.Add(imitation_dic);
						break;
					}
				}
			}
			break;
			case GuildBattleConst.eActCd.IntervalVanguardEntry:
			{
				//特殊
				dic["battle_status_cd"] = (int)GuildBattleConst.eBattleStatusCd.IntervalPlacementEnabled;
				
				var stormed_thip = 0;
				// State 119 fixes the cell at 28; any other state uses the same random free-cell
				// draw as Stormed.
				if(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleMissionInfo().m_nState == 119)
				{
					stormed_thip = 28;
				}
				else
				{
					var used_thips = new List<int>();
					foreach(var unit in SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList())
					{
						used_thips.Add(unit.m_nThipNo);
					}
					stormed_thip = GetStromThipNo(used_thips,true,true);
				}
				my_p_data["thip_no"] = stormed_thip;
				my_p_data["bit_status"] = (int)GuildBattleConst.eBitType.Friend;

				if(usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
				{
					my_data["thip_no"] = stormed_thip;
					my_data["bit_status"] = (int)GuildBattleConst.eBitType.Friend;
				}

				activity_list["thip_no"] = stormed_thip;
				activity_list["bit_status"] = (int)GuildBattleConst.eBitType.Friend;
			}
			break;

			default:
			break;
		}


		//リスト化作業
		var info_list = new List<object>();
		// The actor always comes first in unit_list, followed by any units this action changed.
		info_list.Add(my_p_data);
		foreach(var update in update_user_list)
		{
			info_list.Add(update);
		}
		dic["unit_list"] = info_list;

		dic["my_unit_data"] = my_data;

		var activity_res_list = new List<object>();
		activity_res_list.Add(activity_list);
		dic["activity_list"] = activity_res_list;

		// The room list is always the player's room first, then the -1001 room.
		var battle_room_list = new List<object>();
		battle_room_list.Add(my_room);
		battle_room_list.Add(enemy_room);
		dic["battle_room_list"] = battle_room_list;

		var arcana_res_list = new List<object>();
		// The arcana list is rebuilt from the manager's current arcana entries, so limit_use_count
		// carries their live counts.
		foreach(GuildBattleArcanaList unit_arcana in arcana_list)
		{
			var res_dic = new Dictionary<string,object>();
			var arcana_data = MasterArcana.Get(unit_arcana.mst_arcana_id.ToString());

			res_dic["sort_no"] = arcana_data.sort_no;
			res_dic["limit_use_count"] = unit_arcana.limit_use_count;
			res_dic["battle_arcana_id"] = unit_arcana.battlearcana_id;
			res_dic["random_flag"] = 0;
			res_dic["mst_arcana_id"] = unit_arcana.mst_arcana_id;

			arcana_res_list.Add(res_dic);
		}
		dic["arcana_list"] = arcana_res_list;

		return dic;
	}

	//攻撃のダメージ計算
	static int GetDamageMyUnit(int my_atk,int enemy_def,int chain,bool Arcana = false)
	{
		//パターンa　攻防影響なし戦闘
		int result = my_atk - enemy_def;
		// Starts from atk minus def; when that exceeds a fifth of atk, the full atk is used
		// instead. With atk 1000 against def 700, 300 > 200, so the value becomes 1000.
		if(result > my_atk / 5)
		{
			result = my_atk;
		}
		//パターンb　攻防影響のみ戦闘
		float atk_def = (float)my_atk / (float)enemy_def * 3.0f;

		// The ratio atk / def × 3 is clamped to 0.5..4; atk 1000 against def 700 gives 4.29,
		// clamped to 4, so the example above becomes 4000 before chain and arcana.
		if(atk_def > 4)
		{
			atk_def = 4.0f;
		}
		else if(atk_def < 0.5f)
		{
			atk_def = 0.5f;
		}

		float chain_rate = 1;
		// chain 1 or less uses rate 1; chain n of 2 or more reads element n - 2 of
		// GuildDataManager's chain rate array, so chain may be at most that array's length plus 1.
		if(chain > 1)
		{
			chain_rate = GuildDataManager.GetChainDamageRateArray()[chain - 2];
		}
		
		result = (int)(result * atk_def * chain_rate);

		// The arcana bonus multiplies by 1.1 and truncates: 4000 becomes 4400.
		if(Arcana)
		{
			result = (int)(result * 1.1f);
		}

		// Any result of 0 or below returns 1; atk 100 against def 10000 gives -9900 × 0.5 = -4950,
		// returned as 1.
		return (result > 0) ? result : 1;
	}

	/// <summary>
	/// Wraps one chat line (shout flag set, chat id -1000, all-zero date string) in a list under
	/// the key chat_lsit and passes it to GuildBattleManager.UpdateActivity.
	/// </summary>
	public static void SendChatMessage(long usr_user_id,string message)
	{
		var dic = new Dictionary<string, object>();
		var chat_list = new List<object>();
		var chat_dic = new Dictionary<string,object>();

		chat_dic["shout_flag"] = 1;
		chat_dic["trn_guild_chat_id"] = -1000;
		chat_dic["usr_user_id"] = usr_user_id;
		chat_dic["message"] =  message;
		chat_dic["regist_date"] = "0000-00-00 00:00:00";

		chat_list.Add(chat_dic);

		dic["chat_lsit"] = chat_list;

		SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateActivity((Dictionary<string, object>)dic);
	}

	//タイムスタンプ初期化ようダミースク
	public static void InitTimeStamp(long usr_user_id)
	{
		// Pushes a single NormalAtk activity entry for the user; its timestamp is two past the
		// manager's last log timestamp.
		var activity_list = MakeActivityList(usr_user_id,GuildBattleConst.eActCd.NormalAtk,0);

		var add_dic = new Dictionary<string,object>();
		var my_activity_list = new List<object>();

		my_activity_list.Add(activity_list);

		add_dic["activity_list"] = my_activity_list;

		SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateActivity((Dictionary<string, object>)add_dic);
	}

	//敵の攻撃用
	public static void EnemyAttack(BattleMissionInfo mission_info,
			long usr_user_id,long target_usr_user_id,uint activity_bit_status,long battle_arcana_id = 0)
	{
		// Looks up attacker and target units, then finds the target's board entry by user id; the
		// last matching entry wins, and with no match the new empty GuildBattleUnitList stays in
		// place.
		var unit_data = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(usr_user_id);
		var enemy_unit_info = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(target_usr_user_id);
		var true_enemy_unit_data = new GuildBattleUnitList();

		var unit_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitList();
		foreach(var thip in unit_list)
		{
			if(thip.m_nUsrUserId == enemy_unit_info.m_nUsrUserId)
			{
				true_enemy_unit_data = thip;
			}
		}

		// The log entry is built as a normal attack from the attacker's cell, with damage computed
		// at chain 1 and without the arcana bonus.
		var activity_list = MakeActivityList(usr_user_id,GuildBattleConst.eActCd.NormalAtk,0);

		var add_dic = new Dictionary<string,object>();
		var my_activity_list = new List<object>();

		activity_list["thip_no"] = unit_data.m_nThipNo;
		activity_list["activity_bit_status"] = activity_bit_status;
		activity_list["activity_cd"] = 1;

		activity_list["enemy_guild_id"] = enemy_unit_info.m_nTrnGuildId;
		activity_list["enemy_user_id"] = enemy_unit_info.m_nUsrUserId;
		activity_list["damage_cd_csv"] = GetDamageMyUnit(unit_data.m_nAtk,enemy_unit_info.m_nDef,1);

		activity_list["critical_flag"] = 0;
		activity_list["chain"] = 1;
		// Target id, cell and bit status come from the board entry found above, not from the unit
		// info.
		activity_list["target_unit_ids"] =	true_enemy_unit_data.m_lBattleUnitId;
		activity_list["target_thip_nos"] = true_enemy_unit_data.m_nThipNo;
		activity_list["target_bit_statuses"] = true_enemy_unit_data.m_uBitStatus;
		activity_list["battle_point_csv"] = GetDamageMyUnit(unit_data.m_nAtk,enemy_unit_info.m_nDef,1);

		my_activity_list.Add(activity_list);

		add_dic["activity_list"] = my_activity_list;

		//先攻二撃目
		if(activity_bit_status == 2)
		{
			// Bit status 2 sends only the log entry; no unit data changes.
			SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateActivity((Dictionary<string, object>)add_dic);
		}
		//通常1撃目
		else
		{

			//後攻用
			//--------My-Data---------
			//自身
			var my_data = MakeMyUnitList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());

			//battle_unit_data
			var update_user_list = new List<object>();
			// Otherwise the target loses hp, with the arcana bonus when battle_arcana_id is
			// nonzero, floored at 0; MakeUserList's defaults mark it as guild -1000 with
			// reverse_flag 1.
			var enemy_new_unit_dic = MakeUserList(target_usr_user_id);
			var hp = (int)enemy_new_unit_dic["hp"] - GetDamageMyUnit(unit_data.m_nAtk,enemy_unit_info.m_nDef,1,(battle_arcana_id == 0) ? false : true);
			enemy_new_unit_dic["hp"] = (hp >= 0) ? hp : 0;

			update_user_list.Add(enemy_new_unit_dic);

			//ターゲットユーザーが自分かの判定
			if(target_usr_user_id == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId)
			{
				// When the player is the target, the own-unit copy gets the same hp so
				// my_unit_data and unit_list agree.
				my_data["hp"] = (hp >= 0) ? hp : 0;
			}

			// Only bit status 1 without an arcana triggers the counter below.
			if(activity_bit_status == 1 && battle_arcana_id == 0)
			{
				//逆撃用　D値の変動はありません。
				var user_dic = MakeUserList(usr_user_id,false,false);
				// The counter uses the target's atk against the attacker's def at chain 1; the
				// attacker's entry is marked StormFailure with its hp floored at 0.
				var counter_hp = (int)user_dic["hp"] - GetDamageMyUnit(enemy_unit_info.m_nAtk,unit_data.m_nDef,1);
				user_dic["hp"] = (counter_hp >= 0) ? counter_hp : 0;
				user_dic["bit_status"] = (int)GuildBattleConst.eBitType.StormFailure;

				update_user_list.Add(user_dic);
			}

			//変動データの作成
			var dic = GetDataBattleInfo(mission_info);
			// The payload keeps only the changed units in unit_list, so UpdateData receives a
			// partial unit list.
			dic["battle_round"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleRound();
			dic["battle_status_cd"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleStatusCd();

			var tmp_mana = (int)my_data["mana_point"];
			dic["action_guild_id"] = GetActionGuild(mission_info);
			dic["battle_turn"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn();
			dic["turn_end_date"] = 50;
			dic["last_update_time"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime() + 1;
			
			dic["unit_list"] = update_user_list;

			//自身データの作成
			//--------My-Data---------

			dic["my_unit_data"] = my_data;

			// The activity entry is sent before the unit data update.
			SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateActivity((Dictionary<string, object>)add_dic);
			SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(dic);
		}
	}

	public static void TurnChange(BattleMissionInfo mission_info,int yell_combo_count = 0)
	{
		// Advances the turn without calling NextState: battle_turn is the manager's current turn
		// plus 1, and action_guild_id comes from the unchanged mission state.
		Dictionary<string,object> dic = GetDataBattleInfo(mission_info);

		var my_data = MakeMyUnitList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());
		var my_p_data = MakeUserList(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId);
		var arcana_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList();
		var my_room = MakeRoomList(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
			GuildDataManager.GetYellCount(),
			mission_info.m_fCheerRate,
			yell_combo_count);
		var enemy_room = MakeRoomList(-1001,0,0.0f,0);

		//ここまで共通項目　バトル情報
		dic["battle_round"] = dic["battle_round"];
		dic["battle_status_cd"] = (int)GuildBattleConst.eBattleStatusCd.Battle;
		
		var tmp_mana = (int)my_data["mana_point"];

		dic["action_guild_id"] = GetActionGuild(mission_info);
		dic["battle_turn"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetNowBattleTurn() + 1;
		dic["turn_end_date"] = dic["turn_end_date"];
		dic["last_update_time"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime() + 1;


		// When the new turn belongs to guild -1000, the player's unit gains 2 mana in both copies
		// with no upper limit here, so 4 becomes 6.
		if((int)dic["action_guild_id"] == -1000)
		{
			my_data["mana_point"] = (int)my_data["mana_point"] + 2;
			my_p_data["mana_point"] = (int)my_p_data["mana_point"] + 2;
		}

		//部分部分の追記アプデ
		dic["my_unit_data"] = my_data;
		var info_list = new List<object>();
		info_list.Add(my_p_data);
		// unit_list carries only the player's unit.
		dic["unit_list"] = info_list;

		var battle_room_list = new List<object>();
		battle_room_list.Add(my_room);
		battle_room_list.Add(enemy_room);
		dic["battle_room_list"] = battle_room_list;

		SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(dic);
	}	

	public static void UserYell(BattleMissionInfo mission_info,long usr_user_id,int yell_combo_count = 0)
	{
		// Sends the effect of a yell made outside GetDataReserveAction, using the same cheer
		// arithmetic as its Yell branch.
		Dictionary<string,object> dic = GetDataBattleInfo(mission_info);

		var my_data = MakeMyUnitList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());

		//ここまで共通項目　バトル情報
		dic["battle_round"] = dic["battle_round"];
		dic["battle_status_cd"] = 10;
		
		dic["action_guild_id"] = GetActionGuild(mission_info);
		// The turn stays as GetDataBattleInfo set it (1); only last_update_time moves forward.
		dic["battle_turn"] = (int)dic["battle_turn"];
		dic["turn_end_date"] = dic["turn_end_date"];
		dic["last_update_time"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime() + 1;

		var arcana_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList();
		var my_room = MakeRoomList(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
			GuildDataManager.GetYellCount(),
			mission_info.m_fCheerRate,
			yell_combo_count);
		var enemy_room = MakeRoomList(-1001,0,0.0f,0);
		
		//yellチップを押した状態の自分を作成
		dic["my_unit_data"] = my_data;

		var update_user_list = new List<object>();
		var my_p_data = MakeUserList(usr_user_id);

		// Only the unit_list entry pays the 1 mana; my_unit_data is sent as read from the manager.
		my_p_data["mana_point"] = (int)my_p_data["mana_point"] - 1;

		update_user_list.Add(my_p_data);
		
		dic["unit_list"] = update_user_list;

		var battle_room_list = new List<object>();
		// Count and combo +1, rate +0.5, and another +0.5 on every fifth yell; the rate is stored
		// back on mission_info for later room builds.
		my_room["cheer_count"] = (int)my_room["cheer_count"] + 1;
		my_room["cheer_combo_count"] = (int)my_room["cheer_combo_count"] + 1;
		my_room["cheer_rate"] = (float)my_room["cheer_rate"] + 0.5f;
		if(((int)my_room["cheer_count"]) % 5 == 0)
		{
			my_room["cheer_rate"] = (float)my_room["cheer_rate"] + 0.5f;
		}
		mission_info.m_fCheerRate = (float)my_room["cheer_rate"];
		battle_room_list.Add(my_room);
		battle_room_list.Add(enemy_room);
		dic["battle_room_list"] = battle_room_list;

		SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(dic);
	}

	//フェイルセーフ用
	public static void ChangeState(BattleMissionInfo mission_info,GuildBattleConst.eBattleStatusCd cd)
	{
		// Rebuilds the board for the given battle status code and sends it through UpdateData.
		Dictionary<string,object> dic = GetDataBattleInfo(mission_info);


		var my_data = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());
		// my_p_data is the player's board entry and my_data_data the own-unit copy with user_gp;
		// both start from the manager's current state.
		var my_p_data = MakeUserList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());

		var my_data_data = MakeMyUnitList(SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyUsrUserId());
		
		//チームデータ
		var my_room = MakeRoomList(
			SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
			GuildDataManager.GetYellCount(),
			mission_info.m_fCheerRate,
			0);
		//チームデータ
		var enemy_room = MakeRoomList(-1001,0,0.0f,0);

		// Entering interval placement moves to the next round and lowers the opposing guild's
		// remain_point by 1; since GetDataBattleInfo always sets round 1, the round sent is 2.
		if(cd == GuildBattleConst.eBattleStatusCd.IntervalPlacementEnabled)
		{
			dic["battle_round"] = (int)dic["battle_round"] + 1;

			enemy_room["remain_point"] = SingletonMonoBehaviour<GuildBattleManager>.
					Instance.GetGuildIdToGuild(-1001).m_nRemainPoint - 1;
		}
		else
		{
			dic["battle_round"] = dic["battle_round"];
		}

		dic["battle_status_cd"] = cd;
		dic["action_guild_id"] = GetActionGuild(mission_info);
		dic["battle_turn"] = (int)dic["battle_turn"];
		dic["turn_end_date"] = dic["turn_end_date"];
		dic["last_update_time"] = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastUpdateTime() + 1;

		var arcana_list = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetArcanaList();

		//uiitemの更新
		var info_list = new List<object>();
		// For interval placement the player's unit is taken off the board in both copies and the
		// own-unit copy is flagged tmp_place_flag 1.
		if(cd == GuildBattleConst.eBattleStatusCd.IntervalPlacementEnabled)
		{
			my_p_data["thip_no"] = -1;
			my_data_data["thip_no"] = -1;
			my_data_data["tmp_place_flag"] = 1;
		}

		dic["my_unit_data"] = my_data_data;
		info_list.Add(my_p_data);

		//管理された分UIを作り直す
		foreach(var user in GetInfoUserData(mission_info,false))
		{
			// The scripted characters are resent without forts, each flagged tmp_place_flag 1
			// during interval placement.
			if(cd == GuildBattleConst.eBattleStatusCd.IntervalPlacementEnabled)
			{
				user["tmp_place_flag"] = 1;
			}
			info_list.Add(user);
		}
		dic["unit_list"] = info_list;

		var battle_room_list = new List<object>();
		battle_room_list.Add(my_room);
		battle_room_list.Add(enemy_room);
		dic["battle_room_list"] = battle_room_list;

		SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateData(dic);
	}

	/// <summary>
	/// Draws a random board cell not in thips. With Init set, every cell that IsAddThip accepts is
	/// first added to thips, changing the caller's list and leaving only cells outside that set
	/// available. Random.Range(0, 54) returns 0 to 53, and the loop repeats until it hits a cell
	/// not in the list, so at least one such cell must remain.
	/// </summary>
	static int GetStromThipNo(List<int> thips,bool Init = false,bool friend = true)
	{
		var thip_no = -1;
		if(Init)
		{
			for(int i = 0;i < 54;i++)
			{
				if(IsAddThip(i,friend))
				{
					thips.Add(i);
				}
			}
		}

		while(thip_no == -1)
		{
			var rnd = Random.Range(0,54);
			if(!thips.Contains(rnd))
			{
				thip_no = rnd;
			}

		}

		return thip_no;
	}

	/// <summary>
	/// Decides which cells GetStromThipNo excludes, by column within a row of 9: for friend,
	/// columns 3 to 8 are excluded (cell 12 is column 3, so it is excluded), leaving columns 0 to
	/// 2; otherwise columns 0 to 4 are excluded.
	/// </summary>
	static bool IsAddThip(int i,bool friend)
	{
		if(friend)
		{
			return (i % 9) > 2;
		}
		return (i % 9) < 5;
	}
}
