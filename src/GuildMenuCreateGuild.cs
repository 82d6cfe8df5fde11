using UnityEngine;

/// <summary>   ギルド新規作成画面.  </summary>
public class GuildMenuCreateGuild : OokamiBaseMenu
{
	/// <summary>   ギルド作成ボタンのラベル.  </summary>
	[SerializeField]
	private UILabel m_lblCreateBtn;

	/// <summary>   ギルド名が編集済みか.  </summary>
	private bool m_bGuildNameEdited = false;

	/// <summary>   Policy Code for using communication.  </summary>
	private int m_nPolicyCd = 0;

	/// <summary>   Join process Code for using communication.  </summary>
	private int m_nJoinProcessCd = 0;

	/// <summary>   Lv Limit Code for using communication.  </summary>
	private int m_nLvLimitCd = 0;

	/// <summary>   特殊文言ラベルリスト.  </summary>
	[SerializeField]
	private UILabel[] m_LabelList = new UILabel[(int)eLabelKind.Num];

	/// <summary>   文言番号IDですが置き換わる可能性のあるラベルリスト.  </summary>
	[SerializeField]
	private UILabel[] m_CommonLabelList = new UILabel[(int)eLabelKind.Num];

	/// <summary>   ラベル種別.  </summary>
	private enum eLabelKind
	{
		/// <summary>
		/// The values index both label arrays, and Num sizes them. The inspector order of both
		/// arrays must follow this enum.
		/// </summary>
		GuildName = 0,			// ギルド名
		GuildPolicy,			// ギルド方針
		GuildLvLimit,			// ギルド必要経験値
		GuildJoinProcess,		// ギルド加入方法

		Num
	}

	/// <summary>   起動.  </summary>
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GuildMenuCreateGuild);

		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add(2831);
		m_PreLoadList.Add(2800);
	}

	/// <summary>   開始.  </summary>
	private void Start()
	{
		OnInit();
	}

	/// <summary>   更新.  </summary>
	private void Update()
	{
		CheckSelfDelete();
	}

	/// <summary>   クリーンアップ.  </summary>
	private void OnDisable()
	{
	}

	/// <summary>   アクティブになった時の処理.  </summary>
	private void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);
	}

	/// <summary>   初期化処理.  </summary>
	private void OnInit()
	{
		// The create button only warns until a name has been entered through the edit dialog,
		// because the label starts out empty.
		m_bGuildNameEdited = false;

		// ラベル初期設定
		SetCommonLabel(eLabelKind.GuildName, TextGetter.Get("Guild_Create_GuildName"));
		SetCommonLabel(eLabelKind.GuildPolicy, TextGetter.Get("Guild_Create_GuildPolicy"));
		SetCommonLabel(eLabelKind.GuildLvLimit, TextGetter.Get("Guild_Create_Experience"));
		SetCommonLabel(eLabelKind.GuildJoinProcess, TextGetter.Get("Guild_Create_JoinProcess"));

		// These defaults are the first policy row, automatic join and level code 9. Level code 9
		// is the value the level list shows on its row 0.
		SetGuildPolicy(0);
		SetGuildJoinProcess(GuildDataManager.ConvertToJoinProcessIdxToCd(GuildDataManager.AUTO_JOIN_CD));
		SetGuildLvLimit(9);

		OokamiUtil.SetInputLabel(GetLabel(eLabelKind.GuildName), string.Empty);
		OokamiUtil.SetLabelM(m_lblCreateBtn, TextGetter.Get("Guild_Menu_BtnCreate"));
	}

	/// <summary>   共有ラベルを文言変更.  </summary>
	/// <param name="ekind">  ラベル番号.   </param>
	/// <param name="text">   ラベル描画文字 </param>
	private void SetCommonLabel(eLabelKind ekind, string text)
	{
		m_CommonLabelList[(int)ekind].text = text;
	}

	/// <summary>   Gets the label.  </summary>
	/// <returns>   泣き所文言ラベル.  </returns>
	/// <param name="ekind">  ラベル番号.   </param>
	private UILabel GetLabel(eLabelKind ekind)
	{
		return m_LabelList[(int)ekind];
	}

	/// <summary>   ラベルの設定.   </summary>
	/// <param name="eKind">  ラベル種別.   </param>
	/// <param name="text">   文面.  </param>
	private void SetText(eLabelKind eKind, string text)
	{
		GetLabel(eKind).text = text;
	}

	/// <summary>   現在設定されている名前文面取得.   </summary>
	/// <returns>   現在設定されている文面.  </returns>
	private string GetText(eLabelKind eKind)
	{
		return GetLabel(eKind).text;
	}

	/// <summary>   ギルド方針の選択.  </summary>
	/// <param name="nIdx">   idx.  </param>
	private bool SetGuildPolicy(int nIdx, string text = "")
	{
		// nIdxがcdとして渡された為繰り下げる
		m_nPolicyCd = GuildDataManager.ChangePolicyCd(nIdx + 1);
		SetText(eLabelKind.GuildPolicy, GuildDataManager.GetGuildPolicyText(m_nPolicyCd));

		return true;
	}

	/// <summary>   ギルド加入方法の選択.  </summary>
	/// <param name="nIdx">   idx.  </param>
	private bool SetGuildJoinProcess(int nIdx, string text = "")
	{
		m_nJoinProcessCd = GuildDataManager.ConvertToJoinProcessIdxToCd(nIdx);
		SetText(eLabelKind.GuildJoinProcess, GuildDataManager.GetGuildJoinProcessText(m_nJoinProcessCd));

		return true;
	}

	/// <summary>   ギルド最低経験値の選択のcalllback.  </summary>
	/// <param name="nIdx">   idx.  </param>
	private bool SetGuildLvLimitCallback(int nIdx, string result = "")
	{
		// The list dialog shows the level rows in a different order from the stored codes: row 0
		// maps to code 9 and row n maps to code n-1. For example, row 0 gives 9 and row 3 gives 2.
		--nIdx;
		if (nIdx == -1)
		{
			nIdx = 9;
		}

		return SetGuildLvLimit(nIdx, result);
	}

	/// <summary>   ギルド最低経験値の選択.  </summary>
	/// <param name="nIdx">   idx.  </param>
	private bool SetGuildLvLimit(int nIdx, string text = "")
	{
		m_nLvLimitCd = nIdx;
		SetText(eLabelKind.GuildLvLimit, GuildDataManager.GetGuildLvLimitText(m_nLvLimitCd));

		return true;
	}

	/// <summary>   ギルド作成 API合否確認.  </summary>
	/// <param name="api">addictional data.</param>
	private void onCallbackApiGuildCreate(NetworkAPI_Base api)
	{
		// エラー系は共通側でポップアップさせている
		if (api.IsError())
		{
			return;
		}

		// After success the popup shows the name from GuildDataManager, not the text in the label.
		GuildData GuildData = GuildDataManager.GetGuildData();
		MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
		mm.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Establishment")
								, GuildData.m_strName + TextGetter.Get("Guild_Created")
								, delegate ()
								{
									OnTransitionsGuildMenu();
									return true;
								}
								, null
								, BaseDialog.eTextAnchor.Center
								, false);
	}

	/// <summary>   ギルド脱退のAPIコールバック.  </summary>
	/// <param name="api">  ギルド結成情報リクエスト.   </param>
	private void OnApiCallbackToLeave(NetworkAPI_Base api)
	{
		if (api.IsError())
		{
			return;
		}

		// ギルド創立リクエスト	
		NetworkAPI_GuildCreate apiGuildCreate = new NetworkAPI_GuildCreate();
		// The name and codes are read when the leave succeeds, so they are the values on screen at
		// that moment.
		apiGuildCreate.Run(GetText(eLabelKind.GuildName), m_nPolicyCd, m_nJoinProcessCd, m_nLvLimitCd, onCallbackApiGuildCreateFromLeave);
	}

	/// <summary>   ギルド新規作成画面 API合否確認 脱退.  </summary>
	/// <param name="api">addictional data.</param>
	private void onCallbackApiGuildCreateFromLeave(NetworkAPI_Base api)
	{
		// エラー系は共通側でポップアップさせている
		if (api.IsError())
		{
			return;
		}

		GuildData GuildData = GuildDataManager.GetGuildData();
		MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
		mm.ShowPopupOneBtnPlane(TextGetter.Get("Guild_Establishment")
								, GuildData.m_strName + TextGetter.Get("Guild_Created")
								, delegate ()
								{
									OnTransitionsGuildMenu();
									return true;
								}
								, null
								, BaseDialog.eTextAnchor.Center
								, false);
	}

	/// <summary>   ギルドメニュー画面に遷移する.  </summary>
	private void OnTransitionsGuildMenu()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenu);
	}

	/// <summary>   戻るボタン.  </summary>
	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.GuildMenuGuildInformationOffice);
	}

	/// <summary>   新規ギルド作成ボタン押下時.  </summary>
	public void OnClickCreate()
	{
		OokamiSoundManager.PlaySeOk();

		// Only the edit flag is checked here. Whatever text the name dialog accepted is sent as
		// is.
		if (m_bGuildNameEdited == false)
		{
			// ポップアップ
			MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
			mm.ShowPopupOneBtnPlane(string.Empty
									, TextGetter.Get("Guild_Name_Caution")
									, null
									, null
									, BaseDialog.eTextAnchor.Center
									, false);
		}
		else
		{
			// ポップアップ
			MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
			string strResult = string.Empty;

			// 確認
			strResult += TextGetter.Get("Guild_Name") + "：[00FF00]"
				+ GetText(eLabelKind.GuildName) + "[-]" + "\n";
			strResult += TextGetter.Get("Guild_Policy") + "：[00FF00]"
				+ GuildDataManager.GetGuildPolicyText(m_nPolicyCd) + "[-]" + "\n";
			strResult += TextGetter.Get("Guild_LvLimit") + "：[00FF00]"
				+ GuildDataManager.GetGuildLvLimitText(m_nLvLimitCd) + "[-]" + "\n";
			strResult += TextGetter.Get("Guild_Approval") + TextGetter.Get("Guild_Setting")
				+ "：[00FF00]" + GuildDataManager.GetGuildJoinProcessText(m_nJoinProcessCd) + "[-]" + "\n\n";

			// The leave warning is added only for a player who is already in a guild. The OK
			// handler checks membership again when it runs.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild())
			{
				strResult += TextGetter.Get("Guild_Create_Confimation_FromLeave");

			}
			strResult += TextGetter.Get("Guild_Create_Confimation");

			mm.ShowPopupYesNoPlane(
							TextGetter.Get("Guild_Establishment"),
							strResult,
							delegate ()
							{
								// 現在のギルド状態確認
								if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsBelongGuild())
								{
									// 脱退リクエスト
									NetworkAPI_GuildLeave apiGuildLeave = new NetworkAPI_GuildLeave();
									// Creation waits for the leave callback. If the leave fails,
									// no create request is sent and the player stays on this
									// screen.
									apiGuildLeave.Run(OnApiCallbackToLeave);
								}
								else
								{
									// ギルド創立リクエスト
									NetworkAPI_GuildCreate api = new NetworkAPI_GuildCreate();
									api.Run(GetText(eLabelKind.GuildName), m_nPolicyCd, m_nJoinProcessCd, m_nLvLimitCd, onCallbackApiGuildCreate);
								}

								return true;
							}
							,
							BaseDialog.eTextAnchor.Center);
		}
	}

	/// <summary>   ギルド名を編集	押下時.  </summary>
	public void OnClickEditGuildName()
	{
		OokamiSoundManager.PlaySeOk();

		MenuManager MM = SingletonMonoBehaviour<MenuManager>.Instance;
		// The dialog opens blank until a name has been accepted once. After that it is prefilled
		// with the current name.
		MM.ShowGuildNameEdit(
			m_bGuildNameEdited == false ? string.Empty : GetText(eLabelKind.GuildName)
			, new InputTextDialog.Callback(
				(string text) =>
				{
					OokamiUtil.SetInputLabel(GetLabel(eLabelKind.GuildName), text);
					// The flag is set only after the dialog's callback returns a name, so
					// cancelling leaves creation blocked.
					m_bGuildNameEdited = true;
					return true;
				})
			, true);
	}

	/// <summary>   方針変更短押下時.  </summary>
	public void OnClickPolicy()
	{
		OokamiSoundManager.PlaySeOk();

		MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
		// The selected row is ChangePolicyCd(code) - 1, which undoes the "+1" that SetGuildPolicy
		// applies to the row index.
		mm.ShowPopupButtonListDialog(TextGetter.Get("Guild_Policy") + TextGetter.Get("Guild_Setting"), string.Empty, GuildDataManager.GetGuildPolicyTexts(),
			new ButtonListDialog.SelectCallback(SetGuildPolicy),
			GuildDataManager.ChangePolicyCd(m_nPolicyCd) - 1);
	}

	/// <summary>	最低経験値	押下時.  </summary>
	public void OnClickLvLimit()
	{
		OokamiSoundManager.PlaySeOk();

		MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
		// The starting row is the inverse of SetGuildLvLimitCallback: code 9 opens on row 0 and
		// code n opens on row n+1. Change both places together.
		mm.ShowPopupButtonListDialog(TextGetter.Get("Guild_LvLimit") + TextGetter.Get("Guild_Setting"), string.Empty, GuildDataManager.GetGuildLvLimit(),
			new ButtonListDialog.SelectCallback(SetGuildLvLimitCallback),
			(m_nLvLimitCd == 9 ? 0 : m_nLvLimitCd + 1));
	}

	/// <summary>   参加方式	押下時.  </summary>
	public void OnClickJoinProcess()
	{
		OokamiSoundManager.PlaySeOk();

		MenuManager mm = SingletonMonoBehaviour<MenuManager>.Instance;
		mm.ShowPopupButtonListDialog(TextGetter.Get("Guild_Approval") + TextGetter.Get("Guild_Setting"), string.Empty, GuildDataManager.GetGuildJoinProcessTexts(),
			new ButtonListDialog.SelectCallback(SetGuildJoinProcess),
			GuildDataManager.ConvertToJoinProcessCdToIdx(m_nJoinProcessCd));
	}

	/// <summary>   タイトルバーの文言取得.  </summary>
	/// <returns>   タイトル文言.  </returns>
	public override string GetTitleBarText()
	{
		return TextGetter.Get("Guild_Create");
	}
}
