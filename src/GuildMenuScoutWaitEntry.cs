/*
 * Lets the player register for scout waiting, block scouting, lift a block, and set a hoped-for
 * guild policy and a comment. Each time the screen is enabled, OnInit reads a policy code from
 * transfer data and fetches the player's profile asynchronously. On success, the comment and
 * status are stored and SettingLabelsAndButtons fills in the labels. The entry and block buttons
 * first write the new status into m_scoutProfileStatus, then send it with the comment and policy
 * code. The update callback reads that same field to pick its popup message, then returns to the
 * office screen.
 */
using System;
using UnityEngine;

/// <summary>
/// スカウト待ち登録
/// </summary>
public class GuildMenuScoutWaitEntry : OokamiBaseMenu
{
	/// <summary>
	/// This tag is shared by SetTransferData and OnInit.
	/// </summary>
	private static readonly string TRANSFER_DATA_TAG = "GuildMenuScoutWaitEntry";

	//
	// データ引き渡しをする際は以下の様にセットする
	//
	public static void SetTransferData(TransferData data)
	{
		SceneManager.Instance.SetTransferData(TRANSFER_DATA_TAG, data);
	}

	//
	// 文言ラベル
	//
	private enum eLabelKind 
	{
		/// <summary>
		/// Values index m_LabelList, so the inspector array must follow this order. Num sizes that
		/// array.
		/// </summary>
		CommentConfig = 0,
		HopePolicyCd,
		ScoutProfileStatusCd,
		BtnLblScoutEntry,
		BtnLblScoutBlock,
		Num
	}

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuScoutWaitEntry);
		
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	void Start()
	{
	}

	void Update()
	{
		CheckSelfDelete();
	}

	void OnDisable()
	{
	}

	void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		// Runs on every enable, so the profile is fetched again each time the screen is shown.
		OnInit();
	}

	//------------------------------------------------------------------
	//初期化
	//------------------------------------------------------------------
	private void OnInit()
	{
		// ページ
		m_nPage = 0;

        // ギルド希望方針コード
		TransferData transfer_data = SceneManager.Instance.GetTransferData(TRANSFER_DATA_TAG,true) as TransferData;
		if(transfer_data != null){
			// A code from transfer data is used as is. Without one, SetGuildHopePolicy(0) passes 0
			// through ChangePolicyCd first.
			SetGuildHopePolicyInit(transfer_data.m_nHopePolicyCd);
		}else{
		    SetGuildHopePolicy(0);
        }

		// スカウト待ち登録ステータス
		NetworkAPI_UserProfile api = new NetworkAPI_UserProfile();
    	// Both callbacks run later. Labels keep their earlier text until the success callback
    	// runs, and the failure callback does nothing.
    	api.Run( PlayerManager.Instance.GetMyData().UserId,
    		delegate
    		{
    			// コメント設定
    			m_commentConfig = api.GetUserData().m_GuildScoutComment;
    			// スカウト待ち登録ステータス
    			m_scoutProfileStatus = api.GetUserData().m_ScoutProfileStatus;
    			//コメント設定とボタンコントローラ
    			SettingLabelsAndButtons();
    		},
    		delegate
    		{
    		});
	}
	
	//ラベルよう
	private UILabel GetLabel(eLabelKind ekind)
	{
		// The enum value is cast to an array index. Num is a size, not a label.
		return m_LabelList[(int) ekind];
	}
	
	private void SetText(eLabelKind eKind, string text)
	{
		GetLabel(eKind).text = text;
	}
	
	private string GetText(eLabelKind eKind)
	{
		return GetLabel(eKind).text;
	}
	
	//------------------------------------------------------------------
	//ギルド希望方針
	//------------------------------------------------------------------
	private bool SetGuildHopePolicyInit(int nIdx, string result="")
	{
		string text = GetTextNone();
		
		m_nHopePolicyCd = nIdx;
		// A code of 0 or less shows the "none" text and stores 9. For example, 0 gives the none
		// text and code 9, and 3 gives GetGuildPolicyText(3) and code 3.
		if( m_nHopePolicyCd > 0)
		{
			text = GuildDataManager.GetGuildPolicyText(nIdx);
		}else{
			m_nHopePolicyCd = 9;
		}
		
		SetText((eLabelKind) eLabelKind.HopePolicyCd, text);
		
		return true;
	}

	private bool SetGuildHopePolicy(int nIdx, string result="")
	{
		string text = GetTextNone();
		// Used as the dialog callback, so the index it gets is converted with ChangePolicyCd
		// before the same positive-or-9 rule applies.
		nIdx = GuildDataManager.ChangePolicyCd(nIdx);
		m_nHopePolicyCd = nIdx;
		if( m_nHopePolicyCd > 0)
		{
			text = GuildDataManager.GetGuildPolicyText(nIdx);
		}else{
			m_nHopePolicyCd = 9;
		}
		
		SetText((eLabelKind) eLabelKind.HopePolicyCd, text);
		
		return true;
	}

	private string GetTextNone()
	{
		return TextGetter.Get("Guild_Menu_Setting_Text_None");
	}

	//ボタンアクション
	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice, true);
	}

	public void OnClickGuildName()
	{
		 OokamiSoundManager.PlaySeOk();
		 MenuManager.Instance.ShowScoutCommentEdit(m_commentConfig,(string text)=>{
		 	// The comment is read back from the label so m_commentConfig matches what the label
		 	// shows.
		 	OokamiUtil.SetInputLabel(GetLabel(eLabelKind.CommentConfig),text);
		 	m_commentConfig = GetLabel(eLabelKind.CommentConfig).text;
		 	return true;
		},false);
	}
	
	private string[] MakeButtonTexts(string[] texts)
	{
		// The "none" text is put first, so dialog index 0 means none and policy text i sits at i +
		// 1. For example, 3 policy texts give 4 buttons.
		string[] buttonTexts = new string[texts.Length + 1];
		
		buttonTexts[0] = GetTextNone();
		for (int i = 0; i < texts.Length; ++i)
		{
			buttonTexts[i + 1] = texts[i];
		}
		
		return buttonTexts;
	}
	
	public void OnClickGuildPolicy()
	{
		 OokamiSoundManager.PlaySeOk();
		MenuManager.Instance.ShowPopupButtonListDialog(			// ボタンリストダイアログの表示
		TextGetter.Get("Guild_Policy_Popup_Title"),			// ダイアログタイトル
		string.Empty,											// ミニメッセージ
		MakeButtonTexts(GuildDataManager.GetGuildPolicyTexts()),// 方針リストの全要素
		SetGuildHopePolicy,										// コールバックメソッド
		m_nHopePolicyCd<0? 0:GuildDataManager.ChangePolicyCd(m_nHopePolicyCd),// カーソル初期位置インデックス
		-1,														// 要素0と1の間の空白領域
		false															// 要素最後に「もどる」要素追加フラグ
		);
	}

	public void OnClickEntry()
	{
		// While the label still shows the "tap here" placeholder, an empty comment is sent instead
		// of the placeholder text.
		if( GetText(eLabelKind.CommentConfig) != TextGetter.Get(TextGetter.eTag.Common_InputTapHere)){
			var api = new NetworkAPI_UserScoutProfileUpdate();
			string scout_comment_config = GetText(eLabelKind.CommentConfig);
			// The status is set before the request because the callback reads it to choose its
			// message.
			m_scoutProfileStatus = (int)UserDetailData.eScoutProfileStatus.REGISTERED;

			api.Run(scout_comment_config, m_nHopePolicyCd, m_scoutProfileStatus, onCallbackApiUserScoutProfileUpdate);
		}else{
			m_scoutProfileStatus = (int)UserDetailData.eScoutProfileStatus.REGISTERED;
			var api = new NetworkAPI_UserScoutProfileUpdate();
			api.Run(string.Empty, m_nHopePolicyCd, m_scoutProfileStatus, onCallbackApiUserScoutProfileUpdate);
		}
	}

	public void OnClickBlock()
	{
		// ブロックに変更かブロック解除に変更
		if( m_scoutProfileStatus == (int)UserDetailData.eScoutProfileStatus.BLOCK){
			m_scoutProfileStatus = (int)UserDetailData.eScoutProfileStatus.UNREGISTERED;
		}else{
			m_scoutProfileStatus = (int)UserDetailData.eScoutProfileStatus.BLOCK;
		}

		var api = new NetworkAPI_UserScoutProfileUpdate();
		api.Run(string.Empty, m_nHopePolicyCd, m_scoutProfileStatus, onCallbackApiUserScoutProfileUpdate);
	}

	private void onCallbackApiUserScoutProfileUpdate(NetworkAPI_Base api)
	{
		// On error, no popup is shown and the screen stays.
		if( api.IsError()) return;

		// The message depends on the status set before the request, not on the response. A status
		// matching none of the branches leaves the message empty.
		var res_status = (UserDetailData.eScoutProfileStatus)m_scoutProfileStatus;

		string message = string.Empty;
		if( res_status == UserDetailData.eScoutProfileStatus.UNREGISTERED ){
			// スカウト待ち登録解除
			message = TextGetter.Get("Guild_Menu_ScoutWaitEntry_EntryBlockUnLock_Popup_Message");
		}else if( res_status == UserDetailData.eScoutProfileStatus.REGISTERED ){
			// スカウト待ち登録のみ成功
			message = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Entry_Popup_Message");
		}else if (res_status == UserDetailData.eScoutProfileStatus.BLOCK){
			// ブロック
			message = TextGetter.Get("Guild_Menu_ScoutWaitEntry_EntryBlock_Popup_Message");
		}else if (res_status == UserDetailData.eScoutProfileStatus.EXPIRED){
			// 期限切れ
			message = "スカウト待ち登録が期限切れです。";
		}

		MenuManager.Instance.ShowPopupOneBtnPlane("",  message, ()=>{
			// Closing the popup returns to the office screen.
			ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice, true);
			return true;
		});
	}

    //ボタンコントローラ
    private void SettingLabelsAndButtons()
    {
    	// Each known status sets the comment label, the status label and both button labels. A
    	// status matching no branch leaves them unchanged.
    	if( m_scoutProfileStatus == (int)UserDetailData.eScoutProfileStatus.UNREGISTERED){
	    	//スカウト待ち登録ステータス
    		m_btnScoutBlock.isEnabled = true;
	    	//コメント設定
	    	GetLabel(eLabelKind.CommentConfig).text   = TextGetter.Get(TextGetter.eTag.Common_InputTapHere);
	    	//プレイヤーステータス
	    	OokamiUtil.SetLabelOutlineL(GetLabel(eLabelKind.ScoutProfileStatusCd),  TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutProfileStatu_ScoutUnRegistered"), UtilColor.White, UtilColor.BuleOutLine);
	    
	    	//エントリー
	    	GetLabel(eLabelKind.BtnLblScoutEntry).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_Entry");
	    	GetLabel(eLabelKind.BtnLblScoutBlock).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutBlock_Block");
        }else if( m_scoutProfileStatus == (int)UserDetailData.eScoutProfileStatus.REGISTERED){
        	//登録済み
	    	m_btnScoutBlock.isEnabled = true;
	    	//コメント設定
	    	GetLabel(eLabelKind.CommentConfig).text     = (m_commentConfig == string.Empty)? TextGetter.Get(TextGetter.eTag.Common_InputTapHere) : m_commentConfig;
	    	//プレイヤーステータス
	    	OokamiUtil.SetLabelOutlineL(GetLabel(eLabelKind.ScoutProfileStatusCd),  TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutProfileStatu_ScoutEntry"), UtilColor.White, UtilColor.BuleOutLine);
	    	//再登録
	    	GetLabel(eLabelKind.BtnLblScoutEntry).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ReEntry");
	    	GetLabel(eLabelKind.BtnLblScoutBlock).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutBlock_Block");
	    }else if (m_scoutProfileStatus == (int)UserDetailData.eScoutProfileStatus.BLOCK){
        	//スカウト待ち拒否中
        	m_btnScoutBlock.isEnabled = true;
	    	//コメント設定
	    	GetLabel(eLabelKind.CommentConfig).text     = TextGetter.Get(TextGetter.eTag.Common_InputTapHere);
	    	//プレイヤーステータス
	    	OokamiUtil.SetLabelOutlineL(GetLabel(eLabelKind.ScoutProfileStatusCd),  TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutProfileStatu_ScoutBlock"), UtilColor.Red, UtilColor.RedOutLine);
	    	//登録
	    	GetLabel(eLabelKind.BtnLblScoutEntry).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_Entry");
	    	GetLabel(eLabelKind.BtnLblScoutBlock).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutBlock_UnLock");
        }else if (m_scoutProfileStatus == (int)UserDetailData.eScoutProfileStatus.EXPIRED){
        	//期限切れ
        	m_btnScoutBlock.isEnabled = true;
	    	//コメント設定
	    	GetLabel(eLabelKind.CommentConfig).text     = m_commentConfig;
	    	//プレイヤーステータス
	    	OokamiUtil.SetLabelOutlineL(GetLabel(eLabelKind.ScoutProfileStatusCd),  TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutProfileStatu_ScoutUnRegistered"), UtilColor.White, UtilColor.BuleOutLine);
	    	//エントリー
	    	GetLabel(eLabelKind.BtnLblScoutEntry).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_Entry");
	    	GetLabel(eLabelKind.BtnLblScoutBlock).text  = TextGetter.Get("Guild_Menu_ScoutWaitEntry_Button_Label_ScoutBlock_Block");
        	SetText(eLabelKind.CommentConfig, m_commentConfig);
        }
    }

	/// <summary>
	/// Filled in the inspector and indexed by eLabelKind.
	/// </summary>
	[SerializeField]
	private UILabel[] m_LabelList = new UILabel[(int) eLabelKind.Num];
	
	[SerializeField]
	UILabel m_lblDescVaildTimeLimit = new UILabel();
	
	[SerializeField]
	private UIButton m_btnScoutEntry;
	

	[SerializeField]
	private UIButton m_btnScoutBlock;
	
	private int m_nPage;
	private int m_nCommentConfig;
	private int m_nHopePolicyCd;
	/// <summary>
	/// Set from the profile response, overwritten by the button handlers before each update, and
	/// read by the update callback.
	/// </summary>
	private int m_scoutProfileStatus;
	private string m_commentConfig;

	//------------------------------------------------------------------
	// データの受け渡し用クラス
	//------------------------------------------------------------------
	public class TransferData
	{
		/// <summary>
		/// Holds a comment and a policy code. OnInit reads only the policy code.
		/// </summary>
		public TransferData(string commentConfig, int hopePolicyCd)
		{
			m_nCommentConfig = commentConfig;
			m_nHopePolicyCd = hopePolicyCd;
		}

		public string m_nCommentConfig { get; private set; }
		public int m_nHopePolicyCd { get; private set; }
	}
	
	private static Action<NetworkAPI_Base> awl;

	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Menu_ScoutWaitEntry_Title");
	}
}
