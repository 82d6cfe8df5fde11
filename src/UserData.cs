using System.Collections.Generic;

/// <summary>
/// ユーザーデータ。
/// </summary>
public class UserData {
	
	protected string m_UserName;	//!< ユーザー名
	protected int m_UserId;			//!< ユーザーID

	public MasterUnit.MasterUnitData currentLeaderUnit;	//!< リーダーユニット

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserData(int userId){
		this.m_UserId = userId;
	}

	/// <summary>
	/// コンストラクタ（取得したDictionaryから初期化する場合）
	/// </summary>
	public UserData(Dictionary<string, object> data){
		this.m_UserId = DataGetter.GetDictData<int>(data, "usr_user_id" , false);
		this.m_UserName = DataGetter.GetDictData<string>(data, "user_name" , false);
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserData(int userId, string userName){
		this.m_UserId = userId;
		this.m_UserName = userName;
	}

	/// <summary>
	/// ユーザーID
	/// </summary>
	public int UserId 
	{
		get { return m_UserId; }
		// The id has a public setter but the name does not; the name can only come from a
		// constructor.
		set { m_UserId = value; }
	}

	/// <summary>
	/// ユーザー名
	/// </summary>
	public string UserName
	{
		get
		{
			// A null name reads as an empty string, so callers need no null check.
			if (m_UserName == null)
			{
				return string.Empty;
			}
			return m_UserName;
		}
	}
}
