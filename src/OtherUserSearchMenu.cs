/*
 * Takes a user name, cleans it and passes it on to the search result screen as an API parameter,
 * while the title bar's right button leads to the follow list instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherUserSearchMenu : OokamiBaseMenu
{
	[SerializeField] private UIInput	m_Input;
	[SerializeField] private UIButton 	m_BtnSearch;

	void Awake()
	{
		SetScreenNo( SceneManager.eScreenState.OtherUserSearchMenu );
		m_PreLoadList.Add( m_ScreenNo );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.FriendListMenu );
		m_PreLoadList.Add( ( int )SceneManager.eScreenState.OtherMenu );
	}

	void Start()
	{
		BaseMenuStart();
		OokamiUtil.SetLabelM( m_Labels[0], TextGetter.Get("OtherUserSearchMenu_Search"), UtilColor.White );

		m_BtnSearch.SetEnable(m_Labels[0], true, UtilColor.GreenOutLine);

		// Input is capped at the user name maximum length and shown on a single line.
		m_Input.characterLimit = OokamiConst.USER_NAME_MAX_LENGTH;
		m_Input.label.maxLineCount = 1;
		OokamiUtil.SetInputLabel(m_Input.label, string.Empty);
	}

	void Update()
	{
		this.CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	private void OnEnable()
	{
		base.OnEnable();

		this.SetupTitleBar(this.OnClickReturn , this.OnClickFollowUserList );
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public void OnClickFollowUserList()
	{
		OokamiSoundManager.PlaySeOk();
		// Passes true and this screen's number to the follow list before the transition.
		FollowUserListMenu.SetTransferData( true, m_ScreenNo );

		ScreenTransitions(SceneManager.eScreenState.FriendListMenu);
	}

	public void OnClickSearch()
	{
		OokamiSoundManager.PlaySeOk();
		// Return and color codes are removed first, so input made only of those counts as empty
		// and shows the name error popup instead of searching.
		string str = OokamiUtil.GetRemoveString (OokamiUtil.eInputOption.RemoveReturnCodeAndColorCode, m_Input.value);
		if (string.IsNullOrEmpty (str) == true) {
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, OokamiConst.GetUserNameEditNoneError(), null);
			return;
		}
		Dictionary<string, object> orders = new Dictionary<string, object>
		{
			{"name", (object)str}
		};
		// The result screen receives the query as a dictionary keyed by name, stored under
		// ApiParameter.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ApiParameter", (object)orders);
		ScreenTransitions(SceneManager.eScreenState.OtherUserSearchResultMenu);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("OtherUserSearchMenu_Title");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Message_Title_Side_Follow");
	}

	public void OnSubmit()
	{
		// Runs the typed text through CheckInputString, writes the result back, then refreshes the
		// label with it.
		m_Input.value = OokamiUtil.CheckInputString(m_Input);
		OokamiUtil.SetInputLabel(m_Input.label, m_Input.value);
	}
}
