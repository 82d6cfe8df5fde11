/*
 * Shows another player's profile and puts a follow check in front of every screen change.
 * PreActions reads a "TargetUserID" transfer value and, when it is present, fetches the profile
 * from the server, reporting success or failure through m_PreActionCallback. OnEnable builds the
 * UserDetail view once and fills it with the fetched data on every enable. Leaving the screen, by
 * the back button or by a transition another menu requests, first calls UserDetail.OnApiFollow and
 * switches screens only if it reports true. Static helpers let other screens store a GuildUserData
 * record under the "GuildUserData" key and pick a layout kind from two guild roles.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
//
//  ギルドのGardenメニュー クラス
//
//--------------------------------------------------------------------------------
public class GardenGuildMemberProfileMenu : OokamiBaseMenu
{
	/// <summary>
	/// Layout kind for a profile, named as one role From another. The first role is the main state
	/// passed to GetLayout and the second is the target's. NoSetting means no pairing matched.
	/// </summary>
	public enum eKind
	{
		//	−１：詳細未設定
		NoSetting					= -1,
		//	０：ギルマス->一般ギルド
		GMasterFromGMember			,
		//  １：ギルマス->サブマス
		GMasterFromGSubMaster		,
		//	２：サブマス->一般ギルド
		GSubMasterFromGMember		,
		//  ３：サブマス->ギルマス
		GSubMasterFromGMaster		,
		//  ４：一般メンバー->ギルマス
		GMemberFromGMasterOrGSubMaster,
		
		/// <summary>
		/// Count of real kinds (5), since NoSetting is -1.
		/// </summary>
		Num				,
	}

	public enum eLabelKind
	{
		Status		= 0	,
		Lv				,
		Job				,
		Hp				,
		Atk				,
		Def				,
		UserName		,
		Comment			,
		AffiliationGuildName		,
		Achievement		,
		LastLogin	,
		
		/// <summary>
		/// Count of labels (11). It sizes m_uiLabels so that each kind indexes its own label.
		/// </summary>
		Num				,
	}
	
	//--------------------------------------------------------------------------------
	private class GuildUserData
	{
		 /// <summary>
		 /// Record of the values passed to SetTransferData. Only the kind and the member code keep
		 /// public setters. The achievement id is looked up in the achievement master by its string
		 /// form.
		 /// </summary>
		 public GuildUserData(	eKind ekind,
		                      SceneManager.eScreenState eScreenState,
		                      long nUserId,
		                      int nMemberCd,
		                      int nLv,
		                      int nHp ,
		                      int nAtk,
		                      int nDef, 
		                      string strUserName,
		                      string strComment, 
		                      string strAffiliationGuildName,
		                      int mst_achievement_id,
		                      string strLastLogin)
		{
			m_eKind			= ekind;
			m_eScreenState	= eScreenState;
			m_nUserId		= nUserId;
			m_nGuildMemberCd	= nMemberCd;
			m_nLv			= nLv;
			m_nHp			= nHp;
			m_nAtk			= nAtk;
			m_nDef			= nDef;
			m_strUserName   = strUserName;
			m_strComment    = strComment;
			m_strAffiliationGuildName	= strAffiliationGuildName;
			
			//ギルド設定の場合、アチーブメントIDは文字列で送られてくる実装になっている
			MasterAchievement.AchievementData achievementDataSet
			= MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get(mst_achievement_id.ToString());
			// A missing master entry is stored as "-", so the achievement text is never null.
			m_strAchievement = (achievementDataSet == null) ? "-" : achievementDataSet.name;
			
			m_strLastLogin 		= strLastLogin;
		}
		
		public eKind	m_eKind	{get;set;}
		
		public SceneManager.eScreenState	m_eScreenState	{get;private set;}

		public int	m_nGuildMemberCd{ get; set;}

		public int	m_nLv	{get;private set;}

		public int	m_nHp	{get;private set;}
		
		public int	m_nAtk	{get;private set;}
		
		public int	m_nDef	{get;private set;}

		public long	m_nUserId {get; private set;}

		public string		m_strUserName {get;private set;}
		
		public string		m_strComment {get;private set;}
		
		public string		m_strAffiliationGuildName {get;private set;}

		public string		m_strAchievement {get;private set;}
		public string		m_strLastLogin {get;private set;}
	}

	//--------------------------------------------------------------------------------
	const string	TRANSFER_DATA_TAG				= "GuildUserData";

	const int		BUTTON_NUM						= 4;

	//--------------------------------------------------------------------------------
	[SerializeField] UserDetail						m_PrefabUserDetail			= null;
	
	/// <summary>
	/// Holds one label per eLabelKind entry, read and written by position through GetLabel.
	/// </summary>
	[SerializeField] UILabel[]						m_uiLabels					= new UILabel[ (int)eLabelKind.Num ];

	/// <summary>
	/// Holds the profile fetched by SendUserProfile. It stays null until that request succeeds.
	/// </summary>
	UserDetailData									m_UserData					= null;

	/// <summary>
	/// Created on the first OnEnable and reused on later ones.
	/// </summary>
	UserDetail										m_UserDetail				= null;

	//--------------------------------------------------------------------------------
	//  初期化処理
	void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GardenGuildMemberProfileMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GardenGuildBaseMenu);
	}
	
	void Start()
	{
		BaseMenuStart();
	}
	
	//  更新処理
	void Update()
	{
		CheckSelfDelete();
	}
	
	void OnEnable()
	{
		SetupTitleBar( OnClickReturn );

		base.OnEnable();
		
		// Builds the detail view only once, parents it under the menu root and routes its icon
		// long-tap to IconLongTap. Later enables only reinitialize it with m_UserData.
		if( m_UserDetail == null )
		{
			m_UserDetail = Instantiate(m_PrefabUserDetail) as UserDetail;
			m_UserDetail.transform.AttachParent( GetRootMenuObj() );
			m_UserDetail.SetIconTapCallback( this.IconLongTap );
		}
		m_UserDetail.Initialize( m_UserData , false );
	}

	void IconLongTap( object obj )
	{
		// Opens the leader unit's detail screen. The tapped object itself is not used.
		OnTransitionsUnitDetail( m_UserData.m_LeaderUnitId , SceneManager.eScreenState.GardenUnitDetailMenu );
	}

	//--------------------------------------------------------------------------------

	public override string GetTitleBarText()
	{
		return TextGetter.Get("GardenGuildMemberProfileMenu_Title");
	}

	protected override void PreActions()
	{
		// The stored value must be a boxed long, because the unboxing cast below throws
		// InvalidCastException for any other boxed type, such as int. Without a target id the
		// pre-action completes successfully with no fetch.
		object targetUserId = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("TargetUserID",true);
		if( targetUserId != null )
		{	
			SendUserProfile((long)targetUserId);
		}
		else
		{
			m_PreActionCallback(true);
		}
	}

	public override void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		// Transitions requested by other menus also go through the follow check. oldScreen is
		// ignored.
		this.OnTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	private void OnTransitions(SceneManager.eScreenState newScene, bool isHidden = true)
	{
		// Runs UserDetail's follow request and changes screen only when it reports true. On false
		// the player stays on this profile.
		m_UserDetail.OnApiFollow( (bool result) => 
                                  {
										if(result == true)
										{
											ScreenTransitions(newScene, isHidden);
										}
									});
	}

	void SendUserProfile(long targetUserId)
	{
		NetworkAPI_UserProfile userProfile =new NetworkAPI_UserProfile();
		// On success the handler stores the parsed user data, then signals true. On failure it
		// signals false and leaves m_UserData untouched.
		userProfile.Run(targetUserId,OnSuccessUserProfile ,this.OnErrorUserProfile);
	}
	
	void OnSuccessUserProfile(NetworkAPI_Base api)
	{
		m_UserData = ((NetworkAPI_UserProfile)api).GetUserData();
		m_PreActionCallback(true);
	}
	
	void OnErrorUserProfile(NetworkAPI_Base api)
	{
		m_PreActionCallback(false);
	}

	//!	値をセットする
	public static void SetTransferData(eKind ekind,
	                            SceneManager.eScreenState eScreenState,
	                            long nUserId,
	                            int nGuildMemberCd,
	                            int nLv,
	                            int nHp ,
	                            int nAtk,
	                            int nDef,
	                            string strUserName,
	                            string strComment,
	                            string strAffiliationGuildName,
	                            int mst_achievement_id,
	                            string strLastLogin )
	{
		// Wraps the arguments into a GuildUserData and stores it under TRANSFER_DATA_TAG in the
		// scene manager. Nothing is returned.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData(TRANSFER_DATA_TAG
		                                                              , new GuildUserData(	ekind,
		                                                                                  eScreenState,
		                                                                                  nUserId,
		                                                                                  nGuildMemberCd,
		                                                                                  nLv,
		                                                                                  nHp ,
		                                                                                  nAtk,
		                                                                                  nDef,
		                                                                                  strUserName,
		                                                                                  strComment,
		                                                                                  strAffiliationGuildName,
		                                                                                  mst_achievement_id,
		                                                                                  strLastLogin
		));
	}

	/// <summary>
	/// Maps the main state and the target state to a layout kind. Master with a SubMaster target
	/// gives GMasterFromGSubMaster, and Master with a Member target gives GMasterFromGMember.
	/// SubMaster with a Master or Member target gives the matching GSubMaster kind. Member gives
	/// GMemberFromGMasterOrGSubMaster whatever the target is. Any other pairing returns NoSetting,
	/// for example Master with a Master target or an unlisted main state.
	/// </summary>
	public static eKind GetLayout( GuildDataManager.eGuildState eMainState ,
	                              GuildDataManager.eGuildState eTargetState )
	{
		eKind returnKind = eKind.NoSetting;
		
		switch( eMainState )
		{
		default:						return eKind.NoSetting;
			
		case GuildDataManager.eGuildState.Master:
			switch( eTargetState )
			{
			case GuildDataManager.eGuildState.SubMaster:	returnKind = eKind.GMasterFromGSubMaster;		break;
			case GuildDataManager.eGuildState.Member:		returnKind = eKind.GMasterFromGMember;		break;
			}	
			break;
		case GuildDataManager.eGuildState.SubMaster:
			switch( eTargetState )
			{
			case GuildDataManager.eGuildState.Master:			returnKind = eKind.GSubMasterFromGMaster;			break;
			case GuildDataManager.eGuildState.Member:		returnKind = eKind.GSubMasterFromGMember;			break;
			}
			break;
		case GuildDataManager.eGuildState.Member:
			returnKind = eKind.GMemberFromGMasterOrGSubMaster;
			
			break;
		}
		return returnKind;
	}

	//UILabelをゲットする
	private UILabel GetLabel( eLabelKind kind )
	{
		return m_uiLabels[ (int)kind ];
	}
	private string GetLabelText( eLabelKind kind )
	{
		return GetLabel( kind ).text;
	}
	private void SetAppendText( eLabelKind kind , string text )
	{
		UILabel uiLabel = GetLabel( kind );

		// Keeps the label's text up to and including the first ':' and replaces what follows, so
		// "Lv:12" with "15" becomes "Lv:15". If the text has no ':', IndexOf gives -1, the kept
		// prefix is empty and the label becomes just the new text.
		text = uiLabel.text.Substring( 0 , uiLabel.text.IndexOf(':') + 1 ) + text;
		uiLabel.text = text;
	}

	/// <summary>
	/// Writes each record field after its label's prefix. An empty or null comment or guild name is
	/// replaced by fixed Japanese placeholder text.
	/// </summary>
	private void OnInitUserInfo( GuildUserData data )
	{
		SetAppendText( eLabelKind.Status , GuildDataManager.GetGuildMemberText( data.m_nGuildMemberCd ) );		
		SetAppendText( eLabelKind.Lv , data.m_nLv.ToString() );		
		SetAppendText( eLabelKind.Hp , data.m_nHp.ToString() );
		SetAppendText( eLabelKind.Atk , data.m_nAtk.ToString() );
		SetAppendText( eLabelKind.Def , data.m_nDef.ToString() );		
		SetAppendText( eLabelKind.UserName , data.m_strUserName );
		SetAppendText( eLabelKind.Comment , string.IsNullOrEmpty( data.m_strComment ) ? "未記入です" : data.m_strComment );		
		SetAppendText( eLabelKind.AffiliationGuildName, string.IsNullOrEmpty( data.m_strAffiliationGuildName ) ? "未所属" : data.m_strAffiliationGuildName );
		SetAppendText( eLabelKind.Achievement, data.m_strAchievement.ToString() );
		SetAppendText( eLabelKind.LastLogin, data.m_strLastLogin.ToString() );
    }

	//--------------------------------------------------------------------------------
	//  戻る
	public void OnClickReturn()
	{
		// Back goes to the guild base menu through the same follow check as other transitions.
		OokamiSoundManager.PlaySeCancel();

		OnTransitions(SceneManager.eScreenState.GardenGuildBaseMenu);
	}
}
