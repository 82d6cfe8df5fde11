/*
 * Search result screen that runs the user search before opening and lists the users found.
 * PreActions reads transfer data. When "PreActionSkip" is present, it reuses m_UserList from the
 * last search; otherwise it sends the "name" value from "ApiParameter", with 0 as the second
 * argument. OnEnable builds the list from m_UserList and then calls ChkNoItems on the creator, and
 * tapping an entry opens that user's profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザー検索結果：検索画面が "ApiParameter" の "name" に置いた文字で user/search を送り、見つかったユーザーを並べる。
/// プロフィールから戻った時 ("PreActionSkip") は前の結果のまま。
/// </summary>
public class OtherUserSearchResultMenu : OokamiBaseMenu
{
	/// <summary>API通信データ</summary>
	private List<UserSearchData> m_UserList = new List<UserSearchData>();

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.OtherUserSearchResultMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.OtherUserSearchMenu);
	}

	private void Start()
	{
		BaseMenuStart();
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	private void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
		CreateList(m_UserList, 1, GoToDetail);
		ChkNoItems(m_creator);
	}

	protected override void PreActions()
	{
		if (SceneManager.Instance.GetTransferData("PreActionSkip", true) != null)
		{
			m_PreActionCallback(true);
			return;
		}
		Dictionary<string, object> cmd = SceneManager.Instance.GetTransferData("ApiParameter") as Dictionary<string, object>;
		new NetworkAPI_UserSearch().Run(DataGetter.GetDictData<string>(cmd, "name"), 0, (NetworkAPI_Base api) =>
		{
			m_UserList = ((NetworkAPI_UserSearch)api).GetUserList();
			m_PreActionCallback(true);
		}, (NetworkAPI_Base api) => m_PreActionCallback(false));
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherUserSearchMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("OtherUserSearchResultMenu_Title");
	}

	/// <summary>ユーザープロフィールへ (項目はユーザーIDを渡す)</summary>
	private void GoToDetail(object param)
	{
		// Each list entry's parameter must be a boxed Int64 user id, or the cast throws.
		OnTransitionsUserProfile((Int64)param);
	}
}
