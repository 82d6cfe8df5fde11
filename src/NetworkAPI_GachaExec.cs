/*
 * Sends a gacha draw request and keeps JSON snapshot files of both the request and the response in
 * the document folder. Run stores the currency and gacha ids in fields. It then gives the base
 * class a save callback that writes the request parameters, plus the rth value passed to that
 * callback, to the request file. OnSuccess writes the response to the response file and pushes
 * user, item and unit data into the player's data. It also hands the draw results, bonus message
 * and button image paths to GachaManager. Both snapshot files are deleted only when the server
 * reports no redo, and GetTmpObject reads a snapshot back as a dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ(引く)
/// </summary>
public class NetworkAPI_GachaExec : NetworkAPI_Base
{
	/// <summary>
	/// Copied from Run's arguments so that OnSuccess, which only receives the response, can tag the
	/// response snapshot with the same currency and gacha ids as the request snapshot.
	/// </summary>
	int m_CurrencyCd;
	int m_CurrencyId;
	int m_MstGachaId;
	string m_AppdriverImgPath;
	bool m_ignoreError = false;
	
	/// <summary>
	/// 実行
	/// </summary>
	/// <param name="onSuccess">成功時のコールバック</param>
	public void Run(Hashtable parameter
		, bool retry
		, System.Action<NetworkAPI_Base> onSuccess
		, System.Action<NetworkAPI_Base> onError
		, int currency_cd
		, int currency_id
		, int mst_gacha_id
		, string rth = null)
	{
		m_CurrencyCd = currency_cd;
		m_CurrencyId = currency_id;
		m_MstGachaId = mst_gacha_id;

		Run(parameter
			, retry
			, onSuccess
			, onError
			, true                                                              // withConsumerCode
			, string.Empty                                                      // consumerCode
			, rth                                                               // rth
			, (str) =>                                                          // rthSaveCallBack
		{
			// tmpファイル
			Dictionary<string, object> saveData = new Dictionary<string, object>();
			// The request Hashtable is copied into a string-keyed dictionary so it can be
			// serialized. Keys become text through ToString, so an int key 5 and a string key "5"
			// would land on the same entry, and the later one wins.
			foreach (DictionaryEntry pair in parameter)
			{
				saveData[pair.Key.ToString()] = pair.Value;
			}
			
			// Set after the copy, so it replaces any "rth" already present in the parameters with
			// the value the base class passes to this callback.
			saveData["rth"] = str;		// 計算結果
			// Uses the ids captured from Run's arguments, not the fields.
			this.SaveTpmData( saveData , OokamiConst.GACHA_EXEC_REQUEST, currency_cd, currency_id, mst_gacha_id);
		}
			, true	                                                            // withResDataConvert
		, false																// withTransferFromURL
		, false                                                             // isPlatformIdentifierEnable
		);
	}

	/// <summary>
	/// URLの取得
	/// </summary>
	/// <returns></returns>
	protected override string GetURL()
	{
		return SystemManager.GetApiUrl("gacha/exec");
	}

	/// <summary>
	/// 成功時のコールバック
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnSuccess(ResponseData resData)
	{
		// レスポンスデータ
		Dictionary<string, object> dict = resData.GetResult();
		// Written before any player or GachaManager state is updated, using the ids Run stored in
		// the fields.
		SaveTpmData( dict , OokamiConst.GACHA_EXEC_RESPONSE, m_CurrencyCd, m_CurrencyId, m_MstGachaId);

		// データ更新
		MyUserData userData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// user_data and user_item_list are read with a plain indexer, so a response missing either
		// key throws KeyNotFoundException.
		userData.UpdateUserData(dict["user_data"] as Dictionary<string, object>);
		userData.UpdateItemList(dict["user_item_list"] as List<object>);
		List<object> list = DataGetter.GetDictData<List<object>>(dict, "unit_list", false);
		userData.SetUserUnitList(list);

		// ガチャ結果データ
		List<object> dataList = DataGetter.GetDictData<List<object>>(dict, "gacha_unit_list", false);

		// When redo_flag is absent, SetRedoFlg is not called and GachaRedoFlg keeps whatever value
		// GachaManager already held. That value then decides whether the snapshots below are
		// deleted.
		if (dict.ContainsKey("redo_flag"))
		{
			GachaManager.SetRedoFlg(DataGetter.GetDictDataIntZ(dict, "redo_flag"));
		}

		// もう一回押した時に、失敗しないように退避させておく
		// ガチャAPIにずっこけ抽選機能が追加(bonus_message)
		GachaManager.BonusMessage = DataGetter.GetDictData<string>(dict, "bonus_message", false);
		GachaManager.SetGachaResulteData(dataList);


		// ガチャやり直しフラグ 0: やり直し無し    1: やり直しあり
		if (GachaManager.GachaRedoFlg == 0)
		{
			// 正常にガチャが引けたのでTmpファイルを削除する
			DeleteTmpFile(OokamiConst.GACHA_EXEC_REQUEST);
			// With a redo pending (flag 1), both snapshots stay on disk and GetTmpObject can still
			// read the request and its result.
			DeleteTmpFile(OokamiConst.GACHA_EXEC_RESPONSE);
		}
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MstGachaId", m_MstGachaId);

		// 無料ガチャチケット用のフラグを更新
		if(dict.ContainsKey("free_gacha_flag"))
		{
			// True only when the value is exactly 1, so 0, 2 or any other number clears the flag,
			// and a missing key also clears it.
			SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag = DataGetter.GetDictDataIntZ(dict, "free_gacha_flag") == 1;
		}
		else
		{
			SingletonMonoBehaviour<PlayerManager>.Instance.freeGachaFlag = false;
		}
		
		// Appdriverのボタンの表示
		if (dict.ContainsKey("appdriver_btn_img_path"))
		{
			GachaManager.AppDriverImgPath = DataGetter.GetDictData<string>(dict, "appdriver_btn_img_path", false);
		}
		else
		{
			// Both image paths are reset to null when their key is missing, so a path from an
			// earlier draw is not kept.
			GachaManager.AppDriverImgPath = null;
		}
		
		// noahpassのボタンの表示
		if (dict.ContainsKey("noahpass_btn_img_path"))
		{
			GachaManager.NoahPassImgPath = DataGetter.GetDictData<string>(dict, "noahpass_btn_img_path", false);
		}
		else
		{
			GachaManager.NoahPassImgPath = null;
		}
		
		// Unlike the image paths, the free draw count is left unchanged when normal_gacha_count is
		// absent.
		if(dict.ContainsKey("normal_gacha_count"))
		{
			// ガチャ通常無料回数
			userData.SetGachaFreeCount(DataGetter.GetDictDataIntZ(dict, "normal_gacha_count"));
		}
	}


	/// <summary>
	/// 失敗時のコールバック
	/// </summary>
	/// <param name="resData"></param>
	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	/// <summary>
	/// tmpファイルデータの保存
	/// </summary>
	/// <param name="dict"></param>
	/// <param name="saveFile"></param>

	void SaveTpmData(Dictionary<string, object> dict, string saveFile, int cd, int id, int mst_id)
	{
		// DeleteTmpFile and GetTmpObject build the path from the file name through the same
		// Util.MakeDocumentPath call, so all three reach the same file.
		string saveFullPath = Util.MakeDocumentPath(saveFile);
		
		// データ書き出し
		FileManager.Write( saveFullPath, (FileIO.IFileWriter writer) =>
		{
			// Request and response snapshots share this layout: the payload under result plus the
			// three ids, serialized to one JSON string with MiniJSON.
			Dictionary<string, object> saveData = new Dictionary<string, object>();
			saveData.Add( "result" , dict  );										// レスポンス
			saveData.Add( "currency_cd" , cd );										// 通貨タイプ
			saveData.Add("currency_id" , id );										// id
			saveData.Add("mst_gacha_id", mst_id);									// ガチャID
			writer.Write( MiniJSON.Json.Serialize(saveData) );
		}, (FileIO.eError error) =>
		{
		}, () =>
		{
		}, false);
	}

	/// <summary>
	/// tmpファイルの削除
	/// </summary>
	/// <param name="fileName"></param>
	public static void DeleteTmpFile(string fileName)
	{
		// Checks that the file exists first, so calling this when no snapshot is present does
		// nothing.
		if (FileManager.IsFileExists( Util.MakeDocumentPath(fileName) ))
		{
			FileManager.DeleteFile( Util.MakeDocumentPath(fileName) );
		}
	}

	/// <summary>
	/// 保存されたTmpファイル情報
	/// </summary>
	/// <param name="fileName"></param>
	/// <param name="dict"></param>
	/// <returns></returns>
	public static bool GetTmpObject( string fileName, out Dictionary<string, object> dict)
	{
		// dict is null on every false return, because it is only assigned by the deserialize step,
		// and a null result there also returns false.
		dict = null;
		
		string fullPath	= Util.MakeDocumentPath(fileName);
		
		// A missing file returns false before any read is attempted.
		if (!FileIO.IsFileExists(fullPath))
		{
			return false;
		}
		
		bool failed = false;
		string result = string.Empty;
		FileManager.Read(fullPath, (FileIO.IFileReader reader) =>
		                 {
			result = reader.ReadToEnd();
		}, (FileIO.eError error) =>
		                 {
			// A read error is recorded here and turns into a false return just after Read.
			failed = true;
		}, () =>
		                 {
		}, false);
		
		if (failed)
		{
			return false;
		}
		
		// The as cast gives null when the JSON top level is not an object, for example an array,
		// and that case returns false.
		dict = MiniJSON.Json.Deserialize(result) as Dictionary<string, object>;
		
		if(dict == null)
		{
			return false;
		}

		return true;
	}
}
