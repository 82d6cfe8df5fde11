/*
 * Builds 64-bit resource keys and request records for each kind of game asset, and hands request
 * lists to the ResourceManager singleton for loading. Each asset kind has a factory. It packs a
 * fixed group number, an eSubGroupId and the caller's resource id into a key through MakeUkey or
 * MakeUkeyTex. It then pairs that key with the file name and a folder from OokamiPathMaker. Most
 * kinds also have a getter that rebuilds the same key for later lookups. SetResourceRequest maps
 * an external numeric code to one factory, and Load or LoadCoroutine pass the collected list to
 * ResourceManager.LoadFormWWW, whose callback receives the loaded ResourceObj list.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All members are static. Load starts LoadFormWWW on the ResourceManager instance and returns at
/// once. LoadCoroutine yields on that same coroutine, so an enclosing coroutine resumes only after
/// loading ends. In both cases the coroutine runs on the manager's behaviour rather than on the
/// caller's.
/// </summary>
public static class ResourceModel
{
    /// <summary>
    /// ローカルアセットバンドルの読み込み、完了待ち関数 キャッシュが持っていたら即返すようにすると全てのまとめのデータフローに影響が出て
    /// 何故か正常に動かなくなるので、WWWのキャッシュは消されるようにしておく
    /// </summary>
    /// <param name="request_datas"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static IEnumerator LoadCoroutine(List<ResourceRequestData> request_datas, System.Action<List<ResourceObj>> callback)
    {
        // リソースの取得を依頼
        yield return SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));

    }

    /// <summary>
    /// ローカルアセットバンドルの読み込み、完了待ち関数 キャッシュが持っていたら即返すようにすると全てのまとめのデータフローに影響が出て
    /// 何故か正常に動かなくなるので、WWWのキャッシュは消されるようにしておく
    /// </summary>
    /// <param name="request_datas"></param>
    /// <param name="callback"></param>
    public static void Load(List<ResourceRequestData> request_datas, System.Action<List<ResourceObj>> callback)
    {
        // リソースの取得を依頼
        SingletonMonoBehaviour<ResourceManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, callback));
    }

    /// <summary>
    /// すでにリクエストがあるかのチェック
    /// </summary>
    public static bool IsRequest(ResourceManager.eSubGroupId subId,uint resource_id,uint cd)
    {
        // Rebuilds the key with MakeUkey, which writes resource type 3 and file type 2. It
        // therefore matches only requests made by MakeUkey-based factories. A texture key from
        // MakeUkeyTex differs in its low byte and is not found, even with the same subgroup, id
        // and group.
        return ResourceManager.IsRequest(MakeUkey(subId,resource_id,cd));
    }

    /// <summary>
    /// ロードが終わっているかのチェック
    /// </summary>
    public static bool IsLoadCompleate(ResourceManager.eSubGroupId subId, uint resource_id, uint cd)
    {
        // Uses the same key construction as IsRequest, so the same limit applies. Pass the group
        // number the factory used, such as 8 for unit models, not the code that SetResourceRequest
        // switches on.
        return ResourceManager.IsLoadCompleate(MakeUkey(subId, resource_id, cd));
    }

    /// <summary>
    /// ユニット用のリソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeUnitModelRequestData(uint resource_id, string fileName)
    {
        // For resource_id 5 the key has group 8 in the top byte, the UnitModel subgroup in bits 40
        // to 55, 5 in bits 8 to 39 and 0x32 in the low byte. GetUnitModelResourceKey(5) yields
        // exactly the same value.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.UnitModel, resource_id, 8), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Unit3DModel));
    }

    /// <summary>
    /// ユニットリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetUnitModelResourceKey(uint resource_id)
    {
        // Must use the same subgroup and group 8 as MakeUnitModelRequestData. If either is changed
        // in only one of the two places, lookups with this key stop matching the request.
        return MakeUkey(ResourceManager.eSubGroupId.UnitModel, resource_id, 8);
    }

    /// <summary>
    /// モーション用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeModelMotionRequestData(uint resource_id, string fileName)
    {
        // Motion requests use group 10 and the Unit3DModelMotion folder. The key stays in step
        // with GetModelMotionResourceKey.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.ModelMotion, resource_id, 10), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Unit3DModelMotion));
    }

    /// <summary>
    /// モーション用リソースキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetModelMotionResourceKey(uint resource_id)
    {
        // Same subgroup and group 10 as MakeModelMotionRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.ModelMotion, resource_id, 10);
    }

    /// <summary>
    /// ウエポン用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeWeaponModelRequestData(uint resource_id, string fileName)
    {
        // Weapon requests use group 14 and the WeaponModel folder, paired with
        // GetWeaponResourceKey.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.WeaponModel, resource_id, 14), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.WeaponModel));
    }

    /// <summary>
    /// ウエポンリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetWeaponResourceKey(uint resource_id)
    {
        // Same subgroup and group 14 as MakeWeaponModelRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.WeaponModel, resource_id, 14);
    }

    /// <summary>
    /// ステージ用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeStageModelRequestData(uint resource_id, string fileName)
    {
        // Stage requests use group 11 and the QuestStage folder, paired with GetStageResourceKey.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.QuestStage, resource_id, 11), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestStage));
    }

    /// <summary>
    /// ステージリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetStageResourceKey(uint resource_id)
    {
        // Same subgroup and group 11 as MakeStageModelRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.QuestStage, resource_id, 11);
    }

    /// <summary>
    /// ステージオブジェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeStageObjModelRequestData(uint resource_id, string fileName)
    {
        // Stage object requests use group 12 and the QuestStageObj folder, paired with
        // GetStageObjResourceKey.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.QuestStageObj, resource_id, 12), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestStageObj));
    }

    /// <summary>
    /// ステージオブジェクトリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetStageObjResourceKey(uint resource_id)
    {
        // Same subgroup and group 12 as MakeStageObjModelRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.QuestStageObj, resource_id, 12);
    }

    /// <summary>
    /// エフェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeEffectRequestData(uint resource_id, string fileName)
    {
        // Effect requests use group 15 and the QuestEffect folder. Skill effects share both, so
        // only the subgroup separates the two kinds.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.QuestEffect, resource_id, 15), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestEffect));
    }

    /// <summary>
    /// エフェクトリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetEffectResourceKey(uint resource_id)
    {
        // Same subgroup and group 15 as MakeEffectRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.QuestEffect, resource_id, 15);
    }

    /// <summary>
    /// スキルエフェクト
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeSkillEffectRequestData(uint resource_id, string fileName)
    {
        // Shares group 15 and the QuestEffect folder with ordinary effects. The QuestSkillEffect
        // subgroup still gives the same resource id a key distinct from GetEffectResourceKey.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.QuestSkillEffect, resource_id, 15), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestEffect));
    }

    /// <summary>
    /// スキルエフェクトリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetSkillEffectResourceKey(uint resource_id)
    {
        // Same subgroup and group 15 as MakeSkillEffectRequestData.
        return MakeUkey(ResourceManager.eSubGroupId.QuestSkillEffect, resource_id, 15);
    }

    /// <summary>
    /// ユニットテクスチャ用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeUnitModelTexRequestData(uint resource_id, string fileName)
    {
        // Textures go through MakeUkeyTex, so this key's low byte is 0x43 rather than 0x32. It
        // uses group 9.
        return new ResourceRequestData(MakeUkeyTex(ResourceManager.eSubGroupId.UnitModelTex, resource_id, 9), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Unit3DModelTexture));
    }

    /// <summary>
    /// ユニットテクスチャリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetUnitTexResourceKey(uint resource_id)
    {
        // Must also use MakeUkeyTex. A MakeUkey key with the same ids would not equal the one in
        // the request.
        return MakeUkeyTex(ResourceManager.eSubGroupId.UnitModelTex, resource_id, 9);
    }

    /// <summary>
    /// ステージ背景テクスチャ用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeStageBgTexRequestData(uint resource_id, string fileName)
    {
        // Stage background textures use group 13 and the MakeUkeyTex low byte 0x43.
        return new ResourceRequestData(MakeUkeyTex(ResourceManager.eSubGroupId.QuestStageBgTex, resource_id, 13), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.QuestStageBackGround));
    }

    /// <summary>
    /// ステージ背景テクスチャリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetStageBgResourceKey(uint resource_id)
    {
        // Same subgroup, group 13 and MakeUkeyTex as MakeStageBgTexRequestData.
        return MakeUkeyTex(ResourceManager.eSubGroupId.QuestStageBgTex, resource_id, 13);
    }

    /// <summary>
    /// カーゴのボディテクスチャ
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeCargoBodyTexRequestData(uint resource_id, string fileName)
    {
        // Cargo body textures use group 16 and the CargoBodyTex folder, encoded with MakeUkeyTex.
        return new ResourceRequestData(MakeUkeyTex(ResourceManager.eSubGroupId.CargoBodyTex, resource_id, 16), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.CargoBodyTex));
    }

    /// <summary>
    /// カーゴのボディテクスチャリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetCargoBodyTexResourceKey(uint resource_id)
    {
        // Same subgroup, group 16 and MakeUkeyTex as MakeCargoBodyTexRequestData.
        return MakeUkeyTex(ResourceManager.eSubGroupId.CargoBodyTex, resource_id, 16);
    }

    /// <summary>
    /// カーゴのアイコンテクスチャ
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeCargoIconTexRequestData(uint resource_id, string fileName)
    {
        // Cargo icon textures use group 17 and the CargoIconTex folder, encoded with MakeUkeyTex.
        return new ResourceRequestData(MakeUkeyTex(ResourceManager.eSubGroupId.CargoIconTex, resource_id, 17), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.CargoIconTex));
    }

    /// <summary>
    /// カーゴのアイコンテクスチャリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetCargoIconTexResourceKey(uint resource_id)
    {
        // Same subgroup, group 17 and MakeUkeyTex as MakeCargoIconTexRequestData.
        return MakeUkeyTex(ResourceManager.eSubGroupId.CargoIconTex, resource_id, 17);
    }

    /// <summary>
    /// 制服背景エフェクト用リソース取得用データを作成
    /// </summary>
    public static ResourceRequestData MakeMypageBackgroundEffectRequestData(uint resource_id, string fileName)
    {
        // Group 18 is shared by four request kinds in this class, so the eSubGroupId alone keeps
        // their keys apart.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.MypageBackgroundEffect, resource_id, 18), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MypageBackgroundEffect));
    }

    /// <summary>
    /// 制服背景エフェクトリソースのキーを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <returns>リソースキー</returns>
    public static ulong GetMakeMypageBackgroundEffectResourceKey(uint resource_id)
    {
        // Despite the Make in its name, this only returns the key, equal to the one inside
        // MakeMypageBackgroundEffectRequestData's request.
        return MakeUkey(ResourceManager.eSubGroupId.MypageBackgroundEffect, resource_id, 18);
    }

    /// <summary>
    /// 制服ステージ用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeMypageStageRequestData(uint resource_id, string fileName)
    {
        // Uses group 19. This class has no matching key getter, so callers must obtain the key
        // from the returned request data.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.MypageStage, resource_id, 19), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MypageStage));
    }


    /// <summary>
    /// 制服ステージエフェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeMypageStageEffectRequestData(uint resource_id, string fileName)
    {
        // Also group 18. It differs from the background, foot and touch effect keys only by the
        // MypageStageEffect subgroup.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.MypageStageEffect, resource_id, 18), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MypageStageEffect));
    }

    /// <summary>
    /// 制服足エフェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeMypageUnitFootEffectRequestData(uint resource_id, string fileName)
    {
        // Group 18 with the MypageUnitFootEffect subgroup and its own folder type.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.MypageUnitFootEffect, resource_id, 18), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MypageUnitFootEffect));
    }

    /// <summary>
    /// トーナメント演出エフェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeTournamentEffectRequestData(uint resource_id, string fileName)
    {
        // Tournament effects use group 20 and the TournamentEffect folder.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.TournamentEffect, resource_id, 20), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.TournamentEffect));
    }

    /// <summary>
    /// ユニット制服エフェクト用リソース取得用データを作成
    /// </summary>
    public static ResourceRequestData MakeMypageUnitTouchEffectRequestData(uint resource_id, string fileName)
    {
        // Group 18 with the MypageUnitTouchEffect subgroup.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.MypageUnitTouchEffect, resource_id, 18), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.MypageUnitTouchEffect));
    }

    /// <summary>
    /// ギミックエフェクト用リソース取得用データを作成
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeGimmickEffectRequestData(uint resource_id, string fileName)
    {
        // Gimmick effects use group 21 and the GimmickEffect folder.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.GimmickEffect, resource_id, 21), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.GimmickEffect));
    }

    /// <summary>
    /// 出撃指令室：チュートリアル
    /// </summary>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="fileName">ファイル名</param>
    /// <returns>リソース取得要求用のデータ</returns>
    public static ResourceRequestData MakeFrontLineTutorialEffectRequestData(uint resource_id, string fileName)
    {
        // Front line tutorial effects use group 22 and the FrontlineTutorialEffect folder.
        return new ResourceRequestData(MakeUkey(ResourceManager.eSubGroupId.FrontlineTutorialEffect, resource_id, 22), fileName, OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.FrontlineTutorialEffect));
    }

    /// <summary>
    /// キー作成
    /// </summary>
    /// <param name="subId">サブグループID</param>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="cd">グループID</param>
    /// <returns>リソースキー</returns>
    private static ulong MakeUkey(ResourceManager.eSubGroupId subId, uint resource_id, uint cd)
    {
        // The cd argument lands in the group field (top byte) and subId in bits 40 to 55. Resource
        // type 3 and file type 2 make the low byte 0x32 for every non-texture key.
        return ResourceObj.MakeResourceFlg(
                   cd,
                   (uint)subId,
                   resource_id,
                   3,
                   2);
    }

    /// <summary>
    /// キー作成
    /// </summary>
    /// <param name="subId">サブグループID</param>
    /// <param name="resource_id">リソースデータのID</param>
    /// <param name="cd">グループID</param>
    /// <returns>リソースキー</returns>
    private static ulong MakeUkeyTex(ResourceManager.eSubGroupId subId, uint resource_id, uint cd)
    {
        // Same layout as MakeUkey, but resource type 4 and file type 3 give the low byte 0x43.
        // This keeps texture keys distinct from model keys built from identical ids.
        return ResourceObj.MakeResourceFlg(
                   cd,
                   (uint)subId,
                   resource_id,
                   4,
                   3);
    }


    /// <summary>
    /// Appends one request to list when cd is a known code, and every factory in this class is
    /// reachable from exactly one case. A null list throws on a known code.
    /// </summary>
    public static void SetResourceRequest(ref List<ResourceRequestData> list, int cd, uint resId, string fileName)
    {
        // These codes are a separate numbering from the group numbers written into keys. For
        // example, code 17 with resId 100 adds a unit model request whose key carries group 8.
        switch (cd)
        {
            // Code 15 selects the unit texture factory, whose key carries group 9 and the
            // MakeUkeyTex low byte.
            case 15:
                list.Add(ResourceModel.MakeUnitModelTexRequestData(resId, fileName));
                break;
            case 25:
                list.Add(ResourceModel.MakeCargoBodyTexRequestData(resId, fileName));
                break;
            case 26:
                list.Add(ResourceModel.MakeCargoIconTexRequestData(resId, fileName));
                break;
            case 16:
                list.Add(ResourceModel.MakeStageBgTexRequestData(resId, fileName));
                break;
            case 17:
                list.Add(ResourceModel.MakeUnitModelRequestData(resId, fileName));
                break;
            case 18:
                list.Add(ResourceModel.MakeModelMotionRequestData(resId, fileName));
                break;
            case 19:
                list.Add(ResourceModel.MakeWeaponModelRequestData(resId, fileName));
                break;
            case 20:
                list.Add(ResourceModel.MakeStageModelRequestData(resId, fileName));
                break;
            case 21:
                list.Add(ResourceModel.MakeStageObjModelRequestData(resId, fileName));
                break;
            case 22:
                list.Add(ResourceModel.MakeEffectRequestData(resId, fileName));
                break;
            case 29:
                list.Add(ResourceModel.MakeSkillEffectRequestData(resId, fileName));
                break;
            case 51:
                list.Add(ResourceModel.MakeMypageBackgroundEffectRequestData(resId, fileName));
                break;
            case 52:
                list.Add(ResourceModel.MakeMypageStageRequestData(resId, fileName));
                break;
            case 53:
                list.Add(ResourceModel.MakeMypageStageEffectRequestData(resId, fileName));
                break;
            case 54:
                list.Add(ResourceModel.MakeMypageUnitFootEffectRequestData(resId, fileName));
                break;
            case 55:
                list.Add(ResourceModel.MakeTournamentEffectRequestData(resId, fileName));
                break;
            case 56:
                list.Add(ResourceModel.MakeMypageUnitTouchEffectRequestData(resId, fileName));
                break;
            case 58:
                list.Add(ResourceModel.MakeGimmickEffectRequestData(resId, fileName));
                break;
            case 62:
                list.Add(ResourceModel.MakeFrontLineTutorialEffectRequestData(resId, fileName));
                break;
            // Unknown codes, such as 23, 57 or negatives, add nothing and raise no error, so the
            // list can come back unchanged.
            default:
                break;
        }
    }


}
