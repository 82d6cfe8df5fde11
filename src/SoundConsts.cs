/// <summary>
/// サウンドグループID.
/// </summary>
public enum eSoundGroup
{
	/// <summary>
	/// -1 lies outside the 0-based range of real groups, so it can mark no group without matching
	/// any of them.
	/// </summary>
	None         = -1,
	/// <summary>
	/// Bgm2 takes 0 and comes before Bgm (1), so the numbers do not follow the order the names
	/// suggest.
	/// </summary>
	Bgm2         = 0,
	Bgm          = 1,
	Quest        = 2,
	MyPage       = 3,
	GuildBattle  = 4,
	Common2      = 5,
	Story        = 6,
	Voice        = 7,

	/// <summary>
	/// Takes the value 8, one past Voice, which counts the groups from Bgm2 to Voice and leaves
	/// None out.
	/// </summary>
	Num
}
/// <summary>
/// サウンドの種類.
/// </summary>
public enum eSoundKind
{
	/// <summary>
	/// NONE is -1 and lies outside the enabled range defined below.
	/// </summary>
	NONE = -1,
	
	/// <summary>
	/// ENABLE_INDEX_START and SE are both 0, and ENABLE_INDEX_END equals VOICE, which is 2; the
	/// range is inclusive, so a loop over it needs &lt;= and covers 2 - 0 + 1 = 3 kinds.
	/// </summary>
	ENABLE_INDEX_START = 0,
	/// <summary>
	/// SE shares 0 with ENABLE_INDEX_START, so ToString on 0 may return either name and a switch
	/// cannot use both as cases.
	/// </summary>
	SE = 0,
	BGM,
	VOICE,
	/// <summary>
	/// Because it aliases VOICE, a kind added after VOICE stays outside the enabled range unless
	/// this line is changed to name it.
	/// </summary>
	ENABLE_INDEX_END = VOICE
}
/// <summary>
/// SEのID.
/// </summary>
public enum eSeId 
{
	/// <summary>
	/// None is -1, so implicit numbering gives the first sound 0 and each later member one more
	/// than the one before.
	/// </summary>
	None = -1,

	/// <summary>
	/// The number in each comment is the member's implicit value; inserting or removing a member
	/// shifts every later value, so those comments and any stored numbers must be redone.
	/// </summary>
	Quest_Start_01_Se,							// (0)
	Quest_Clear_01_Se,							// (1)
	MyPage_Levelup_01_Se,						// (2)
	MyPage_Result_Starcomp,						// (3)
	Quest_Retire,								// (4)
	Quest_Gameover,								// (5)
	MyPage_Gacha_Play,							// (6)
	MyPage_Gacha_Normal,						// (7)
	MyPage_Gacha_Rare,							// (8)
	MyPage_Gacha_Srare,							// (9)
	MyPage_Gacha_Sword,							// (10)
	GuildBattle_War,							// (11)
	GuildBattle_Result_Tresure,					// (12)
	GuildBattle_War_Win,						// (13)
	GuildBattle_War_Lose,						// (14)
	GuildBattle_War_Sp,							// (15)
	Common2_Result_Star,						// (16)
	Common2_Positive,							// (17)
	Common2_Negative,							// (18)
	MyPage_Garden_Powerup,						// (19)
	MyPage_Garden_Powerup_Success_01,			// (20)
	MyPage_Garden_Powerup_Success_02,			// (21)
	MyPage_Limit,								// (22)
	MyPage_Powerup_Skillup,						// (23)
	MyPage_Powerup_Levelup,						// (24)
	MyPage_Sell,								// (25)
	MyPage_Shop_Buy_Item,						// (26)
	Quest_House,								// (27)
	MyPage_Garden_Levelup,						// (28)
	Quest_Tresure,								// (29)
	Quest_Score_Count,							// (30)
	Quest_Shot,									// (31)
	Quest_Combo,								// (32)
	Quest_Attack_Slash,							// (33)
	Quest_Attack_Spear,							// (34)
	Quest_Attack_Knock,							// (35)
	Quest_Attack_Magic,							// (36)
	Quest_Attack_Shooting,						// (37)
	Quest_Princess_Skill,						// (38)
	Quest_Leader_Skill,							// (39)
	Quest_Guard,								// (40)
	Quest_Heal,									// (41)
	Quest_Enemy_Dead,							// (42)
	MyPage_Result_Open_Tresure,					// (43)
	Quest_Continue,								// (44)
	MyPage_Gacha_Light_Appear ,					// (45)
	MyPage_Wheel,								// (46)
	Quest_Boss_Alert,							// (47)
	Quest_Normal_boss,							// (48)
	Quest_Rare_Boss,							// (49)
	Quest_Boss_Dead,							// (50)
	MyPage_Garden_Composition_Up ,				// (51)
	MyPage_Garden_Composition_Down ,			// (52)
	MyPage_Unit_Garden_Direct ,					// (53)
	Common2_Pop_Up_Error ,						// (54)
	Common2_Title_Start ,						// (55)
	Common2_Common_Tap ,						// (56)
	MyPage_Common_Swipe ,						// (57)
	MyPage_Common_Picon ,						// (58)
	MyPage_Garden_Material_Get ,				// (59)
	MyPage_Beginner_Achieve ,					// (60)
	MyPage_Unit_Composition ,					// (61)
	MyPage_Common_advice_window ,				// (62)
	MyPage_Common_advice_point ,				// (63)
	MyPage_Quest_sortie ,						// (64)
	Quest_hime_tap ,							// (65)
	Quest_resume_count,							// (66)
	Quest_hit,									// (67)
	MyPage_Gacha_Door_Open,						// (68)
	MyPage_Gacha_turn_Up,						// (69)
	MyPage_Bestscore,							// (70)
	Quest_Skill_Expolosion,						// (71)
	Quest_Exp_Count,							// (72)
	MyPage_Beginner_Stamp,						// (73)
	Quest_Quest_Win,							// (74)
	Quest_Enemy_Run_Away,						// (75)
	Quest_Skill_Slashing,						// (76)
	Quest_Skill_Bow,							// (77)
	Quest_Skill_Spear,							// (78)
	Quest_Skill_Status_Up,						// (79)
	Quest_Skill_Status_Down,					// (80)
	Story_Story_Emotion_Joy,					// (81)
	Story_Story_Emotion_Depression,				// (82)
	Story_Story_Emotion_Anger,					// (83)
	Story_Story_Emotion_Surprise,				// (84)
	Story_Story_Emotion_Cry,					// (85)
	Story_Story_Emotion_Hurry,					// (86)
	Story_Story_Emotion_Love,					// (87)
	Story_Story_Emotion_Question,				// (88)
	Quest_Skill_Status_Up2,						// (89)
	Quest_Skill_Status_Down2,					// (90)
	GuildBattle_GB_Move,						// (91)
	GuildBattle_GB_Battle,						// (92)
	GuildBattle_GB_Battle_Attack1,				// (93)
	GuildBattle_GB_Battle_Attack2,				// (94)
	GuildBattle_GB_Battle_Attack3,				// (95)
	GuildBattle_GB_Battle_Damage,				// (96)
	GuildBattle_GB_Battle_Attack4,				// (97)
	GuildBattle_GB_Battle_Attack5,				// (98)
	GuildBattle_GB_Mana_Charge,					// (99)
	GuildBattle_GB_Mana_Get,					// (100)
	GuildBattle_GB_User_In,						// (101)
	GuildBattle_GB_User_Out,					// (102)
	GuildBattle_GB_User_Die,					// (103)
	GuildBattle_GB_User_Notice,					// (104)
	GuildBattle_GB_Base_Collapse,				// (105)
	GuildBattle_GB_Yale,						// (106)
	GuildBattle_GB_Battle_Chaine1,				// (107)
	GuildBattle_GB_Battle_Chaine2,				// (108)
	GuildBattle_GB_Battle_Chaine3,				// (109)
	GuildBattle_GB_Battle_Start,				// (110)
	GuildBattle_GB_Interval_Start,				// (111)
	GuildBattle_GB_Battle_End_Win,				// (112)
	GuildBattle_GB_Battle_End_Lose,				// (113)
	GuildBattle_GB_Battle_End_Timeup,			// (114)
	GuildBattle_GB_Ougi_Hatsudou,				// (115)
	GuildBattle_GB_Battle_New_Attaack01,		// (116)
	GuildBattle_GB_Battle_New_Attaack02,		// (117)
	GuildBattle_GB_Battle_New_Attaack03,		// (118)
	GuildBattle_GB_Battle_New_Chain01,			// (119)
	GuildBattle_GB_Battle_New_Chain02,			// (120)
	GuildBattle_GB_Battle_New_Chain03,			// (121)
	GuildBattle_GB_Battle_New_Chain04,			// (122)
	GuildBattle_GB_Battle_New_Chain05,			// (123)
	GuildBattle_GB_Battle_New_Chain06,			// (124)
	GuildBattle_GB_Battle_New_Chain07,			// (125)
	GuildBattle_GB_Battle_New_Chain08,			// (126)
	GuildBattle_GB_Battle_Rebirth,				// (127)
	Quest_Boss_Attack1,							// (128)
	GuildBattle_GB_Battle_Effect,				// (129)
	GuildBattle_GB_Battle_Turn_Change,			// (130)
	GuildBattle_GB_Battle_Ougi_Attack,			// (131)
	GuildBattle_GB_Battle_Ougi_Support,			// (132)
	GuildBattle_GB_Battle_Ougi_Care,			// (133)
	GuildBattle_GB_Battle_Ougi_Block,			// (134)
	/// <summary>
	/// These voice entries sit in this SE list with values 135 to 142, not in a separate enum.
	/// </summary>
	Voice_Voice_106001,							// (135)
	Voice_Voice_108601,							// (136)
	Voice_Voice_109101,							// (137)
	Voice_Voice_109501,							// (138)
	Voice_Voice_109901,							// (139)
	Voice_Voice_110901,							// (140)
	Voice_Voice_112101,							// (141)
	Voice_Voice_115301,							// (142)
	Quest_reddragon_shout,						// (143)
	Quest_groundRumbl,							// (144)
	Quest_questtimeup,							// (145)
	Quest_cancelRaneHit,						// (146)	
	MyPage_raidDiscovery,						// (147)
	MyPage_raidReward,							// (148)
	MyPage_raidDiscovery_Last,					// (149)		
	Quest_Nice,									// (150)
	Quest_PointSuccess,							// (151)
	Quest_PointFailed,							// (152)
	Quest_PointNotice,							// (153)
	MyPage_GachaVoice,							// (154)
	MyPage_RankUpVoice,							// (155)
	Quest_QuestStartVoicePrincess,				// (156)
	Quest_QuestBossAppearVoicePrincess,			// (157)
	Quest_QuestClearVoicePrincess,				// (158)
	Quest_QuestLoseVoicePrincess,				// (159)
	Quest_QuestTreasureVoicePrincess,			// (160)
	Quest_QuestStartVoiceHead,					// (161)
	Quest_QuestBossAppearVoiceHead,				// (162)
	Quest_QuestClearVoiceHead,					// (163)
	Quest_QuestLoseVoiceHead,					// (164)
	Quest_QuestTreasureVoiceHead,				// (165)	
	Quest_PrincessBattleVoice1,					// (166)
	Quest_PrincessBattleVoice2,					// (167)
	Quest_PrincessBattleVoice3,					// (168)
	Common2_TitleVoice,							// (169)
	Quest_PrincessDamageVoice,					// (170)	
	MyPage_Tap_repeat,							// (171)
	Quest_QuestAppearUnknown,					// (172)	
	Quest_Wyvern_Habataki,						// (173)
	Quest_Wyvern_Iwaba,							// (174)
	Quest_Wyvern_Otakebi,						// (175)
	Quest_Wvyvern_Tyakuti,						// (176)

	/// <summary>
	/// Blank lines do not break the count: Quest_Skill_Shakin continues at 177 after
	/// Quest_Wvyvern_Tyakuti at 176.
	/// </summary>
	Quest_Skill_Shakin,							// (177)
	Quest_Skill_StatusUp,						// (178)

	/// <summary>
	/// The six jingle entries take 179 to 184.
	/// </summary>
	GuildBattle_fl_jing_001_gameclear,			// (179)
	GuildBattle_fl_jing_002_gameover,			// (180)
	GuildBattle_fl_jing_003_castle_crash,		// (181)
	GuildBattle_fl_jing_004_open_treasure,		// (182)
	GuildBattle_fl_jing_005_fort_normal_attack,	// (183)
	GuildBattle_fl_jing_006_continue_revival,	// (184)

	/// <summary>
	/// The thirteen entries from here take 185 to 197.
	/// </summary>
	GuildBattle_fl_se_001_playerturn_start,		// (185)
	GuildBattle_fl_se_002_enemyturn_start,		// (186)
	GuildBattle_fl_se_003_woodbox_crash,		// (187)
	GuildBattle_fl_se_004_ironbox_crash,		// (188)
	GuildBattle_fl_se_005_operation_armycorps_change,//(189)
	GuildBattle_fl_se_006_enemy_sortie,			// (190)
	GuildBattle_fl_se_007_ball_sortie,			// (191)
	GuildBattle_fl_se_008_ball_get,				// (192)
	GuildBattle_fl_se_009_win_conditions_indication,// (193)
	GuildBattle_fl_se_010_continue_cutin,		// (194)
	GuildBattle_fl_se_011_on_special_mass_up,	// (195)
	GuildBattle_fl_se_012_on_special_mass_down, // (196)
	GuildBattle_fl_se_013_enemy_special_attack_cutin, // (197)

	/// <summary>
	/// Num is 198, one past the last sound, so it equals the number of SE ids with None left out
	/// and fits as an array length or loop bound.
	/// </summary>
	Num
}
/// <summary>
/// BGMのID.
/// </summary>
public enum eBgmId
{
	/// <summary>
	/// None is -1, so BGM numbering starts at 0 with Bgm2_Top_Bgm.
	/// </summary>
	None = -1,

	Bgm2_Top_Bgm,						// 0 (トップBGM)
	Bgm_Story_Bgm,						// 1 (ストーリーBGM)
	Bgm_Quest_Battle_01_Bgm,			// 2 (通常戦闘1)
	Bgm_Guild_Battle_Bgm,				// 3 (ギルドバトルBGM)
	Bgm_Quest_Battle_Event_01_Bgm,		// 4 (イベント戦闘1)
	Bgm_Quest_Fever_Bgm,				// 5 (フィーバー時BGM)
	Bgm_MyPage_Bgm,						// 6 (マイページBGM)
	Bgm_Story_Bgm_Serious,				// 7 (ストーリーBGM・シリアス)
	Bgm_result,							// 8 (リザルト)
	Bgm_Quest_Battle_Guerrilla_01_Bgm,	// 9 (ゲリラ戦闘1)
	Bgm_Quest_Boss_Battle_Bgm,			// 10(ボス戦BGM)
	Bgm_Guild_Battle_Bgm2,				// 11(ギルドバトルBGM2)
	Bgm_Guild_Battle_Bgm_Interval,		// 12(ギルドバトルBGM・インターバル)
	Bgm_Guild_Battle_Bgm3,				// 13(ギルドバトルBGM3)
	/// <summary>
	/// These entries repeat their file-style names in the comment; the value is still only the
	/// position, 14 to 17.
	/// </summary>
	Bgm_bgm_015_q_battle_nubobo,		// 14(bgm_015_q_battle_nubobo)
	Bgm_bgm_016_q_battle_reddragon,		// 15(bgm_016_q_battle_reddragon)
	Bgm_bgm_017_g_battle_dragonleague,	// 16(bgm_017_q_battle_dragonleague)
	Bgm_bgm_018_q_battle_weakenemy_nubobo, // 17(bgm_018_q_battle_weakenemy_nubobo)
	Bgm_fl_bgm_001_normal,				// 18(bgm_fl_bgm_001_normal)
	Bgm_fl_bgm_002_strong,				// 19(bgm_fl_bgm_002_strong)
	/// <summary>
	/// The ten download entries take 20 to 29 in order.
	/// </summary>
	Bgm_Download_Add_Bgm_01,			// 20(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_02,			// 21(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_03,			// 22(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_04,			// 23(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_05,			// 24(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_06,			// 25(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_07,			// 26(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_08,			// 27(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_09,			// 28(追加ダウンロードBGM)
	Bgm_Download_Add_Bgm_10,			// 29(追加ダウンロードBGM)

	/// <summary>
	/// Num is 30, the count of BGM ids; the trailing comma after it is allowed in C# and changes
	/// nothing.
	/// </summary>
	Num,
}

/// <summary>
/// As a struct it is copied field by field on assignment, and a default instance has m_index 0 with
/// the other two fields at their default values.
/// </summary>
public struct stAbilityList
{
	public int m_index;
	public MasterUnit.MasterUnitData m_data;
	public UserUnitListData m_unit;
}
