/*
 * Switches the guild formation preset. Run remembers the preset number and sends it with the user
 * ID. On success the response's preset list is parsed, then corps data is parsed for the
 * remembered preset.
 */
using System.Collections;

/// <summary>
/// ギルド編成プリセット変更
/// </summary>
public class NetworkAPI_GuildChangePreset : NetworkAPI_Base 
{
	int m_nPresetNo = 0;
	public NetworkAPI_GuildChangePreset()
	{
	}

	//アドレス取得
	override protected string GetURL()
	{
		return SystemManager.GetApiUrl("guild/changePreset");
	}
	
	//成功時処理
	override protected void OnSuccess(ResponseData resData)
	{
		// レスポンスをクラスにパースする
		var resDict = resData.GetResult();
		
		GuildDataManager.ParseCorpsPresetList(resDict);
		// Runs after the preset list is parsed and uses the number saved by Run, not anything read
		// from the response.
		GuildDataManager.ParseCorpsData(this.m_nPresetNo);		
	}
	override protected void OnError(ResponseData resData)
	{
		base.OnError( resData );
	}
	
	//実行
	public void Run(int preset_no, System.Action<NetworkAPI_Base> onCallback)
	{
		m_nPresetNo = preset_no;
		//クエリー情報の設定
		Hashtable form = new Hashtable ();

		form ["usr_user_id"]  = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();
		form ["preset_no"  ]  = preset_no.ToString();

		Run (form, true, onCallback, onCallback, true);
	}
}
