/*
 * Shows the fixed phrase list and lets the user edit one phrase at a time or reset them all. On
 * enable, a coroutine waits for MasterBattleFixedPhrase to finish reading. It turns each entry
 * into an InitData holding its id and message and passes these to CreateList, with OnTapItem as
 * the tap handler. A tap opens an input popup whose callback checks the text, updates the item's
 * label and saves through SaveFixedPhraseMessage. A reset rebuilds the whole list inside the
 * callback given to ResetUserFixedPhrase and scrolls back to the top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// [Ookami] 定型文設定メニュー
/// </summary>
public class GuildMenuFixedPhraseSettingMenu : OokamiBaseMenu
{
    /// <summary>
    /// Extra height added on top of the footer height in the second AutoResize argument in
    /// PreviousInit.
    /// </summary>
    private const int CONST_CLEATOR_SCROLL_BAR_MARGIN = 110;

	/// <summary> 定型文入力最大文字数 </summary>
	public const int PHRASE_INPUT_MAX = 11;

	# region シリアライズフィールド
    /// <summary> 下に位置するコンポーネントを持つオブジェクト </summary>
    [SerializeField]
    GameObject m_bottomLayout = null;
    /// <summary> シーンに保持させているスクロールバー </summary>
    [SerializeField]
    UIScrollBar m_scrollBar = null;
    # endregion

	/// <summary>
	/// Snapshot of the user's saved phrases, taken again each time the list is built or reset;
	/// nothing in this class reads it.
	/// </summary>
	public MasterBattleFixedPhraseUser.Data[] userFixedPhrase;

	#region Unity functions
	void Awake()
	{
		//画面セット
		SetScreenNo(SceneManager.eScreenState.GuildMenuFixedPhraseSettingMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add( 2601 );
		m_PreLoadList.Add( 2600 );
		m_PreLoadList.Add( (int)SceneManager.eScreenState.GuildMenuChat );
		// The offset is the negated difference of the clipping size's y and w, taken once in
		// Awake; a larger y moves the layout further down.
		m_bottomLayout.transform.localPosition = new Vector3(0, -(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().y - SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetClippingSize().w), 0);	//フッターの高さ分の位置にする。ウィンドウ2802と重ねる
	}

	void Start()
	{
		BaseMenuStart();
	}

	void OnEnable()
	{
        base.OnEnable();

        //タイトルバー初期化
        SetupTitleBar( OnClickReturn, OnClickStamp );
        // Started on the SceneManager rather than on this component, so deactivating this object
        // does not stop the coroutine while the master data is still loading.
        SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(CreateFixedPhraseList());
	}
	#endregion

    /// <summary>
	/// 初回リスト作成
	/// </summary>
    IEnumerator CreateFixedPhraseList()
    {
        //Master準備完了を待つ
        while (!MasterBattleFixedPhrase.IsReadCompleta() && !MasterBattleFixedPhrase.IsError())
        {
            // Polls once per frame until reading completes or fails.
            yield return null;
        }
        if ( MasterBattleFixedPhrase.IsError() )
        {
            // On error no items are built, so the list keeps whatever it showed before.
            yield break;
        }

        userFixedPhrase = MasterBattleFixedPhraseUser.ToArray();
        MasterBattleFixedPhrase.Data[] phraseArray = MasterBattleFixedPhrase.ArraySam();

        List<GuildMenuFixedPhraseSettingMenuGridItem.InitData> data_list = new List<GuildMenuFixedPhraseSettingMenuGridItem.InitData>();
        for (int j = 0; j < phraseArray.Length; j++)
        {
            MasterBattleFixedPhrase.Data phrase_info = phraseArray[j];
            GuildMenuFixedPhraseSettingMenuGridItem.InitData itemInitData = new GuildMenuFixedPhraseSettingMenuGridItem.InitData(phrase_info.mst_phrase_id, phrase_info.message);
            data_list.Add(itemInitData);
        }

        // Each row's tap reaches OnTapItem with the grid item itself as the object parameter.
        CreateList(data_list, 1, OnTapItem);
    }

    private void OnTapItem(object param)
    {
        GuildMenuFixedPhraseSettingMenuGridItem item = param as GuildMenuFixedPhraseSettingMenuGridItem;
        // GetParameter returns the boxed id taken from InitData, so this cast assumes every row is
        // a GuildMenuFixedPhraseSettingMenuGridItem.
        int id = (int)item.GetParameter();
        string message = item.GetMessage();

        // The callback checks in this order: empty text, then length, then unchanged text. Only
        // text that passes all three and differs from the current label is written to the item and
        // saved. For example, confirming the same text returns true without calling
        // SaveFixedPhraseMessage.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowInputPopup(TextGetter.Get("Guild_Menu_Fixed_Phrase_Edit_Title")
            , TextGetter.Get("Guild_Menu_Fixed_Phrase_Edit_Text")
            , TextGetter.Get("Guild_Menu_Fixed_Phrase_Edit_Caution")
            , message
            , TextGetter.Get("Guild_Menu_Fixed_Phrase_Edit_Button")
            , (string text) => {
				//空チェック
                if (string.IsNullOrEmpty( text ) )
				{
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Menu_Fixed_Phrase_Error_Empty"));
					return false;
				}
				//文字数チェック
                if (text.GetLengthZenkau() > PHRASE_INPUT_MAX)
				{
                    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Menu_Fixed_Phrase_Error_Max_Over"));
					return false;
				}
				//変更してないなら何もしない
                if (message == text)
				{
					return true;
				}

				//適用
				message = text;

				//表示してる文字を変更
                item.SetMessage(message);
	
				//定型文を保存
                SaveFixedPhraseMessage(id, message);

				return true;
            }
            , PHRASE_INPUT_MAX
            , true
            , OokamiUtil.eInputOption.RemoveAll);
    }

	/// <summary>
	/// 初期化押下
	/// </summary>
	public void OnTapReset()
	{
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("Guild_Menu_Fixed_Phrase_Clear_Title")
            , TextGetter.Get("Guild_Menu_Fixed_Phrase_Clear_Text")
            , ResetCallback);
	}

	bool ResetCallback()
	{
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// The list is rebuilt only inside the completion callback given to ResetUserFixedPhrase;
		// ResetCallback itself returns true straight away.
		List<MasterBattleFixedPhraseUser.Data>  response = myData.ResetUserFixedPhrase(()=>
		{
			//リストを全削除
			ClearChildListAll();

			//ユーザーセット再取得
            userFixedPhrase = MasterBattleFixedPhraseUser.ToArray();

            // Release then Create rebuilds the master cache before ArraySam is read for the new
            // rows, the same sequence SaveFixedPhraseMessage uses.
            MasterBattleFixedPhrase.Release();
            MasterBattleFixedPhrase.Create();
            MasterBattleFixedPhrase.Data[] phraseArray = MasterBattleFixedPhrase.ArraySam();

            List<GuildMenuFixedPhraseSettingMenuGridItem.InitData> data_list = new List<GuildMenuFixedPhraseSettingMenuGridItem.InitData>();
            for (int j = 0; j < phraseArray.Length; j++)
            {
                MasterBattleFixedPhrase.Data phrase_info = phraseArray[j];
                data_list.Add(new GuildMenuFixedPhraseSettingMenuGridItem.InitData(phrase_info.mst_phrase_id, phrase_info.message));
            }
            CreateList(data_list, 1, OnTapItem);

            // Setting the value to 0 after CreateList brings the rebuilt list back to its first
            // row.
            m_scrollBar.value = 0.0f;		//必ず先頭へ
		
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, TextGetter.Get("Guild_Menu_Fixed_Phrase_Clear_End_Text"));
		});

		return true;
	}

	public override void PreviousInit()
	{
		int bottom = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter().GetHeight();
		// For example, a footer 100 high gives AutoResize(-100, 210).
		m_creator.AutoResize(-bottom, bottom + CONST_CLEATOR_SCROLL_BAR_MARGIN);
	}

	public override string GetTitleBarText()
	{
		return TextGetter.Get( "Guild_Menu_Header_Title_Setup_Fixed_Phrase" );
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		// The stored value is unboxed to int and then cast to the screen enum, so it must have
		// been stored as an int.
		int oldScreenNo = (int)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("oldScreenNo", true);
		ScreenTransitions((SceneManager.eScreenState)oldScreenNo );
	}

    public void OnClickChat()
    {
		OokamiSoundManager.PlaySeOk();

        ScreenTransitions(SceneManager.eScreenState.GuildMenuChatStampSetupMenu);
    }

    private void OnClickStamp()
    {
        //スタンプに遷移
        OokamiSoundManager.PlaySeOk();
        // SetupTitleBar wires this method to the right title bar button, whose label comes from
        // GetTitleBarRightButtonText; OnClickChat goes to the same screen.
        ScreenTransitions(SceneManager.eScreenState.GuildMenuChatStampSetupMenu);
    }

    public override string GetTitleBarRightButtonText()
    {
        return TextGetter.Get("Guild_Menu_Sub_Button_Stamp");
    }

	//定型文の保存
	void SaveFixedPhraseMessage(int mst_phrase_id, string message)
	{
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// The edit is first sent to the player's data, and then the cache is rebuilt and patched.
		List<MasterBattleFixedPhraseUser.Data>  response = myData.SetUserFixedPhrase(mst_phrase_id, message);

		// リソースの破棄と直接メモリ更新
        MasterBattleFixedPhrase.Release();
        MasterBattleFixedPhrase.Create();
        MasterBattleFixedPhrase.Data[] phrase_data = MasterBattleFixedPhrase.ArraySam();

        // The loop has no break, so every entry with a matching id gets the new message, even if
        // Create loaded something else.
        for (int i = 0; i < phrase_data.LongLength; i++)
		{
			if( mst_phrase_id == phrase_data[i].mst_phrase_id )
			{
				phrase_data[i].SetMessage( message );
			}
		}
	}
}
