/*
 * Plays camera-driven effects and UI effects from prefab arrays indexed by enum codes. EffectStart
 * switches the cameras to an effect-only view, instantiates the code's prefab under a parent and
 * marks the code running. When that controller reports Finish to EffectCallback, the cameras are
 * restored, the code is marked stopped and the stored callback runs. ChangeCameras must have taken
 * the current scene's cameras before EffectStart, because both masking steps use them. UI effects
 * touch neither cameras nor the running flags: the 2D variant returns its controller, and the
 * particle variant wraps the prefab in a root object and polls until playback ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    /// <summary>
    /// Values index m_EffectObjectList, so the array must follow this order: None is 0, and
    /// UnitGachaN is 5 and takes the prefab in slot 5.
    /// </summary>
    public enum eEffectCode : int
    {
        None,

        // 作成演出
        UnitGacha,          // ユニット排出
        CreateAccesory,     // アクセサリー生成
        CompositeEnhance,   // 複合強化
        CompositeSoulUp,    // 複合限界突破

        UnitGachaN,		// ユニット連続排出,
        CreateCore,		// コア生成
        DiscoveryRaidBoss,		// レイド発見
        RaidReward,		// レイド報酬
    }

    /// <summary>
    /// Values index m_UIEffectObjectList in UIEffectStart, so inserting a member shifts every later
    /// prefab slot.
    /// </summary>
    public enum e2DEffectCode : int
    {
        None,

        GardenGather,		// ガーデン採取
        GardenCollect,		// 施設回収
        FacilityLevelup,	// 施設レベルアップ
        UnitLevelup,		// ユニットレベルアップ
        UserRankup,			// ユーザーランクアップ
        UnitGradeup,		// ユニットグレードアップ
        AreaClear,			// 宝箱ゲット
        BestScore,			// ハイスコア記録
        StarCompAll,		// バトル★全獲得
        StarCompSingle,		// バトル★3点獲得
        OpenBox,			// 宝箱オープン演出
        NoRareEffect,		// レアリティ演出のN
        RareEffect,			// レアリティ演出のR
        HRareEffect,		// レアリティ演出のHR
        SRareEffect,		// レアリティ演出のSR
        NewGetEffect,       // 初入手
        UnitLevelup2,		// 超サイヤ級ユニットレベルアップ
        GardenGatherCafe,   // カフェ採取演出
        GardenGatherFactory,// 工場採取演出
        GardenGatherFarm,   // 牧場採取演出
        OrbGet,				// ソウル獲得
        AbilityLevelUp,		// アビリティ強化演出
        LeaderSkillLevelUp, // リーダースキル強化演出
        YellowRightGifAnim, // 通常レアリティ演出用のGIFアニメ
        BlueOvercaseGifAnim,	// HR以上 演出用のGIFアニメ
        RainbowRightGifAnim,	// LR演出用のGIFアニメ

        WantedAppear,       // 討伐パネル演出

        WildhuntCloud,               // 討伐用の雲エフェクト
        WildhuntCloudCenter,         // 討伐用の雲エフェクト
        WildhuntCloudNinja,         // 討伐用の雲エフェクト忍者
        WildhuntEmissionDesert,     // 砂漠拡散エフェクト
        WildhuntEmissionGrassland,  // 草原拡散エフェクト
        WildhuntEmissionRockyarea,  // 岩場拡散エフェクト
        WildhuntEmissionWaterside,  // 水辺拡散エフェクト
        WildhuntEmissionWoods,      // 森拡散エフェクト
        WildhuntWantedFlash, // 討伐場所決定時エフェクト (1)
        WildhuntWantedClose, // 討伐場所決定時エフェクト (2)
        WildhuntWantedGrayOut, // 討伐場所決定時エフェクト (3)

        TitleLogoBlight,		// 眩しいエフェクト
        MissionClear,           // ミッションクリアエフェクト

        WildhuntEmissionMisticIsland,  // ミスチックアイランド拡散エフェクト
        BrightMisticIsland,  // ミスチックアイランド輝き

        SingleBattleFirstClear, // シングルバトル初クリア勝利エフェクト
    }

    /// <summary>
    /// Values index m_UIEffectList: QuestNewClear reads slot 1 and ItemGet reads slot 4.
    /// </summary>
    public enum eUIEffectCode : int
    {
        None,

        QuestNewClear, // 初クリアパーティクル
        QuestResultLevelUp,
        UnitGet,
        ItemGet,
        StarComplete,
    }

    Camera m_MainCamera;
    Camera m_EffectCamera;
    Camera m_BackgroundCamera;

    public BaseEffectController[] m_EffectObjectList;
    public BaseUIEffectController[] m_UIEffectObjectList;
    public GameObject[] m_UIEffectList;

    /// <summary>
    /// Holds only the latest started effect; another EffectStart replaces this reference and
    /// m_CallBack, so the earlier effect's callback is never run.
    /// </summary>
    BaseEffectController m_CurrentEffect;

    System.Action m_CallBack;

    // 再生中のエフェクトリスト
    Dictionary<eEffectCode, bool> m_effectDic = new Dictionary<eEffectCode, bool>();

    /// <summary>
    /// Set from EffectStart's arguments together with the two properties below, and kept until the
    /// next EffectStart; finishing an effect does not clear them.
    /// </summary>
    public object mainMatData
    {
        get;
        private set;
    }

    public List<object> subMatDataList
    {
        get;
        private set;
    }

    public int probability
    {
        get;
        private set;
    }


    void Awake()
    {
        // Same once-only DontDestroyOnLoad step as in DownloadManager.Awake, keyed on isInstance
        // changing across base.Awake.
        bool isInstanceBefore = isInstance;

        base.Awake();

        if (!isInstanceBefore && isInstance)
        {
            DontDestroyOnLoad(this);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

    public void ChangeCameras()
    {
        // A camera field is replaced only when the scene supplies that camera, so a scene without
        // one keeps the camera taken from an earlier scene.
        BaseScene scene = SceneManager.Instance.m_CurrentScene;
        if (scene.m_MainCamera != null)
        {
            m_MainCamera = scene.m_MainCamera;
        }
        if (scene.m_EffectCamera)
        {
            m_EffectCamera = scene.m_EffectCamera;
        }
        if (scene.m_BackgroundCamera != null)
        {
            m_BackgroundCamera = scene.m_BackgroundCamera;
        }
    }

    /// <summary>
    /// エフェクト起動
    /// </summary>
    public void EffectStart(GameObject addBase,
                            eEffectCode code,
                            object mainMatData = null,
                            List<object> subMatDataList = null,
                            System.Action callBack = null,
                            int probability = 0)
    {
        m_CallBack = callBack;
        // Marked before instantiation, so IsEffectRunning reports true from this call until the
        // matching Finish arrives.
        m_effectDic[code] = true;
        this.mainMatData = mainMatData;
        this.subMatDataList = subMatDataList;
        this.probability = probability;

        // エフェクトカメラを起動
        m_EffectCamera.gameObject.SetActive(true);

        // エフェクト中は背景などを映さないようにする
        EffectStartMasking();

		// 2DのUIカメラも停止。
		SceneManager.Instance.m_CurrentScene.m_EffectCamera2D.gameObject.SetActive(false);

        // エフェクト起動
        m_CurrentEffect = Instantiate(m_EffectObjectList[(int)code]) as BaseEffectController;
        // EffectCallback becomes the controller's reporter, and the code is passed along so the
        // finish clears the right m_effectDic entry. Only after this is the instance parented
        // under addBase at local origin and unit scale.
        m_CurrentEffect.EffectStart(EffectCallback,  code);

        m_CurrentEffect.gameObject.transform.parent = addBase.transform;
        m_CurrentEffect.gameObject.transform.localPosition = new Vector3(0,0,0);
        m_CurrentEffect.gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    void EffectStartMasking()
    {
        // Sets a fixed mask for the effect's duration. EffectEndMasking writes back the fixed
        // value 1808, not whatever mask the main camera had before.
        m_MainCamera.cullingMask = 16384;
        m_BackgroundCamera.gameObject.SetActive(false);
    }

    void EffectEndMasking()
    {
        m_BackgroundCamera.gameObject.SetActive(true);
        m_MainCamera.cullingMask = 1808;
    }

    public void EffectCallback(eEffectCode code, BaseEffectController.eCallbackKind kind)
    {
        // Only Finish triggers cleanup; other callback kinds are ignored.
        if (kind == BaseEffectController.eCallbackKind.Finish)
        {
            //  フラグを折らないと、連続して呼び出した際に最初のみ再生される
            m_effectDic[code] = false;

            // エフェクトカメラを止める
            m_EffectCamera.gameObject.SetActive(false);

            // 背景などを表示できるようにする
            EffectEndMasking();

            // 2DのUIカメラも戻す。
            SceneManager.Instance.m_CurrentScene.m_EffectCamera2D.gameObject.SetActive(true);


            // The optional callback runs after the cameras and masks are restored, so it sees the
            // normal view again.
            if (m_CallBack != null)
            {
                m_CallBack();
            }
        }
    }

    public Camera GetMainCamera()
    {
        return m_MainCamera;
    }

    /// <summary>
    /// A code never started is absent from m_effectDic and reads as not running.
    /// </summary>
    public bool IsEffectRunning(eEffectCode code)
    {
        bool flag;
        if (m_effectDic.TryGetValue(code, out flag))
        {
            return flag;
        }
        return false;
    }

    public BaseUIEffectController UIEffectStart(GameObject addBase,
                            e2DEffectCode code,
                            Vector3 pos,
                            System.Action _callBack = null,
                            bool isPlaySound = true)
    {
        // Returns the controller to the caller; unlike EffectStart, no camera is switched and
        // nothing is recorded in m_effectDic.
        BaseUIEffectController obj = Instantiate(m_UIEffectObjectList[(int)code]) as BaseUIEffectController;

        obj.gameObject.transform.parent = addBase.transform;
        obj.gameObject.transform.localPosition = pos;
        obj.gameObject.transform.localScale = new Vector3(1, 1, 1);

        obj.EffectStart(addBase, pos, _callBack, isPlaySound);

        return obj;
    }

    public YieldInstruction UIEffectStart(GameObject addBase, Transform parentTrans, eUIEffectCode code, Vector3 pos, bool toDestroy = true)
    {
        // A caller can yield on the returned instruction to wait until the particle stops and,
        // when toDestroy is set, its object is destroyed.
        return StartCoroutine(UIEffectStartProc(addBase, parentTrans, code, pos, toDestroy));
    }

    IEnumerator UIEffectStartProc(GameObject addBase, Transform parentTrans, eUIEffectCode code, Vector3 pos, bool toDestroy)
    {
        var effect = UIEffectCreate(addBase, parentTrans, code, pos);
        effect.Play();

        yield return StartCoroutine(UIEffectPolling(effect, toDestroy));
    }


    public IEnumerator UIEffectPolling(ParticleSystem effect, bool toDestroy = true)
    {
        // Waits one frame at a time while the particle plays; a null or destroyed effect ends the
        // wait at once.
        while (effect != null && effect.isPlaying)
        {
            yield return null;
        }
        if (toDestroy)
        {
            // Starting at the particle's own transform, steps upward past any transform named
            // UIEffectRootObject and destroys the first one with another name. If the chain runs
            // out first, nothing is destroyed.
            var parent = effect.transform;
            while (parent != null && parent.name == "UIEffectRootObject")
            {
                parent = parent.parent;
            }
            if (parent == null)
            {
                yield break;
            }
            Destroy(parent.gameObject);
        }
    }

    public ParticleSystem UIEffectCreate(GameObject addBase, Transform parentTrans, eUIEffectCode code, Vector3 pos)
    {
        GameObject parent = new GameObject("UIEffectRootObject");
        parent.transform.parent = addBase.transform;
        parent.transform.SetScale(Vector3.one);
        parent.transform.SetWorldPos(parentTrans.position);
        // The root and the prefab's top object both take addBase's layer; children inside the
        // prefab keep their own layers.
        parent.layer = addBase.layer;

        GameObject obj = Instantiate(m_UIEffectList[(int)code]) as GameObject;

        obj.transform.parent = parent.transform;
        obj.transform.SetPos(pos);
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.layer = addBase.layer;

        // The first ParticleSystem on the instance or its children, or null when the prefab has
        // none.
        return obj.GetComponentInChildren<ParticleSystem>();
    }
}
