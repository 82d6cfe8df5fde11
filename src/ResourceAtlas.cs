/*
 * Keeps a static cache of atlas resources under packed ulong keys, and builds the request data and
 * keys for icon-style thumbnails. Callers build ResourceRequestData with the Make*RequestData
 * helpers and pass a list to Request. They then poll IsLoadCompleate(ulong) and read the atlas
 * with GetAtlas, while Release and AllRelease free entries. Request marks each new key with a null
 * placeholder before loading starts, and the load callback replaces it with the loaded object, so
 * a key present with a null value is still loading. The loading itself runs as a coroutine on the
 * ResourceManager singleton.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Atlas系管理
/// </summary>
public static class ResourceAtlas
{
    /// <summary>
    /// Maps each key to its loaded object; a null value marks a key that has been requested but
    /// whose load has not yet called back. Request adds keys, OnLoadCallback stores objects, and
    /// Release and AllRelease remove them.
    /// </summary>
    static private Dictionary<ulong, ResourceObj> s_DicResourceObj = new Dictionary<ulong,ResourceObj>();

    /// <summary>
    /// キーを指定してオブジェクト削除
    /// </summary>
    public static void Release( ulong uKey )
    {
        ResourceObj res;
        // An unknown key does nothing. A key still waiting on its load has a null value, so
        // nothing is released but the placeholder is dropped; if that load still calls back, the
        // indexer assignment in OnLoadCallback inserts the key again.
        if (s_DicResourceObj.TryGetValue(uKey, out res))
        {
            if (res != null)
            {
                res.Release();
            }
            s_DicResourceObj.Remove(uKey);
        }
    }
	
    /// <summary>
    /// ロード予約
    /// </summary>
    public static void Request(List<ResourceRequestData> request_datas)
    {
        // Walks backwards so that removing the current element does not shift the elements still
        // to visit. The caller's list is changed in place: requests whose key is already cached or
        // pending are dropped from it. Example: with key A loaded and key B new, the list ends as
        // [B] and B gets a null placeholder.
        for (int i = request_datas.Count - 1; 0 <= i; --i)
        {
            ResourceRequestData unit = request_datas[i];
            if (s_DicResourceObj.ContainsKey(unit.m_uKey))
            {
                request_datas.Remove(unit);
                continue;
            }

            // The placeholder goes in before loading, so a later Request for the same key is
            // filtered out above even before this load finishes. A duplicate of the same key
            // further down this same list is filtered out the same way. IsLoadCompleate reports
            // false until the object arrives.
            s_DicResourceObj.Add( unit.m_uKey, null );
        }

        // When every request was already known, no load is started.
        if (request_datas.Count <= 0)
        {
            return;
        }

        // Loaded objects come back through OnLoadCallback, which fills the placeholders.
        Load(request_datas, OnLoadCallback);
    }

    /// <summary>
    /// ロードコールバック
    /// </summary>
    static void OnLoadCallback( List<ResourceObj> list )
    {
        for (int i = 0; i < list.Count; ++i)
        {
            ResourceObj unit = list[i];
            // Stores each object under its m_uFlg; this replaces a placeholder only when m_uFlg
            // equals the key the request was made with, otherwise the indexer adds a new entry.
            s_DicResourceObj[unit.m_uFlg] = unit;
        }
    }

    /// <summary>
    /// True only once a loaded object is stored; false both for unknown keys and for keys still
    /// pending with a null placeholder. Unlike the (subId, resource_id) overload below, this reads
    /// this class's own cache.
    /// </summary>
    public static bool IsLoadCompleate(ulong uKey)
    {
        ResourceObj res = null;
        s_DicResourceObj.TryGetValue(uKey, out res);

        return (res != null);
    }

    public static UIAtlas GetAtlas(ulong uKey)
    {
        ResourceObj res;

        if (s_DicResourceObj.TryGetValue(uKey, out res))
        {
            if (res != null)
            {
                // Returns the atlas at index 0 of the loaded object; unknown and still-pending
                // keys both fall through to null.
                return res.GetAtlas(0);
            }
        }

        return null;
    }

    public static void AllRelease()
    {
        if (s_DicResourceObj.Count <= 0)
        {
            return;
        }

        // Copies the values into an array first so the release loop does not enumerate the
        // dictionary itself while ResourceObj.Release runs.
        ResourceObj[] objs = new List<ResourceObj>(s_DicResourceObj.Values).ToArray();
        for (int i=0;i<objs.Length;++i)
        {
            if (objs[i] != null)
            {
                objs[i].Release();
            }
        }

        // Clearing also drops pending placeholders, so a later Request for those keys starts a new
        // load.
        s_DicResourceObj.Clear();
    }

    /// <summary>
    /// ロード
    /// </summary>
    public static IEnumerator LoadCoroutine( List<ResourceRequestData> request_datas, Action<List<ResourceObj>> callback )
    {
        // Yielding on the coroutine started on the ResourceManager singleton makes the calling
        // coroutine wait until LoadFormWWW finishes. Neither this nor Load touches the cache; only
        // Request registers keys in it.
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));
    }

    public static void Load( List<ResourceRequestData> request_datas, Action<List<ResourceObj>> callback )
    {
        // Starts the load and returns at once; results reach the caller only through the callback
        // handed to LoadFormWWW.
        SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine( ResourceManager.LoadFormWWW(request_datas, callback) );
    }

    public static bool IsRequest( ResourceManager.eSubGroupId subId, uint resource_id )
    {
        // Asks ResourceManager rather than this class's cache, with the key built the same way as
        // in the Make*RequestData helpers.
        return ResourceManager.IsRequest(MakeUkey(subId, resource_id));
    }

    public static bool IsLoadCompleate( ResourceManager.eSubGroupId subId, uint resource_id )
    {
        return ResourceManager.IsLoadCompleate(MakeUkey(subId, resource_id));
    }

    #region UNIT
    /// <summary>
    /// ユニットUI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeUnitRequestData(uint resource_id, string atlas_name)
    {
        // Unit thumbnails use the Unit sub group; the path is the Unit2DThumbnail base path with
        // atlas_name appended.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.Unit, resource_id),
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Unit2DThumbnail) + atlas_name);
    }

    public static ulong GetUnitResourceKey(uint resource_id, string atlas_name)
    {
        // Gives the same key that MakeUnitRequestData puts in its request, so it can be passed to
        // IsLoadCompleate, GetAtlas or Release; only resource_id and the sub group shape the key.
        return MakeUkey(ResourceManager.eSubGroupId.Unit, resource_id);
    }
    #endregion

    #region ENHANCEMENT MATERIAL(強化素材)
    /// <summary>
    /// 強化素材UI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeEnhancementRequestData(uint resource_id, string atlas_name)
    {
        // Enhancement, material, item and accessory icons all go through the etc-item builder, so
        // they share one sub group and one base path. The same resource_id in two of these
        // categories yields the same key, and Request loads it only once.
        return MakeEtcItemRequestData(resource_id, atlas_name);
    }

    public static ulong GetEnhancementResourceKey(uint resource_id, string atlas_name)
    {
        return GetEtcItemResourceKey(resource_id, atlas_name);
    }
    #endregion

    #region MATERIAL(素材)
    /// <summary>
    /// 素材UI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeMaterialRequestData(uint resource_id, string atlas_name)
    {
        return MakeEtcItemRequestData(resource_id, atlas_name);
    }

    public static ulong GetMaterialResourceKey(uint resource_id, string atlas_name)
    {
        return GetEtcItemResourceKey(resource_id, atlas_name);
    }
    #endregion

    #region ITEM(アイテム)
    /// <summary>
    /// アイテムUI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeItemRequestData(uint resource_id, string atlas_name)
    {
        return MakeEtcItemRequestData(resource_id, atlas_name);
    }

    public static ulong GetItemResourceKey(uint resource_id, string atlas_name)
    {
        return GetEtcItemResourceKey(resource_id, atlas_name);
    }
    #endregion

    #region ACCESSORY(アクセサリー)
    /// <summary>
    /// アクセサリーUI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeAccessoryRequestData(uint resource_id, string atlas_name)
    {
        return MakeEtcItemRequestData(resource_id, atlas_name);
    }

    public static ulong GetAccessoryResourceKey(uint resource_id, string atlas_name)
    {
        return GetEtcItemResourceKey(resource_id, atlas_name);
    }
    #endregion

    #region CORE(コア)
    /// <summary>
    /// コアUI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeCoreRequestData(uint resource_id, string atlas_name)
    {
        // Core icons have their own sub group and the CoreThumnail base path.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.Core, resource_id), 
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.CoreThumnail) +  atlas_name);
    }

    public static ulong GetCoreResourceKey(uint resource_id, string atlas_name)
    {
        return MakeUkey(ResourceManager.eSubGroupId.Core, resource_id);
    }
    #endregion

    #region ETC ITEMS AND MATERIAL AND ARVS 
    /// <summary>
    /// アクセサリー素材／アームズ／オリーブ素材　UI（アイコン）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeEtcItemRequestData(uint resource_id, string atlas_name)
    {
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.EtcItemThumbnail, resource_id), 
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.EtcItemThumbnail) + atlas_name);
    }

    public static ulong GetEtcItemResourceKey(uint resource_id, string atlas_name)
    {
        return MakeUkey(ResourceManager.eSubGroupId.EtcItemThumbnail, resource_id);
    }
    #endregion

    #region GUILD
    /// <summary>
    /// Takes a key already built, normally by MakeGuildStampUKey, instead of building one from an
    /// id.
    /// </summary>
    public static ResourceRequestData MakeGuildStampRequestData(ulong uKey, string atlas_name)
    {
        return new ResourceRequestData(uKey,
                                        OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.GuildStamp) + atlas_name);
    }

    public static ulong MakeGuildStampUKey(uint resource_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.GuildStamp, resource_id);
    }
    #endregion

    #region CIRCLE_MENU
    /// <summary>
    /// 周回Menu　UI（テクスチャ）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="tex_name">tex_name</param>
    public static ResourceRequestData MakeCircleMenuRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetCircleMenuResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.CircleMenu) +  tex_name);
    }

    public static ulong GetCircleMenuResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.CircleMenu, src_id);
    }
    #endregion
    #region GUILD_BATTLE_IMGS
    /// <summary>
    /// ギルドバトル　UI（テクスチャ）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="tex_name">tex_name</param>
    public static ResourceRequestData MakeGuildBattleRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetGuildBattleResourceKey(src_id), 
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.GuildBattleImgs) +  tex_name);
    }

    public static ulong GetGuildBattleResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.GuildBattleImgs, src_id);
    }
    #endregion
    #region RAID_IMGS
    /// <summary>
    /// レイド　UI（テクスチャ）リソースリクエスト作成
    /// </summary>
    /// <param name="src_id">src_id</param>
    /// <param name="tex_name">tex_name</param>
    public static ResourceRequestData MakeRaidRequestData(uint src_id, string tex_name)
    {
        return new ResourceRequestData(GetRaidResourceKey(src_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.RaidImgs) + tex_name);
    }

    public static ulong GetRaidResourceKey(uint src_id)
    {
        return MakeUkey(ResourceManager.eSubGroupId.RaidImgs, src_id);
    }
    #endregion

    #region GIMMICK_TEX
    /// <summary>
    /// ギミックテクスチャ　UI（テクスチャ）リソースリクエスト作成
    /// </summary>
    /// <param name="resource_id">resource_id</param>
    /// <param name="atlas_name">atlas_name</param>
    public static ResourceRequestData MakeGimmickRequestData(uint resource_id, string atlas_name)
    {
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.GimmickTexture, resource_id),
                                       OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.GimmickTexture) + atlas_name);
    }

    public static ulong GetGimmickResourceKey(uint resource_id, string atlas_name)
    {
        return MakeUkey(ResourceManager.eSubGroupId.GimmickTexture, resource_id);
    }
    #endregion

    /// <summary>
    /// uKey作成
    /// </summary>
    /// <param name="resource_id">依存元固有id</param>
    static ulong MakeUkey(ResourceManager.eSubGroupId subId, uint resource_id)
    {
	    // Every key in this class is packed by ResourceObj.MakeResourceFlg with the same fixed
	    // first, fourth and fifth arguments, so only the sub group and the id vary between keys.
	    // ResourceDetail passes different fixed arguments.
	    return ResourceObj.MakeResourceFlg( 7u, (uint)subId, resource_id, 3u, 2u );
    }

    public static void SetResourceRequest(ref List<ResourceRequestData> list, int cd, uint resId, string atlasName)
    {
        // The int code is cast to the item category. Any value without a case below, including
        // codes outside the enum, gets an item request, which resolves to the etc-item sub group
        // and path.
        switch ((OokamiConst.eItemCategory)cd)
        {
            case OokamiConst.eItemCategory.UNIT: list.Add(ResourceAtlas.MakeUnitRequestData(resId, atlasName)); break;
            case OokamiConst.eItemCategory.ENHANCEMENT: list.Add(ResourceAtlas.MakeEnhancementRequestData(resId, atlasName)); break;
            case OokamiConst.eItemCategory.MATERIAL: list.Add(ResourceAtlas.MakeMaterialRequestData(resId, atlasName)); break;
            case OokamiConst.eItemCategory.ACCESSORY: list.Add(ResourceAtlas.MakeAccessoryRequestData(resId, atlasName)); break;
            case OokamiConst.eItemCategory.CORE: list.Add(ResourceAtlas.MakeCoreRequestData(resId, atlasName)); break;
            case OokamiConst.eItemCategory.GIMMICK: list.Add(ResourceAtlas.MakeGimmickRequestData(resId, atlasName)); break;
            default: list.Add(ResourceAtlas.MakeItemRequestData(resId, atlasName)); break;
        }
    }
}
