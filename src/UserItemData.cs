/*
 * Holds one item a user owns, built from a server dictionary in one of two shapes: an owned-item
 * record (id, optional user item id, count) or an in-use item (id, image, description, end time,
 * effect code). Both shapes take SortNo from the master item row looked up by id, and Sort orders
 * items by that master sort number. Add and subtract adjust the count in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ユーザー所持 アイテムデータ
/// </summary>
public class UserItemData : Sortable<UserItemData>
{
    public UserItemData()
    {
    }

    public UserItemData(int id)
    {
        this.m_ItemId = id;
    }

    public UserItemData(Dictionary<string, object> data)
    {
        this.SetItemData(data);
    }

    /// <summary>
    /// Choosing this overload is what selects the in-use shape, since isUsingItem itself is never
    /// read, so passing false parses the same way.
    /// </summary>
    public UserItemData(Dictionary<string, object> data, bool isUsingItem)
    {
        this.SetUsingItem(data);
    }

    /// <summary>
    /// アイテムのマスターデータID
    /// </summary>
    public int m_ItemId { get; private set; }

    /// <summary>
    /// アイテムのユーザーID
    /// </summary>
    public int m_UserItemId { get; private set; }

    /// <summary>
    /// アイテム所持数
    /// </summary>
    public int m_ItemCount { get; private set; }

    /// <summary>
    /// CD
    /// </summary>
    public int m_EffectCd { get; private set; }
    
    /// <summary>
    /// アイテム画像パス
    /// </summary>
    public string m_ItemImgPath { get; private set; }

    /// <summary>
    /// アイテムの説明
    /// </summary>
    public string m_Description { get; private set; }

    /// <summary>
    /// アイテムの効果終了時刻
    /// </summary>
    public DateTime m_EndTime { get; private set; }

    /// <summary>
    /// The master row is looked up again on every access, keyed by the id as a string, and the
    /// setter does nothing.
    /// </summary>
    public MasterItem.MasterItemData m_Mastar { get { return MasterItem.Get(this.m_ItemId.ToString()); } private set {; } }

    /// <summary>
    /// アイテムの種類
    /// </summary>    
    public enum ItemCode
    {
        /// <summary>
        /// その他
        /// </summary>
        OTHER = 0,

        /// <summary>
        /// 時間短縮アイテム
        /// </summary>
        ITEM = 1,

        /// <summary>
        /// スタミナ回復アイテム
        /// </summary>
        PORTION = 2,

		/// <summary>
		/// ガチャアイテム
		/// </summary>
		GACHA = 3,

    }

    private void SetItemData(Dictionary<string, object> data)
    {
        this.m_ItemId = DataGetter.GetDictDataIntZ(data, "mst_item_id");
        // When the key is absent, m_UserItemId keeps its default of 0.
        if (data.ContainsKey("usr_user_item_id"))
        {
            this.m_UserItemId = DataGetter.GetDictDataIntZ(data, "usr_user_item_id");
        }
        this.m_ItemCount = DataGetter.GetDictDataIntZ(data, "user_item_count");

        //ソート番号を指定
        this.SortNo = this.m_Mastar.sort_no;
    }

    private void SetUsingItem(Dictionary<string, object> data)
    {
        this.m_ItemId = DataGetter.GetDictData<int>(data, "mst_item_id", false);
        this.m_ItemImgPath = DataGetter.GetDictData<string>(data, "item_image_path", false);
        this.m_Description = DataGetter.GetDictData<string>(data, "item_description", false);
        // DateTime.Parse uses the current culture and throws if end_time is null or cannot be
        // parsed.
        this.m_EndTime = DateTime.Parse(DataGetter.GetDictData<string>(data, "end_time", false));
        this.m_EffectCd = DataGetter.GetDictData<int>(data, "item_effect_cd", false);
        
        //ソート番号を指定
        this.SortNo = this.m_Mastar.sort_no;
    }

    public override int Sort(int result, UserItemData data)
    {
        // The incoming result is not used. For example, sort numbers 3 and 7 give -4, so this item
        // orders first.
        return this.m_Mastar.sort_no - (data.m_Mastar.sort_no);
    }

    public void SubItemCount(int useCount)
    {
        // There is no bound check, so using more than is held leaves a negative count.
        this.m_ItemCount -= useCount;
    }

    public void AddItemCount(int useCount)
    {
        this.m_ItemCount += useCount;
    }
    

    
}
