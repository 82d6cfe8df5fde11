/*
 * Changes a guild member's post. Run first records the requested state in m_eSendGuildState, then
 * sends the user ID, the target user ID and the state's integer code, all as strings, with one
 * callback for both outcomes. On success the response result goes to
 * GuildDataManager.ParseResponceData to update guild data. The recorded state stays readable after
 * the call, for example from the callback.
 */
using System.Collections;

/// <summary>
/// ギルドの役職を変更
/// </summary>
public class NetworkAPI_GuildChangePost : NetworkAPI_Base 
{
	//// 送信時のステータスを保持
	public GuildDataManager.eGuildState m_eSendGuildState{ get;private set; }

	// コンストラクタ
	public NetworkAPI_GuildChangePost()
	{
	}
	
	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("guild/changePost");
	}
	
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
		// データを設定
		GuildDataManager.ParseResponceData(resData.GetResult());
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}
	

	/// <summary>
	/// API実行
	/// </summary>
	/// <param name="target_usr_user_id">ターゲットユーザーID</param>
	/// <param name="eState">ギルド権限区分</param>
	/// <param name="onCallback">通信完了通知</param>
	public void Run(long target_usr_user_id , GuildDataManager.eGuildState eState, System.Action<NetworkAPI_Base> onCallback)
	{
		//ステータスを保存しておく.
		m_eSendGuildState = eState;
	
		//クエリー情報の設定
		Hashtable form = new Hashtable ();
		
		form ["usr_user_id"       ] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		form ["target_usr_user_id"] = target_usr_user_id.ToString();
		form ["guild_member_cd"   ] =((int)eState).ToString();
		
		Run (form, true, onCallback, onCallback, true);
	}
}
