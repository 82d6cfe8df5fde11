/*
 * Sets up a persistent group of singleton managers the first time this component becomes the
 * singleton instance, and offers helpers that release cached data and forward URL-scheme
 * parameters to a network call. Awake compares isInstance before and after base.Awake, so setup
 * runs only when this call made the object the instance. That setup marks the object
 * DontDestroyOnLoad, turns off multi-touch, then adds each missing manager. Start resets the
 * counters, including the static CalcAbilityParamCnt. TriggerOpenURL reads media_code and code
 * from a parsed scheme string and passes them to NetworkAPI_UrlSchemeRegist.
 */
using UnityEngine;

/// <summary>
/// Singleton through the SingletonMonoBehaviour base; Awake below hides the base Awake with new and
/// calls it explicitly, so the base registration still happens.
/// </summary>
public class OokamiManager : SingletonMonoBehaviour<OokamiManager>
{
    /// <summary>
    /// Set to zero in Start.
    /// </summary>
    private			int     frameCount;
    private			float	prevTime;

	// 計算式パラメータ上下限チェック回数（入退場で回数をリセット）
    public static   int     CalcAbilityParamCnt;

	//---------------------------------------------------------
    //MonoBehaviourメソッド
    //---------------------------------------------------------
    /// <summary>
    /// アウェイク
    /// </summary>
    new void Awake()
    {
        // インスタンスになる1つ目だけ何か実行させる
        bool first = isInstance ? false : true;
        
        // first was captured before this call, so first && isInstance is true only on the
        // transition to instance; a copy loaded later with another scene, which does not become
        // the instance, skips all setup.
        base.Awake();

        // インスタンスになる1つ目だけ初期化をかける場合
        if ( first && isInstance )
        {   
            //DontDestroyOnLoadに設定することで次のシーンにコンポーネントの情報を持っていくことが可能
            DontDestroyOnLoad(this);   

            // マルチタッチを利用しない
            InputManager.multiTouchEnabled = false;

            // DownloadManager
            if ( ! SingletonMonoBehaviour<DownloadManager>.isInstance )
            {
                // AddComponent runs the new component's Awake at once on an active object, so
                // managers start in the order they are added here; DownloadManager comes first.
                gameObject.AddComponent<DownloadManager>();
            }

            // InputManager
            if ( ! SingletonMonoBehaviour<InputManager>.isInstance )
            {	// 新規にオブジェクト作成して追加
            	// Each manager is added only if its own isInstance is false, so a manager already
            	// present elsewhere is not duplicated on this object.
            	this.gameObject.AddComponent<InputManager>();
            }
            
            // ResourceManagerがない場合
            if ( ! SingletonMonoBehaviour<ResourceManager>.isInstance )
            {
                // ResourceManagerの追加。必要なものを先にロードする更新系なので他より優先して先にアタッチ
                this.gameObject.AddComponent<ResourceManager>();
            }
            
            // OokamiSoundManagerがない場合
            if ( ! SingletonMonoBehaviour<OokamiSoundManager>.isInstance )
            {
                // OokamiSoundManagerの追加
                this.gameObject.AddComponent<OokamiSoundManager>();
            }
            
            // SceneManager
            if ( ! SingletonMonoBehaviour<SceneManager>.isInstance )
            {	
            	// Managers added with AddComponent sit on this GameObject, so the
            	// DontDestroyOnLoad call above keeps them across scene loads as well.
            	this.gameObject.AddComponent<SceneManager>();
            }
            
            // EffectManagerがない場合
            if ( ! SingletonMonoBehaviour<EffectManager>.isInstance )
            {
                // EffectManagerを追加する
				// Scene遷移を優先使用するとシングルトンインスタンスSelfの初期化契機を逃すため、Instanceplateで代用しています。
            	EffectManager effectManager = Resources.Load("Common/Manager/EffectManager", typeof(EffectManager)) as EffectManager;
					// Resources.Load with typeof(EffectManager) returns the component on the
					// prefab; Instantiate clones that whole prefab as a separate object, not as a
					// component on this GameObject.
					Instantiate(effectManager);
            }
            
            // LocalPushManagerがない場合
            if ( ! SingletonMonoBehaviour<LocalPushManager>.isInstance )
            {
                // LocalPushManagerの追加
                this.gameObject.AddComponent<LocalPushManager>();
            }
            
            // TutorialManagerがない場合
            if ( ! SingletonMonoBehaviour<TutorialManager>.isInstance )
            {
                // TutorialManagerの追加
                this.gameObject.AddComponent<TutorialManager>();
            }
            
            // PlayerManagerがない場合
            if ( ! SingletonMonoBehaviour<PlayerManager>.isInstance )
            {
                // PlayerManagerの追加
                this.gameObject.AddComponent<PlayerManager>();
            }
            
            // BillingManagerがない場合
            if ( ! SingletonMonoBehaviour<BillingManager>.isInstance )
            {
                // BillingManagerの追加
                this.gameObject.AddComponent<BillingManager>();
            }
            
            // TrackingManagerがない場合
            if ( ! SingletonMonoBehaviour<TrackingManager>.isInstance )
            {
                // TrackingManagerの追加
                this.gameObject.AddComponent<TrackingManager>();
            }
            
            // WebMediatorがない場合
            if ( ! SingletonMonoBehaviour<WebMediator>.isInstance )
            {
                // WebMediatorの追加
                this.gameObject.AddComponent<WebMediator>();
            }
            
            // SleepTimeOutManagerがない場合
            if ( ! SingletonMonoBehaviour<SleepTimeOutManager>.isInstance )
            {
                // SleepTimeOutManagerの追加
                this.gameObject.AddComponent<SleepTimeOutManager>();
            }

            // EEAFManagerがない場合
            if ( ! SingletonMonoBehaviour<EEAFManager>.isInstance )
            {
                // EEAFManagerの追加
                this.gameObject.AddComponent<EEAFManager>();
            }

            // Same check-then-add pattern as the managers above.
            if ( ! SingletonMonoBehaviour<AdjustManager>.isInstance )
            {
                // AdjustManagerの追加
                this.gameObject.AddComponent<AdjustManager>();
            }

            // Added last, so its Awake runs after every other manager added in this method.
            if ( ! SingletonMonoBehaviour<VoiceManager>.isInstance )
            {
                // VoiceManagerの追加
                this.gameObject.AddComponent<VoiceManager>();
            }
        }
    }

    /// <summary>
    /// スタート.
    /// </summary>
    void Start () 
    {
		// フレームカウンタリセット
        frameCount = 0;

        // Reset here together with frameCount.
        prevTime = 0;

        // 計算式パラメータ上下限チェック回数を初期化
        CalcAbilityParamCnt = 0;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update ()
    {
    }
    
    //---------------------------------------------------------
    //色々
    //---------------------------------------------------------
    /// <summary>
    /// オブジェクトプール以外の領域にあるインスタンスを解放する
    /// リソースキャッシュに残ってるものはそちらの破棄
    /// </summary>
    public void AllReleaseNonResidentData()
    {
        // 解放できるサウンドはすべて解放
        OokamiSoundManager.AllReleaseNonResident();
        // ギルドリクエストのステータス破棄
        GuildDataManager.AllClear();
        // キャッシュされているアトラスを破棄
        ResourceAtlas.AllRelease();
        // マスターリソースはプールに持っていきます
        MasterLoadManager.AllRelease();
    }

    /// <summary>
    /// Parses scheme into WebMediatorMessage and reads two optional keys from its args. For
    /// example, args holding media_code but no code call Run with that media_code and an empty
    /// code.
    /// </summary>
    public void TriggerOpenURL(string scheme) 
    { 
        // data パース
        WebMediatorMessage message = new WebMediatorMessage(scheme);        
        
        // Empty string is what gets sent when a key is absent from args.
        string media_code = string.Empty;
        string code       = string.Empty;
        
        if(message.args.ContainsKey("media_code"))
        {
        	// The as cast gives null, not an empty string, when the stored value is not a string,
        	// so Run may receive null.
        	media_code = message.args["media_code"] as string;
        }
        if(message.args.ContainsKey("code"))
        {
	        code = message.args["code"] as string;
        }


		NetworkAPI_UrlSchemeRegist api = new NetworkAPI_UrlSchemeRegist();
		// The third argument is passed as null, and nothing here reads a result from Run.
		api.Run(media_code, code, null);
    }

}
