/*
 * Runs the guild chat screen. Once the stamp atlases requested in PreviousInit have loaded, it
 * polls the server for new messages on a 3.5 second countdown, merges each newer response into
 * local user and message lists, and rebuilds the scroll list from them. Text, stamp and
 * fixed-phrase messages are sent through the same send callback, and tapping a message offers to
 * report it. The header and footer are hidden while the screen is shown and restored in ScreenOut.
 * m_isApiGuildGetChatEnable and m_lLastGuildChatId tie polling, sending and merging together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildMenuChat : OokamiBaseMenu
{
	[SerializeField]
	private GameObject m_rootInput;

	[SerializeField]
	private UILabel m_lblInputArea;

	[SerializeField]
	private float m_EasyDelay;

	[SerializeField]
	private float m_EasyTime = 0.30f;

	[SerializeField]
	private iTween.EaseType m_EasyType = iTween.EaseType.easeInOutBack;

	/// <summary>
	/// These static copies are refreshed from the serialized m_Easy fields on every Update, so they
	/// can be read without an instance.
	/// </summary>
	public static float s_EaseTime;
	public static float s_EaseDelay;
	public static iTween.EaseType s_EaseType;

	/// <summary>
	/// Seconds between polls. Sending a message also resets the countdown to this value.
	/// </summary>
	private const float UPDATE_TIME = 3.5f;

	/// <summary>
	/// Keeps CreateChatList runs from overlapping. It is cleared in OnDisable so a build cut short
	/// while disabled does not block later builds.
	/// </summary>
	private bool m_isCreateChatList;
	/// <summary>
	/// Set by OnInit after the stamp atlases load. Update only polls while this is true.
	/// </summary>
	private bool m_isLoadCompleate;
	private int m_InputDialogCode;

	/// <summary>
	/// False while a poll request is in flight. It reopens on success, or after the error popup
	/// closes.
	/// </summary>
	private bool m_isApiGuildGetChatEnable = true;
	private string m_strInputText = string.Empty;
	private float m_fUpdateTime;
	/// <summary>
	/// Highest chat id applied so far. It is sent with each request, and OnUpdate ignores any
	/// response whose id is not larger.
	/// </summary>
	private long m_lLastGuildChatId;
	private List<GuildActivityUserList> m_UserList;
	/// <summary>
	/// Each batch is appended in reverse of server order. CreateChatList and OnTapGridItem both
	/// read it from the end, so display row i is m_ChatList[Count - 1 - i].
	/// </summary>
	private List<GuildActivityChatList> m_ChatList;
	/// <summary>
	/// Taken from transfer data in OnEnable, defaulting to 0, and passed to every chat API call.
	/// </summary>
	private long m_trn_guild_id = 0;
	private long m_trn_guild_id2 = 0;

    private void Awake()
    {
        this.SetScreenNo(SceneManager.eScreenState.GuildMenuChat);

        this.m_PreLoadList.Add(base.m_ScreenNo);
        this.m_PreLoadList.Add(2800);

		GuildMenuChatGridItemContainer.g_ContainerScale = Vector3.one;
	}

	private void Start()
	{
		this.m_creator.SetPageProcEnabled(true);
		// ScrollListInitiFinishCallback runs each time the list creator finishes building.
		this.m_creator.SetInitFinishCallback(new Action(this.ScrollListInitiFinishCallback));
	}

	private void Update()
	{
		base.CheckSelfDelete();

		s_EaseType = m_EasyType;
		s_EaseTime = m_EasyTime;
		s_EaseDelay = m_EasyDelay;

		if (this.m_isLoadCompleate)
		{
			// The poll countdown advances by frame time only after loading completes.
			this.OnApiGuildGetChat(TimeManager.deltaTime);
		}
	}

	private void OnDisable()
	{
		// Without this, an interrupted build would leave the guard set and CreateChatList would
		// never run again.
		this.m_isCreateChatList = false;
	}

	private void OnEnable()
	{
		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();

		// Integer division keeps only the thousands group of the previous screen number: 2823 /
		// 1000 = 2, so the header hide and input slide are skipped, while 1500 / 1000 = 1 runs
		// them.
		int nOldScreenNo = SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo / 1000;

        if (nOldScreenNo != 2)
        {
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().gameObject.SetActive(false);
			StartCoroutine(this.HeaderHide());

			// Moves the screen by the header's height to take the space the header leaves.
			this.transform.SetPosY(this.transform.GetPosY() + header.GetHeight());

			float fPosY = -Configuration.DisplayToGame((float)Screen.height);

			FooterView footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
			footer.Hide();

			// The input root starts 100 units below the converted screen bottom and slides up to
			// it over 0.15 seconds, linearly in local space.
			this.m_rootInput.transform.SetPosY(fPosY - 100.0f);

			Hashtable table = new Hashtable();
			
			table.Add("y", -Configuration.DisplayToGame((float)Screen.height));
			table.Add("time", 0.15f);
			table.Add("isLocal", true);
			table.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(this.m_rootInput.gameObject, table);
        }

		base.OnEnable();

		GuildMenuChatGridItemParts.SetDefaultStampSize();

		this.SetupTitleBar(new TitleBarPrefab.OnClickCallback(this.OnClickReturn), new TitleBarPrefab.OnClickCallback(this.OnClickSetup), header.GetHeight());

		GuildData data = GuildDataManager.GetGuildData();
		// This is true only when guild data exists and its chat count is above zero. Null data
		// gives false.
		GuildDataManager.SetCallApiForGuildInfo(data != null ? data.m_uChatCount > 0 : false);

		// Each id is overwritten only when transfer data is present; otherwise the value from the
		// previous visit stays.
		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("trn_guild_id")) {
			this.m_trn_guild_id = (long)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("trn_guild_id", true);
		}

		if (SingletonMonoBehaviour<SceneManager>.Instance.IsTransferDataEnabled("trn_guild_id2")) {
			this.m_trn_guild_id2 = (long)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("trn_guild_id2", true);
		}

		StartCoroutine(this.OnInit());
	}

	private IEnumerator HeaderHide()
	{
		while (!SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().isOpen)
		{
			yield return null;
		}

		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		header.Hide();
	}
	
	/// <summary>
	/// Waits for every stamp atlas requested in PreviousInit, because the rows can show stamp
	/// sprites.
	/// </summary>
	private IEnumerator OnInit()
	{
		this.m_isLoadCompleate = false;

		List<ResourceRequestData> request_list = MasterStamp.GetRquestData();
		for (int i = 0; i < request_list.Count; i++)
		{
			ResourceRequestData data = request_list[i];
			while (!ResourceAtlas.IsLoadCompleate(data.m_uKey))
			{
				yield return null;
			}
		}

		this.m_fUpdateTime = 0.0f;
		// With the timer at 0, 0 - 0 is not above zero, so the first request fires at once instead
		// of after 3.5 seconds.
		this.OnApiGuildGetChat(0.0f);
		this.m_isLoadCompleate = true;

		this.m_lblInputArea.text = OokamiConst.GetInputTapHereText();
	}

	private void ScrollListInitiFinishCallback()
	{
		List<BaseListItemContainer> list = this.m_creator.GetListItems();

		if (list != null && list.Count > 1)
		{
			// Gives the last row 120 extra height, for example 200 becomes 320. Lists with zero or
			// one row are left untouched.
			int last = list.Count - 1;
			int panel_y_size = list[last].GetPanelHeight();
			list[last].SetPanelHeight(panel_y_size + 120);

			if (!this.m_creator.IsSetupAnim())
			{
				list[0].PlayAnim(0.0f);
			}
		}
	}

	/// <summary>
	/// Shrinks the list area by the header and footer heights combined, and starts loading the
	/// stamp atlases that OnInit waits for.
	/// </summary>
	public override void PreviousInit()
	{
		int size = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight() + SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().GetHeight();
		this.m_creator.AutoResize(-size, 110);

		ResourceAtlas.Request(MasterStamp.GetRquestData());
	}
	
	public override void ScreenIn(OnComplete _callback)
	{
		base.ScreenIn(_callback);

		HeaderView header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
		header.Hide();

		this.transform.SetPosY(this.transform.GetPosY() + header.GetHeight());

		float fPosY = -Configuration.DisplayToGame((float)Screen.height);
		
		FooterView footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
		footer.Hide();
		
		this.m_rootInput.transform.SetPosY(fPosY - 100.0f);
	}

	protected override void CompleteScreenInHandler(OnComplete _callback)
	{
		base.CompleteScreenInHandler(_callback);

		Hashtable table = new Hashtable();
		
		table.Add("y", -Configuration.DisplayToGame((float)Screen.height));
		table.Add("time", 0.15f);
		table.Add("isLocal", true);
		table.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(this.m_rootInput.gameObject, table);
	}

	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		this.ScreenTransitions(newScene, isHidden, false);
	}

	private long GetLastGuildChatId()
	{
		return this.m_lLastGuildChatId;
	}

	private void OnApiGuildGetChat(float deltaTime)
	{
		if (!this.m_isApiGuildGetChatEnable)
		{
			return;
		}

		// The countdown only runs while the gate is open, so it pauses during a request. At 3.5
		// seconds with about 0.016 seconds per frame, a request goes out roughly every 219 frames
		// of idle time.
		this.m_fUpdateTime -= deltaTime;

		if (this.m_fUpdateTime > 0.0f)
		{
			return;
		}

		// Closing the gate and resetting the timer before the request keeps Update from sending a
		// second request while one is pending.
		this.m_isApiGuildGetChatEnable = false;
		this.m_fUpdateTime = UPDATE_TIME;

		NetworkAPI_GuildGetChat chat_api = new NetworkAPI_GuildGetChat();
		chat_api.Run(GetLastGuildChatId(), (NetworkAPI_Base base_api) =>
		{
			if (base_api.IsError())
			{
				int index = base_api.GetErrorPopupIndex();
				// On error the gate stays closed. The wait runs on the SceneManager instance, so
				// it keeps going even if this screen is disabled, and it reopens polling only
				// after the error popup is gone.
				SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(this.CheckErrorPopUpOpen(index));
				return;
			}
			
			this.m_isApiGuildGetChatEnable = true;

			this.OnUpdate(chat_api.GetLastGuildChatId(), chat_api.GetActivityUserList(), chat_api.GetActivityChatList());
		}, m_trn_guild_id, m_trn_guild_id2);
	}

	private IEnumerator CheckErrorPopUpOpen(int index)
	{
		// Loops for as long as the popup instance for this index still exists.
		while (SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(index))
		{
			yield return null;
		}
		
		this.m_isApiGuildGetChatEnable = true;
	}

	private void OnApiCallbackSendChat(NetworkAPI_Base api)
	{
		// On failure the draft and its label are kept.
		if (api.IsError())
		{
			return;
		}

		this.m_strInputText = string.Empty;
		this.m_lblInputArea.text = string.Empty;

		// A successful send already returns the latest messages, so the next poll is pushed back
		// by a full interval.
		this.m_fUpdateTime = UPDATE_TIME;
		NetworkAPI_GuildSendChat send = api as NetworkAPI_GuildSendChat;
		this.OnUpdate(send.GetLastGuildChatId(), send.GetActivityUserList(), send.GetActivityChatList());
	}

	private void OnUpdate(long last_guild_chat_id, List<GuildActivityUserList> user_list, List<GuildActivityChatList> chat_list)
	{
		// Stale or repeated responses, where the id is not above the stored one, change nothing.
		if (this.m_lLastGuildChatId >= last_guild_chat_id)
		{
			return;
		}

		this.m_lLastGuildChatId = last_guild_chat_id;

		if (this.m_UserList == null)
		{
			this.m_UserList = new List<GuildActivityUserList>();
		}

		// New users are added only if their user id is not already stored. The incoming list is
		// emptied afterwards, including the caller's copy.
		for (int i = 0; i < user_list.Count; i++)
		{
			bool is_add = true;
			for (int j = 0; j < this.m_UserList.Count; j++)
			{
				if (this.m_UserList[j].m_UsrUserId == user_list[i].m_UsrUserId)
				{
					is_add = false;
					break;
				}
			}

			if (is_add)
			{
				this.m_UserList.Add(user_list[i]);
			}
			user_list[i] = null;
		}
		user_list.Clear();
		user_list = null;

		if (this.m_ChatList == null)
		{
			this.m_ChatList = new List<GuildActivityChatList>();
		}

		for (int i = chat_list.Count - 1; i >= 0; i--)
		{
			this.m_ChatList.Add(chat_list[i]);
		}
		if (this.m_ChatList.Count > int.MaxValue)
		{
			this.m_ChatList.RemoveRange(0, this.m_ChatList.Count - int.MaxValue);
		}
		// If a build is already running, this call returns without building.
		this.StartCoroutine(CreateChatList());
	}

	private IEnumerator CreateChatList()
	{
		if (this.m_isCreateChatList)
		{
			yield break;
		}
		this.m_isCreateChatList = true;

		List<GuildMenuChatGridItemParts.ChatData> chatdata_list = new List<GuildMenuChatGridItemParts.ChatData>();
		// Reads m_ChatList from the end and pairs each message with its user by id. The user is
		// null when no match is found. A stamp id of -1 means a plain text message with no sprite.
		for (int i = this.m_ChatList.Count - 1; i >= 0; i--)
		{
			GuildActivityChatList chat = this.m_ChatList[i];

			GuildActivityUserList user = null;
			for (int j = 0; j < this.m_UserList.Count; j++)
			{
				if (this.m_UserList[j].m_UsrUserId == chat.m_UsrUserId)
				{
					user = this.m_UserList[j];
					break;
				}
			}

			UIAtlas atlas = null;
			string sprite_name = string.Empty;
			int stamp_id = GuildDataManager.OnParseChatStampId(chat.m_strMessage);
			if (stamp_id != -1)
			{
				sprite_name = GuildDataManager.MakeChatStampSpriteName(stamp_id);
				atlas = GuildDataManager.GetChatStampAtlas(stamp_id);
			}

			bool isMyTalk = (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId == chat.m_UsrUserId);

			chatdata_list.Add(new GuildMenuChatGridItemParts.ChatData(isMyTalk, user, chat, sprite_name, atlas, -1, null));
		}
		CreateList<GuildMenuChatGridItemParts.ChatData>(chatdata_list, 1, null, this.OnTapGridItem);
		this.ChkNoItems(this.m_creator, null);

		// The guard is held until the creator finishes, so no second build starts while it is
		// still initializing.
		while (!this.m_creator.initFinish)
		{
			yield return null;
		}
		chatdata_list.Clear();
		chatdata_list = null;

		this.m_isCreateChatList = false;
	}

	private void OnTapGridItem(object obj)
	{
		GuildMenuChatGridItem item = obj as GuildMenuChatGridItem;
		// Reverses the display order. For example, with 5 stored messages, tapping row 0 selects
		// m_ChatList[4].
		int index = this.m_ChatList.Count - 1 - item.GetParentContainerIndex();
		GuildActivityChatList chat = this.m_ChatList[index];
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(
			TextGetter.Get("Guild_Chat_Probrem"),
			chat.m_strMessage + TextGetter.Get("Guild_Chat_Problem_Confimation"),
			() =>
			{
				NetworkAPI_GuildInvalidChat api = new NetworkAPI_GuildInvalidChat();
				// Reports the message by its chat id. The server's reply message is shown only on
				// success.
				api.Run(chat.m_TrnGuildChatId, (NetworkAPI_Base result) =>
				{
					if (!result.IsError()) {
						SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, api.GetMessage());
					}
				}, m_trn_guild_id, m_trn_guild_id2);
				return true;
			},
			BaseDialog.eTextAnchor.Center
		);
	}

	public override void ScreenOut(OnComplete _callback)
	{
		// The header is reactivated before Show because OnEnable may have deactivated it.
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().gameObject.SetActive(true);
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader().Show();
		SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().Show();

		base.ScreenOut(_callback);
	}

	public void OnClickReturn()
	{
		// Previous screens 2823 and 2824 return to the battle schedule; every other screen returns
		// to the guild menu.
		if (SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2823 || SingletonMonoBehaviour<SceneManager>.Instance.m_OldScreenNo == 2824) {
			OnTransitions(SceneManager.eScreenState.GuildMenuGuildBattleSchedule, true);
			return;
		}

		OnTransitions(SceneManager.eScreenState.GuildMenu, true);
	}

	public void OnClickSetup()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPhraseSetDialog(null);
	}

	public void OnClickInput()
	{
		this.m_InputDialogCode = SingletonMonoBehaviour<MenuManager>.Instance.ShowInputGuildBattlePopup(
			this.m_strInputText,
			(string text) =>
			{
				this.m_strInputText = text;

				// An empty submission restores the placeholder label and returns true without
				// sending anything.
				if (string.IsNullOrEmpty(text))
				{
					this.m_lblInputArea.text = OokamiConst.GetInputTapHereText();
				}
				else
				{
					// Text longer than the limit shows a warning and returns false, and nothing is
					// sent.
					if (text.Length > OokamiConst.GUILD_CHAT_MAX_LENGTH)
					{
						SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Chat_Over"));
						return false;
					}
					
					// The shout flag is read from the open popup instance, looked up by the code
					// saved when it was opened.
					InputGuildBattlePopup input_popup = (InputGuildBattlePopup)SingletonMonoBehaviour<MenuManager>.Instance.GetPopupInstance(this.m_InputDialogCode);
					bool is_shout = input_popup.IsShout();

					NetworkAPI_GuildSendChat api = new NetworkAPI_GuildSendChat();
					api.Run(text, GetLastGuildChatId(), is_shout, true, this.OnApiCallbackSendChat, this.m_trn_guild_id, this.m_trn_guild_id2);
				}
				return true;
			},
			(GuildChatStampDialog.eCategory category) =>
			{
				// The stamp and phrase buttons close this popup before opening their own dialogs.
				SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.m_InputDialogCode);
				this.OpenChatStampDialog(category);
			},
			(GuildChatStampDialog.eCategory category) =>
			{
				SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(this.m_InputDialogCode);
				this.OpenChatFixedPhraseDialog(category);
			},
			(object param) =>
			{
				// Cancelling saves the current text as a draft through OnClickClose.
				this.OnClickClose(param);
				return false;
			},
			true
		);
	}

	private void OpenChatStampDialog(GuildChatStampDialog.eCategory category)
	{
		// The chosen stamp's message is sent with the last chat id, and the reply goes through the
		// same callback used for text sends.
		GuildDataManager.OpenChatStampDialog(category, (GuildChatStampDialog.ResultData result_data) =>
		{
			NetworkAPI_GuildSendChat api = new NetworkAPI_GuildSendChat();
			api.Run(result_data.m_strMessage, GetLastGuildChatId(), this.OnApiCallbackSendChat, this.m_trn_guild_id, this.m_trn_guild_id2);
		});
	}

	private void OpenChatFixedPhraseDialog(GuildChatStampDialog.eCategory category)
	{
		GuildDataManager.OpenChatFixedPhraseDialog(category, (GuildChatFixedPhraseDialog.ResultData result_data) =>
		{
			NetworkAPI_GuildSendChat api = new NetworkAPI_GuildSendChat();
			api.Run(result_data.m_strMessage, GetLastGuildChatId(), this.OnApiCallbackSendChat, this.m_trn_guild_id, this.m_trn_guild_id2);
		});
	}

	private void OnClickClose(object param)
	{	
		InputTextDialog dialog = param as InputTextDialog;
		// Stores the dialog's current text so the next OnClickInput opens prefilled with it.
		this.m_strInputText = dialog.GetWriteMessage();
	}

	public void OnClickIcon()
	{
		OokamiSoundManager.PlaySeOk(0f);
		// Opens the stamp dialog at the category that was selected last time.
		this.OpenChatStampDialog(GuildDataManager.GetChatStampPrevSelectCategory());
	}

	public void OnClickFixedPhrase()
	{
		OokamiSoundManager.PlaySeOk(0f);
		this.OpenChatFixedPhraseDialog(GuildDataManager.GetChatFixedPhrasePrevSelectCategory());
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Chat");
	}

	public override string GetTitleBarRightButtonText()
	{
		return TextGetter.Get("Guild_Chat_Setup");
	}
}
