/*
 * Popup that offers two destinations, the friend list and the user search. Each of those buttons
 * plays the OK sound, asks SceneManager to move from the current screen to a fixed screen number,
 * then closes this popup by its code. The close button only plays the cancel sound and closes.
 */
using UnityEngine;

public class FriendSearchSelectDialog : SubDialog
{
	public delegate void onComplete(bool isComplete);

	[SerializeField]
	private DecorationUI m_decWindow;
	[SerializeField]
	private UILabel m_lblFriendList;
	[SerializeField]
	private UILabel m_lblUserSearch;

	public override void Init(stDialogEntity param)
	{
		// Button captions come from the text table rather than from the prefab.
		m_lblFriendList.text = TextGetter.Get("Label_Btn_FriendList");
		m_lblUserSearch.text = TextGetter.Get("Label_Btn_UserSerach");
	}

	public void OnClickFriendList()
	{
		OokamiSoundManager.PlaySeOk();
		BaseScene currentScene = SceneManager.Instance.m_CurrentScene;
		SceneManager.Instance.ScreenTransitions(currentScene.GetCurrentScreenNo(), 2613, true, false);
		MenuManager.Instance.ClosePopup(code);
	}

	public void OnClickUserSearch()
	{
		OokamiSoundManager.PlaySeOk();
		BaseScene currentScene = SceneManager.Instance.m_CurrentScene;
		SceneManager.Instance.ScreenTransitions(currentScene.GetCurrentScreenNo(), 2609, true, false);
		MenuManager.Instance.ClosePopup(code);
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		MenuManager.Instance.ClosePopup(code);
	}

	public void SetStatus(object param)
	{
	}
}
