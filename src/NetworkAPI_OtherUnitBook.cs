/*
 * Requests the current player's unit book list and exposes the unlocked unit ids from the
 * response. Run sends only the user id. GetMstUnitIds reads the stored response afterwards and
 * returns an empty dictionary on error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_OtherUnitBook : NetworkAPI_Base
{
	public NetworkAPI_OtherUnitBook() : base()
	{

	}

	protected override string GetURL() { return SystemManager.GetApiUrl("book/unitList"); }

	protected override void OnSuccess(ResponseData resData)
	{
	}

	protected override void OnError(ResponseData resData)
	{
		base.OnError(resData);
	}

	public void Run(System.Action<NetworkAPI_Base> onCallback)
	{
		Hashtable postData = new Hashtable();
		postData["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId.ToString();

		Run(postData, true, onCallback, onCallback);
	}

	/// <summary>
	/// 開放済のモンスター図鑑ID.
	/// </summary>
	public Dictionary<int, int> GetMstUnitIds()
	{
		// Each id is used as both key and value, so the dictionary acts as a set. For example,
		// ["5","5","7"] gives {5:5, 7:7}.
		Dictionary<int, int> list = new Dictionary<int, int>();
		
		if (!IsError())
		{
			Dictionary<string, object> missionResult = m_baseResData.GetResult();
			List<object>  mstUnitids = missionResult["mst_unit_ids"] as List<object>;
			
			foreach (object v in mstUnitids)
			{
				// Each entry must be a numeric string. A non-string entry throws
				// InvalidCastException, and a non-numeric string throws FormatException.
				int id = int.Parse((string)v);
				
				// Duplicate ids are skipped, because Dictionary.Add would throw on a repeated key.
				if (!list.ContainsKey(id))
				{
					list.Add(id, id);
				}
			}
			
		}
		return list;
	}


}
