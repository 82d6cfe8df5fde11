/*
 * Loads and holds one quest's resources (unit models, motions and textures, weapon models, weapon
 * and skill effects, cargo textures and stage pieces), then hands out instances or textures by
 * kind and id. Each LoadX method records how many files it asked for, builds requests through
 * OnLoadFunc or OnLoadFuncFormatString, and hands ResourceModel.Load a callback. That callback
 * goes through one of the OnResourceSetup variants, which counts every returned object and logs it
 * as OK or NG. Successes are stored in m_dicResource under their m_uFlg, and failures set the
 * error fields. CheckEndLoad compares those counts with the expected totals, and GetInstanceObj
 * and GetTexture rebuild the same keys from an id or file name to find the stored object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

//同時に展開されるクエストがないのでシングルトンとして扱う
public class QuestResourceManager : SingletonMonoBehaviour<QuestResourceManager>
{
    //エラー管理
    private bool m_IsError = false;
    /// <summary>
    /// Zero until a load fails, then 101 (model or effect), 102 (motion), 103 (texture), 104, 105
    /// or 106 (stage model, stage object, stage background). A later failure overwrites an earlier
    /// one.
    /// </summary>
    public int m_ResourseLoadErrorCode = 0;		// どのタイミングで止まっているか
    /// <summary>
    /// Set from the callback's type number: 1 to 10 for models and effects, 11 to 14 for textures.
    /// The motion and stage callbacks never set it, so after those failures it keeps whatever value
    /// it had before.
    /// </summary>
    public int m_ResourseType = 0;                  // どのタイプでロード失敗したか
    /// <summary>
    /// Holds the file name of the most recent failed resource only.
    /// </summary>
    public string m_ErrorResourseFileName = string.Empty; // ロード失敗したファイル名
    /// <summary>
    /// Gets one "name : OK" or "name : NG" entry for each object a callback receives.
    /// ResourceRelese does not clear it, so entries build up across loads.
    /// </summary>
    public List<string> m_ResourceFileNameList = new List<string>();  // ロードリスト

    // 武器エフェクトの番号（ファイル名・リソースIDの末尾）
    public enum eEffectIndex
    {
        /// <summary>
        /// The value is appended as one decimal digit to a weapon id to form an effect id. For
        /// weapon 12 that gives shot 121, shock 122, tail 123 and hit 120, both when loading and in
        /// GetInstanceObj.
        /// </summary>
        Effect00 = 0,   // ヒット
        Effect01,       // ショット
        Effect02,       // 衝撃
        Effect03,       // 尻尾
    }

    //読み込んだリソースを管理するマネージャー
    public enum eKindQuestResource
    {
        /// <summary>
        /// The kind picks the key builder in GetInstanceObj and GetTexture and the counter pair in
        /// NotLoadResource and CheckEndLoad. Kinds that a lookup method does not handle fall to its
        /// default case.
        /// </summary>
        UnitModel = 0,  // モデル
        UnitMotion,     // モーション
        UnitTex,        // テクスチャ
        WeaponModelR,   // 武器モデル(1)
        WeaponModelL,   // 武器モデル(2) 使用していないかもしれないが一応
        SkillEffect,    // エフェクト
        StageModel,     // ステージ
        StageObjModel,  // ステージオブジェ
        StageBgTex,     // 背景
        WeaponEffectShot,   // 武器エフェクト1=ショット
        WeaponEffectTail,   // 武器エフェクト2=尻尾
        WeaponEffectShock,  // 武器エフェクト3=衝撃
        WeaponEffectHit,    // 武器エフェクト4=ヒット
        CargoBodyTex,		// カーゴテクスチャ
        CargoIconTex,       // カーゴマスクテクスチャ

        /// <summary>
        /// The Debug kinds are loaded as lists through the same stage subgroups, and they are found
        /// by file name instead of by numeric id.
        /// </summary>
        DebugStageModel,     // ステージ
        DebugStageObjModel,  // ステージオブジェ
        DebugStageBgTex,     // 背景

        /// <summary>
        /// In NotLoadResource and CheckEndLoad this kind covers every counter and stage flag.
        /// GetInstanceObj and GetTexture have no case for it.
        /// </summary>
        All,
    }

    //クエストに持たせるリソース
    private int m_ModelMaxCnt = 0;
    /// <summary>
    /// Each MaxCnt/LoadEndCnt pair works the same way: LoadX sets MaxCnt to the list size and
    /// resets LoadEndCnt to 0, and the callback adds one per returned object. A kind counts as done
    /// when LoadEndCnt &gt;= MaxCnt, so a kind that was never loaded (0 and 0) already counts as
    /// done.
    /// </summary>
    private int m_ModelLoadEndCnt = 0;
    private int m_WeaponRMaxCnt = 0;
    private int m_WeaponRLoadEndCnt = 0;
    private int m_WeaponLMaxCnt = 0;
    private int m_WeaponLLoadEndCnt = 0;
    private int m_WeaponEffectHitMaxCnt = 0;
    private int m_WeaponEffectHitLoadEndCnt = 0;
    private int m_WeaponEffectShockMaxCnt = 0;
    private int m_WeaponEffectShockLoadEndCnt = 0;
    private int m_WeaponEffectTailMaxCnt = 0;
    private int m_WeaponEffectTailLoadEndCnt = 0;
    private int m_WeaponEffectShotMaxCnt = 0;
    private int m_WeaponEffectShotLoadEndCnt = 0;
    private int m_MotionMaxCnt = 0;
    private int m_MotionLoadEndCnt = 0;
    /// <summary>
    /// Keyed by ResourceObj.m_uFlg. The Get methods find an entry only when the ResourceModel key
    /// they build equals that flag. Add throws if the same flag arrives twice before
    /// ResourceRelese.
    /// </summary>
    private Dictionary<ulong, ResourceObj> m_dicResource	= new Dictionary<ulong, ResourceObj>();
    private int m_TexMaxCnt = 0;
    private int m_TexLoadEndCnt = 0;
	private int m_CargoBodyTexMaxCnt = 0;
	private int m_CargoBodyTexLoadEndCnt = 0;
    private int m_CargoIconTexMaxCnt = 0;
    private int m_CargoIconTexLoadEndCnt = 0;
   
    private int m_SkillEffectMaxCnt = 0;
    private int m_SkillEffectLoadEndCnt = 0;
    /// <summary>
    /// Maps a skill effect file name to its position in the list passed to LoadSkillEffect; that
    /// position was used as the request id.
    /// </summary>
    private Dictionary<string, uint> m_dicSkillResourceIds = new Dictionary<string, uint>();

    private int m_DebugStageMaxCnt = 0;
    private int m_DebugStageLoadEndCnt = 0;
    private int m_DebugStageObjMaxCnt = 0;
    private int m_DebugStageObjLoadEndCnt = 0;
    private int m_DebugStageTexMaxCnt = 0;
    private int m_DebugStageTexLoadEndCnt = 0;
    /// <summary>
    /// These three map a stage file name to uint.Parse(name + param0). They are filled in
    /// OnLoadFunc whenever the group is one of the stage subgroups.
    /// </summary>
    private Dictionary<string, uint> m_dicDebugStageResourceIds = new Dictionary<string, uint>();
    private Dictionary<string, uint> m_dicDebugStageObjResourceIds = new Dictionary<string, uint>();
    private Dictionary<string, uint> m_dicDebugStageBgResourceIds = new Dictionary<string, uint>();

    //ステージは1個しか使わないので参照で保持する
    private bool m_StageLoadEnd = false;
    private bool m_StageObjLoadEnd = false;
    private bool m_StageTexLoadEnd = false;
    /// <summary>
    /// These keep the loaded asset itself, not a copy. GetInstanceObj instantiates copies of it,
    /// and Release sets these fields to null.
    /// </summary>
    private GameObject m_Stage = null;
    private GameObject m_StageObj = null;
    private Texture m_StageBg = null;

	//リソースをインスタンスしたものを返す
	public GameObject GetInstanceObj( eKindQuestResource kind, uint id = 0, string skillFileName = "" )
	{
		// Builds a lookup key from the kind plus id, or from a file name, then instantiates the
		// stored bundle's main asset. An unknown kind, a missing name or an unloaded key returns a
		// new empty GameObject, not null.
		ulong resourceId = 0;
		switch( kind )
		{
		case eKindQuestResource.SkillEffect:
		{
			uint skillid;
			// For skill effects, id is ignored and skillFileName must be one of the names passed
			// to LoadSkillEffect.
			if (skillFileName != string.Empty && m_dicSkillResourceIds.TryGetValue(skillFileName, out skillid))
			{
				resourceId = ResourceModel.GetSkillEffectResourceKey(skillid);
			}
			break;
		}
		case eKindQuestResource.UnitModel:
			resourceId = ResourceModel.GetUnitModelResourceKey(id);
			break;
		case eKindQuestResource.WeaponModelR:
			resourceId = ResourceModel.GetWeaponResourceKey(id);
			break;
		case eKindQuestResource.WeaponModelL:
			// The left weapon model is stored under its id with "99" appended, matching param0 in
			// LoadWeaponModelL. For example, id 5 becomes 599. uint.Parse throws OverflowException
			// if the joined digits exceed uint range.
			string tempId = (id ).ToString() ;
			tempId += "99";
			id = uint.Parse(tempId);
			resourceId = ResourceModel.GetWeaponResourceKey(id);
			break;
		case eKindQuestResource.StageModel:
			// The stage kinds copy the reference saved by the stage callbacks. This needs a
			// successful LoadStage or LoadStageObj and no Release since.
			return (GameObject)GameObject.Instantiate( m_Stage );
		case eKindQuestResource.StageObjModel:
			return (GameObject)GameObject.Instantiate( m_StageObj );
		// Appends the effect digit, so id 12 becomes 121. The same digit is passed as param0 in
		// LoadWeaponEffectShot, so the two keys agree. Tail, shock and hit below do the same with
		// 3, 2 and 0.
		case eKindQuestResource.WeaponEffectShot:
			string tempId2 = (id) .ToString() ;
			tempId2 += (int)eEffectIndex.Effect01;
			id = uint.Parse(tempId2);
			resourceId = ResourceModel.GetEffectResourceKey(id);
			break;
		case eKindQuestResource.WeaponEffectTail:
			string tempId3 = (id ).ToString() ;
			tempId3 += (int)eEffectIndex.Effect03;
			id = uint.Parse(tempId3);
			resourceId = ResourceModel.GetEffectResourceKey(id);
			break;
		case eKindQuestResource.WeaponEffectShock:
			string tempId4 = (id ).ToString() ;
			tempId4 += (int)eEffectIndex.Effect02;
			id = uint.Parse(tempId4);
			resourceId = ResourceModel.GetEffectResourceKey(id);
			break;
		case eKindQuestResource.WeaponEffectHit:
			string tempId5 = (id ).ToString() ;
			tempId5 += (int)eEffectIndex.Effect00;
			id = uint.Parse(tempId5);
			resourceId = ResourceModel.GetEffectResourceKey(id);
			break;
        case eKindQuestResource.DebugStageModel:
            {
                uint stageId;
                // Here skillFileName carries a stage file name given to LoadDebugStage.
                if (skillFileName != string.Empty && m_dicDebugStageResourceIds.TryGetValue(skillFileName, out stageId))
                {
                    resourceId = ResourceModel.GetStageResourceKey(stageId);
                }
                break;
            }
        case eKindQuestResource.DebugStageObjModel:
            {
                uint stageObjId;
                // Same lookup, using the names given to LoadDebugStageObj.
                if (skillFileName != string.Empty && m_dicDebugStageObjResourceIds.TryGetValue(skillFileName, out stageObjId))
                {
                    resourceId = ResourceModel.GetStageObjResourceKey(stageObjId);
                }
                break;
            }
		default:
			break;
		}

		ResourceObj resObj;
		// A resourceId of 0 means no key was built, for example an unknown name.
		if(resourceId != 0 && m_dicResource.TryGetValue( resourceId, out resObj ) == true)
		{
			// The bundle's main asset acts as a template. Instantiating it leaves the stored asset
			// untouched for later calls.
			AssetBundle bundle = resObj.GetAssetBundle(0);
			GameObject gameObj = (GameObject)bundle.mainAsset;
			return (GameObject)GameObject.Instantiate( gameObj );
		}
		// Note that new GameObject() creates an empty object in the scene, which the caller then
		// owns.
		return new GameObject();
	}
	//テクスチャを返す
	public Texture GetTexture( eKindQuestResource kind, uint id = 0, string otherName = "" )
	{
		// Same key scheme as GetInstanceObj, but it returns the stored texture itself, and null
		// when nothing matches.
		ulong resourceId = 0;
		switch( kind )
		{
		case eKindQuestResource.StageBgTex:
			// Returns the saved reference, which is null before CallBackStageBackGroundTex
			// succeeds or after Release.
			return m_StageBg;
		case eKindQuestResource.UnitTex:
			resourceId = ResourceModel.GetUnitTexResourceKey(id);
			break;
		case eKindQuestResource.CargoBodyTex:
			resourceId = ResourceModel.GetCargoBodyTexResourceKey(id);
			break;
        case eKindQuestResource.CargoIconTex:
            resourceId = ResourceModel.GetCargoIconTexResourceKey(id);
            break;
        case eKindQuestResource.DebugStageBgTex:
            {
                uint stageId;
                // otherName must be a name given to LoadDebugStageBgTex.
                if (otherName != string.Empty && m_dicDebugStageBgResourceIds.TryGetValue(otherName, out stageId))
                {
                    resourceId = ResourceModel.GetStageBgResourceKey(stageId);
                }
                break;
            }
		default:
			break;
		}

		ResourceObj resObj;
		if(resourceId != 0 && m_dicResource.TryGetValue( resourceId, out resObj ) == true)
		{
			// The first resource of the object is cast to Texture. This assumes the texture
			// subgroups load a texture there.
			return (Texture)resObj.GetRes(0);
		}
		return null;
	}

    //正規のロード処理
	private void OnLoadFunc( List<string> fileNames, ResourceManager.eSubGroupId group_id, Action<List<ResourceObj>> callback, string param0 = "", string param1 = "" )
	{
		// Builds one request per file name. For most groups the id is uint.Parse(name + param0)
		// and the file is name + param1: for LoadWeaponModelL, "123" gives id 12399 and file
		// "123L". This means names must be digit strings.
		List<ResourceRequestData> resourceRequestDataList = new List<ResourceRequestData>();
		for (int i = 0; i < fileNames.Count; i++)
		{
			string fileName = fileNames[i];
			if(ResourceManager.eSubGroupId.QuestSkillEffect != group_id)
			{
                ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)group_id, uint.Parse(fileName + param0), fileName + param1);
			}
			else
			{
				// Skill effects are requested by list position instead of a parsed id, and the
				// file name passes through unchanged.
				ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)group_id, (uint)i, fileName);
				// Dictionary.Add throws on a repeated name, including when LoadSkillEffect is
				// called again without ResourceRelese between the calls.
				m_dicSkillResourceIds.Add(fileName, (uint)i);
			}

            // The stage groups also record each file's request id under its name, for the Debug
            // cases in GetInstanceObj and GetTexture. A repeated name throws here too.
            if (ResourceManager.eSubGroupId.QuestStage == group_id)
            {
                m_dicDebugStageResourceIds.Add(fileName, uint.Parse(fileName + param0));
            }
            if (ResourceManager.eSubGroupId.QuestStageObj == group_id)
            {
                m_dicDebugStageObjResourceIds.Add(fileName, uint.Parse(fileName + param0));
            }
            if (ResourceManager.eSubGroupId.QuestStageBgTex == group_id)
            {
                m_dicDebugStageBgResourceIds.Add(fileName, uint.Parse(fileName + param0));
            }
		}

		// With an empty list no load is started and the callback never runs. The caller has
		// already set the counters to 0/0, so the kind still reads as done.
		if (resourceRequestDataList.Count > 0)
		{
			ResourceModel.Load( resourceRequestDataList, callback );
		}
	}

	// エフェクトなど少し特殊なケース
	private void OnLoadFuncFormatString( List<string> fileNames, ResourceManager.eSubGroupId group_id, Action<List<ResourceObj>> callback, string format, string param0 = "", string param1 = "" )
	{
		// Like OnLoadFunc, but the file name comes from a format. "atk_{0}_shot_00" with "12"
		// gives "atk_12_shot_00", and the id is "12" + param0, which is 121.
		List<ResourceRequestData> resourceRequestDataList = new List<ResourceRequestData>();
		for (int i = 0; i < fileNames.Count; i++)
		{
			string fileName = fileNames[i];
			string tmp = string.Format( format, fileName );
			ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)group_id, uint.Parse(fileName + param0), tmp + param1);
		}
		
		if (resourceRequestDataList.Count > 0)
		{
			ResourceModel.Load( resourceRequestDataList, callback );
		}
	}

    public void LoadUnitModel(List<string> fileNames) 
    { 
        // MaxCnt is set before the request, so CheckEndLoad reads false from here until the
        // callback has counted every object. The other list loaders follow the same order.
        m_ModelMaxCnt = fileNames.Count;
        m_ModelLoadEndCnt = 0;

		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.UnitModel, CallBackUnitModel );
    }
    public void LoadWeaponModelR(List<string> fileNames) 
    {
        m_WeaponRMaxCnt = fileNames.Count;
        m_WeaponRLoadEndCnt = 0;

		// The "R" suffix changes only the file name. The id stays as given, so WeaponModelR in
		// GetInstanceObj looks it up with the plain id.
		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.WeaponModel, CallBackWeaponModelR, "", "R" );
    }

    public void LoadWeaponModelL(List<string> fileNames)
    {
        m_WeaponLMaxCnt = fileNames.Count;
        m_WeaponLLoadEndCnt = 0;

        // "99" is appended to the id and "L" to the file name. The id must match the "99" suffix
        // applied in GetInstanceObj.
        OnLoadFunc( fileNames, ResourceManager.eSubGroupId.WeaponModel, CallBackWeaponModelL, "99", "L" );
    }

	public void LoadUnitMotion(List<string> fileNames) 
    {
        m_MotionMaxCnt = fileNames.Count;
        m_MotionLoadEndCnt = 0;

		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.ModelMotion, CallBackUnitMotion );
    }
    public void LoadUnitTexture(List<string> fileNames) 
    {
        m_TexMaxCnt = fileNames.Count;
        m_TexLoadEndCnt = 0;

		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.UnitModelTex, CallBackUnitModelTexure );
    }

	public void LoadCargoBodyTexture( List<string> fileNames ) 
    {
        m_CargoBodyTexMaxCnt = fileNames.Count;
        m_CargoBodyTexLoadEndCnt = 0;

		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.CargoBodyTex, CallBackCargoBodyTexure );
    }

    public void LoadCargoIconTexture(List<string> fileNames)
    {
        m_CargoIconTexMaxCnt = fileNames.Count;
        m_CargoIconTexLoadEndCnt = 0;

        OnLoadFunc(fileNames, ResourceManager.eSubGroupId.CargoIconTex, CallBackCargoIconTexure);
    }
        
    public void LoadStage(string fileName) 
    {
        // Loads exactly one file with request id 0 and tracks it with a flag instead of counters.
        // It calls ResourceModel directly, so no name is recorded in the debug stage maps.
        m_StageLoadEnd = false;

        List<ResourceRequestData> resourceRequestDataList = new List<ResourceRequestData>();
        ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)ResourceManager.eSubGroupId.QuestStage, 0, fileName);
        ResourceModel.Load( resourceRequestDataList, CallBackStageModel );
    }

	public void LoadStageObj(string fileName) 
    {
        m_StageObjLoadEnd = false;

        List<ResourceRequestData> resourceRequestDataList = new List<ResourceRequestData>();
        ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)ResourceManager.eSubGroupId.QuestStageObj, 0, fileName);
        ResourceModel.Load( resourceRequestDataList, CallBackStageObjModel );
    }

    public void LoadStageBgTex(string fileName) 
    {
        m_StageTexLoadEnd = false;

        List<ResourceRequestData> resourceRequestDataList = new List<ResourceRequestData>();
        ResourceModel.SetResourceRequest(ref resourceRequestDataList, (int)ResourceManager.eSubGroupId.QuestStageBgTex, 0, fileName);
        ResourceModel.Load( resourceRequestDataList, CallBackStageBackGroundTex );
    }

	public void LoadSkillEffect(List<string> fileNames) 
    {
		// Names become keys in m_dicSkillResourceIds, and GetInstanceObj finds the effects through
		// them.
		m_SkillEffectMaxCnt = fileNames.Count;
        m_SkillEffectLoadEndCnt = 0;

		OnLoadFunc( fileNames, ResourceManager.eSubGroupId.QuestSkillEffect, CallBackSkillEffect );
    }

    public void LoadDebugStage(List<string> fileNames)
    {
        // Uses the QuestStage group through OnLoadFunc, so each name is also recorded in
        // m_dicDebugStageResourceIds for the DebugStageModel lookup.
        m_DebugStageMaxCnt = fileNames.Count;
        m_DebugStageLoadEndCnt = 0;

        OnLoadFunc(fileNames, ResourceManager.eSubGroupId.QuestStage, CallBackDebugStage);
    }

    public void LoadDebugStageObj(List<string> fileNames)
    {
        m_DebugStageObjMaxCnt = fileNames.Count;
        m_DebugStageObjLoadEndCnt = 0;

        OnLoadFunc(fileNames, ResourceManager.eSubGroupId.QuestStageObj, CallBackDebugStageObj);
    }

    public void LoadDebugStageBgTex(List<string> fileNames)
    {
        m_DebugStageTexMaxCnt = fileNames.Count;
        m_DebugStageTexLoadEndCnt = 0;

        OnLoadFunc(fileNames, ResourceManager.eSubGroupId.QuestStageBgTex, CallBackDebugStageTex);
    }

	public void LoadWeaponEffectShot(List<string> fileNames)
	{
		m_WeaponEffectShotMaxCnt = fileNames.Count;
		m_WeaponEffectShotLoadEndCnt = 0;

		// param0 is the enum value as text ("1" here), so the request id is the weapon id followed
		// by that digit, which is what GetInstanceObj rebuilds.
		OnLoadFuncFormatString( fileNames, ResourceManager.eSubGroupId.QuestEffect, CallBackWeaponEffectShot, "atk_{0}_shot_00", (int)eEffectIndex.Effect01 + string.Empty );
	}
	public void LoadWeaponEffectTail(List<string> fileNames)
	{
		m_WeaponEffectTailMaxCnt = fileNames.Count;
		m_WeaponEffectTailLoadEndCnt = 0;

		OnLoadFuncFormatString( fileNames, ResourceManager.eSubGroupId.QuestEffect, CallBackWeaponEffectTail, "atk_{0}_tail_00", (int)eEffectIndex.Effect03 + string.Empty );
	}
	public void LoadWeaponEffectShock(List<string> fileNames)
	{
		m_WeaponEffectShockMaxCnt = fileNames.Count;
		m_WeaponEffectShockLoadEndCnt = 0;

		OnLoadFuncFormatString( fileNames, ResourceManager.eSubGroupId.QuestEffect, CallBackWeaponEffectShock, "atk_{0}_shock_00", (int)eEffectIndex.Effect02 + string.Empty );
	}
	public void LoadWeaponEffectHit(List<string> fileNames)
	{
		m_WeaponEffectHitMaxCnt = fileNames.Count;
		m_WeaponEffectHitLoadEndCnt = 0;

		OnLoadFuncFormatString( fileNames, ResourceManager.eSubGroupId.QuestEffect, CallBackWeaponEffectHit, "atk_{0}_hit_00", (int)eEffectIndex.Effect00 + string.Empty );
	}


    /// <summary>
    /// Each object raises nCount, failures included, so a finished load counts as done even when it
    /// failed; callers have to read IsError separately. A failed object is released and kept out of
    /// the dictionary.
    /// </summary>
    private void OnResourceSetup( List<ResourceObj> objs, ref int nCount, int resourseType)
    {
        for (int i = 0; i < objs.Count; i++)
        {
			nCount = nCount + 1;
            ResourceObj resObj = objs[i];
			m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
            if (resObj.IsError())
            {
                m_ErrorResourseFileName = resObj.m_FileName;
                resObj.Release();
                resObj = null;
                // Nothing in the code shown resets m_IsError, so one failure stays visible for the
                // rest of this manager's life.
                m_IsError = true;
                m_ResourseLoadErrorCode = 101;
                m_ResourseType = resourseType;
                continue;
            }
            // Add throws ArgumentException if an object with the same m_uFlg is already stored.
            m_dicResource.Add(resObj.m_uFlg, resObj);
        }
    }

    //アセットバンドル形式の対応のためにもう一つ
    private void OnResourceSetupAssetBundle( List<ResourceObj> objs, ref int nCount)
    {
        // Same as OnResourceSetup, but it reports code 102 and leaves m_ResourseType unchanged.
        for (int i = 0; i < objs.Count; i++)
        {
			nCount = nCount + 1;
            ResourceObj resObj = objs[i];
			m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
            if (resObj.IsError())
            {
                m_ErrorResourseFileName = resObj.m_FileName;
                resObj.Release();
                resObj = null;
                m_IsError = true;
                m_ResourseLoadErrorCode = 102;
                continue;
            }
            m_dicResource.Add(resObj.m_uFlg, resObj);
        }
    }

    /// <summary>
    /// Texture variant: same steps as OnResourceSetup, but it reports code 103.
    /// </summary>
    private void OnResourceSetupTexture(List<ResourceObj> objs, ref int nCount, int resourseType)
    {
        for (int i = 0; i < objs.Count; i++)
        {
			nCount = nCount + 1;
            ResourceObj resObj = objs[i];
			m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
            if (resObj.IsError())
            {
                m_ErrorResourseFileName = resObj.m_FileName;
                resObj.Release();
                resObj = null;
                m_IsError = true;
                m_ResourseLoadErrorCode = 103;
                m_ResourseType = resourseType;
                continue;
            }
            m_dicResource.Add(resObj.m_uFlg, resObj);
        }
    }

    public void CallBackUnitModel(List<ResourceObj> objs)
    {
        // The third argument is the type number written to m_ResourseType on failure. The other
        // callbacks pass 2 to 14.
        OnResourceSetup(objs, ref m_ModelLoadEndCnt, 1);
    }

    public void CallBackWeaponModelR(List<ResourceObj> objs)
    {
        OnResourceSetup(objs, ref m_WeaponRLoadEndCnt, 2);
    }

    public void CallBackWeaponModelL(List<ResourceObj> objs)
    {
        OnResourceSetup(objs, ref m_WeaponLLoadEndCnt, 3);
    }


    //アセットバンドル形式の対応のためにもう一つ
    public void CallBackUnitMotion(List<ResourceObj> objs)
    {
        // m_IsError is shared by every kind, so any earlier failure, even from another kind, skips
        // the animation registration below.
        OnResourceSetupAssetBundle(objs, ref m_MotionLoadEndCnt);
        if (m_IsError)
        {
            return;
        }

        for (int i = 0; i < objs.Count; i++)
        {   
            ResourceObj resObj = objs[i];
            // Registers each motion bundle with AnimationDataManager, using the object's resource
            // id as a string key. This runs only when no error has been seen, so every object here
            // succeeded.
            SingletonMonoBehaviour<AnimationDataManager>.Instance.SetUnitAnimation(resObj.GetAssetBundle(0), resObj.GetResourceID().ToString());
        }   
        
    }

	public void CallBackUnitModelTexure(List<ResourceObj> objs)
	{
		OnResourceSetupTexture( objs, ref m_TexLoadEndCnt, 11 );
	}
	public void CallBackCargoBodyTexure( List<ResourceObj> objs)
	{
		OnResourceSetupTexture( objs, ref m_CargoBodyTexLoadEndCnt, 12 );
	}
    public void CallBackCargoIconTexure(List<ResourceObj> objs)
    {
        OnResourceSetupTexture(objs, ref m_CargoIconTexLoadEndCnt, 13);
    }

	public void CallBackSkillEffect(List<ResourceObj> objs)
	{
		OnResourceSetup( objs, ref m_SkillEffectLoadEndCnt, 4);
	}

    public void CallBackDebugStage(List<ResourceObj> objs)
    {
        OnResourceSetup(objs, ref m_DebugStageLoadEndCnt, 5);
    }

    public void CallBackDebugStageObj(List<ResourceObj> objs)
    {
        OnResourceSetup(objs, ref m_DebugStageObjLoadEndCnt, 6);
    }

    public void CallBackDebugStageTex(List<ResourceObj> objs)
    {
        OnResourceSetupTexture(objs, ref m_DebugStageTexLoadEndCnt, 14);
    }

    //1個しか読み込んでいない前提でいくように変更。
    //アセットバンドル形式の対応のためにもう一つ
    public void CallBackStageModel( List<ResourceObj> objs )
    {
        // Uses only objs[0], on the basis that LoadStage requests exactly one file. The bundle is
        // read before the error check.
        AssetBundle bundle = objs[0].GetAssetBundle(0);

		ResourceObj resObj = objs[0];
		m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
        if ( resObj.IsError() )
		{
			m_ErrorResourseFileName = resObj.m_FileName;
			resObj.Release();
			// The flag is set on failure too, so waiting code stops waiting and must check
			// IsError.
			m_StageLoadEnd = true;
			m_IsError = true;
			m_ResourseLoadErrorCode = 104;
		}
		else
		{
			// The bundle's main asset is kept and renamed "stage" in place. Instances made later
			// by GetInstanceObj are copies of it.
			m_Stage = (GameObject)bundle.mainAsset;
			m_Stage.name = "stage";
			m_StageLoadEnd = true;
			m_dicResource.Add( resObj.m_uFlg, resObj );
		}
    }

    public void CallBackStageObjModel( List<ResourceObj> objs )
    {
        AssetBundle bundle = objs[0].GetAssetBundle(0);

		ResourceObj resObj = objs[0];
		m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
        if ( resObj.IsError() )
		{
			m_ErrorResourseFileName = resObj.m_FileName;
			resObj.Release();
			m_StageObjLoadEnd = true;
			m_IsError = true;
			m_ResourseLoadErrorCode = 105;
		}
		else
		{
			// Same as the stage model, but the asset is stored in m_StageObj and renamed
			// "stageObj".
			m_StageObj = (GameObject)bundle.mainAsset;
			m_StageObj.name = "stageObj";
			m_StageObjLoadEnd = true;
			m_dicResource.Add( resObj.m_uFlg, resObj );
		}
    }

    public void CallBackStageBackGroundTex( List<ResourceObj> objs )
    {
        ResourceObj resObj = objs[0];
		m_ResourceFileNameList.Add(resObj.m_FileName + " : " + (resObj.IsError() ? "NG" : "OK"));
        if ( resObj.IsError() )
		{
			m_ErrorResourseFileName = resObj.m_FileName;
			resObj.Release();
			m_StageTexLoadEnd = true;
			m_IsError = true;
			m_ResourseLoadErrorCode = 106;
		}
		else
		{
			// Takes the first resource as the background texture and renames it "stageTex".
			m_StageBg = (Texture)resObj.GetRes( 0 );
			m_StageBg.name = "stageTex";
			m_StageTexLoadEnd = true;
			m_dicResource.Add( resObj.m_uFlg, resObj );
		}
    }
	public void CallBackWeaponEffectShot( List<ResourceObj> objs )
	{
		OnResourceSetup( objs, ref m_WeaponEffectShotLoadEndCnt , 7);
	}
	public void CallBackWeaponEffectTail( List<ResourceObj> objs )
	{
		OnResourceSetup( objs, ref m_WeaponEffectTailLoadEndCnt , 8);
	}
	public void CallBackWeaponEffectShock( List<ResourceObj> objs )
	{
		OnResourceSetup( objs, ref m_WeaponEffectShockLoadEndCnt ,9 );
	}
	public void CallBackWeaponEffectHit( List<ResourceObj> objs )
	{
		OnResourceSetup( objs, ref m_WeaponEffectHitLoadEndCnt ,10);
	}

    //リソースの読み込みが不要な場合、ロード回数を強制的にロード完了にセットし、
    //正常にロードされたよーというフリをします
    public void NotLoadResource(eKindQuestResource kind)
    {
	    // Marks a kind as done without loading it by setting LoadEndCnt to MaxCnt, or the stage
	    // flag to true. It leaves the error fields alone. A LoadX call made afterwards resets that
	    // kind again.
	    switch( kind )
	    {
	    case eKindQuestResource.UnitModel:
		    m_ModelLoadEndCnt = m_ModelMaxCnt;
		    break;
	    case eKindQuestResource.UnitMotion:
		    m_MotionLoadEndCnt = m_MotionMaxCnt;
		    break;
	    case eKindQuestResource.UnitTex:
		    m_TexLoadEndCnt = m_TexMaxCnt;
		    break;
	    case eKindQuestResource.WeaponModelR:
		    m_WeaponRLoadEndCnt = m_WeaponRMaxCnt;
            break;
        case eKindQuestResource.WeaponModelL:
            m_WeaponLLoadEndCnt = m_WeaponLMaxCnt;
            break;
	    case eKindQuestResource.WeaponEffectShot:
		    m_WeaponEffectShotLoadEndCnt = m_WeaponEffectShotMaxCnt;
		    break;
	    case eKindQuestResource.WeaponEffectTail:
		    m_WeaponEffectTailLoadEndCnt = m_WeaponEffectTailMaxCnt;
		    break;
	    case eKindQuestResource.WeaponEffectShock:
		    m_WeaponEffectShockLoadEndCnt = m_WeaponEffectShockMaxCnt;
		    break;
	    case eKindQuestResource.WeaponEffectHit:
		    m_WeaponEffectHitLoadEndCnt = m_WeaponEffectHitMaxCnt;
		    break;
	    case eKindQuestResource.CargoBodyTex:
		    m_CargoBodyTexLoadEndCnt = m_CargoBodyTexMaxCnt;
		    break;
        case eKindQuestResource.CargoIconTex:
            m_CargoIconTexLoadEndCnt = m_CargoIconTexMaxCnt;
            break;
      	case eKindQuestResource.StageModel:
		    m_StageLoadEnd = true;
		    break;
	    case eKindQuestResource.StageObjModel:
		    m_StageObjLoadEnd = true;
		    break;
	    case eKindQuestResource.StageBgTex:
		    m_StageTexLoadEnd = true;
		    break;
	    case eKindQuestResource.SkillEffect:
		    m_SkillEffectLoadEndCnt = m_SkillEffectMaxCnt;
		    break;
        case eKindQuestResource.DebugStageModel:
            m_DebugStageLoadEndCnt = m_DebugStageMaxCnt;
            break;
        case eKindQuestResource.DebugStageObjModel:
            m_DebugStageObjLoadEndCnt = m_DebugStageObjMaxCnt;
            break;
        case eKindQuestResource.DebugStageBgTex:
            m_DebugStageTexLoadEndCnt = m_DebugStageTexMaxCnt;
            break;
	    // Applies every single-kind case above at once.
	    case eKindQuestResource.All:
		    m_ModelLoadEndCnt = m_ModelMaxCnt;
		    m_MotionLoadEndCnt = m_MotionMaxCnt;
		    m_TexLoadEndCnt = m_TexMaxCnt;
		    m_WeaponRLoadEndCnt = m_WeaponRMaxCnt;
            m_WeaponLLoadEndCnt = m_WeaponLMaxCnt;
		    m_SkillEffectLoadEndCnt = m_SkillEffectMaxCnt;
		    m_WeaponEffectShotLoadEndCnt = m_WeaponEffectShotMaxCnt;
		    m_WeaponEffectTailLoadEndCnt = m_WeaponEffectTailMaxCnt;
		    m_WeaponEffectShockLoadEndCnt = m_WeaponEffectShockMaxCnt;
		    m_WeaponEffectHitLoadEndCnt = m_WeaponEffectHitMaxCnt;
			m_CargoBodyTexLoadEndCnt = m_CargoBodyTexMaxCnt;
            m_CargoIconTexLoadEndCnt = m_CargoIconTexMaxCnt;
      		m_StageLoadEnd = true;
	        m_StageObjLoadEnd = true;
		    m_StageTexLoadEnd = true;

            m_DebugStageLoadEndCnt = m_DebugStageMaxCnt;
            m_DebugStageObjLoadEndCnt = m_DebugStageObjMaxCnt;
            m_DebugStageTexLoadEndCnt = m_DebugStageTexMaxCnt;
		    break;
        default:
            break;
	    }
    }


    //リソースの読み込みチェック用
    public bool CheckEndLoad(eKindQuestResource kind)
    {
	    // Uses <=, so a count that passes its total still reads as done. Unknown kinds return
	    // false.
	    switch( kind )
	    {
	    case eKindQuestResource.UnitModel:
            return m_ModelMaxCnt <= m_ModelLoadEndCnt ? true : false;
	    case eKindQuestResource.UnitMotion:
            return m_MotionMaxCnt <= m_MotionLoadEndCnt ? true : false;
	    case eKindQuestResource.UnitTex:
            return m_TexMaxCnt <= m_TexLoadEndCnt ? true : false;
	    case eKindQuestResource.WeaponModelR:
		    return m_WeaponRMaxCnt <= m_WeaponRLoadEndCnt ? true : false ;
        case eKindQuestResource.WeaponModelL:
            return m_WeaponLMaxCnt <= m_WeaponLLoadEndCnt ? true : false ;
	    case eKindQuestResource.SkillEffect:
		    return m_SkillEffectMaxCnt <= m_SkillEffectLoadEndCnt ? true : false;
	    case eKindQuestResource.WeaponEffectShot:
		    return m_WeaponEffectShotMaxCnt <= m_WeaponEffectShotLoadEndCnt ? true : false;
	    case eKindQuestResource.WeaponEffectTail:
		    return m_WeaponEffectTailMaxCnt <= m_WeaponEffectTailLoadEndCnt ? true : false;
	    case eKindQuestResource.WeaponEffectShock:
		    return m_WeaponEffectShockMaxCnt <= m_WeaponEffectShockLoadEndCnt ? true : false;
	    case eKindQuestResource.WeaponEffectHit:
		    return m_WeaponEffectHitMaxCnt <= m_WeaponEffectHitLoadEndCnt ? true : false;
	    case eKindQuestResource.CargoBodyTex:
		    return m_CargoBodyTexMaxCnt <= m_CargoBodyTexLoadEndCnt ? true : false;
        case eKindQuestResource.CargoIconTex:
            return m_CargoIconTexMaxCnt <= m_CargoIconTexLoadEndCnt ? true : false;
	    case eKindQuestResource.StageModel:
		    return m_StageLoadEnd;
	    case eKindQuestResource.StageObjModel:
		    return m_StageObjLoadEnd;
	    case eKindQuestResource.StageBgTex:
		    return m_StageTexLoadEnd;
        case eKindQuestResource.DebugStageModel:
            return m_DebugStageMaxCnt <= m_DebugStageLoadEndCnt ? true : false;
        case eKindQuestResource.DebugStageObjModel:
            return m_DebugStageObjMaxCnt <= m_DebugStageObjLoadEndCnt ? true : false;
        case eKindQuestResource.DebugStageBgTex:
            return m_DebugStageTexMaxCnt <= m_DebugStageTexLoadEndCnt ? true : false;
	    case eKindQuestResource.All:
		    return CheckEndAll();
        default:
            return false;
	    }
    }
    //全部終わってるか確認
    private bool CheckEndAll()
    {
		// Checks the same pairs and flags as the single kinds and returns false at the first one
		// still loading.
		if( m_ModelMaxCnt > m_ModelLoadEndCnt )
		{
			return false;
		}
		if( m_MotionMaxCnt > m_MotionLoadEndCnt )
		{
			return false;
		}
		if( m_TexMaxCnt > m_TexLoadEndCnt )
		{
			return false;
		}
		if( m_WeaponRMaxCnt > m_WeaponRLoadEndCnt )
		{
			return false;
		}
        if (m_WeaponLMaxCnt > m_WeaponLLoadEndCnt)
        {
            return false;
        }
        if (m_WeaponEffectShotMaxCnt > m_WeaponEffectShotLoadEndCnt)
        {
            return false;
        }
        if (m_WeaponEffectTailMaxCnt > m_WeaponEffectTailLoadEndCnt)
        {
            return false;
        }
        if (m_WeaponEffectShockMaxCnt > m_WeaponEffectShockLoadEndCnt)
        {
            return false;
        }
        if (m_WeaponEffectHitMaxCnt > m_WeaponEffectHitLoadEndCnt)
        {
            return false;
        }
        if (m_CargoBodyTexMaxCnt > m_CargoBodyTexLoadEndCnt)
        {
            return false;
        }
        if (m_CargoIconTexMaxCnt > m_CargoIconTexLoadEndCnt)
        {
            return false;
        }
        if (m_SkillEffectMaxCnt > m_SkillEffectLoadEndCnt)
        {
            return false;
        }
        if (!m_StageLoadEnd)
        {
            return false;
        }
        if (!m_StageObjLoadEnd)
        {
            return false;
        }
        if (!m_StageTexLoadEnd)
        {
            return false;
        }

        if (m_DebugStageMaxCnt > m_DebugStageLoadEndCnt)
        {
            return false;
        }
        if (m_DebugStageObjMaxCnt > m_DebugStageObjLoadEndCnt)
        {
            return false;
        }
        if (m_DebugStageTexMaxCnt > m_DebugStageTexLoadEndCnt)
        {
            return false;
        }
	    return true;
    }

    //ステージは打ち切られるかもしれないので解除
    public void Release()
    {
        // Drops only the stage references. The underlying objects stay in m_dicResource until
        // ResourceRelese or OnDestroy releases them.
        m_Stage = null;
        m_StageObj = null;
        m_StageBg = null;
    }

    //シーン遷移で破棄します。
    private void OnDestroy()
    {
        // Releases every stored object, then nulls the dictionaries. The name maps are cleared
        // only when at least one resource was stored.
        if (m_dicResource.Count > 0)
        {
            ResourceObj[] resObjs = m_dicResource.Values.ToArray();

            for (int i = 0; i < resObjs.Length; i++)
            {
                resObjs[i].Release();
                resObjs[i] = null;
            }
            m_dicResource.Clear();

            m_dicResource = null;

            m_dicSkillResourceIds.Clear();
            m_dicSkillResourceIds = null;
            m_dicDebugStageBgResourceIds.Clear();
            m_dicDebugStageBgResourceIds = null;
            m_dicDebugStageObjResourceIds.Clear();
            m_dicDebugStageObjResourceIds = null;
            m_dicDebugStageResourceIds.Clear();
            m_dicDebugStageResourceIds = null;
        }
    }

    public void ResourceRelese()
    {
        // When no resource loaded successfully, only the name maps are reset.
        if (m_dicResource.Count > 0)
        {
            // Works on a copy of the values, releases each object, then replaces the dictionaries
            // with new empty ones so loading can start again.
            ResourceObj[] resObjs = m_dicResource.Values.ToArray();

            for (int i = 0; i < resObjs.Length; i++)
            {
                resObjs[i].Release();
                resObjs[i] = null;
            }
            m_dicResource.Clear();

            m_dicResource = new Dictionary<ulong, ResourceObj>();

            m_dicSkillResourceIds.Clear();
            m_dicSkillResourceIds = new Dictionary<string, uint>();
            m_dicDebugStageBgResourceIds.Clear();
            m_dicDebugStageBgResourceIds = new Dictionary<string, uint>();
            m_dicDebugStageObjResourceIds.Clear();
            m_dicDebugStageObjResourceIds = new Dictionary<string, uint>();
            m_dicDebugStageResourceIds.Clear();
            m_dicDebugStageResourceIds = new Dictionary<string, uint>();
        }
        // Clearing the name maps here lets the same names be loaded again without Dictionary.Add
        // throwing. Counters, stage flags, error fields and the file name list are not reset.
        m_dicSkillResourceIds.Clear();
        m_dicDebugStageBgResourceIds.Clear();
        m_dicDebugStageObjResourceIds.Clear();
        m_dicDebugStageResourceIds.Clear();
    }

	/// <summary>
	/// Read-only access to the error state. ResourceFileNameList returns the live list, not a copy.
	/// </summary>
	public bool		IsError				{ get { return m_IsError; } }
	public int		ResourseLoadErrorCode	{ get { return m_ResourseLoadErrorCode; } }	
	public int		ResourseType				{ get { return m_ResourseType; } }		
	public string   ErrorResourseFileName	{ get { return m_ErrorResourseFileName; } }	
	public List<string> ResourceFileNameList { get { return m_ResourceFileNameList; } }	
}
