/*
 * Fills an item-use confirmation popup and passes the player's button choice back through the base
 * dialog. Init reads the item from the scene manager's "ItemData" transfer data and builds the
 * description, adding a bulk-use line when exParam asks for more than one use. It then sets the
 * title, owned count, message, confirmation text and icon, and stores the button callback. The
 * left button plays the cancel sound and reports 0; the center button plays the OK sound and
 * reports 1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アイテムポップアップ
/// </summary>
public class ItemPopup : SubDialog
{
    // アイテムを使用する個数ラベル
    [SerializeField]
    private UILabel m_lbItemCount;
    // 確認メッセージラベル
    [SerializeField]
    private UILabel m_lbItemConfirmText;
    // アイテム画像
    [SerializeField]
    private LoadIcon m_ItemIcon;


    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="param"></param>
    public override void Init(BaseDialog.stDialogEntity param)
    {
		var enePtnTranceData = (UserItemData)SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ItemData", true);
        MasterItem.MasterItemData mastArroworUserItemData = enePtnTranceData.m_Mastar;

        // If the master data is missing, Init returns before any label, icon or callback is set.
        if(mastArroworUserItemData == null ) return;

        string text = mastArroworUserItemData.description;


        // アイテム使用回数を指定している場合
        System.Collections.Hashtable table = param.exParam as System.Collections.Hashtable;
        if (table != null)
        {
            // A missing key falls back to one use and not sortie mode.
            int use_count = table.ContainsKey("use_count") ? (int)table["use_count"] : 1;
            bool isSally = table.ContainsKey("isSally") ? (bool)table["isSally"] : false;

            // A count of 1 leaves the description unchanged; only larger counts add text.
            if(use_count > 1)
            {
                // 一括出撃時
                if (isSally)
                {
                    // The second format argument is the count times 5 when the item's mst_id is
                    // 811, otherwise the count itself. For example, a count of 3 gives 15 for id
                    // 811 and 3 for any other item.
                    text += string.Format(TextGetter.Get("SingleBattle_UnitSettingDialog_SpCureAllText"), (int)table["use_count"], mastArroworUserItemData.mst_id == 811 ? (int)table["use_count"] * 5 : (int)table["use_count"], mastArroworUserItemData.name);
                }
                // 一括出撃時以外
                else
                {
                    text += string.Format(TextGetter.Get("SingleBattle_UnitSettingDialog_SpCureText"), (int)table["use_count"]);
                }
            }
        }



        // アイテム名
		OokamiUtil.SetLabelL( lbTitle ,mastArroworUserItemData.name,  UtilColor.White);
        // 所持アイテム数
		OokamiUtil.SetLabelM(m_lbItemCount, string.Format(TextGetter.Get("OtherItem_Count"), enePtnTranceData.m_ItemCount.ToString()), UtilColor.Orange);
        // 説明
		OokamiUtil.SetLabelSForDialog(lbMessage, text , UtilColor.White);
        // 使用しますか？
        OokamiUtil.SetLabelM(m_lbItemConfirmText, TextGetter.Get("OtherItem_ItemUseComfirmText"), UtilColor.White);
        // The stored callback is what OnClick uses to report the chosen button index.
        callback = param.btnFunc;
        m_ItemIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, mastArroworUserItemData.mst_id);
    }
    public void OnClickLeft()
    {
        OokamiSoundManager.PlaySeCancel();
        OnClick(0);
    }

    public void OnClickCenter()
    {
        OokamiSoundManager.PlaySeOk();
        OnClick(1);
    }

	/// <summary>
	/// Size requests are ignored; the popup keeps its authored layout.
	/// </summary>
	public override void SetSize (Vector2 size){}


}
