/*
 * Profile edit screen. It fetches the player's own profile before opening, shows it through a
 * UserDetail instance and two input fields, and sends name and comment updates. PreActions must
 * succeed first, because OnEnable reads m_UserData. The grade and thumbnail buttons move to other
 * screens; the thumbnail button first passes the loaded profile through OtherThumbnailSetting's
 * transfer data.
 */
using UnityEngine;

/// <summary>
/// プロフィール_編集画面。自分のプロフィールを取得して表示し、名前とコメントを更新する。
/// 称号の変更（OtherProfileEditGradeMenu）とサムネイルの設定（OtherThumbnailSetting）へ進み、そこから戻ってくる。
/// </summary>
public class OtherProfileMenu : OokamiBaseMenu
{
	#region SerializedMember
	[SerializeField] private UserDetail m_PrefabUserDetail;	//!< プロフィール表示
	[SerializeField] private UIInput m_InputName;			//!< 名前の入力
	[SerializeField] private UIInput m_InputComment;		//!< コメントの入力
	#endregion //SerializedMember

	private UserDetail m_UserDetail;
	private UserDetailData m_UserData;

	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.OtherProfileMenu);
		m_PreLoadList.Add(m_ScreenNo);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		SetupTitleBar(OnClickReturn);

		// Created only on the first enable; later enables reinitialize the same instance with the
		// freshly loaded data.
		if (m_UserDetail == null)
		{
			m_UserDetail = UnityEngine.Object.Instantiate(m_PrefabUserDetail) as UserDetail;
			m_UserDetail.transform.AttachParent(GetRootMenuObj());
		}
		m_UserDetail.Initialize(m_UserData);
		m_InputName.value = m_UserData.m_UserName;
		m_InputComment.value = m_UserData.m_UserComment;
	}

	/// <summary>
	/// 遷移前に自分のプロフィールを取得する
	/// </summary>
	protected override void PreActions()
	{
		NetworkAPI_UserProfile api = new NetworkAPI_UserProfile();
		api.Run(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId, (result) =>
		{
			m_UserData = api.GetUserData();
			m_PreActionCallback(true);
		}, (result) => m_PreActionCallback(false));
	}

	/// <summary>
	/// 名前とコメントを更新する
	/// </summary>
	public void OnClickSave()
	{
		OokamiSoundManager.PlaySeOk();
		// 名前が空なら送らない
		if (string.IsNullOrEmpty(m_InputName.value))
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(string.Empty, OokamiConst.GetUserNameEditNoneError());
			return;
		}
		// An empty comment is still sent; only the name is required.
		new NetworkAPI_ProfileUpdate().Run(m_InputName.value, m_InputComment.value, null);
	}

	// 称号の変更
	public void OnClickAchievement()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.OtherProfileEditGradeMenu);
	}

	// サムネイルの設定
	public void OnClickThumbnail()
	{
		OokamiSoundManager.PlaySeOk();
		// The current profile is handed over before the transition, so the thumbnail screen starts
		// from it.
		OtherThumbnailSetting.SetTransferData(new OtherThumbnailSetting.TransferData(m_UserData));
		ScreenTransitions(SceneManager.eScreenState.OtherThumbnailSetting);
	}

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeCancel();
		ScreenTransitions(SceneManager.eScreenState.OtherMenu);
	}
}
