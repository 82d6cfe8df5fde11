/*
 * Sends a new name for one of the user's decks, without the indicator flag set, and closes the
 * menu indicator on both success and error.
 */
using System.Collections;

public class NetworkAPI_DeckNameUpdate : NetworkAPI_Base
{
    public PowerUpParam m_param;

    public void Run(int deckId, string newName, System.Action<NetworkAPI_Base> onSuccess, System.Action<NetworkAPI_Base> onError)
    {
        Hashtable h = new Hashtable();
        h["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
        h["usr_user_deck_id"] = deckId;
        h["user_deck_name"] = newName;

        Run(h, false, onSuccess, onError);
    }
    /// <summary>
    /// Renames a fixed deck id with no callbacks.
    /// </summary>
    public void RunDebug()
    {
        Run(100046, "RunDebug", null, null);
    }
    protected override string GetURL()
    {
        return SystemManager.GetApiUrl("deck/nameUpdate");
    }
    protected override void OnSuccess(ResponseData resData)
    {
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
    protected override void OnError(ResponseData resData)
    {
        base.OnError(resData);
        SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
    }
}
