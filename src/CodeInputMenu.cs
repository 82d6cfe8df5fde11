/*
 * Screen for entering a campaign code and sending it to the server, alongside a banner image
 * downloaded from the player's invite data. Start begins the banner download, and a failed
 * download sets a flag that makes banner taps do nothing. SetInput copies the label text into
 * m_InputText, which OnClickSendCode sends through the campaign-receive API. A successful send
 * moves to the other-menu screen, and OnDestroy frees the downloaded texture.
 */
using UnityEngine;
using System.Collections;

public class CodeInputMenu : OokamiBaseMenu
{
	#region メンバ変数
	[SerializeField]
	private UILabel m_Inputlbl;
	[SerializeField]
	private UIInput m_InputObj;
	[SerializeField]
	private UITexture m_MaterialObj;

	string m_InputText;
	private Texture2D m_Texture = null;
	private bool isError = false;
	#endregion

	#region Unity関数
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.OtherInputCodeMenu);

		//プリロード登録
		m_PreLoadList.Add(m_ScreenNo);
		//マップイート:2600,RewardCodeMenu画面のみにシーン内で利用するUIParts：2612
		//入力して送信後、成功したらRewardCodeMenu画面へシーン遷移するため、RewardCodeMenu画面を先読みしておく
		m_PreLoadList.Add((int)SceneManager.eScreenState.OtherMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.OtherEtcMenu);
	}

	void Start()
	{
		StartCoroutine(SetTexture(PlayerManager.Instance.GetMyData().m_InviteData.m_ImgPath));
	}

	void OnEnable()
	{
		base.OnEnable();

		// Each enable resets the shown input to one empty line with a URL-style keyboard.
		m_InputObj.label.maxLineCount = 1;
		OokamiUtil.SetInputLabel(m_InputObj.label, string.Empty);
		m_InputObj.keyboardType = UIInput.KeyboardType.URL;

		SetupTitleBar(OnClickReturn);
	}

	void OnDestroy()
	{
		ReleaseTexture();
	}
	#endregion

	#region イベント通知用関数
	private IEnumerator SetTexture(string url)
	{
		// Destroys any earlier texture first so that a repeated download does not leave the old
		// Texture2D behind.
		ReleaseTexture();

		using (WWW www = new WWW(url))
		{
			yield return www;
			if (www != null && www.error == null)
			{
				this.m_Texture = www.textureNonReadable;
			}
			else
			{
				//対象の申込ページが見つかりませんでした。
				isError = true;
			}
		}

		// This runs after the using block in both outcomes, so a failed download leaves the banner
		// with no texture.
		m_MaterialObj.mainTexture = this.m_Texture;
	}

	private void ReleaseTexture()
	{
		if (this.m_Texture != null)
		{
			Object.Destroy(this.m_Texture);
			this.m_Texture = null;
		}

		m_MaterialObj.mainTexture = null;
	}
	#endregion

	#region UI関数
	public void OnClickBanner()
	{
		OokamiSoundManager.PlaySeOk();

		if (isError)
		{
			return;
		}

		ApplicationLayerManager.OpenUrlMenu(PlayerManager.Instance.GetMyData().m_InviteData.m_URL, PlayerManager.Instance.GetMyData().m_InviteData.m_URL);
	}

	public void OnClickSendCode()
	{
		OokamiSoundManager.PlaySeOk();

		// Nothing is sent while m_InputText is null or empty, which holds until SetInput has
		// copied non-empty text.
		if (!string.IsNullOrEmpty(m_InputText))
		{
			NetworkAPI_CampaignReceive api = new NetworkAPI_CampaignReceive();
			api.Run(m_InputText, OnApiCallbackCampaignReceive);
		}
	}
	private void OnApiCallbackCampaignReceive(NetworkAPI_Base api)
	{
		// On an API error the screen does not transition.
		if (api.IsError())
		{
			return;
		}

		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}

	public void SetInput()
	{
		this.SetInputText(m_Inputlbl.text);
	}

	void SetInputText(string str)
	{
		m_InputText = str;
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		//その他画面開始に戻る
		ScreenTransitions(SceneManager.eScreenState.OtherEtcMenu);
	}
	#endregion

	#region BaseMenuのオーバーライド関数
	public override string GetTitleBarText()
	{
		return TextGetter.Get("CodeInputMenu_Title");
	}
	#endregion
}
