/*
 * Applies an item-use reply. It snapshots the header data, replaces the item list, and, only if
 * user_data is present, updates the user, snapshots again and refreshes the header. GetUserData
 * returns both snapshots so a caller can compare them.
 */
using System.Collections.Generic;

//===================================================================
// 通信(アイテムを使用する)
//===================================================================

public class NetworkAPI_UseItem : NetworkAPI_Base
{
	MyUserData.stPlayerData	m_beforeData;		// 更新前のユーザーデータ
	MyUserData.stPlayerData m_afterData;		// 更新後のユーザーデータ

	Dictionary<string, object>	m_result;

	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("item/useItem");
	}

	/// <summary>
	/// 通信成功したとき
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnSuccess(ResponseData resData)
	{
		Dictionary<string, object> result = resData.GetResult();
		// The before snapshot is taken on this data object before any update, so it reflects the
		// pre-use state.
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		// 更新前のデータを保持
		m_beforeData = userData.GetUserHeraderData();

		// ユーザーアイテムリストの更新
		userData.UpdateItemList(result["user_item_list"] as List<object>);

		// ユーザーデータの更新
		if(result.ContainsKey("user_data") == true)
		{
			// Without user_data in the reply, neither the after snapshot nor the header is
			// updated.
			userData.UpdateUserData(DataGetter.GetDictData<Dictionary<string, object> >(result, "user_data"));

			// 更新後のデータを保持
			m_afterData = userData.GetUserHeraderData();
			SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
		}
	}

	/// <summary>
	/// 通信失敗したとき
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}


	// ユーザーデータ取得
	public void GetUserData(out MyUserData.stPlayerData before, out MyUserData.stPlayerData after)
	{
		// after reflects this call only when the reply contained user_data; otherwise it holds
		// whatever m_afterData held before.
		before = m_beforeData;
		after = m_afterData;
	}
}
