/*
 * Drives one gacha execute button. InitBtn stores the gacha and its price, works out which
 * currency and name to show, lays out the price label and currency icon, and records whether the
 * player can pay. A click runs CheckUserMony, which shows one of these: an error popup, a
 * unit-limit dialog, or a confirmation whose accept button calls GachaStart. When the request
 * succeeds, OnSuccessGachaExec disables the buttons and passes currency and sound data on.
 * StartEffect then starts the summon effect and reports the drawn unit count through the callback.
 * InitBtn must run before any click, since every later step reads btnData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaExecBtn : MonoBehaviour
{
    /// <summary>
    /// Item id used instead of the given currency id when the currency code is PreTicket: both for
    /// the item name lookup and as the stored btnData.m_CurrencyId.
    /// </summary>
    private const int CONST_PREMIUM_GACHA_TICKET_ID = 102;

    /// <summary>
    /// Per-button data filled by InitBtn; m_CurrencyCd and m_CurrencyCount may end up differing
    /// from InitBtn's arguments after IsEnableBuy, and m_enable holds its result.
    /// </summary>
    public class GachaBtn
    {
        public string m_Name = null;
        public int m_MstGachaId = 0;
        public int m_CurrencyCd = 0;
        public int m_CurrencyId = 0;
        public int m_CurrencyCount = 0;
        public int m_GachaCountN = 0;
        public bool m_enable = false;
    }

    /// <summary>
    /// Sent as continuity_flag: One when the draw count is 1 or less, Continuity when it is above
    /// 1.
    /// </summary>
    public enum eGachaContinuityFlag
    {
        One = 0,
        Continuity,
    }

    /// <summary>
    /// Set by InitBtn and invoked by OnMoveResult with the number of units in
    /// GachaManager.GetUnitList; it is called without a null check.
    /// </summary>
    System.Action<int> m_callback = null;

    public GachaBtn btnData = null;

    [SerializeField]
    private UILabel m_BtnLbl = null;

    [SerializeField]
    private UISprite m_BtnSprite = null;

    [SerializeField]
    private UISprite m_BtnLabelBg = null;

    [SerializeField]
    private UIButton m_Btn = null;

    [SerializeField]
    private UIButton[] m_Btns = null;

    /// <summary>
    /// Balance before the draw, read in CheckUserMony to fill the confirmation text.
    /// </summary>
    private int m_BeforeCurrency = 0;

    /// <summary>
    /// Currency display name set by InitBtn's switch; the Free case does not assign it, so it keeps
    /// its prior value.
    /// </summary>
    private string m_Currency = string.Empty;

    private int m_ContinuityFlag;

    /// <summary>
    /// Atlas the icon sprite had on the first InitBtn call, restored by InitBtn and
    /// SetCurrencySprite because GetDownloadAtlas can replace the sprite's atlas.
    /// </summary>
    private UIAtlas m_defaultAtlas;

    public void InitBtn(string gacha_name, int mst_gacha_id, int currency_cd, int currency_id, int currency_count, int gacha_count, System.Action<int> callback)
    {
        // Captured only once so later calls restore the original atlas rather than a downloaded
        // one.
        if (m_defaultAtlas == null)
        {
            m_defaultAtlas = m_BtnSprite.atlas;
        }
        m_BtnSprite.atlas = m_defaultAtlas;
        btnData = new GachaBtn();
        btnData.m_Name = gacha_name;
        btnData.m_MstGachaId = mst_gacha_id;
        btnData.m_CurrencyCd = currency_cd;
        btnData.m_CurrencyId = currency_id;
        btnData.m_CurrencyCount = currency_count;
        btnData.m_GachaCountN = gacha_count;
        m_callback = callback;

        MasterItem.MasterItemData masterItem = null;
        // The item lookup happens before the PreTicket id rewrite below, so it must use the
        // constant directly.
        if (currency_cd == (int)OokamiConst.eCurrencyCd.PreTicket) {
            masterItem = MasterItem.Get(CONST_PREMIUM_GACHA_TICKET_ID.ToString());
        }
        else{
            masterItem = MasterItem.Get(btnData.m_CurrencyId.ToString());
        }

        // For example, a gacha_count of 10 gives Continuity (1) and a count of 1 gives One (0).
        if ( btnData.m_GachaCountN > 1 ) {
            m_ContinuityFlag = (int)eGachaContinuityFlag.Continuity;
        } else {
            m_ContinuityFlag = (int)eGachaContinuityFlag.One;
        }

        var inCd = (OokamiConst.eCurrencyCd)currency_cd;
        
        if ( currency_cd == (int)OokamiConst.eCurrencyCd.PreTicket ){
            btnData.m_CurrencyId = CONST_PREMIUM_GACHA_TICKET_ID;
        }

        // IsEnableBuy takes the count and currency code by ref, so everything after this (the
        // switch, the label and the stored m_CurrencyCd) uses its possibly changed values, not the
        // arguments.
        btnData.m_enable = PlayerManager.IsEnableBuy(ref btnData.m_CurrencyCount, ref inCd, btnData.m_CurrencyId);

        switch ((OokamiConst.eCurrencyCd)inCd) 
        {
            case OokamiConst.eCurrencyCd.Moon:
                m_Currency = TextGetter.Get("Currency_Moon");
                break;
            case OokamiConst.eCurrencyCd.PreTicket:
            case OokamiConst.eCurrencyCd.Item:
                m_Currency = masterItem.name;
                break;
            case OokamiConst.eCurrencyCd.Free:
                // Free writes the label here; if the count is 1 or more, the price branch below
                // overwrites it.
                OokamiUtil.SetLabelS(m_BtnLbl, TextGetter.Get("Gacha_CurrencyFree"), UtilColor.White);
                break;
            case OokamiConst.eCurrencyCd.Orb:
                m_Currency = TextGetter.Get("Currency_Orb");
                break;
            case OokamiConst.eCurrencyCd.Coin:
                m_Currency = TextGetter.Get("Currency_Coin");
                break;
            case OokamiConst.eCurrencyCd.PrincessCoin:
                m_Currency = TextGetter.Get("Currency_PrincessCoin");
                break;
        }

        btnData.m_CurrencyCd = (int)inCd;

        string price = null;

        // A count of 1 or more shows a formatted price with a currency icon, both shifted 21 to
        // the right; otherwise the label is cleared and a centred sprite is shown at (0, -69),
        // sized to its atlas sprite.
        if (btnData.m_CurrencyCount >= 1)
        {

            price = string.Format(CurrencyFormat((OokamiConst.eCurrencyCd)inCd), m_Currency, btnData.m_CurrencyCount);
            OokamiUtil.SetLabelS(m_BtnLbl, price, UtilColor.White);
            // Half the label width is passed so SetCurrencySprite places the icon at its negative.
            // For example, a label width of 120 puts the icon at x -60 before the 21 shift.
            SetCurrencySprite(m_BtnLbl.width / 2, (OokamiConst.eCurrencyCd)inCd, btnData.m_CurrencyId);
            m_BtnLbl.transform.AddPosX(21.0f);
            m_BtnSprite.transform.AddPosX(21.0f);
        }
        else
        {
            price = string.Empty;
            OokamiUtil.SetLabelS(m_BtnLbl, price, UtilColor.White);
            m_BtnSprite.pivot = UIWidget.Pivot.Center;
            m_BtnSprite.spriteName = "gacha_other_tadagacha01";
            m_BtnSprite.transform.SetPosX(0.0f);
            m_BtnSprite.transform.SetPosY(-69.0f);
            m_BtnSprite.width = m_BtnSprite.GetAtlasSprite().width;
            m_BtnSprite.height = m_BtnSprite.GetAtlasSprite().height;
        }

        // When GetLengthZenkau of the price exceeds 11, the background spans label plus icon plus
        // 10. For example, 150 + 40 + 10 = 200; otherwise its width is left unchanged.
        if (price.GetLengthZenkau() > 11)
        {
            m_BtnLabelBg.width = m_BtnLbl.width + m_BtnSprite.width + 10;
        }
    }

    /// <summary>
    /// Loads the icon for an item outside the default atlas. If there is no master item, the sprite
    /// is hidden. Otherwise it requests the item's atlas and polls each frame until loaded, then
    /// applies the sprite "item_&lt;id&gt;_thum" from that atlas.
    /// </summary>
    private IEnumerator GetDownloadAtlas(int id)
    {
        var item = MasterItem.Get(id.ToString());
        if (item == null)
        {
            m_BtnSprite.enabled = false;
            yield break;
        }

        List<ResourceRequestData> requests = new List<ResourceRequestData>();
        ResourceAtlas.SetResourceRequest(ref requests, 4, (uint)item.resource_id, item.atlas_name);
        // The first request's key is read here and used for polling and for fetching the loaded
        // atlas.
        ulong uKey = requests[0].m_uKey;
        ResourceAtlas.Request(requests);

        // ロード完了を待つ
        while (!ResourceAtlas.IsLoadCompleate(uKey))
        {
            yield return null;
        }
        m_BtnSprite.spriteName = "item_" + id + "_thum";
        m_BtnSprite.atlas = ResourceAtlas.GetAtlas(uKey);
    }

    /// <summary>
    /// Coin and PrincessCoin use the Gacha_CurrencyTicket format and every other code uses
    /// Gacha_Currency; InitBtn fills either with the currency name and the count.
    /// </summary>
    private string CurrencyFormat(OokamiConst.eCurrencyCd cd)
    {
        if (cd == OokamiConst.eCurrencyCd.Coin
        || cd == OokamiConst.eCurrencyCd.PrincessCoin)
        {
            return TextGetter.Get("Gacha_CurrencyTicket");
        }
        return TextGetter.Get("Gacha_Currency");
    }

    /// <summary>
    /// Resets the atlas, then picks the icon. The item ids listed map to fixed sprites (104 and 111
    /// share one), and any other item id starts a download. Unlisted currency codes hide the sprite
    /// and return before it is moved.
    /// </summary>
    private void SetCurrencySprite(int width, OokamiConst.eCurrencyCd cd, int id)
    {
        m_BtnSprite.atlas = m_defaultAtlas;
        switch(cd)
        {
            case OokamiConst.eCurrencyCd.PreTicket:
            case OokamiConst.eCurrencyCd.Item:
                switch (id)
                {
                    case 101:
                        m_BtnSprite.spriteName = "common_other_item06";
                        break;
                    case 102:
                        m_BtnSprite.spriteName = "common_other_item07";
                        break;
                    case 103:
                        m_BtnSprite.spriteName = "common_other_item08";
                        break;
                    case 104:
                    case 111:
                        m_BtnSprite.spriteName = "common_other_item05";
                        break;
                    default:
                        MenuManager.Instance.StartCoroutine(GetDownloadAtlas(id));
                        break;
                }
                break;
            case OokamiConst.eCurrencyCd.Moon:
                m_BtnSprite.spriteName = "common_other_item01";
                break;
            case OokamiConst.eCurrencyCd.Orb:
                m_BtnSprite.spriteName = "common_other_item02";
                break;
            case OokamiConst.eCurrencyCd.PrincessCoin:
                m_BtnSprite.spriteName = "common_other_item03";
                break;
            case OokamiConst.eCurrencyCd.Coin:
                m_BtnSprite.spriteName = "common_other_item04";
                break;
            default:
                m_BtnSprite.enabled = false;
                return;
        }
        m_BtnSprite.enabled = true;
        var btnSpritePos = m_BtnSprite.transform;
        btnSpritePos.SetPosX(-width);
    }

    public void OnClickGachaStart()
    {
        OokamiSoundManager.PlaySeOk();
        CheckUserMony();
    }

    /// <summary>
    /// Checks twice: first the m_enable result from InitBtn, then the live balance against the
    /// cost.
    /// </summary>
    public void CheckUserMony()
    {
        string message = string.Empty;
        
        string message_error = TextGetter.Get("Gacha_ExecOrb");

        if (!btnData.m_enable)
        {
            // Only Orb offers a route to the shop (right button MoveShop, left button Error);
            // other currencies get a single OK popup.
            if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Orb)
            {
                message = string.Format(TextGetter.Get("Gacha_ErrorShop"), m_Currency);
                MenuManager.Instance.ShowPopupTwoBtnPlane(btnData.m_Name, message, MoveShop, TextGetter.Get("Dialog_DefaultBtn_Right"),
                Error, TextGetter.Get("Dialog_DefaultBtn_Left"), BaseDialog.eTextAnchor.Center, false);
            }
            else
            {
                message = string.Format(TextGetter.Get("Gacha_Error"), m_Currency);
                MenuManager.Instance.ShowPopupOneBtnPlane(btnData.m_Name, message, null, "O K", BaseDialog.eTextAnchor.Center, false);
            }
        }
        else 
        {
            int count = btnData.m_GachaCountN;

            MyUserData user = PlayerManager.Instance.GetMyData();
            m_BeforeCurrency = user.GetCurrencyNum((OokamiConst.eCurrencyCd)btnData.m_CurrencyCd, btnData.m_CurrencyId);
            // For example, a balance of 500 and a cost of 300 give 200; a cost of 600 gives -100
            // and the error popup.
            int afterCurrency = m_BeforeCurrency - btnData.m_CurrencyCount;

            if (afterCurrency < 0)
            {
                message = string.Format(TextGetter.Get("Gacha_Error"), m_Currency);
                MenuManager.Instance.ShowPopupOneBtnPlane(btnData.m_Name, message, Error, TextGetter.Get("Dialog_DefaultBtn_Center"));
            }
            else
            {
                if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Free)
                {
                    message = string.Format(TextGetter.Get("Gacha_ExecFree"), btnData.m_Name);
                }
                else
                {
                    // message_error holds the Gacha_ExecOrb format used for every non-free
                    // currency. Its arguments are name, count, currency, cost, balance before and
                    // balance after.
                    message = string.Format(message_error, btnData.m_Name, count, m_Currency, btnData.m_CurrencyCount.ToString(), m_BeforeCurrency.ToString(), afterCurrency.ToString());
                }
                
                // ユニット上限時の表示
                if (PlayerManager.Instance.CheckUnitNumMax())
                {
                    MenuManager.Instance.ShowPopupOverUnitDialog(true, null);
                }
                else
                {
                    MenuManager.Instance.ShowPopupTwoBtnPlane(btnData.m_Name, message, GachaStart, TextGetter.Get("GachaStartBtn"),
                    Error, TextGetter.Get("Cansel"), BaseDialog.eTextAnchor.Center, false);
                }
            }
        }
    }

    /// <summary>
    /// Popup callback that does nothing but return true.
    /// </summary>
    private bool Error()
    {
        return true;
    }

    private bool MoveShop()
    {
        // Acts only when the current menu is a GachaMenu; otherwise it just returns true.
        var menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu() as GachaMenu;
        if (menu != null)
        {
            menu.MoveShop();
        }
        return true;
    }

    private void OnMoveResult()
    {
        m_callback(GachaManager.GetUnitList.Count);
    }

    /// <summary>
    /// Builds the exec request with the user, gacha id, the continuity flag set in InitBtn, and
    /// redo_flag 0, and also passes the currency code and id to Run.
    /// </summary>
    private bool GachaStart()
    {
        var api = new NetworkAPI_GachaExec();
        System.Collections.Hashtable param = new System.Collections.Hashtable();
        param["usr_user_id"] = PlayerManager.Instance.GetMyData().UserId;
        param["mst_gacha_id"] = btnData.m_MstGachaId;
        param["continuity_flag"] = m_ContinuityFlag;
        param["redo_flag"] = 0;

        api.Run(param, true, OnSuccessGachaExec, OnErrorAPI, btnData.m_CurrencyCd, btnData.m_CurrencyId, btnData.m_MstGachaId, null);

        return true;
    }

    private void OnSuccessGachaExec(NetworkAPI_Base api)
    {
        HANDLE gachaSeH = OokamiSoundManager.PlaySe(eSeId.MyPage_Gacha_Play, 0.2f, 0.2f, true);
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GachaSeHandle", gachaSeH);
        OokamiSoundManager.StopBGM(0.2f);
        // Every button in m_Btns is disabled so no further draw can be started from them during
        // the effect.
        for (int i = 0; i < m_Btns.Length; i++)
        {
            m_Btns[i].enabled = false;
        }
        // Single-entry map from currency code to currency id.
        var gachaEffCurrencyData = new Dictionary<int, int>();
        gachaEffCurrencyData.Add(btnData.m_CurrencyCd, btnData.m_CurrencyId);
        GachaManager.GachaEffSwordData = gachaEffCurrencyData;
        // The gacha id and currency are stored as transfer data only when
        // GachaManager.GachaRedoFlg is 1.
        if (GachaManager.GachaRedoFlg == 1)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MstGachaId", btnData.m_MstGachaId);
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyCd", btnData.m_CurrencyCd);
            SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyId", btnData.m_CurrencyId);
        }
        StartCoroutine(StartEffect());
    }

    private IEnumerator StartEffect()
    {
        // Waits one frame at a time until the menu indicator is hidden.
        while (SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator())
        {
            yield return null;
        }
        // 召喚通信が完了したら演出開始
        if (btnData.m_GachaCountN == 1)
        {
            // A count of exactly 1 uses UnitGacha; any other count uses UnitGachaN.
            SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
            EffectManager.eEffectCode.UnitGacha, null, null, null);
        }
        else
        {
            SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
            EffectManager.eEffectCode.UnitGachaN, null, null, null);
        }
        // Runs right after the effect is started, without waiting for it to end.
        OnMoveResult();
    }

    /// <summary>
    /// Exec errors get no handling here, so the buttons stay enabled and no callback fires.
    /// </summary>
    private void OnErrorAPI(NetworkAPI_Base api)
    {

    }
}
