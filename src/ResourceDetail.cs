/*
 * Builds the request data and keys for detail images of units, items, events and other UI, and
 * forwards loading and status queries to ResourceManager. Each resource type has a
 * Make*RequestData method that pairs a key with a path made from a type-specific base path plus
 * the sprite or texture name, and a matching Get*ResourceKey that rebuilds the same key for later
 * lookups. Keys are packed by MakeUkey from a sub group and an id, and the core, gacha and wanted
 * types first fold extra values into the id or the sub group choice. Unlike ResourceAtlas, this
 * class keeps no cache of its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Atlas解放（画像切り替え）系管理
/// </summary>
public static class ResourceDetail
{
    /// <summary>
    /// ロード
    /// </summary>
    public static IEnumerator LoadCoroutine(List<ResourceRequestData> request_datas, Action<List<ResourceObj>> callback)
    {
        // Lets a calling coroutine wait for LoadFormWWW to finish by yielding on the coroutine
        // started on the ResourceManager singleton.
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));
    }
    public static void Load(List<ResourceRequestData> request_datas, Action<List<ResourceObj>> callback)
    {
        // Starts the same load without waiting; results reach the caller only through the
        // callback.
        SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));
    }

    public static bool IsRequest(ResourceManager.eSubGroupId subId, uint mst_id)
    {
        // The key is built with this class's MakeUkey, whose fixed arguments differ from those in
        // ResourceAtlas. A subId and id must therefore be queried through the same class that made
        // the request.
        return ResourceManager.IsRequest(MakeUkey(subId, mst_id));
    }

    public static bool IsLoadCompleate(ResourceManager.eSubGroupId subId, uint mst_id)
    {
        return ResourceManager.IsLoadCompleate(MakeUkey(subId, mst_id));
    }

    #region UNIT
    /// <summary>
    /// ユニットUI（詳細イラスト）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeUnitRequestData(uint mst_id, string sprite_name)
    {
        // Unit detail images use the UnitDetail sub group and the Unit2DDetail base path;
        // GetUnitResourceKey rebuilds the same key.
        return new ResourceRequestData(GetUnitResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Unit2DDetail) + sprite_name);
    }

    public static ulong GetUnitResourceKey( uint mst_id )
    {
        return MakeUkey(ResourceManager.eSubGroupId.UnitDetail, mst_id);
    }

    #endregion

    #region ENHANCEMENT(強化素材)
    /// <summary>
    /// 強化素材UI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeEnhancementRequestData(uint mst_id, string sprite_name)
    {
        return new ResourceRequestData(GetEnhancementResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.EnhancementDetail) +  sprite_name);
    }

    /// <summary>
    /// Enhancement details have a sub group of their own here, whereas in ResourceAtlas enhancement
    /// icons share the etc-item group.
    /// </summary>
    public static ulong GetEnhancementResourceKey( uint mst_id )
    {
        return MakeUkey(ResourceManager.eSubGroupId.EnhancementDetail, mst_id);
    }
    #endregion

    #region MATERIAL(素材)
    /// <summary>
    /// 素材UI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeMaterialRequestData(uint mst_id, string sprite_name)
    {
        // Material, item and accessory detail images each have their own sub group and base path,
        // so equal ids in different categories still differ in the sub group part of the key.
        return new ResourceRequestData(GetMaterialResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MaterialDetail) + sprite_name);
    }

    public static ulong GetMaterialResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.MaterialDetail, mst_id);
    }
    #endregion

    #region ITEM(アイテム)
    /// <summary>
    /// アイテムUI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeItemRequestData(uint mst_id, string sprite_name)
    {
        return new ResourceRequestData(GetItemResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.ItemDetail) + sprite_name);
    }

    public static ulong GetItemResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.ItemDetail, mst_id);
    }
    #endregion

    #region ACCESSORY(アクセサリー)
    /// <summary>
    /// アクセサリーUI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeAccessoryRequestData(uint mst_id, string sprite_name)
    {
        return new ResourceRequestData(GetAccessoryResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.AccessoryDetail) + sprite_name);
    }

    public static ulong GetAccessoryResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.AccessoryDetail, mst_id);
    }
    #endregion

    #region CORE
    /// <summary>
    /// コアUI（詳細画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="skillType">skillType</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeCoreRequestData(uint mst_id, OokamiConst.eSkillTypeCd skillType, string sprite_name)
    {
        // Packs the skill type into the low three bits of the id before building the key: mst_id 5
        // with skill type 2 gives (5<<3)|2 = 42. A skill type above 7 spills into the id bits, and
        // the top three bits of mst_id are shifted out, so such inputs can share a key.
        return new ResourceRequestData(GetCoreResourceKey( (mst_id<<3)|(uint)skillType ), 
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.CoreDetail) +  sprite_name);
    }

    /// <summary>
    /// Expects an id already packed as in MakeCoreRequestData; a plain mst_id gives a different key
    /// from the one in the request.
    /// </summary>
    public static ulong GetCoreResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.CoreDetail, mst_id);
    }
    #endregion

    #region GACHA(ガチャ)
    /// <summary>
    /// ガチャUI（【告知中】、【各キャラ】、【ピックアップ中】、【終了】　詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="uKey">uKey</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeGachaRequestData(ulong uKey, string sprite_name)
    {
        // Takes a key already built, normally by MakeGachaResourceKey.
        return new ResourceRequestData(uKey,
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.GachaImg) + sprite_name);
    }

    public static ulong MakeGachaResourceKey(uint ui_category, uint img_no, uint exist)
    {
        // Packs exist into bit 0, ui_category from bit 1 and img_no from bit 4. Example:
        // ui_category 2, img_no 3 and exist 1 give 4 | 48 | 1 = 53. Fields overlap when exist
        // exceeds 1 or ui_category exceeds 7. For instance, ui_category 8 sets the same bit as
        // img_no 1, so those inputs can collide.
        uint subId = (ui_category << 1) | (img_no << 4 ) | exist;
        return MakeUkey(ResourceManager.eSubGroupId.GachaDetail, subId);
    }
    #endregion

    #region SHOP(ユニットショップ)
    /// <summary>
    /// ショップUI（「10%OFF」、「5%UP」、「5%UP(一部ユーザ)」バナー詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeShopRequestData(uint mst_id, string sprite_name)
    {
        // Shop banners use the ShopDetail sub group and the ShopImg base path.
        return new ResourceRequestData(GetShopResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.ShopImg) +  sprite_name);
    }

    public static ulong GetShopResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.ShopDetail, mst_id);
    }
    #endregion

    /// <summary>
    /// クエスト　ワールドのUI（詳細画像）リソースリクエスト作成
    /// </summary>
    /// <param name="mst_id">mst_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeQuestWorldRequestData(uint mst_id, string sprite_name)
    {
        // Quest world images use the QuestWorld sub group and base path.
        return new ResourceRequestData(GetQuestWorldResourceKey(mst_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestWorld) + sprite_name);
    }

    public static ulong GetQuestWorldResourceKey(uint mst_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.QuestWorld, mst_id);
    }

    #region ストーリー背景
    public static ResourceRequestData MakeStoryBackgroundRequestData(uint src_id, string sprite_name)
    {
        // Story backgrounds use the StoryBackground sub group and base path.
        return new ResourceRequestData(GetStoryBackgroundResourceKey(src_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.StoryBackground) + sprite_name);
    }

    public static ulong GetStoryBackgroundResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.StoryBackground, src_id);
    }
    #endregion

    #region POWER_UP_EVENT_LABEL
    public static ResourceRequestData MakePowerUpEventLabelRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetPowerUpEventLabelResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.PowerUpEventLabal) +  tex_name);
    }

    public static ulong GetPowerUpEventLabelResourceKey( uint src_id )
    {
        return MakeUkey(ResourceManager.eSubGroupId.PowerUpEventLabal, src_id);
    }
    #endregion
    #region PICTURE_TIPS
    public static ResourceRequestData MakePictureTipsRequestData(uint src_id, string tex_name)
    {
        // The path comes from the TutorialTips base path while the key uses the PictureTips sub
        // group.
        return new ResourceRequestData(GetPictureTipsResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.TutorialTips) + tex_name);
    }

    public static ulong GetPictureTipsResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.PictureTips, src_id);
    }
    #endregion
    #region MY_PAGE_BACKGROUND_TEX
    public static ResourceRequestData MakeMyPageBackgroundRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetMyPageBackgroundResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MyPageBackground) + tex_name);
    }

    public static ulong GetMyPageBackgroundResourceKey(uint src_id)
    {
        // The key uses the MyPgaeMenuBackGround sub group with the MyPageBackground base path.
        return MakeUkey(ResourceManager.eSubGroupId.MyPgaeMenuBackGround, src_id);
    }
    #endregion

    #region APP_DRIVER_BUTTON_TEX
    public static ResourceRequestData MakeAppDriverButtonRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetAppDriverButtonResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.AppDriverBtn) + tex_name);
    }

    public static ulong GetAppDriverButtonResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.AppDriverBtn, src_id);
    }
    #endregion

    #region NOAHPASS_BUTTON_TEX
    public static ResourceRequestData MakeNoahPassButtonRequestData(uint src_id, string tex_name)
    {
        // App driver and NoahPass buttons each use their own sub group and base path.
        return new ResourceRequestData(GetNoahPassButtonResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.NoahPassBtn) + tex_name);
    }

    public static ulong GetNoahPassButtonResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.NoahPassBtn, src_id);
    }
    #endregion

    #region EVENT_INFO
    /// <summary>
    /// イベント情報　UI（テクスチャ）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="tex_name">tex_name</param>
    public static ResourceRequestData MakeEventInfoRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetEventInfoResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.EventInfo) + tex_name);
    }

    public static ulong GetEventInfoResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.EventInfo, src_id);
    }
    #endregion
    #region TITLE_BACKGROUND
    public static ResourceRequestData MakeTitleBackgroundRequestData(uint src_id, string tex_name)
    {
        // Title backgrounds are keyed under the TitleBackGround sub group.
        return new ResourceRequestData(GetTitleBackgroundResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.TitleBackground) + tex_name);
    }

    public static ulong GetTitleBackgroundResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.TitleBackGround, src_id);
    }
    #endregion

    #region MYPAGE_MESSAGE
    public static ResourceRequestData MakeMypageMessageRequestData(uint src_id, string tex_name)
    {
        // Shares the OneDownloadImgs base path with the quest result reward message images but has
        // its own MypageMessage sub group, so equal src_id values still differ in the sub group.
        return new ResourceRequestData(GetMypageMessageResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + tex_name);
    }

    public static ulong GetMypageMessageResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.MypageMessage, src_id);
    }
    #endregion

    #region RAID_BOSS
    /// <summary>
    /// レイドボスのUI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeRaidBossRequestData(uint src_id, string sprite_name)
    {
        // The raid boss image, its glow image and its text image each have their own sub group and
        // base path, so one src_id can be requested for all three.
        return new ResourceRequestData(GetRaidBossResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.RaidBossDetail) + sprite_name);
    }

    public static ulong GetRaidBossResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.RaidBossDetail, src_id);
    }
    #endregion

    #region RAID_BOSS_GLOW_IMG
    /// <summary>
    /// レイドボスのUI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeRaidBossGlowRequestData(uint src_id, string sprite_name)
    {
        return new ResourceRequestData(GetRaidBossGlowResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.RaidBossGlow) + sprite_name);
    }

    public static ulong GetRaidBossGlowResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.RaidBossGlow, src_id);
    }
    #endregion

    #region RAID_BOSS_TEXT_IMG
    /// <summary>
    /// レイドボスのUI（詳画像）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="sprite_name">sprite_name</param>
    public static ResourceRequestData MakeRaidBossTextRequestData(uint src_id, string sprite_name)
    {
        return new ResourceRequestData(GetRaidBossTextResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.RaidBossText) + sprite_name);
    }

    public static ulong GetRaidBossTextResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.RaidBossText, src_id);
    }
    #endregion

    #region WANTED_IMAGES
    public static ResourceRequestData MakeWantedImagesRequestData(uint src_id, string sprite_name , WildHuntMap.eWantedImageType type )
    {
        // Starts empty, so a type without a case leaves just sprite_name as the request path.
        string path = string.Empty;
        // Each listed image type picks its own base path, the event banner included.
        switch( type )
        {
            case WildHuntMap.eWantedImageType.LARGE    :     //討伐クエスト遷移用＜大>
                path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WantedEnemyDetailLarge);
                break;
            case WildHuntMap.eWantedImageType.LARGE_BG:     //討伐クエスト遷移用背景イメージ<大>
                path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WantedEnemyDetailBgLarge);
                break;
            case WildHuntMap.eWantedImageType.SMALL    :    //凍原地帯遷移用＜小＞
                path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WantedEnemyDetailSmall);
                break;
            case WildHuntMap.eWantedImageType.SMALL_BG :    //凍原地帯遷移用背景イメージ＜小＞
                path = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WantedEnemyDetailBgSmall);
                break;
            case WildHuntMap.eWantedImageType.EVENT : //討伐クエスト用バナー
                path = OokamiPathMaker.GetResourcePath( OokamiPathMaker.eResourceType.WantedEventBanner );
                break;
            default:
                break;
        }

        // The key comes from GetWantedResourceKey, which groups the types more coarsely than the
        // paths do.
        return new ResourceRequestData( GetWantedResourceKey(src_id , type) ,path + sprite_name );
    }

    public static ulong GetWantedResourceKey( uint src_id, WildHuntMap.eWantedImageType type )
    {
        // LARGE and LARGE_BG map to the WantedLarge sub group, and every other type, EVENT
        // included, maps to WantedSmall. A large image and its large background with the same
        // src_id therefore get one key although their paths differ, so IsRequest and
        // IsLoadCompleate cannot tell them apart.
        switch( type )
        {
            case WildHuntMap.eWantedImageType.LARGE    :     //討伐クエスト遷移用＜大>
            case WildHuntMap.eWantedImageType.LARGE_BG :     //討伐クエスト遷移用背景イメージ<大>
                return MakeUkey( ResourceManager.eSubGroupId.WantedLarge, src_id  );
            default:
                return MakeUkey( ResourceManager.eSubGroupId.WantedSmall, src_id  );
        }
    }
    #endregion

    #region QUEST_RESULT_REWARD_MESSAGE
    public static ResourceRequestData MakeQuestResultRewardMessageRequestData(uint src_id, string tex_name)
    {
        // Same base path as the my page message images, but keyed under the
        // QuestResultRewardMesage sub group.
        return new ResourceRequestData(GetQuestResultRewardMessageResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.OneDownloadImgs) + tex_name);
    }

    public static ulong GetQuestResultRewardMessageResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.QuestResultRewardMesage, src_id);
    }
    #endregion

    /// <summary>
    /// uKey作成
    /// </summary>
    /// <param name="mst_id">依存元固有id</param>
    static ulong MakeUkey(ResourceManager.eSubGroupId subId, uint mst_id)
    {
        // Packs every key in this class with the fixed arguments 7u, 4u and 3u around the sub
        // group and id, while ResourceAtlas passes 3u and 2u, so keys from the two classes are
        // built differently.
        return ResourceObj.MakeResourceFlg(7u, (uint)subId, mst_id, 4u, 3u);
    }

    public static void SetResourceRequest(ref List<ResourceRequestData> list, int cd, uint mstId, string spriteName, int ex = 0)
    {
        // Casts the code to an item category, and any code without a case, GIMMICK included, gets
        // an item detail request. ex is read only for CORE, where it becomes the skill type packed
        // into the key's low bits; it defaults to 0.
        switch ( (OokamiConst.eItemCategory)cd )
        {
            case OokamiConst.eItemCategory.UNIT       :  list.Add(ResourceDetail.MakeUnitRequestData(mstId, spriteName)); break;
            case OokamiConst.eItemCategory.ENHANCEMENT:  list.Add(ResourceDetail.MakeEnhancementRequestData(mstId, spriteName)); break;
            case OokamiConst.eItemCategory.MATERIAL   :  list.Add(ResourceDetail.MakeMaterialRequestData(mstId, spriteName)); break;
            case OokamiConst.eItemCategory.ACCESSORY  :  list.Add(ResourceDetail.MakeAccessoryRequestData(mstId, spriteName)); break;
            case OokamiConst.eItemCategory.CORE       :  list.Add(ResourceDetail.MakeCoreRequestData(mstId, (OokamiConst.eSkillTypeCd)ex, spriteName)); break;
            default: list.Add(ResourceDetail.MakeItemRequestData(mstId, spriteName)); break;
        }
    }

    #region FRONTLINE_BTN_CAUTION_TEX
    public static ResourceRequestData MakeFrontlineBtnCautionTexRequestData(uint src_id, string sprite_name)
    {
        // Frontline caution button textures use their own sub group and base path.
        return new ResourceRequestData(GetFrontlineBtnCautionTexResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.FrontlineBtnCautionTex) + sprite_name);
    }

    public static ulong GetFrontlineBtnCautionTexResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.FrontlineBtnCautionTex, src_id);
    }
    #endregion
}
