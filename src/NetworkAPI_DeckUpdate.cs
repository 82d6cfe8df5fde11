/*
 * Saves the user's deck setup by flattening every party into two strings, one for wall units and
 * one for shot units, and sending them with the selected deck number. The response needs no local
 * handling.
 */
using System.Collections;
using System.Collections.Generic;

public class NetworkAPI_DeckUpdate : NetworkAPI_Base
{

    public void Run(List<UserParty> partyList, int no, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        string walls;
        string shots;
        CreateRequestStrings(partyList, out walls, out shots);

        Hashtable h = new Hashtable();
        h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        h["use_deck_no"] = no;
        h["user_wall_unit_ids"] = walls;
        h["user_shot_unit_ids"] = shots;
        Run(h, false, onSuccess, onError); //インジケータ:false
    }
    /// <summary>
    /// Parties are joined with "-" and ids inside a party with ",". For party 1 with leader 10,
    /// wall slots [11, empty, 12] and bullets [20, 21], followed by party 2 with leader 30, walls
    /// [31] and bullets [40], this gives walls "1,10,11,0,12-2,30,31" and shots "1,20,21-2,40". An
    /// empty party list gives two empty strings.
    /// </summary>
    private void CreateRequestStrings(List<UserParty> partyList, out string walls, out string shots)
    {
        walls = string.Empty;
        shots = string.Empty;
        for (int i = 0; i < partyList.Count; i++)
        {
            UserParty party = partyList[i];
            // Each segment opens with the party number, and only the wall string holds the leader.
            walls += party.PartyNo + ",";
            shots += party.PartyNo + ",";
            walls += party.GetLeaderUnit().UserUnitId + ",";
            UserUnitListData[] usualAry = party.GetWallUnitArray();
            for (int j = 0; j < usualAry.Length; j++)
            {
                // Empty wall slots are sent as 0, so every slot keeps its position.
                int userUnitId = usualAry[j] == null ? 0 : usualAry[j].UserUnitId;
                walls += userUnitId;
                if (usualAry.Length - 1 != j) walls += ",";
            }
            List<UserUnitListData> shotUsualList = party.GetBulletUnitList();
            for (int j = 0; j < shotUsualList.Count; j++)
            {
                shots += shotUsualList[j].UserUnitId;
                if (shotUsualList.Count - 1 != j) shots += ",";
            }
            if (partyList.Count - 1 != i)
            {
                walls += "-";
                shots += "-";
            }
        }
    }

    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("deck/update");
    }
    protected override void OnSuccess(ResponseData resData)
    {
    }
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
    }
}
