/*
 * Reports a finished garden run and reads back when the next harvest opens, whether a notice flag
 * is set, a message and an optional rank-up message, storing them in public fields. Money,
 * material and food changes are applied to the player's data only when their sections are present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_GardenFinish : NetworkAPI_Base
{
	/// <summary>
	/// Filled by OnSuccess for the caller to read once the request has succeeded.
	/// </summary>
	public System.DateTime m_NextDate;
	public bool m_IsGatherFlag;
	public string m_Message;

	// ランクアップ時のメッセージ
	public string m_rankupMsg;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("garden/finish");
	}

	public void Run(int userGardenId, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
	{
		Hashtable data = new Hashtable();
		data["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;		// サーバーに投げるユーザーID
		data["usr_user_garden_id"] = userGardenId;

		Run(data
		    , false
		    , onSuccess
		    , onError
		    , true					// withConsumerCode
		    , string.Empty			// consumerCode
		    , null					// RTH計算
		    , null					// rthSaveCallBack
		    , true					// withResDataConvert
		    , false
		    , false
		    );
	}
	
	protected override void OnSuccess(ResponseData resData)
	{
		// レスポンスから、データを再生成
		Dictionary<string, object> dict = resData.GetResult();

		// 収穫できる時間を取得
		string gather_time = DataGetter.GetDictData<string>(dict, "gather_time", false);
		// ParseExact with a null provider uses the current culture and throws FormatException when
		// gather_time does not match OokamiConst.FORMAT_DATEPARAM.
		m_NextDate = System.DateTime.ParseExact(gather_time, OokamiConst.FORMAT_DATEPARAM, null);
		
		// お知らせに表示があるか？
		m_IsGatherFlag = int.Parse(DataGetter.GetDictData<string>(dict, "gather_flag", false)) == 0 ? false : true;

		// お金を収穫していたら
		if(dict.ContainsKey("user_data") == true)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdateUserData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "user_data", false));
			// The header is redrawn only when user_data came back, so it shows the updated values.
			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		}
		
		// 素材を更新
		if(dict.ContainsKey("material_list") == true)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserMaterial(DataGetter.GetDictData<List<object>>(dict, "material_list", false));
		}

		// プレゼント
		if(dict.ContainsKey("enhancement_list") == true)
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.UpdateUserFood(DataGetter.GetDictData<List<object>>(dict, "enhancement_list", false));
		}

		// メッセージを取得
		m_Message = DataGetter.GetDictData<string>(dict, "message", false);

		// ランクアップ時のメッセージを取得
		if(dict.ContainsKey("rank_up_message") == true)
		{
			// When rank_up_message is absent the field is not cleared, so a reused instance keeps
			// the message from an earlier call.
			m_rankupMsg = DataGetter.GetDictData<string>(dict, "rank_up_message", false);
		}
	}
}
