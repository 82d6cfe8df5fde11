/*
 * Shows a quest message from quest/message and can send the player to the quest area it names. Run
 * posts the user id as a string and passes no callbacks. OnSuccess shows a yes/no popup with the
 * message. Its yes handler looks the area up among the user's event and world areas. If found, it
 * sets the scene transfer data and switches to screen 2702; if not, it shows a not-found popup.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// お知らせ
/// </summary>
public class NetworkAPI_QuestMessage : NetworkAPI_Base {

	public NetworkAPI_QuestMessage() {
	}

	protected override string GetURL() {
		return SystemManager.GetApiUrl("quest/message");
	}

	protected override void OnSuccess(ResponseData resData) {
		Dictionary<string,object> result = resData.GetResult();
		// A null or empty result means there is no message, so no popup is shown.
		if(result == null || result.Count == 0) {
			return;
		}

		int mstAreaId = DataGetter.GetDictData<int>(result,"mst_area_id");
		string message = DataGetter.GetDictData<string>(result,"message");

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			string.Empty,
			message,
			
			()=> {
				MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
				// Event areas are added before world areas, so when an mst_area_id is repeated the
				// event area is the one found.
				List<QuestAreaData> hogeAreaList = new List<QuestAreaData>(userData.UserEventQuestList);

				foreach(QuestWorldData hogeworld in userData.UserQuestList) {
					if(hogeworld.m_areaList != null && hogeworld.m_areaList.Count > 0) {
						hogeAreaList.AddRange(hogeworld.m_areaList);
					}
				}

				int areaId = mstAreaId;

				QuestAreaData areaData = null;

				foreach(QuestAreaData hogehoge in hogeAreaList) {
					if(hogehoge.MasterData.mst_area_id == areaId) {
						areaData = hogehoge;
						break;
					}
				}

				if(areaData == null) {
					SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty,TextGetter.Get("Quest_InformationNotGet"));
				} else {
					QuestListMenu.Prepare(true,areaId);
					MasterWorld.MasterWorldData worldData = MasterWorld.Get(areaData.MasterData.mst_world_id.ToString());
					// Any world_cd other than 1 counts as an event world; then only IsEvent is
					// set, otherwise World is set.
					int eventFlag = worldData.world_cd != 1 ? 1 : 0;
					if(eventFlag == 1) {
						SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("IsEvent",eventFlag);
					} else {
						// The loop does not break, so if several user worlds share the id, the
						// last one becomes the World passed on.
						foreach(QuestWorldData userWorld in userData.UserQuestList) {
							if(userWorld.MasterData.mst_world_id == areaData.MasterData.mst_world_id) {
								SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("World",userWorld);
							}
						}
					}
					// Area is set on both branches before the screen change.
					SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("Area",areaData);
					SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo(),2702);
				}
				return true;
			},
			BaseDialog.eTextAnchor.Center
		);
	}

	protected override void OnError(ResponseData resData) {
	}

	public void Run() {
		Hashtable hash = new Hashtable();
		hash["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		Run(hash,false,null,null);
	}

}
