/*
 * Sends a soul-up composite request that feeds one material unit (optionally with an item) into a
 * base unit, then applies the server's reply to the local player data. Run records the item id in
 * UseItem before sending, so OnSuccess can spend one of that item and OnError can discard it.
 * OnSuccess and OnError both close the menu indicator. After a successful reply, GetPowerUpParam
 * reads the before and after stats of the base unit from the stored response, and the scene
 * manager receives whether princess coins were gained and how many.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_CompositeSoulup : NetworkAPI_Base
{
    /// <summary>
    /// Item id sent with the pending request; 0 means no item, and it is reset to 0 once the reply
    /// is handled.
    /// </summary>
    public int UseItem
    {
        get;
        private set;
    }
    /// <summary>
    /// Princess coins gained from the last successful composite, as reported by the server.
    /// </summary>
    public int PrincessCoin
    {
        get;
        private set;
    }

    public void Run(int baseUnitId, int materialUserUnitId, int useItem, System.Action<NetworkAPI_Base> onSuccess)
    {
        // Stored first so that the response handlers know which item, if any, to charge.
        UseItem = useItem;
        Hashtable h = new Hashtable();
        h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        h["base_user_unit_id"] = baseUnitId;
        h["user_unit_id"] = materialUserUnitId;
        h["mst_item_id"] = useItem;
        Run(h, true, onSuccess); //インジケータ:true
    }
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("composite/soulup");
    }
    protected override void OnSuccess(ResponseData resData)
    {
        Dictionary<string, object> result = resData.GetResult();
        MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        // The gain is added to the current balance, while the normal coin below is overwritten
        // with the server total; a balance of 120 and a gain of 5 gives 125.
        PrincessCoin = DataGetter.GetDictData<int>(result, "get_princess_coin");
        myData.SetPrincessCoin(myData.GetPrincessCoin() + PrincessCoin);
        // The whole unit list is replaced, so the consumed material unit drops out of local data.
        myData.SetUserUnitList(DataGetter.GetDictData<List<object>>(result, "unit_list"));
        myData.SetCoin(DataGetter.GetDictData<int>(result, "user_coin"));
        if (UseItem != 0)
        {
            UserItemData use_item = myData.GetUserItem(UseItem);
            use_item.SubItemCount(1);
            // Cleared so that the item is charged only once per request.
            UseItem = 0;
        }
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
        // Another scene reads these keys: a gain of 5 stores true and 5, and a gain of 0 stores
        // false and 0.
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GetPrico", PrincessCoin != 0 ? true : false);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GetPricoCount", PrincessCoin);
    }
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
        // Clears the item so that a later request does not charge it.
        UseItem = 0;
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
    /// <summary>
    /// Returns null after an error; otherwise copies the base unit id and its before and after
    /// stats from the last response. The active skill level is read from the leader_skill_lv keys.
    /// </summary>
    public PowerUpParam GetPowerUpParam()
    {
        if (IsError()) return null;
        PowerUpParam param = new PowerUpParam();
        Dictionary<string, object> result = m_baseResData.GetResult();
        param.base_user_unit_id = DataGetter.GetDictData<int>(result, "base_user_unit_id");
        //変更前
        param.before = new UserUnitListData();
        param.before.Level = DataGetter.GetDictData<int>(result, "before_lv");
        param.before.Hp = DataGetter.GetDictData<int>(result, "before_hp");
        param.before.Atk = DataGetter.GetDictData<int>(result, "before_atk");
        param.before.Def = DataGetter.GetDictData<int>(result, "before_def");
        param.before.Cure = DataGetter.GetDictData<int>(result, "before_cure");
        param.before.LimitLevel = DataGetter.GetDictData<int>(result, "before_limit_lv");
        param.before.SoulUpCnt = DataGetter.GetDictData<int>(result, "before_soulup_cnt");
        param.before.ActiveSkillLevel = DataGetter.GetDictData<int>(result, "before_leader_skill_lv");
        //変更後
        param.after = new UserUnitListData();
        param.after.Level = DataGetter.GetDictData<int>(result, "after_lv");
        param.after.Hp = DataGetter.GetDictData<int>(result, "after_hp");
        param.after.Atk = DataGetter.GetDictData<int>(result, "after_atk");
        param.after.Def = DataGetter.GetDictData<int>(result, "after_def");
        param.after.Cure = DataGetter.GetDictData<int>(result, "after_cure");
        param.after.LimitLevel = DataGetter.GetDictData<int>(result, "after_limit_lv");
        param.after.SoulUpCnt = DataGetter.GetDictData<int>(result, "after_soulup_cnt");
        param.after.ActiveSkillLevel = DataGetter.GetDictData<int>(result, "after_leader_skill_lv");
        return param;
    }
}
