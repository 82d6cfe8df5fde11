/*
 * Decides where the quest-result flow goes after each result screen. GoToNext and IsResultFinish
 * walk the same chain. The score screen leads to unit exp when experience was earned. The score or
 * exp screen leads to rewards when any unit, food, material or item was gained. Any of those three
 * leads to the star screen when a star was newly earned, and IsResultFinish returns false exactly
 * when one of these steps applies. Past the chain, GoToNext routes tutorial players to my page or
 * data download; otherwise it finds the quest's area and returns the quest list, setting "World"
 * or "IsEvent" and "Area" transfer data. Most exits past the chain also show the footer and start
 * the my-page BGM.
 */
using UnityEngine;
using System.Collections.Generic;

public static class QuestResultTransition {
	//選択肢取得
	public static SceneManager.eScreenState GoToNext(int currentScreenNo, QuestResultData data) {

		// 経験値獲得あれば演出
		bool isRunUnitExp = currentScreenNo == (int)SceneManager.eScreenState.QuestResultScoreMenu;
		// Only the score screen can lead to the exp screen, and only when m_unitExp is positive;
		// zero exp falls through to the reward check.
		if (isRunUnitExp && data.m_unitExp > 0)
		{
			return SceneManager.eScreenState.QuestResultUnitExpMenu;
		}
		
		
		// 獲得反映
		bool isRunProductMenu = currentScreenNo == (int)SceneManager.eScreenState.QuestResultUnitExpMenu || currentScreenNo == (int)SceneManager.eScreenState.QuestResultScoreMenu;
		if (isRunProductMenu) {
			if (data.m_getUnitData.Count != 0 || data.m_getFoodData.Count != 0  || data.m_getMaterialData.Count != 0 || data.m_getItemData.Count != 0) {
				// "ResultData" is stored again because each result screen reads it from the
				// transfer data when it opens.
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultData", data);
				return SceneManager.eScreenState.QuestResultRewardMenu;
			}
		}

		// 星獲得演出
		bool isRunStarComMenu = isRunProductMenu || currentScreenNo == (int)SceneManager.eScreenState.QuestResultRewardMenu;
		if (isRunStarComMenu) {
			bool isRunProc = false;
			//星獲得なし
			for (int i = 0; data.m_mstStarId.Length > i; ++i) {
				// This must stay identical to CheckGetStar in the star screen, which skips itself
				// when its own check fails.
				if (data.m_mstStarId[i] != 0 && data.m_afterStarFlag[i] == 1 && data.m_beforeStarFlag[i] == 0) {
					isRunProc = true;
					break;
				}
			}

			if (isRunProc) {
				SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ResultData", data);
				return SceneManager.eScreenState.QuestResultStarCompleteMenu;
			}
		}

		//プロローグ
		if (SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial) {
			// Tutorial states before ThirdQuestEnd go to my page and send a tracking event for the
			// first or second quest end. States from ThirdQuestEnd up to ThirdStoryEnd go to data
			// download. Later states fall through to normal routing.
			if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.ThirdQuestEnd) {
				OokamiSoundManager.LoadAndPlayBgm(eBgmId.Bgm_MyPage_Bgm);

				SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

				switch ((TutorialManager.eTutorialState)SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex) {
				case TutorialManager.eTutorialState.FirstQuestEnd: 
					SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventQuest1End2();
					break;
				case TutorialManager.eTutorialState.SecondQuestEnd: 
					SingletonMonoBehaviour<TrackingManager>.Instance.PartyTrackEventQuest2End2();
					break;
				}

				return SceneManager.eScreenState.MyPageMenu;
			} else if (SingletonMonoBehaviour<TutorialManager>.Instance.m_TutorialStateIndex < (int)TutorialManager.eTutorialState.ThirdStoryEnd) {
				return SceneManager.eScreenState.DataDownloadMenu;
			}
		}



		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		
		// Event areas are listed first and world areas follow, skipping worlds with a null or
		// empty area list. Because the search keeps the first match, an event area wins over a
		// world area with the same id.
		List<QuestAreaData> allQuestAreas = new List<QuestAreaData>( userData.UserEventQuestList );
		
		foreach ( QuestWorldData worldData in userData.UserQuestList ){
			if ( worldData.m_areaList == null || worldData.m_areaList.Count == 0 ){
				continue;
			}
			
			allQuestAreas.AddRange( worldData.m_areaList );
		}

		// The area id is the quest id divided by 1000 in integer arithmetic, e.g. 12345 gives 12.
		int areaId = data.m_mstQuestId / 1000;
		
		QuestAreaData targetQuestAreaData = null;
		
		foreach ( QuestAreaData areaData in allQuestAreas ){
			// Areas with no master data are passed over.
			if ( areaData.MasterData != null && areaData.MasterData.mst_area_id == areaId ){
				targetQuestAreaData = areaData;
				break;
			}
		}
		
		// 見つからない場合はワールド選択画面に戻す
		if ( targetQuestAreaData == null ) {
			OokamiSoundManager.LoadAndPlayBgm(eBgmId.Bgm_MyPage_Bgm);

			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

			return SceneManager.eScreenState.QuestWorldMenu;
		}

		// 複数のページにあるクエストを完了した時にせめてページだけは戻しておく
		{
			QuestListMenu.Prepare( true, areaId );
		}

		MasterWorld.MasterWorldData worldMaster = MasterBase<MasterWorld, MasterWorld.MasterWorldData>.Get( targetQuestAreaData.MasterData.mst_world_id.ToString() );
		// Any world whose kind is not Normal counts as an event world.
		int isEvent = worldMaster.world_cd != (int)QuestConstants.eKindType.Normal ? 1 : 0;
		
		// ワールド一覧が保持するクエストデータのワールドIDと
		// クエストエリアのマスターが持つワールドIDを照合してデータを渡す
		if ( isEvent == 1 ) {
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "IsEvent", isEvent);
		} else {
			// The loop does not break, so if several worlds match, the last one is left as
			// "World".
			foreach ( QuestWorldData worldData in userData.UserQuestList ){
				if ( worldData.MasterData.mst_world_id == targetQuestAreaData.MasterData.mst_world_id  ){
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "World", worldData );
				}
			}
		}
		
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

		// "Area" is set on every route that reaches the quest list.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "Area", targetQuestAreaData );
		OokamiSoundManager.LoadAndPlayBgm(eBgmId.Bgm_MyPage_Bgm);
		return SceneManager.eScreenState.QuestListMenu;
	}



	/// <summary>
	/// 終了判定
	/// </summary>
	public static bool IsResultFinish(int currentScreenNo, QuestResultData data) {

		// 経験値
		bool isRunUnitExpMenu = currentScreenNo == (int)SceneManager.eScreenState.QuestResultScoreMenu;
		// Mirrors the first three steps of GoToNext but sets no transfer data; each false means
		// another result screen follows.
		if (isRunUnitExpMenu && data.m_unitExp > 0)
		{
			return false;
		}
		
		// 獲得反映
		bool isRunRewardMenu = currentScreenNo == (int)SceneManager.eScreenState.QuestResultUnitExpMenu || currentScreenNo == (int)SceneManager.eScreenState.QuestResultScoreMenu;
		if (isRunRewardMenu) {
			if (data.m_getUnitData.Count != 0 || data.m_getFoodData.Count != 0  || data.m_getMaterialData.Count != 0 || data.m_getItemData.Count != 0) {
				return false;
			}
		}
		
		// 星獲得演出
		bool isRunStarComMenu = isRunRewardMenu || currentScreenNo == (int)SceneManager.eScreenState.QuestResultRewardMenu;
		if (isRunStarComMenu) {
			bool isRunProc = false;
			//星獲得なし
			for (int i = 0; data.m_mstStarId.Length > i; ++i) {
				if (data.m_mstStarId[i] != 0 && data.m_afterStarFlag[i] == 1 && data.m_beforeStarFlag[i] == 0) {
					isRunProc = true;
					break;
				}
			}

			if (isRunProc) {
				return false;
			}
		}

		// Reached only when no result screen remains. The caller then either calls GoToNext or
		// opens the application layer.
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();
		OokamiSoundManager.LoadAndPlayBgm(eBgmId.Bgm_MyPage_Bgm);
		
		return true;
	}
}
