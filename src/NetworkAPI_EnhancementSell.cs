/*
 * Sells enhancement items by their ids, sent as one comma-separated string, and then applies the
 * sale totals and the new enhancement list to the player data. Three Run overloads build that
 * string from an array, take it ready-made, or repeat one id.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_EnhancementSell : NetworkAPI_Base {
  /// <summary>
  /// Joins the array in order, so {3, 7, 9} becomes "3,7,9" and an empty array gives an empty
  /// string.
  /// </summary>
  public void Run(int[] ids, System.Action<NetworkAPI_Base> onSuccess) {
    Hashtable h = new Hashtable();
    h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
    string sellEnhanceIds = string.Empty;

    for(int i = 0; i < ids.Length; ++i) {
      sellEnhanceIds += ids[i];
      if(i != ids.Length - 1) {
        sellEnhanceIds += ",";
      }
    }

    h["sell_mst_enhance_ids"] = sellEnhanceIds;
    Run(h, true, onSuccess); //インジケータ:true
  }

  /// <summary>
  /// The ids must already be comma-separated.
  /// </summary>
  public void Run(string ids, System.Action<NetworkAPI_Base> onSuccess) {
    Hashtable h = new Hashtable();
    h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
    h["sell_mst_enhance_ids"] = ids;
    Run(h, true, onSuccess); //インジケータ:true
  }

  /// <summary>
  /// Sells several copies of one id: ("15", 3) gives "15,15,15", and a count of 0 or less gives an
  /// empty string.
  /// </summary>
  public void Run(string id, int count, System.Action<NetworkAPI_Base> onSuccess) {
    Hashtable h = new Hashtable();
    h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
    string useIds = string.Empty;

    for (int i = 0; i < count; ++i) {
      useIds += id;
      if (i != count - 1) {
        useIds += ",";
      }
    }

    h["sell_mst_enhance_ids"] = useIds;
    Run(h, true, onSuccess); //インジケータ:true
  }

  protected override string GetURL() {
    return SystemManager.GetApiUrl("enhancement/sell");
  }
  protected override void OnSuccess(ResponseData resData) {
    Dictionary<string, object> result = resData.GetResult();
    MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
    //ユーザーコインを更新する
    myData.UpdateCoin(DataGetter.GetDictData<int>(result, "total_sell_coin"));
    // Passes the princess coin total from the sale to UpdatePrincessCoin.
    myData.UpdatePrincessCoin(DataGetter.GetDictData<int>(result, "total_sell_princess_coin"));
    List<object> enhancementList = DataGetter.GetDictData<List<object>>(result, "enhancement_list");
    // The enhancement list from the server replaces the local food list, which removes the sold
    // items.
    myData.SetFoodList(enhancementList);
  }
  protected override void OnError(ResponseData resData) {
    base.OnError(resData);
  }
}
