/*
 * Loads, checks and releases master data tables by calling static methods named Create, Release,
 * IsReadCompleta, IsError and IsCreated on each table class's base type through reflection. The
 * two dictionaries turn eMasterState numbers into class and file names, and MasterLoadInfo derives
 * the tables a screen needs from a screen number. Tables can be loaded all at once, for the
 * my-page screen, or by a coroutine that loads the rest one by one while listing them in
 * m_AsyncLoadList. CheckLoadCompleate waits, with an indicator shown, until a screen's tables are
 * read or failed and no longer listed there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// マスター読み込み管理クラス
/// </summary>
public static class MasterLoadManager {
	/// <summary>
	/// Values 1 to 28 are the keys of both name dictionaries; a value missing from either makes
	/// MasterInfo throw KeyNotFoundException, and the full-load paths iterate every value.
	/// </summary>
	public enum eMasterState {
		MasterUnit = 1,
		MasterFood = 2,
		MasterAccessory = 3,
		MasterMaterial = 4,
		MasterPrincessSkill = 5,
		MasterPrincessComment = 6,
		MasterWorld = 7,
		MasterItem = 8,
		MasterArea = 9,
		MasterQuestClass = 10,
		MasterQuest = 11,
		MasterAchievement = 12,
		MasterStar = 13,
		MasterAbility = 14,
		MasterUserLevel = 15,
		MasterUnitExpTable = 16,
		MasterLeaderSkill = 17,
		MasterCreatePlan = 18,
		MasterUnitPersonarity = 19,
		MasterStamp = 20,
		MasterArcana = 21,
		MasterCore = 22,
		MasterRateRank = 23,
		MasterBattleFixedPhrase = 24,
		MasterGrade = 25,
		MasterFrontLineArea = 26,
		MasterGimmick = 27,
		MasterFrontLineObject = 28,
	}
	
	/// <summary>
	/// Each name is looked up on a table class's base type, so these strings must match those
	/// method names exactly.
	/// </summary>
	private const string METHOD_NAME_CREATE = "Create";
	private const string METHOD_NAME_RELEASE = "Release";
	private const string METHOD_NAME_IsReadCompleta = "IsReadCompleta";
	private const string METHOD_NAME_IsError = "IsError";
	private const string METHOD_NAME_IsCreated = "IsCreated";
	
	/// <summary>
	/// Each name is resolved with Type.GetType, so it must name a type that can be found without an
	/// assembly qualifier.
	/// </summary>
	public static readonly Dictionary<int, string >	m_dicClassName = new Dictionary<int, string >()
	{
		{(int)eMasterState.MasterUnit			, "MasterUnit"},
		{(int)eMasterState.MasterFood			, "MasterFood"},
		{(int)eMasterState.MasterAccessory		, "MasterAccessory"},
		{(int)eMasterState.MasterMaterial		, "MasterMaterial"},
		{(int)eMasterState.MasterPrincessSkill	, "MasterPrincessSkill"},
		{(int)eMasterState.MasterPrincessComment, "MasterPrincessComment"},
		{(int)eMasterState.MasterWorld			, "MasterWorld"},
		{(int)eMasterState.MasterItem			, "MasterItem"},
		{(int)eMasterState.MasterArea			, "MasterArea"},
		{(int)eMasterState.MasterQuestClass		, "MasterQuestClass"},
		{(int)eMasterState.MasterQuest			, "MasterQuest"},
		{(int)eMasterState.MasterAchievement	, "MasterAchievement"},
		{(int)eMasterState.MasterStar			, "MasterStar"},
		{(int)eMasterState.MasterAbility		, "MasterAbility"},
		{(int)eMasterState.MasterUserLevel		, "MasterUserLevel"},
		{(int)eMasterState.MasterUnitExpTable	, "MasterUnitExpTable"},
		{(int)eMasterState.MasterLeaderSkill	, "MasterLeaderSkill"},
		{(int)eMasterState.MasterCreatePlan		, "MasterCreatePlan"},
		{(int)eMasterState.MasterUnitPersonarity, "MasterUnitPersonarity"},
		{(int)eMasterState.MasterStamp			, "MasterStamp"},
		{(int)eMasterState.MasterArcana			, "MasterArcana"},
		{(int)eMasterState.MasterCore			, "MasterCore"},
		{(int)eMasterState.MasterRateRank		, "MasterRateRank"},
		{(int)eMasterState.MasterBattleFixedPhrase	, "MasterBattleFixedPhrase"},
		{(int)eMasterState.MasterGrade			, "MasterGrade"},
		{(int)eMasterState.MasterFrontLineArea	, "MasterFrontLineArea"},
		{(int)eMasterState.MasterGimmick		, "MasterGimmick"},
		{(int)eMasterState.MasterFrontLineObject, "MasterFrontLineObject"},
	};
	
	/// <summary>
	/// Each file name is passed as the first argument to that table's Create.
	/// </summary>
	public static readonly Dictionary<int, string >	m_dicFileName = new Dictionary<int, string >()
	{
		{(int)eMasterState.MasterUnit			, "unit"},
		{(int)eMasterState.MasterFood			, "enhancement"},
		{(int)eMasterState.MasterAccessory		, "accessory"},
		{(int)eMasterState.MasterMaterial		, "material"},
		{(int)eMasterState.MasterPrincessSkill	, "princessSkill"},
		{(int)eMasterState.MasterPrincessComment, "princessComment"},
		{(int)eMasterState.MasterWorld			, "world"},
		{(int)eMasterState.MasterItem			, "item"},
		{(int)eMasterState.MasterArea			, "area"},
		{(int)eMasterState.MasterQuestClass		, "questClass"},
		{(int)eMasterState.MasterQuest			, "quest"},
		{(int)eMasterState.MasterAchievement	, "achievement"},
		{(int)eMasterState.MasterStar			, "star"},
		{(int)eMasterState.MasterAbility		, "ability"},
		{(int)eMasterState.MasterUserLevel		, "userLevel"},
		{(int)eMasterState.MasterUnitExpTable	, "unitLevel"},
		{(int)eMasterState.MasterLeaderSkill	, "leaderSkill"},
		{(int)eMasterState.MasterCreatePlan		, "buildMap"},
		{(int)eMasterState.MasterUnitPersonarity, "unitPersonarity"},
		{(int)eMasterState.MasterStamp			, "stamp"},
		{(int)eMasterState.MasterArcana			, "arcana"},
		{(int)eMasterState.MasterCore			, "core"},
		{(int)eMasterState.MasterRateRank		, "rateRank"},
		{(int)eMasterState.MasterBattleFixedPhrase	, "battleFixedPhrase"},
		{(int)eMasterState.MasterGrade			, "grade"},
		{(int)eMasterState.MasterFrontLineArea	, "frontLine"},
		{(int)eMasterState.MasterGimmick		, "flGimmick"},
		{(int)eMasterState.MasterFrontLineObject, "flObject"},
	};
	
	private struct MasterInfo {
		public int m_MasterNo;
		public string m_ClassName;
		public string m_FileName;
		/// <summary>
		/// Throws KeyNotFoundException if masterNo is missing from either dictionary.
		/// </summary>
		public MasterInfo(int masterNo) {
			m_MasterNo = masterNo;
			m_ClassName = m_dicClassName[masterNo];
			m_FileName = m_dicFileName[masterNo];
		}
	}
	
	private struct MasterLoadInfo {
		public int m_SceneNo;
		public int m_ScreenNo;
		public bool m_isLoadMaster;
		public MasterInfo[] m_MasterInfoArray;
		
		public MasterLoadInfo(int screenNo) {
			// A screen number packs scene and screen parts: 2200 gives scene 2200/1000%100 = 2 and
			// screen 2200/100%1000 = 22, and 12345 gives scene 12 and screen 123.
			m_SceneNo = screenNo / 1000 % 100;
			m_ScreenNo = screenNo / 100 % 1000;
			m_isLoadMaster = false;
			m_MasterInfoArray = null;
			
			ReadOnlyCollection<int> m_SceneMasterList = OokamiConst.GetSceneMasterList(m_SceneNo);
			ReadOnlyCollection<int> m_ScreenMasterList = OokamiConst.GetScreenMasterList(m_ScreenNo);

			// When neither list exists, m_isLoadMaster stays false and m_MasterInfoArray stays
			// null, so callers must test m_isLoadMaster before using the array.
			if (m_SceneMasterList == null && m_ScreenMasterList == null) {
				return;
			}
			
			// Keyed by master number, so a table named in both the scene and the screen list
			// appears once.
			Dictionary<int , int> m_masterDic = new Dictionary<int , int>();
			
			if (m_SceneMasterList != null) {
				int[] m_Array = new int[m_SceneMasterList.Count];
				m_SceneMasterList.CopyTo(m_Array, 0);
				
				for (int i = 0; i < m_Array.Length; i++) {
					m_masterDic[m_Array[i]] = m_Array[i];
				}
			}
			
			if (m_ScreenMasterList != null) {
				int[] m_Array = new int[m_ScreenMasterList.Count];
				m_ScreenMasterList.CopyTo(m_Array, 0);
				
				for (int i = 0; i < m_Array.Length; i++) {
					m_masterDic[m_Array[i]] = m_Array[i];
				}
			}
			
			int[] m_existArray = new int[m_masterDic.Values.Count];
			m_masterDic.Values.CopyTo(m_existArray, 0);
			m_MasterInfoArray = new MasterInfo[m_existArray.Length];
			
			for (int i = 0; i < m_existArray.Length; i++) {
				m_MasterInfoArray[i] = new MasterInfo(m_existArray[i]);
			}
			
			m_isLoadMaster = true;
		}
	}
	
	public static void AllLoad(bool isAsync = false) {
		// The text table is created before any master data.
		TextGetter.Create();
		
		// The cast to int[] works because eMasterState's underlying type is int; every table gets
		// Create(fileName, isAsync) in ascending value order.
		MasterInfo[] m_masterInfo = GetMasterInfo((int[]) Enum.GetValues(typeof(eMasterState)));
		for (int i = 0; i < m_masterInfo.Length; i++) {
			MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_CREATE, new object [] {
				m_masterInfo[i].m_FileName, isAsync});
		}
		
		// 現状androidのビルドでstaticコンストラクタが呼ばれないバグが存在しているため、
		// MasterBreedだけはここでインスタンスを作成しておく
		MasterBreed.CreateStandAlone();
	}
	
	public static bool IsLoadCompleate() {
		// True only when every table reports IsReadCompleta; a table that failed counts as
		// incomplete.
		return IsLoadCompleatePart(GetMasterInfo((int[]) Enum.GetValues(typeof(eMasterState))));
	}
	
	public static void AllRelease() {
		// Releases text first, then calls Release on every table.
		TextGetter.ReleaseAll();
		
		MasterInfo[] m_masterInfo = GetMasterInfo((int[]) Enum.GetValues(typeof(eMasterState)));
		for (int i = 0; i < m_masterInfo.Length; i++) {
			MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_RELEASE, null);
		}
	}
	
	private static MasterInfo[] GetMasterInfo(int[] m_MasterState) {
		List<MasterInfo> m_Array = new List<MasterInfo> ();
		for (int i = 0; i < m_MasterState.Length; i++) {
			m_Array.Add(new MasterInfo(m_MasterState[i]));
		}
		return m_Array.ToArray();
	}
	
	//マイページ以外のマスターを取得
	private static MasterInfo[] GetPartMasterInfoExceptMypage( ) {
		int[] m_MasterState = (int[]) Enum.GetValues(typeof(eMasterState));
		// Screen 22 is the screen part of 2200, the number PartLoadMypage uses, so this keeps
		// every table absent from that screen's list; tables listed only for scene 2 are still
		// included.
		ReadOnlyCollection<int> m_ReadOnly = OokamiConst.GetScreenMasterList(22);
		int[] m_MypageMasterList = new int[m_ReadOnly.Count];
		m_ReadOnly.CopyTo(m_MypageMasterList, 0);
		
		List<int> m_FilterMasterList = new List<int>();
		for (int i = 0; i < m_MasterState.Length; i++) {
			if (Array.IndexOf(m_MypageMasterList, m_MasterState[i]) < 0) {
				m_FilterMasterList.Add(m_MasterState[i]);
			}
		}

		List<MasterInfo> m_Array = new List<MasterInfo> ();
		for (int i = 0; i < m_FilterMasterList.Count; i++) {
			m_Array.Add(new MasterInfo(m_FilterMasterList[i]));
		}
		return m_Array.ToArray();
	}
	
	private static bool IsLoadCompleatePart(MasterInfo[] m_masterInfo)
	{
		bool m_isLoadCompleate = true;
		for (int i = 0; i < m_masterInfo.Length; i++) {
			// Does not stop at the first incomplete table, so every table's IsReadCompleta is
			// queried on each call.
			if (!(bool)MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_IsReadCompleta, null)) {
				m_isLoadCompleate = false;
			}
		}
		return m_isLoadCompleate;
	}
	
	public static IEnumerator PartLoadMypage(bool isAsync = false)
	{
		TextGetter.Create();
		
		// Combines the scene 2 and screen 22 lists; each Create is followed by a one-frame yield
		// so loading is spread over frames.
		MasterLoadInfo m_LoadInfo = new MasterLoadInfo(2200);
		for (int i = 0; i < m_LoadInfo.m_MasterInfoArray.Length; i++) {
			MasterMethodRun(m_LoadInfo.m_MasterInfoArray[i].m_ClassName, METHOD_NAME_CREATE, new object [] {
				m_LoadInfo.m_MasterInfoArray[i].m_FileName, isAsync
			});
			
			yield return null;
		}
		
		// 現状androidのビルドでstaticコンストラクタが呼ばれないバグが存在しているため、
		// MasterBreedだけはここでインスタンスを作成しておく
		MasterBreed.CreateStandAlone();
	}
	
	// マイページ以外のマスターを生成(完了かエラーが来るまで待つ)
	public static IEnumerator PartLoadExceptMypage (float waitTime = 0, bool isAsync = false)
	{
		// Waits waitTime seconds before any registration or loading starts.
		yield return new WaitForSeconds(waitTime);
		
		MasterInfo[] m_masterInfo = GetPartMasterInfoExceptMypage();
		for (int i = 0; i < m_masterInfo.Length; i++) {
			// All target tables are registered before loading begins, so CheckLoadCompleate treats
			// each as pending until its turn here ends; Dictionary.Add throws on a number already
			// present, so two runs must not overlap.
			m_AsyncLoadList.Add(m_masterInfo[i].m_MasterNo, m_masterInfo[i].m_ClassName);
		}
		
		for (int i = 0; i < m_masterInfo.Length; i++) {
			// A table already created is not recreated; otherwise this waits frame by frame until
			// it is read or has failed, so tables load strictly one after another.
			if (!(bool)MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_IsCreated, null)) {
				MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_CREATE, new object [] {
					m_masterInfo[i].m_FileName, isAsync
				});
				
				while (!(bool)MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_IsReadCompleta, null) && 
						!(bool)MasterMethodRun(m_masterInfo[i].m_ClassName, METHOD_NAME_IsError, null)
				) {
					yield return null;
				}
			}
			
			// Removal happens whether the table loaded, failed or was already created.
			m_AsyncLoadList.Remove(m_masterInfo[i].m_MasterNo);
		}
	}
	
	// シーン遷移時にマスターデータが保持されているのかを判定
	public static IEnumerator CheckLoadCompleate(int screenNo) {
		// A screen with no master lists ends at once; otherwise the private overload runs on the
		// SceneManager singleton and this coroutine waits for it.
		MasterLoadInfo m_LoadInfo = new MasterLoadInfo(screenNo);
		
		if (!m_LoadInfo.m_isLoadMaster) {
			yield break;
		}
		
		Coroutine m_waitCoroutine = SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(CheckLoadCompleate(
			m_LoadInfo.m_MasterInfoArray));
		yield return m_waitCoroutine;
	}
	
	public static IEnumerator CheckLoadCompleate(int[] m_stateArray) {
		// Same wait as the screen overload, but for an explicit list of master numbers.
		MasterInfo[] m_MasterInfoArray = GetMasterInfo(m_stateArray);
		
		Coroutine m_waitCoroutine = SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(CheckLoadCompleate(
			m_MasterInfoArray));
		yield return m_waitCoroutine;
	}
	
	private static IEnumerator CheckLoadCompleate(MasterInfo[] m_InfoArray) {
		bool m_ContinueFlg = true;
		// If every table already reports read, returns without showing the indicator; this first
		// test ignores m_AsyncLoadList.
		if (IsLoadCompleatePart(m_InfoArray)) {
			yield break;
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator(false);
		m_ContinueFlg = true;
		while (m_ContinueFlg) {
			bool m_isLoadCompleate = true;
			for (int i = 0; i < m_InfoArray.Length; i++) {
				string strClass = m_InfoArray[i].m_ClassName;
				// A table is pending when it is neither read nor failed, or while
				// PartLoadExceptMypage still lists it; a failed table absent from that list counts
				// as finished.
				if ( (!(bool)MasterMethodRun(strClass, METHOD_NAME_IsReadCompleta, null) && 
						!(bool)MasterMethodRun(strClass, METHOD_NAME_IsError, null)) || 
						m_AsyncLoadList.ContainsKey(m_InfoArray[i].m_MasterNo)) {
					
					if (!(bool)MasterMethodRun(strClass, METHOD_NAME_IsCreated, null)) {
						// A pending table not yet created is created synchronously here instead of
						// waiting for the background loader to reach it.
						MasterMethodRun(strClass, METHOD_NAME_CREATE, new object [] {m_InfoArray[i].m_FileName, false});
					}
					
					m_isLoadCompleate = false;
					// Yields once per pending table and once more per pass; the loop ends on the
					// first pass that finds nothing pending, and then the indicator closes.
					yield return null;
				}
			}
			
			if (m_isLoadCompleate) {
				m_ContinueFlg = false;
			}
			
			yield return null;
		}
		
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
	
	private static object MasterMethodRun(string className, string methodName, object[] param) {
		object m_object = null;
		
		// Type.GetType with a bare name searches only the calling assembly and mscorlib; an
		// unresolved name returns null and the next line throws NullReferenceException.
		m_MasterClassName = Type.GetType(className);
		// The static method is taken from the base type; Invoke with a null target calls it
		// statically, and a null param means no arguments.
		m_CreateMethod = m_MasterClassName.BaseType.GetMethod(
			methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		m_object = m_CreateMethod.Invoke(null, param);
		// The static scratch fields are cleared after every call, so they hold nothing between
		// calls.
		m_CreateMethod = null;
		m_MasterClassName = null;
		
		return m_object;
	}
	
	private static Type m_MasterClassName;
	private static MethodInfo m_CreateMethod;
	
	/// <summary>
	/// Holds the master numbers PartLoadExceptMypage is still working through; all are added at its
	/// start and each is removed as it finishes.
	/// </summary>
	private static Dictionary<int, string> m_AsyncLoadList = new Dictionary<int, string>();
	
	public static bool IsMasterError(int masterState) {
		// masterState must be a key of m_dicClassName, otherwise indexing throws
		// KeyNotFoundException.
		return (bool)MasterMethodRun(m_dicClassName[masterState], METHOD_NAME_IsError, null);
	}
}
