/*
 * Keeps the player's state in one scene-persistent singleton: saved config, the user record,
 * garden data, mypage background and lighting, banners, event info and daily mission data. It also
 * wraps server requests for the mypage, garden, box extensions and item use, and answers currency
 * and battle-time checks. Awake loads the config, so config-backed getters need it to have run.
 * SetMyData must run before any method that reads or writes the user record. Request methods store
 * the caller's callback in a field and call it from the response handler, so a newer request of
 * the same kind replaces the older callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : SingletonMonoBehaviour<PlayerManager> {

    /// <summary>
    /// Static, so it belongs to the class rather than the instance and keeps its value across scene
    /// loads.
    /// </summary>
    public static bool IsQuestRestart = false;

    #region private member var
    PlayerConfigData m_ConfigData;
    MyUserData m_UserData;
    UserGardenData m_UserGarden;
    UserAchievementData m_AchievementData;
    UserItemData m_ItemData;
    bool m_SaveDataLoaded;
    bool m_DownloadFlag;
    string m_DeviceToken = string.Empty;
    /// <summary>
    /// Created once and only cleared and refilled afterwards, so a list handed out by
    /// MypageEffectDataList keeps showing the current entries.
    /// </summary>
    List<MypageBackgroundEffectData> m_MypageEffectDataList = new List<MypageBackgroundEffectData>();

    /// <summary>
    /// Set by SendMypageApi and called by OnMyPageApiCallback or, after a login bonus request, by
    /// OnLoginBonusApiCallback.
    /// </summary>
    MyPageAPICallback m_MypageCallback = null;
    /// <summary>
    /// Shared by both quest mypage senders, so whichever of them ran last decides who is notified.
    /// </summary>
    MyPageAPICallback m_QuestMypageCallback = null;
    GardenAPICallback m_GardenCallback = null;
    private string m_CompositeEventName;
    string m_MyPageBackground;
    string m_MyPageBackgroundFront;
    int m_MypageStageCd;
    string m_MypageStageName;
    string m_MypageStageEffectName;
    string m_MypageUnitFootEffectName;
    string m_MypageUnitTouchEffectName;
    Dictionary<string, object> m_DailyMissionObj;
    EventInfoController.EventInfoData m_EventInfo;
    EventInfoController.EventInfoData m_EventInfoGuild;
    EventInfoController.EventInfoData m_EventInfoGarden;
    EventInfoController.EventInfoData m_EventinfoFrontline;
    string m_MissionURL;
    #endregion

    #region プロパティ
    public string MyPageBackground { get { return m_MyPageBackground; } set { m_MyPageBackground = value; } }
    public string MyPageBackgroundFront { get { return m_MyPageBackgroundFront; } set { m_MyPageBackgroundFront = value; } }
    public int MypageStageCd { get { return m_MypageStageCd; } set { m_MypageStageCd = value; } }
    public string MypageStageName { get { return m_MypageStageName; } set { m_MypageStageName = value; } }
    public string MypageStageEffectName { get { return m_MypageStageEffectName; } set { m_MypageStageEffectName = value; } }
    public string MypageUnitFootEffectName { get { return m_MypageUnitFootEffectName; } set { m_MypageUnitFootEffectName = value; } }
    public string MypageUnitTouchEffectName { get { return m_MypageUnitTouchEffectName; } set { m_MypageUnitTouchEffectName = value; } }
    public List<MypageBackgroundEffectData> MypageEffectDataList { get { return m_MypageEffectDataList; } }

    //NetWork系、クエスト開始、ロード時フリーガチャがある場合にバッジを表示させる
    bool m_freeGachaFlag = false;
    /// <summary>
    /// The setter also pushes the new value to the current scene's footer badge at once, so readers
    /// of the flag and the visible badge stay in step.
    /// </summary>
    public bool freeGachaFlag {
        get { return m_freeGachaFlag; }
        set {
            m_freeGachaFlag = value;
            // The current scene may have no footer, in which case only the stored flag changes.
            FooterView footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
            if( footer != null ) footer.SetFreeBadge(value);
        }
    }

    #region クエストメニューバナー
    /// <summary>
    /// Each key is read through SetDictData, so a null dictionary or a missing key leaves that
    /// banner field null rather than throwing.
    /// </summary>
    public void SetQuestListBannerData(Dictionary<string, object> dict) {
        worldMenuBanner = SetDictData(dict, "world_banner_image_path");
        worldMenuBannerAppLayer = SetDictData(dict, "world_banner_image_action");
        spAreaMenuBanner = SetDictData(dict, "area_banner_image_path");
        spAreaMenuBannerAppLayer = SetDictData(dict, "area_banner_image_action");
    }

    public void DeleteQuestListBannerData() {
        worldMenuBanner = null;
        worldMenuBannerAppLayer = null;
        spAreaMenuBanner = null;
        spAreaMenuBannerAppLayer = null;
    }

    public string worldMenuBanner { get; private set; }
    public string worldMenuBannerAppLayer { get; private set; }
    public string spAreaMenuBanner { get; private set; }
    public string spAreaMenuBannerAppLayer { get; private set; }
    #endregion

    #region ユニット強化メニューバナー
    public void SetUnitPowerUpBannerData(Dictionary<string, object> dict) {
        // True for any non-null dictionary, even one that lacks both banner keys; the path and
        // action then stay null while the flag reads true.
        isUnitPowupBanner = dict != null ? true : false;
        unitPowupMenuBanner = SetDictData(dict, "composite_banner_image_path");
        unitPowupMenuBannerAppLayer = SetDictData(dict, "composite_banner_image_action");
    }

    public bool isUnitPowupBanner { get; private set; }
    public string unitPowupMenuBanner { get; private set; }
    public string unitPowupMenuBannerAppLayer { get; private set; }
    #endregion

    /// <summary>
    /// Returns null when the dictionary is null or lacks the key, and otherwise returns the string
    /// read through DataGetter.
    /// </summary>
    private string SetDictData(Dictionary<string, object> dict, string key) {
        string data = null;
        if( dict != null && dict.ContainsKey(key) == true ) data = DataGetter.GetDictData<string>(dict, key);
        return data;
    }

    /// <summary>APIで指定されている、強制WebView表示があれば表示</summary>
    public IEnumerator FoeceOpenWebViewCheck() {
        //表示指定されていなければ終了
        if( m_forceOpenWebViewAppLayer == null ) yield break;

        // The stored layer is cleared right after opening it, so the forced web view is shown once
        // per SetForceOpenWebViewAppLayer call.
        ApplicationLayerManager.Open(m_forceOpenWebViewAppLayer);
        m_forceOpenWebViewAppLayer = null;

        // Waits one frame so the opened window has a chance to be created before the scene is
        // searched for it.
        yield return null;

        // Looks the window up by its instantiated clone name; if no such object exists, the
        // coroutine ends without waiting.
        GameObject webGo = GameObject.Find("WebViewWindow(Clone)");
        if( webGo == null ) yield break;
        
        WebViewWindow webView = webGo.GetComponent<WebViewWindow>();
        // Unity's overloaded equality reports a destroyed component as null, so this loop yields
        // frame by frame until the web view window is destroyed.
        while( webView != null ) {
            yield return null;
        }
    }

    //マイページ起動時、ホーム復帰時のホーム表示前に表示するWebView用のAppLayer
    ApplicationLayerObject m_forceOpenWebViewAppLayer = null;
    public void SetForceOpenWebViewAppLayer(ApplicationLayerObject appObj) {  m_forceOpenWebViewAppLayer = appObj;  }
    /// <summary>
    /// Lets callers check whether a forced web view is pending before they run
    /// FoeceOpenWebViewCheck.
    /// </summary>
    public bool IsForceOpenWeb() {  return m_forceOpenWebViewAppLayer != null;  }


    /// <summary>
    /// Clears the list and rebuilds it in the order given; an element that is not a dictionary
    /// reaches the constructor as null.
    /// </summary>
    public void SetMypageBackgroundEffect(List<object> dic) {
        m_MypageEffectDataList.Clear();
        for( int i = 0; i < dic.Count; i++ ) {
            m_MypageEffectDataList.Add(new MypageBackgroundEffectData(dic[i] as Dictionary<string, object>));
        }
    }
    #endregion

    #region MypageLight
    /// <summary>
    /// One light's color channels and intensity as sent by the server; isValue marks a setting that
    /// SetMypageLight filled in, while a default-constructed one stays false.
    /// </summary>
    public struct lightSetting {
        public byte		r;
        public byte		g;
        public byte		b;
        public float	i;
        public bool		isValue;

        /// <summary>
        /// Writes only the color channels and intensity and leaves isValue unchanged.
        /// </summary>
        public void SetlightSetting( byte pr = 0 , byte pg = 0 , byte pb = 0 , float pi = 0 ) {
            r = pr;
            g = pg;
            b = pb;
            i = pi;
        }

        /// <summary>
        /// Alpha is fixed at 0, since only red, green and blue are kept.
        /// </summary>
        public Color32 color32() {
            return new Color32( r , g , b , 0 );
        }
        /// <summary>
        /// Copies only red, green and blue; the alpha, the intensity and isValue are left
        /// untouched.
        /// </summary>
        public void SetColor( Color32 col ) {
            r = col.r;
            g = col.g;
            b = col.b;
        }

    }

    public lightSetting m_defaultAmbientLight;
    public lightSetting m_defaultMainLight;
    public lightSetting m_defaultStageLight;

    lightSetting m_ambientLight;
    public lightSetting ambientLight { get { return m_ambientLight; } private set { m_ambientLight = value; } }
    lightSetting m_mainLight;
    public lightSetting mainLight { get { return m_mainLight; } private set { m_mainLight = value; } }
    lightSetting m_stageLight;
    public lightSetting stageLight { get { return m_stageLight; } private set { m_stageLight = value; } }

    #endregion マイページ

    public Texture2D m_MyPgaeBackgroundTex;
    public bool m_MyPageBackgroundLoaded = false;

    /// <summary>
    /// Each of the three light sections is optional, and a missing section keeps its previous
    /// setting. A present section is rebuilt from scratch, so a channel absent from the data
    /// becomes 0 instead of keeping its old value.
    /// </summary>
    public void SetMypageLight(Dictionary<string,object> dic ) {

        if( dic.ContainsKey("AmbientLight")) {
            Dictionary<string, object> data = dic["AmbientLight"] as Dictionary<string, object>;
            lightSetting setting = new lightSetting();
            setting.isValue = true;
            // The int is cast to byte, so in the default unchecked context 300 becomes 44 (300 -
            // 256) rather than being clamped to 255.
            if ( data.ContainsKey("r") ) setting.r = (byte)DataGetter.GetDictDataIntZ(data,"r");
            if( data.ContainsKey("g") ) setting.g = (byte)DataGetter.GetDictDataIntZ(data, "g");
            if( data.ContainsKey("b") ) setting.b = (byte)DataGetter.GetDictDataIntZ(data, "b");
            // Intensity is read as a float, unlike the color channels, which go through the
            // integer getter.
            if( data.ContainsKey("intensity") ) setting.i = DataGetter.GetDictData<float>(data, "intensity", true );

            ambientLight = setting;
        }

        if( dic.ContainsKey("MainLight")) {
            Dictionary<string, object> data = dic["MainLight"] as Dictionary<string, object>;
            lightSetting setting = new lightSetting();
            setting.isValue = true;
            if( data.ContainsKey("r") ) setting.r = (byte)DataGetter.GetDictDataIntZ(data, "r");
            if( data.ContainsKey("g") ) setting.g = (byte)DataGetter.GetDictDataIntZ(data, "g");
            if( data.ContainsKey("b") ) setting.b = (byte)DataGetter.GetDictDataIntZ(data, "b");
            if( data.ContainsKey("intensity") ) setting.i = DataGetter.GetDictData<float>(data, "intensity", true);
            mainLight = setting;
        }

        if( dic.ContainsKey("StageLight")){
            Dictionary<string, object> data = dic["StageLight"] as Dictionary<string, object>;
            lightSetting setting = new lightSetting();
            setting.isValue = true;
            if( data.ContainsKey("r") ) setting.r = (byte)DataGetter.GetDictDataIntZ(data, "r");
            if( data.ContainsKey("g") ) setting.g = (byte)DataGetter.GetDictDataIntZ(data, "g");
            if( data.ContainsKey("b") ) setting.b = (byte)DataGetter.GetDictDataIntZ(data, "b");
            if( data.ContainsKey("intensity") ) setting.i = DataGetter.GetDictData<float>(data, "intensity", true );
            stageLight = setting;
        }
    }
    #region Awake, Start, Update
    /// <summary>
    /// Awake
    /// </summary>
    void Awake() {
        // isInstance is read before and after base.Awake, so DontDestroyOnLoad runs only when this
        // call is the one that made the instance current.
        var _b = isInstance;

        base.Awake();

        if (!_b && isInstance) {
            DontDestroyOnLoad(this);
        }

        // The config load is started on every Awake. The save data counts as loaded only once
        // LoadFinished is called back.
        LoadSaveData();
        OokamiUtil.RunRegistGcm();
    }

    void Start() {
    }

    void Update() {
    }
    void OnEnable() {
        // Starts the token polling coroutine on each enable, so every disable and enable cycle
        // starts another poll.
        StartCoroutine(SendTokenProc());
    }

    void OnDisable() {
    }
    #endregion
    #region セーブデータ
    public static bool IsSaveDataExist() { return PlayerConfigData.IsSaveDataExist(); }
    /// <summary>
    /// Resets the loaded flag before building the config object, so IsSaveLoaded reads false until
    /// PlayerConfigData calls LoadFinished.
    /// </summary>
    public void LoadSaveData( ) {
        m_SaveDataLoaded = false;
        m_ConfigData = new PlayerConfigData(new PlayerConfigData.LoadFinish(LoadFinished));
    }
    public bool IsSaveLoaded { get { return m_SaveDataLoaded; } }
    public bool IsDownloadFlag { get { return m_DownloadFlag; } set { m_DownloadFlag = value; } }
    #endregion

    #region トークン
    /// <summary>
    /// Read-once: the getter hands back the held token and clears the field, so a second read
    /// returns null until a new token is stored.
    /// </summary>
    public string DeviceToken
    {
        get
        {
            string token = m_DeviceToken;
            m_DeviceToken = null;
            return token;
        }
    }

    /// <summary>
    /// Before login, the hash is null or empty, so the token is kept for the DeviceToken getter.
    /// After login, it is sent to the server at once.
    /// </summary>
    void IosRemoteRegistrationSucceeded(string deviceToken) {
        var token = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
        if (token == null || token == string.Empty) {
            // ログイン前ならトークンを保持しておく
            // 終わってからログイン情報画面でトークンを登録する
            m_DeviceToken = deviceToken;
            return;
        }
        SendPushRegistPushToken(deviceToken);
    }

    void IosRemoteRegistrationFailed(string error) {

    }
    /// <summary>
    /// 取得開始
    /// </summary>
    /// <param name="deviceToken"></param>
    void AndroidRemoteRegistrationSucceeded(string deviceToken)
    {
        var token = SingletonMonoBehaviour<PlayerManager>.Instance.GetLoginHash();
        if (token == null || token == string.Empty)
        {
            // ログイン前ならトークンを保持しておく
            // 終わってからログイン情報画面でトークンを登録する
            m_DeviceToken = OokamiUtil.GetRegisterationId();
            return;
        }
        
        // An empty id argument makes it fetch the registration id again and store it instead of
        // sending.
        if(string.IsNullOrEmpty(deviceToken))
        {
            m_DeviceToken = OokamiUtil.GetRegisterationId();
        }
        else
        {
            SendPushRegistPushToken(m_DeviceToken);
        }
    }

    /// <summary>
    /// Polls every 5 seconds until OokamiUtil returns a non-empty registration id, then hands that
    /// id on. If a token is already held when it starts, it hands it on without waiting.
    /// </summary>
    IEnumerator SendTokenProc()
    {
        while(string.IsNullOrEmpty(m_DeviceToken))
        {
            yield return new WaitForSeconds(5);
            m_DeviceToken = OokamiUtil.GetRegisterationId();
        }
        AndroidRemoteRegistrationSucceeded(m_DeviceToken);
    }

    void SendPushRegistPushToken(string token)
    {
        // Only the token is passed; both callback slots are null, so the result of this request is
        // not handled here.
        NetworkAPI_PushRegistPushToken api = new NetworkAPI_PushRegistPushToken();
        api.Run(token, null, null);
    }

    #endregion

    #region ユーザーデータ
    public MyUserData GetMyData() { return m_UserData; }
    /// <summary>
    /// Replaces any previous user record with a fresh one for the id. Every method that uses
    /// m_UserData depends on this having run first.
    /// </summary>
    public MyUserData SetMyData(int userId)
    {
        m_UserData = new MyUserData(userId);
        return m_UserData;
    }
    /// <summary>
    /// 設定情報の初期保存
    /// </summary>
    public void ConfigFirstSave() { m_ConfigData.FirstSave(); }
    /// <summary>
    /// 設定情報の保存
    /// </summary>
    public void ConfigSave() { m_ConfigData.Save(); }
    /// <summary>
    /// 設定情報の読み込み
    /// </summary>
    public void ConfigLoad() { m_ConfigData.Load(); }
    
    /// <summary>
    /// ログインハッシュ取得
    /// </summary>
    /// <returns></returns>
    public string GetLoginHash() { return m_ConfigData.LoginHash; }

    /// <summary>
    /// ログインプレイヤー番号の設定
    /// </summary>
    /// <param name="id"></param>
    public void SetLoginPlayerId(string id) { m_UserData.UserId = int.Parse(id); }
    
    /// <summary>
    /// ログインハッシュ設定
    /// </summary>
    /// <param name="hash"></param>
    public void SetLoginHash(string hash) { m_ConfigData.LoginHash = hash; }
    
    /// <summary>
    /// データテーブルバージョンを取得
    /// </summary>
    /// <returns></returns>
    public int GetMasterVersion() { return m_ConfigData.MasterVersion; }
    
    /// <summary>
    /// データテーブルバージョン設定
    /// </summary>
    /// <param name="ver"></param>
    public void SetMasterVersion( int ver ) {
        // Unlike the sound and volume setters below, this writes the config to storage straight
        // away.
        m_ConfigData.MasterVersion = ver;
        m_ConfigData.Save();
    }

    /// <summary>
    /// 初回フラグ取得
    /// </summary>
    /// <returns></returns>
    public int GetFirstFlag() { return m_ConfigData.DownloadStatus; }
    
    /// <summary>
    /// 初期ダウンロード完了
    /// </summary>
    public void SetFirstFinish() {
        // DownloadStatus moves from the initial value to 1 after the first download and to 2 after
        // the extra download, and each step is saved at once.
        m_ConfigData.DownloadStatus = 1;
        m_ConfigData.Save();
    }
    /// <summary>
    /// 追加ダウンロード完了
    /// </summary>
    public void SetSecondFinish() {
        m_ConfigData.DownloadStatus = 2;
        m_ConfigData.Save();
    }

    /// <summary>
    /// SE音
    /// </summary>
    /// <param name="enabled"></param>
    public void SetSEEnabled( bool enabled ) {
        // Changes the in-memory config only; no Save is called here, so callers that need the
        // change stored use ConfigSave.
        GetPlayerConfigData().IsPlayingSE = enabled;
    }
    /// <summary>
    /// Voice音
    /// </summary>
    /// <param name="enabled"></param>
    public void SetVoiceEnabled( bool enabled ) {
        GetPlayerConfigData().IsPlayingVoice = enabled;
    }
    /// <summary>
    /// BGM再生
    /// </summary>
    /// <param name="enabled"></param>
    public void SetBGMEnabled( bool enabled ) {
        GetPlayerConfigData().IsPlayingBGM = enabled;
    }

    /// <summary>
    /// SEボリューム
    /// </summary>
    /// <param name="value"></param>
    public void SetVolumeSEEnabled( float value ) {
        GetPlayerConfigData().VolSE = value;
    }
    /// <summary>
    /// Voiceボリューム
    /// </summary>
    /// <param name="value"></param>
    public void SetVolumeVoiceEnabled( float value ) {
        GetPlayerConfigData().VolVoice = value;
    }
    /// <summary>
    /// BGMボリューム
    /// </summary>
    /// <param name="value"></param>
    public void SetVolumeBGMEnabled( float value ) {
        GetPlayerConfigData().VolBGM = value;
    }
     
    /// <summary>
    /// プッシュ通知設定
    /// </summary>
    /// <param name="enabled"></param>
    public void SetPushEnabled( bool enabled ) {
        GetPlayerConfigData().IsPush = enabled;
        // The saved flag and the local push manager are switched together, so the config and the
        // scheduled local notifications agree.
        if( enabled ) {
            SingletonMonoBehaviour<LocalPushManager>.Instance.UpdateFlagOn(1);
        }
        else {
            SingletonMonoBehaviour<LocalPushManager>.Instance.UpdateFlagOff(1);
        }
    }

    /// <summary>
    /// ハンドCD取得
    /// </summary>
    /// <returns></returns>
    public int GetHandCd() { return m_ConfigData.HandCd; }
    
    /// <summary>
    /// ハンドCD変更
    /// </summary>
    /// <param name="cd"></param>
    public void SetHandCd( int cd ) { m_ConfigData.HandCd = cd; }

    /// <summary>
    /// 利き手判断
    /// </summary>
    /// <returns></returns>
    public bool IsRightHand() {
        return ( GetPlayerConfigData().HandCd == OokamiConst.HAND_RIGHT );
    }
    #endregion

    public PlayerConfigData GetPlayerConfigData() { return m_ConfigData; }

    /// <summary>
    /// キャッシュデータを削除する。
    /// </summary>
    public void TempCasheDataDelete() {
    }
    #region ゲームオブジェクト系
    /// <summary>
    /// Places count copies of the prefab under root along the x axis, i * interval apart. With
    /// count 3 and interval 100, they sit at x = 0, 100 and 200. The optional label is shown only
    /// when count is 0 or less, so it acts as the empty-list notice.
    /// </summary>
    public void SetGameObjects( int count, float interval, GameObject prefab, GameObject root, GameObject Lbl = null ) {
        if( Lbl != null ) {
            Lbl.SetActive( count <= 0 );
        }

        for( int i = 0; i < count; i++ ) {
            float val = i * interval;
            CreateObject( val, 0, prefab, root );
        }
    }
    void CreateObject(float posX, float posY, GameObject prefab, GameObject root) {
        GameObject val = Instantiate(prefab) as GameObject;
        // Parents the copy first so that the localPosition set next is measured from root.
        val.transform.AttachParent(root);
        val.transform.localPosition = new Vector3(posX, posY);
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so the children stay in the transform
    /// while this loop walks them.
    /// </summary>
    public void DelChildren( GameObject root ) {
        foreach( Transform childT in root.transform ) {
            Destroy( childT.gameObject );
        }
    }
    #endregion

    /// <summary>
    /// Replaces the whole garden record; the update methods below assume this has run and that
    /// m_UserGarden is not null.
    /// </summary>
    public void CreateUserGarden(Dictionary<string, object> data) {
        m_UserGarden = new UserGardenData(data);
    }

    public void UpdateUserGarden(Dictionary<string, object> data) {
        m_UserGarden.UpdateGardenData(data);
    }

    /// <summary>Userデータは更新しない</summary>
    public void UpdateUserGardenOnly(Dictionary<string, object> data) {
        m_UserGarden.UpdateGardenOnlyData(data);
    }

    /// <summary>UserデータとCoreデータを更新</summary>
    /// <param data="data">APIで返されたJSONをdictinoaryにパースしたものを渡すこと</param>
    public void UpdateUserCastle(Dictionary<string, object> data) {
        //TownParameterデータ更新(TownLevel（崩壊条件）用)
        MyUserData bases = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        // The response must hold a user_data entry, because the dictionary indexer throws when the
        // key is missing. The user record is updated before the castle data.
        bases.Update(data["user_data"] as Dictionary<string, object>);

        //CastleObjectパラメータ更新
        m_UserGarden.UpdateCastleData(data);
    }

    public void CreateUserAccessory(List<object> data) {
        // The create and update variants both replace the whole accessory list through the same
        // setter.
        m_UserData.SetUserAccessoryList(data);
    }

    //クエスト終了時たまに送られてくる
    public void UpdateUserAccessory(List<object> data) {
        m_UserData.SetUserAccessoryList(data);
    }

    public void CreateUserMaterial(List<object> data) {
        m_UserData.SetUserMaterialList(data);
    }

    //クエスト終了時たまに送られてくる
    public void UpdateUserMaterial(List<object> data) {
        m_UserData.SetUserMaterialList(data);
    }

    public void UpdateUserFood(List<object> data) {
        m_UserData.SetFoodList(data);
    }

    public void CreateUserCreatePlan(List<object> data) {
        m_UserData.SetUserCreatePlanList(data);
    }

    public void CreateUserItem(List<object> data) {
        m_UserData.SetUserItemList(data);
    }

    public UserGardenData GetUserGardenData() { return m_UserGarden; }

    public CollectObjectData GetGardenObjectData(int param) {
        return m_UserGarden.GetGardenObjectData(param);
    }

    public CastleObjectData GetCastleObjectData() {
        return m_UserGarden.GetCastleObjectData();
    }

    /// <summary>
    /// コレクトオブジェクトの時間更新
    /// </summary>
    public void UpdateCollectTime(int param, bool flg, string nextDate) {
        // DateTime.Parse throws on a string it cannot read. The overload below takes a DateTime
        // that has already been parsed.
        CollectObjectData data = GetGardenObjectData(param);
        data.m_GatherFlag = flg;
        data.m_GatherTime = DateTime.Parse(nextDate);
    }

    /// <summary>
    /// UserAchievementパース
    /// </summary>
    public void SetUserAchievement(List<object> data) {
        m_UserData.SetUserAchievementList(data);
    }

    public UserAchievementData GetUserAchievementData() { return m_AchievementData; }


    public UserItemData GetUserItemData() { return m_ItemData; }
    

    /// <summary>
    /// コレクトオブジェクトの時間更新
    /// </summary>
    public void UpdateCollectTime(int param, bool flg, DateTime nextDate) {
        CollectObjectData data = GetGardenObjectData(param);
        data.m_GatherFlag = flg;
        data.m_GatherTime = nextDate;
    }

    /// <summary>
    /// コレクトオブジェクトの時間確認
    /// 獲得可能(更新した)場合trueを返す
    /// </summary>
    /// <returns></returns>
    public bool CheckCollectTime() {
        bool _res = false;

        // Returns false when no garden has been created. Otherwise, it runs the garden's check and
        // reports its IsCollectUpdate flag.
        if (m_UserGarden != null) {
            m_UserGarden.CheckCollectTime();
            _res = m_UserGarden.IsCollectUpdate;
        }
        return _res;
    }
    #region ユニット
    /// <summary>
    /// ユニットを追加
    /// </summary>
    public void AddUnit(UserUnitListData unit) {
        m_UserData.AddUnit(unit);
    }
    /// <summary>
    /// ユニットの一覧を追加
    /// </summary>
    public void AddUnitList(List<UserUnitListData> unitList) {
        m_UserData.AddUnitList(unitList);
    }
    #endregion
    #region 所持数上限チェック
    /// <summary>
    /// (クライアントで持っているデータから)所有数上限を超えていればtrue
    /// API叩いて確認する場合は false
    /// </summary>
    public bool CheckUnitNumMax() {
        // Strict comparison: holding exactly the maximum number of units returns false, and only
        // one unit more returns true.
        if (m_UserData.GetUnitMax() < m_UserData.UnitList.Count) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// (クライアントで持っているデータから)所有数上限を超えていればtrue
    /// API叩いて確認する場合は false
    /// </summary>
    public bool CheckFoodNumMax() {
        // Always false, so food never blocks CheckUnitAndFoodMax.
        return false;
    }

    /// <summary>
    /// 所持ユニット、食材の上限確認
    /// </summary>
    public bool CheckUnitAndFoodMax(bool showDialog = true) {
        if (CheckUnitNumMax()) {
            // 所持ユニット数上限を拡張　もしくは　所属しているユニットを外してホーム画面に遷移する用のポップアップ
            if (showDialog) {
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(true, null);
            }
            return true;
        }

        return false;
    }
    #endregion
    #region ずっとミッション
    /// <summary>
    /// A missing daily_mission key clears the stored mission data instead of keeping the previous
    /// value.
    /// </summary>
    public void SetDailyMissionData(Dictionary<string, object> dict) {
        if( dict.ContainsKey("daily_mission") ) {
            m_DailyMissionObj = DataGetter.GetDictData<Dictionary<string, object>>(dict, "daily_mission");
        }
        else m_DailyMissionObj = null;
    }

    /// <summary>
    /// Each of the four sections is rebuilt or set to null on its own, and a null dictionary clears
    /// all four.
    /// </summary>
    public void SetEventInfoData(Dictionary<string, object> dict) {
        if( dict != null && dict.ContainsKey("quest") ) {
            m_EventInfo = new EventInfoController.EventInfoData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "quest"));
        }
        else m_EventInfo = null;

        if( dict != null && dict.ContainsKey("guild") ) {
            m_EventInfoGuild = new EventInfoController.EventInfoData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "guild"));
        }
        else m_EventInfoGuild = null;

        if( dict != null && dict.ContainsKey("garden") ) {
            m_EventInfoGarden = new EventInfoController.EventInfoData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "garden"));
        }
        else m_EventInfoGarden = null;

        if( dict != null && dict.ContainsKey("frontline") ) {
            m_EventinfoFrontline = new EventInfoController.EventInfoData(DataGetter.GetDictData<Dictionary<string, object>>(dict, "frontline"));
        }
        else m_EventinfoFrontline = null;
    }

    public Dictionary<string, object> GetDailyMissionData() {
        return m_DailyMissionObj;
    }

    public EventInfoController.EventInfoData GetEventInfoData() {
        return m_EventInfo;
    }

    public EventInfoController.EventInfoData GetEventInfoGuildData() {
        return m_EventInfoGuild;
    }
    public EventInfoController.EventInfoData GetEventInfoGardenData() {
        return m_EventInfoGarden;
    }

    public EventInfoController.EventInfoData GetEventInfoFrontlineData() {
        return m_EventinfoFrontline;
    }
    #endregion

    #region ずっとミッションのURL
    public void SetMissionURL(string value) {
        m_MissionURL = value;
    }

    public string GetMissionURL() {
        return m_MissionURL;
    }
    #endregion
    #region ユーザー枠拡張関係
    /// <summary>
    /// ユーザー枠拡張API実行プロセス
    /// </summary>
    public void SendExtendUserUnit(Action successCallback) {
        NetworkAPI_UserExtendUnitBox api = new NetworkAPI_UserExtendUnitBox();
        api.Run(OnSuccessSendExtendUserUnit, OnErrorSendExtendUserUnit, successCallback);
    }
    /// <summary>
    /// ユーザー枠拡張API成功
    /// </summary>
    /// <param name="api">Api.</param>
    void OnSuccessSendExtendUserUnit(NetworkAPI_Base api) {
        // The message shows the box size before the extension, taken from the request, and the new
        // maximum, read from the user record after the response.
        string message =
            string.Format(TextGetter.Get("PopupMessage_ExpandUnitResult"),
            ((NetworkAPI_UserExtendUnitBox)api).m_BeforeCnt,
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnitMax());
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
            TextGetter.Get("PopupTitle_ExpandUnit"),
            message,
            null, null, BaseDialog.eTextAnchor.Center);
    }

    /// <summary>
    /// ユーザー枠拡張API失敗
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorSendExtendUserUnit(NetworkAPI_Base api) {
    }

    /// <summary>
    /// 素材拡張API実行プロセス
    /// </summary>
    public void SendExtendUserMaterial(Action successCallback) {
        NetworkAPI_UserExtendMaterialBox api = new NetworkAPI_UserExtendMaterialBox();
        api.Run(OnSuccessSendExtendUserMaterial, OnErrorSendExtendUserMaterial, successCallback);
    }

    /// <summary>
    /// 素材拡張API成功
    /// </summary>
    /// <param name="api">Api.</param>
    void OnSuccessSendExtendUserMaterial(NetworkAPI_Base api) {
        string message = 
            string.Format(TextGetter.Get("PopupMessage_ExpandMaterialResult"),
            ((NetworkAPI_UserExtendMaterialBox)api).m_BeforeCnt,
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMaterialMax());
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                TextGetter.Get("PopupTitle_ExpandMaterial"),
                message,
                null, null, BaseDialog.eTextAnchor.Center);
    }

    /// <summary>
    /// 素材拡張API失敗
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorSendExtendUserMaterial(NetworkAPI_Base api) {
    }

    /// <summary>
    /// 錬成メニュー拡張API実行プロセス
    /// </summary>
    public void SendExtendUserEnhancement(Action successCallback) {
        NetworkAPI_UserExtendEnhancementBox api = new NetworkAPI_UserExtendEnhancementBox();
        api.Run(OnSuccessSendExtendUserEnhancement, OnErrorSendExtendUserEnhancement, successCallback);
    }

    /// <summary>
    /// 錬成メニュー拡張API成功
    /// </summary>
    /// <param name="api">Api.</param>
    void OnSuccessSendExtendUserEnhancement(NetworkAPI_Base api) {
        string message =
            string.Format(TextGetter.Get("PopupMessage_ExpandEnhancementResult"),
            ((NetworkAPI_UserExtendEnhancementBox)api).m_BeforeCnt,
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetEnhancementMax());
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                TextGetter.Get("PopupTitle_ExpandEnhancement"),
                message,
                null, null, BaseDialog.eTextAnchor.Center);
    }

    /// <summary>
    /// 錬成メニュー拡張API失敗
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorSendExtendUserEnhancement(NetworkAPI_Base api) {
    }

    /// <summary>
    /// 守護石箱拡張API実行プロセス
    /// </summary>
    public void SendExtendUserCore(Action successCallback) {
        NetworkAPI_UserExtendCoreBox api = new NetworkAPI_UserExtendCoreBox();
        api.Run(OnSuccessSendExtendUserCore, OnErrorSendExtendUserCore, successCallback);
    }

    /// <summary>
    /// 守護石箱拡張API成功
    /// </summary>
    /// <param name="api">Api.</param>
    void OnSuccessSendExtendUserCore(NetworkAPI_Base api) {
        string message =
            string.Format(TextGetter.Get("PopUpMessage_ExpandCoreResult"),
            ((NetworkAPI_UserExtendCoreBox)api).m_BeforeCnt,
            SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetCoreMax());
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                TextGetter.Get("PopupTitle_ExpandCore"),
                message,
                null, null, BaseDialog.eTextAnchor.Center);
    }

    /// <summary>
    /// 守護石箱拡張API失敗
    /// </summary>
    /// <param name="api">Api.</param>
    void OnErrorSendExtendUserCore(NetworkAPI_Base api) {
        // Of the four extend requests, only the core box shows a connection error popup when its
        // request fails.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
            TextGetter.Get("PopupTitle_ErrorConnect"),
            TextGetter.Get("PopupMessage_ErrorConnectPlane"),
            null, null, BaseDialog.eTextAnchor.Center);
    }
    #endregion ユーザー拡張関係（ここまで）
    #region ガーデン系
    #region マイページ系
    /// <summary>
    /// 部隊情報取得
    /// </summary>
    public void SendGetCorpsIdsAPI() {
        new NetworkAPI_MyPageGetCorpsIds().Run();
    }

    /// <summary>
    /// マイページ呼び出し　
    /// </summary>
    public void SendMypageApi(MyPageAPICallback _callback) {
        // Storing the callback before starting the request lets the response handler reach it.
        m_MypageCallback = _callback;
        NetworkAPI_MyPage api = new NetworkAPI_MyPage();
        // The same handler is passed for success and error, and it tells them apart with IsError.
        api.Run(OnMyPageApiCallback, OnMyPageApiCallback);
    }

    public void SendQuestMypageApi( MyPageAPICallback _callback ) {
        m_QuestMypageCallback = _callback;
        NetworkAPI_MyPageQuestMyPage api = new NetworkAPI_MyPageQuestMyPage();
        api.Run(OnQuestMyPageApiCallback, OnQuestMyPageApiCallback);
    }
    public void SendQuestMypageApiNonIndicator( MyPageAPICallback _callback ) {
        m_QuestMypageCallback = _callback;
        NetworkAPI_MyPageQuestMyPage api = new NetworkAPI_MyPageQuestMyPage();
        api.RunNonIndicator(OnQuestMyPageApiCallback, OnQuestMyPageApiCallback);
    }

    /// <summary>
    /// On success, it requests the corps ids and then either starts the login bonus request, whose
    /// handler calls the stored callback, or calls the callback directly. The footer update at the
    /// end runs whether or not the request succeeded.
    /// </summary>
    void OnMyPageApiCallback(NetworkAPI_Base api) {

        bool success = api.IsError() ? false : true;
        if (success) {
            SendGetCorpsIdsAPI();
            // ログインボーナスの処理
            if (m_UserData.GetLoginBonusFlag()) {
                SendLoginBouns();
            }
            else {
                m_MypageCallback(success);
            }
        }
        else {
            m_MypageCallback(success);
        }

        FooterView footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
        if( footer == null ) return;

        footer.SetGuildBattle();
        // Starts the footer coroutine by its string name.
        footer.StartCoroutine( "PrincessCommentSetting");
    }

    void OnQuestMyPageApiCallback(NetworkAPI_Base api){

        bool success = api.IsError() ? false : true;

        // The callback is checked for null before use, so a quest mypage request sent with a null
        // callback still completes quietly.
        if( m_QuestMypageCallback != null ) m_QuestMypageCallback.Invoke(success);
    }
    

    void SendLoginBouns() {
        NetworkAPI_UserLoginBonus api = new NetworkAPI_UserLoginBonus();
        api.Run(OnLoginBonusApiCallback, OnLoginBonusApiCallback);
    }

    void OnLoginBonusApiCallback(NetworkAPI_Base api) {
        // The mypage callback waits for this response, so the caller learns about the mypage
        // result only after the login bonus request finishes.
        m_MypageCallback(api.IsError() ? false : true);
    }

    #endregion

    #region ガーデン
    public void SendGardenStart(GardenAPICallback _callback) {
        m_GardenCallback = _callback;
        NetworkAPI_GardenStart api = new NetworkAPI_GardenStart();
        api.Run(OnSuccessGardenStart, OnErrorGardenStart);
    }
    /// <summary>
    /// ガーデン開始成功 API
    /// </summary>
    void OnSuccessGardenStart(NetworkAPI_Base api) {
        m_GardenCallback(true);
    }
    /// <summary>
    /// ガーデン開始失敗 API
    /// </summary>
    void OnErrorGardenStart(NetworkAPI_Base api) {
        // Fades the screen before reporting failure, so the caller gets control back with the fade
        // already started.
        SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(false, true, null, 1f, false);
        m_GardenCallback(false);
    }
    #endregion
    #endregion
    #region 元MyApp系
    public void SetToken( string token ) {
        m_UserData.Token = token;
    }
    #endregion


    /// <summary>
    /// ローディングフラグ完了
    /// </summary>
    public void LoadFinished() {
        // Called back from PlayerConfigData and marks the config as loaded for IsSaveLoaded.
        m_SaveDataLoaded = true;
    }

    /// <summary>
    /// Turns a present code and id into the matching master entry, looked up by the id as a string.
    /// Garden support, GP and action point presents all resolve through the item master. Any code
    /// not listed becomes a PresentItemEtc that keeps the raw code and id.
    /// </summary>
    public BaseItem GetItemToPresent( int present_cd, long present_id) {
        string present_idStr = present_id.ToString();
        switch( (OokamiConst.ePresentCd)present_cd) {
        case OokamiConst.ePresentCd.Unit:
            return MasterUnit.Get(present_idStr);
        case OokamiConst.ePresentCd.Food:
            return MasterFood.Get(present_idStr);
        case OokamiConst.ePresentCd.Material:
            return MasterMaterial.Get(present_idStr);
        case OokamiConst.ePresentCd.Item:
            return MasterItem.Get(present_idStr);
        case OokamiConst.ePresentCd.Accessory:
            return MasterAccessory.Get(present_idStr);
        case OokamiConst.ePresentCd.Plan:
            return MasterCreatePlan.Get(present_idStr);
        case OokamiConst.ePresentCd.GardenSupport:
            return MasterItem.Get(present_idStr);
        case OokamiConst.ePresentCd.GP:
            return MasterItem.Get(present_idStr);
        case OokamiConst.ePresentCd.ActionPoint:
            return MasterItem.Get(present_idStr);
        case OokamiConst.ePresentCd.Core:
            return MasterCore.Get(present_idStr);
        default:
            return new PresentItemEtc(present_cd, present_id);
        }
    }

    /// <summary>
    /// 指定通貨で購入できるかどうかを判定
    /// </summary>
    public static bool IsEnableBuy(ref int cost, ref OokamiConst.eCurrencyCd cd, int currencyId = -1) {
        MyUserData user = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

        switch (cd) {
            // 魔法石で購入できるかどうか判定
            case OokamiConst.eCurrencyCd.Moon:
                return user.GetMoon() >= cost;
                // プレミアムチケットで購入できるかどうか判定
            case OokamiConst.eCurrencyCd.PreTicket:
                if (currencyId == -1) {
                    return false;
                }
                // With cost 50, ten tickets are needed. If the user holds fewer, cost goes back to
                // 50 and the orb checks follow.
                cost = cost / 5;
                if (user.CheckUserItem(currencyId) >= cost) {
                    return true;
                }
                cost = cost * 5;
                cd = OokamiConst.eCurrencyCd.Orb;
                if (user.GetOrb() >= cost) {
                    return true;
                }
                cd = OokamiConst.eCurrencyCd.OrbAndMoon;
                // Applies only when some orb is held but not enough. With cost 100, 30 orb and 80
                // moon, it returns true as OrbAndMoon. With 0 orb, this step is skipped and the
                // moon-only check decides.
                if( user.GetOrb() > 0 && user.GetOrb() < cost && user.GetOrb() + user.GetMoon() >= cost ) {
                    return true;
                }
                cd = OokamiConst.eCurrencyCd.Moon;
                if (user.GetMoon() >= cost) {
                    return true;
                }
                return false;
                // アイテムで購入できるかどうか判定
            case OokamiConst.eCurrencyCd.Item:
                return user.CheckUserItem(currencyId) >= cost;
                // 無料判定
            case OokamiConst.eCurrencyCd.Free:
                return true;
                // 課金ストーンで購入できるかどうか判定
            case OokamiConst.eCurrencyCd.Orb:
                if (user.GetOrb() >= cost) {
                    return true;
                }
                cd = OokamiConst.eCurrencyCd.OrbAndMoon;
                if( user.GetOrb() > 0 && user.GetOrb() < cost && user.GetOrb() + user.GetMoon() >= cost ) {
                    return true;
                }
                cd = OokamiConst.eCurrencyCd.Moon;
                if (user.GetMoon() >= cost) {
                    return true;
                }
                return false;
            // コインで購入できるかどうか判定
            case OokamiConst.eCurrencyCd.Coin:
                return user.GetCoin() >= cost;
            // 姫コインで購入できるかどうか判定
            case OokamiConst.eCurrencyCd.PrincessCoin:
                return user.GetPrincessCoin() >= cost;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns [orb held, cost minus orb held] for splitting a payment between orb and moon. With
    /// cost 100 and 30 orb, the result is [30, 70]. It is meant for the case where orb is short,
    /// since a larger orb balance makes the second value negative.
    /// </summary>
    public static List<int> GetConsumCnt(int cost) {
        List<int> resultList = new List<int>();
        //全部オーブで使う場合
        resultList.Add(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb());
        //足りないmoonの場合
        resultList.Add(cost - SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb());

        return resultList;
    }

    /// <summary>
    /// Only Moon, PreTicket and Item are checked. Every other currency code returns false.
    /// </summary>
    public static bool IsUserHaveCurrency(int checkCd, int itemId) {
        MyUserData user = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        switch ((OokamiConst.eCurrencyCd)checkCd) {
        // 魔法石
        case OokamiConst.eCurrencyCd.Moon:
            // Returns true when the user has any moon.
            return user.GetMoon() > 0;
        // プレミアムチケット
        case OokamiConst.eCurrencyCd.PreTicket:
        case OokamiConst.eCurrencyCd.Item:
            return user.CheckUserItem((int)itemId) > 0;
        default:
            break;
        }
        return false;
    }

    #region ガーデン
    public static int GetGardenMenuValidTransitionUserRank() {
        // Reads the required rank from the text table; int.Parse throws if that entry is not a
        // number.
        return int.Parse(TextGetter.Get("GardenMenu_Valid_Transition_UserRank"));
    }

    public static bool IsValidGardenMenuTransition() {
        return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level >= GetGardenMenuValidTransitionUserRank();
    }
    #endregion ガーデン

    #region インベイド
    public static int GetFrontLineMenuValidTransitionUserRank() {
        return int.Parse(TextGetter.Get("FrontLine_Valid_Transition_UserRank"));
    }

    public static bool IsValidFrontLineMenuTransition() {
        return SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().Level >= GetFrontLineMenuValidTransitionUserRank();
    }
    #endregion インベイド

    #region ステータス画面
    public string GetInvitationCode() {
        string res = "000-000-000";
        MyUserData user = GetMyData();
        if( user != null ) {
            // The custom format pads and groups the digits, so 12345 becomes 000-012-345 and
            // 123456789 becomes 123-456-789.
            res = user.GetInvitationCode().ToString("000-000-000");
        }
        return string.Format("ID : {0}", res);
    }
    #endregion ステータス画面

    #region フッター
    FooterView.stParameter m_footerParameter;
    FooterView m_tmpFooterView;
    /// <summary>
    /// フッターの初期設定
    /// </summary>
    public void SetFooterParameter( FooterView.stParameter param , FooterView footer = null) {
        m_footerParameter = param;
        if ( footer == null )
            footer = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetFooter();
        if( footer == null )
            return;

        footer.FooterSpriteInitialize( param );
    }

    public FooterView.stParameter GetFooterParameter() { return m_footerParameter; }
    #endregion フッター

    #region アイテム使用ダイアログ
    public bool m_tapStartFlag;

    /// <summary>
    /// アイテム使用ダイアログを表示
    /// </summary>
    public void ShowUseItemDialog(UserItemData data, System.Action<NetworkAPI_Base> success_callback = null, int useCount = 1, bool isSally = false) {
        m_tmpUseItemData = data;

        MasterItem.MasterItemData master = data.m_Mastar;
        if (master == null) {
            return;
        }

        // データ受け渡し
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("ItemData", data);

        // ダイアログ設定
        BaseDialog.stDialogEntity param = new BaseDialog.stDialogEntity();
        param.btnType = BaseDialog.eBtnType.OkNg;
        // ボタンの押下処理を受け取る
        param.btnFunc = (int i) => {
            switch (i) {
                // Both the left and right buttons send the use request; the center button only
                // drops the pending item.
                case (int)BaseDialog.BTN.LEFT:
                case (int)BaseDialog.BTN.RIGHT:
                SendItemUseAPI(master.mst_id, success_callback, useCount);
                break;
                case (int)BaseDialog.BTN.CENTER:
                m_tmpUseItemData = null;
                break;
            }

            return true;
        };

        Hashtable exParam = new Hashtable();
        exParam["use_count"] = useCount;
        exParam["isSally"] = isSally;
        param.exParam = exParam;

        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(
            MenuManager.eDialogType.ItemPopUp, param
            );
    }

    /// <summary>
    /// アイテム使用のAPIを叩く
    /// </summary>
    void SendItemUseAPI(int mst_item_id, System.Action<NetworkAPI_Base> success_callback = null, int useNum = 1) {

        NetworkAPI_UseItem api = new NetworkAPI_UseItem();

        System.Collections.Hashtable param = new System.Collections.Hashtable();

        // ユーザーID
        param["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;

        // マスターアイテムID
        param["mst_item_id"] = mst_item_id.ToString();

        // 使用数
        param["use_count"] = useNum;

        // Wraps the caller's callback so the result popup from SuccessItemUse is handled first and
        // the caller's callback runs after it.
        System.Action < NetworkAPI_Base > success = (NetworkAPI_Base success_api) => {
            SuccessItemUse(success_api);
            if( success_callback != null ) success_callback(success_api);
            return;
        };

        // The parameter table carries the user id, the item id as a string and the use count.
        api.Run(param, false, success, FailedItemUse);

    }

    /// <summary>
    /// アイテム使用成功
    /// </summary>
    void SuccessItemUse(NetworkAPI_Base api) {
        // Takes the pending item and clears the field at once, so a later response cannot show
        // this item again.
        UserItemData data = m_tmpUseItemData;
        m_tmpUseItemData = null;

        string message = string.Format(TextGetter.Get("OtherItem_ItemUseText"), data.m_Mastar.name);

        string res = message;

        // ガーデンブーストアイテム使用完了時
        switch( (OokamiConst.eItemCd)(data.m_ItemId)) {
        case OokamiConst.eItemCd.GardenCafeSP:
        case OokamiConst.eItemCd.GardenFactrySP:
        case OokamiConst.eItemCd.GardenFarmSP:
        case OokamiConst.eItemCd.GardenCafeNormal:
        case OokamiConst.eItemCd.GardenFactryNormal:
        case OokamiConst.eItemCd.GardenFarmNormal:
            // 使用成功
            SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                    string.Empty,
                    res
                    );
            break;
            // ガチャチケット使用完了時
        case OokamiConst.eItemCd.NormalGachaTicket:
        case OokamiConst.eItemCd.GoldGachaTicket:
        case OokamiConst.eItemCd.PlatinumGachaTicket:
        case OokamiConst.eItemCd.EventGachaTicket:
            //遷移前の補助画面の情報をリフレッシュする
            BaseScene currentScene = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene;
            // Moves the current menu to the gacha screen, passing the current screen number as the
            // source.
            currentScene.GetCurrentMenu().OtherMenuCallScreenTransitions(currentScene.GetCurrentScreenNo(), (int)SceneManager.eScreenState.GachaMenu, true);
            break;
        default:
            // クラフト経験値使用 or AP回復
            if (data.m_ItemId / 100 == (int)OokamiConst.eItemType.ItemGacha &&
                data.m_ItemId / 10 == (int)OokamiConst.eItemCategory.eItemCategory_8_Recover) {
                // プレイヤーAP取得
                MyUserData.stPlayerData preSp, curSp;
                ((NetworkAPI_UseItem)api).GetUserData(out preSp, out curSp);
                // 回復したスタミナの情報を格納
                res += "\n\n"
                    + string.Format(TextGetter.Get("Format_APRecoverMsg"),
                        preSp.actPt,
                        curSp.maxActPt,
                        curSp.actPt
                    );

                // 使用成功
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                    string.Empty,
                    res
                    );
            }
            // クラフト経験値使用 or SP回復
            else if (data.m_ItemId / 100 == (int)OokamiConst.eItemType.ItemGacha &&
                     data.m_ItemId / 10 == (int)OokamiConst.eItemCategory.eItemCategory_9_Recover) {
                // プレイヤーAP取得
                MyUserData.stPlayerData preUser, curUser;
                ((NetworkAPI_UseItem)api).GetUserData(out preUser, out curUser);
                // 回復したスタミナの情報を格納
                res += "\n\n"
                    + string.Format(TextGetter.Get("Format_SPRecoverMsg"),
                        preUser.spPt,
                        curUser.maxSpPt,
                        curUser.spPt
                    );

                // 使用成功
                SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(
                    string.Empty,
                    res
                    );
            }
            break;
        }
    }

    /// <summary>
    /// アイテム使用失敗
    /// </summary>
    /// <param name="api">Api.</param>
    void FailedItemUse(NetworkAPI_Base api) {
        m_tmpUseItemData = null;
    }
    #endregion アイテム使用ダイアログ

    #region 戦闘中か

    /// <summary>
    /// 戦闘中かどうか
    /// </summary>
    public bool IsBattle(DateTime now = new DateTime(), float fPrevRTSStartup = 0.0f) {
        if (now.CompareTo(new DateTime()) == 0) {
            now = NetworkAPI.GetServerTime();
        }

        if(fPrevRTSStartup > 0.0f) {
            // Adds the real time elapsed since the given startup stamp. A stamp of 10.0 read at
            // 12.5 seconds moves now forward by 2500 ms.
            now = now.AddMilliseconds((Time.realtimeSinceStartup - fPrevRTSStartup) * 1000);
        }

        List<MatchingData> matchingDataList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMatchingList();
        foreach (MatchingData matchingData in matchingDataList) {
            // The battle window includes its start and excludes its end, so a time equal to
            // end_date counts as outside the battle.
            if (now.CompareTo(matchingData.start_date) >= 0 && now.CompareTo(matchingData.end_date) < 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 戦闘準備中か
    /// </summary>
    public bool IsPreparation(DateTime now = new DateTime(), float fPrevRTSStartup = 0.0f) {
        if (now.CompareTo(new DateTime()) == 0) {
            now = NetworkAPI.GetServerTime();
        }

        if( fPrevRTSStartup > 0.0f ) {
            now = now.AddMilliseconds( ( Time.realtimeSinceStartup - fPrevRTSStartup ) *1000 );
        }

        List<MatchingData> matchingDataList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMatchingList();
        foreach( MatchingData matchingData in matchingDataList ) {
            // DateTime.MaxValue marks a matching with no preparation phase. Otherwise preparation
            // runs from preparation_date, inclusive, up to start_date, exclusive.
            if( matchingData.preparation_date != DateTime.MaxValue &&
                now.CompareTo( matchingData.preparation_date ) >= 0 &&
                now.CompareTo( matchingData.start_date ) < 0 ) {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region アーカナ状態か

    /// <summary>
    /// アーカナ設定されているか
    /// </summary>
    public bool IsArcanaSetting(int user_unit_id) {
        return GuildDataManager.IsArcanaSetting(user_unit_id);
    }

    /// <summary>
    /// 指定のプリセットのアーカナ設定されているか
    /// </summary>
    public bool IsArcanaPresetSetting(int preset_no, int user_unit_id) {
        return GuildDataManager.IsArcanaPresetSetting(preset_no, user_unit_id);
    }

    /// <summary>
    /// アーカ設定されているか
    /// </summary>
    public bool IsArceSetting(int user_unit_id) {
        return GuildDataManager.IsArceSetting(user_unit_id);
    }

    /// <summary>
    /// 指定のプリセットのアーカ設定されているか
    /// </summary>
    public bool IsArcePresetSetting(int preset_no, int user_unit_id) {
        return GuildDataManager.IsArcePresetSetting(preset_no, user_unit_id);
    }
    #endregion

    /// <summary>
    /// プレイヤーセーブデータ書き込み
    /// </summary>
    /// <param name="writer"></param>
    public void WriteSaveData(ref FileIO.IFileWriter writer) {
        // レベル
        writer.Write(GetMyData().Level + Environment.NewLine);

        // 現在の経験値
        writer.Write(GetMyData().Exp + Environment.NewLine);

        // ポーション最大経験値
        writer.Write(GetMyData().PotionMaxExp + Environment.NewLine);

        // ポーション現在経験値
        writer.Write(GetMyData().PotionExp + Environment.NewLine);

        // 魔法石
        writer.Write(GetMyData().GetMoon() + Environment.NewLine);

        // 課金ストーン
        writer.Write(GetMyData().GetOrb() + Environment.NewLine);
    }
    /// <summary>
    /// プレイヤーセーブデータ読み込み
    /// </summary>
    /// <param name="nIdx"></param>
    public void LoadPlayerSaveData(string[] strArray, ref int nIdx, ref QuestSave.QuestSaveParam questParam) {
        // Reads the six lines in the order WriteSaveData wrote them and moves nIdx forward by six.
        // int.Parse throws on a malformed line.
        GetMyData().Level = int.Parse(strArray[nIdx++]);
        GetMyData().Exp = int.Parse(strArray[nIdx++]);
        GetMyData().SetPotionMaxExp(int.Parse(strArray[nIdx++]));
        GetMyData().PotionExp = int.Parse(strArray[nIdx++]);
        GetMyData().SetMoon(int.Parse(strArray[nIdx++]));
        GetMyData().SetOrb(int.Parse(strArray[nIdx++]));
    }
    #region Mypage
    /// <summary>
    /// マイページの表示に関するAPIのレスポンスのbackとfrontから
    /// マイページの背景の画像へのパスを取得し、格納する。
    /// </summary>
    /// <param name="info"></param>
    public void SetMypageBackground(Dictionary<string, object> dic) {
        // Each key is optional, and a missing key keeps the previous path. A value that is not a
        // string is stored as null because of the as cast.
        if (dic.ContainsKey("back")) {
            MyPageBackground = dic["back"] as string;
        }
        if (dic.ContainsKey("front")) {
            MyPageBackgroundFront = dic["front"] as string;
        }
    }
    #endregion

    /// <summary>
    /// ユーザーデータを削除する。
    /// </summary>
    public void UserDataDelete() {

        FileDelete(Util.MakeDocumentPath(OokamiConst.CONFIG_FILE_NAME));
        FileDelete(Util.MakeDocumentPath(OokamiConst.USER_MENU_HISTORY_SAVE_FILE));
        FileDelete(Util.MakeBackupPath(OokamiConst.BACKUP_CONFIG_FILE_NAME));
        SingletonMonoBehaviour<LocalPushManager>.Instance.LocalPushAllDelete();
        // The master version is saved before the config is dropped and written back after it is
        // rebuilt, so the reset keeps the master data version.
        int version = GetMasterVersion();

        m_ConfigData = null;
        // Builds a fresh config from storage after its file was deleted above, replacing the
        // dropped instance.
        LoadSaveData();

        SetMasterVersion(version);

        // Quest restart and gacha temp files are cleared as part of the user reset.
        CacheClear();

        PlayerPrefs.DeleteKey("SPEED_MODE_KEY");
        PlayerPrefs.DeleteKey("SPEED_MODE_BEFOFE_KEY");
        PlayerPrefs.DeleteKey("AUTO_MODE_KEY");

        PlayerPrefs.DeleteKey(OokamiConst.MST_PRODUCT_ID_TEMP_KEY);
        PlayerPrefs.DeleteKey(OokamiConst.PRODUCTCODE_TEMP_KEY);
        PlayerPrefs.DeleteKey(OokamiConst.SAVE_PRODUCTCODE_KEY);

        FileDelete(Util.MakeDocumentPath(OokamiConst.BILLING_TEMP_FILE_NAME));
    }
    /// <summary>
    /// キャッシュデータを削除する。
    /// </summary>
    public void CacheClear() {
        // クエスト再開用
        string _path = Util.MakeDocumentPath(OokamiConst.QUEST_SAVE_FILE_NAME);
        // Deletes the quest restart save only when it exists. The restart cache, both gacha temp
        // files and the stored room id are cleared on every call.
        if (FileManager.IsFileExists(_path)) {
            FileManager.DeleteFile(_path);
        }
        NetworkAPI_QuestStart.DeleteRestartCache();
        NetworkAPI_GachaExec.DeleteTmpFile(OokamiConst.GACHA_EXEC_REQUEST);
        NetworkAPI_GachaExec.DeleteTmpFile(OokamiConst.GACHA_EXEC_RESPONSE);

        PlayerPrefs.DeleteKey(OokamiConst.SINGLE_BATTLE_ROOM_ID);
    }

    /// <summary>
    /// メッセージ内容作成/決定時に使用されるコスト取得
    /// </summary>
    /// <returns></returns>
    public string GetCostMessage() {
        string _s;
        // 所持オーブがある場合
        if (GetMyData().GetOrb() >= OokamiConst.CONST_ORB_COST) {
            _s = TextGetter.Get("PopupMessage_ExpandCost1");
        }
        // 不足分課金ストーンから補える場合　※両方使うパターン
        else if( GetMyData().GetOrb() > 0 && GetMyData().GetOrb() < OokamiConst.CONST_ORB_COST && GetMyData().GetOrb() + GetMyData().GetMoon() >= OokamiConst.CONST_ORB_COST) {
            _s = string.Format( TextGetter.Get( "PopupMessage_ExpandCost3" ), GetConsumCnt( OokamiConst.CONST_ORB_COST )[0], GetConsumCnt( OokamiConst.CONST_ORB_COST )[1] );
        }
        // 魔法石でしか補えない場合
        else {
            _s = TextGetter.Get("PopupMessage_ExpandCost2");
        }
        return _s;
    }

    /// <summary>
    /// Returns true when any of the three payment routes covers the fixed cost, so it tells whether
    /// a purchase can be made, not whether both currencies are used.
    /// </summary>
    public bool IsConsumeOrbAndMoon() {
        // 所持オーブがある場合
        if (GetMyData().GetOrb() >= OokamiConst.CONST_ORB_COST) {
            return true;
        }
        // 不足分課金ストーンから補える場合　※両方使うパターン
        else if (GetMyData().GetOrb() > 0 && GetMyData().GetOrb() < OokamiConst.CONST_ORB_COST && GetMyData().GetOrb() + GetMyData().GetMoon() >= OokamiConst.CONST_ORB_COST) {
            return true;
        }
        else if( GetMyData().GetMoon() >= OokamiConst.CONST_ORB_COST ) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Falls back to Moon without checking the moon balance, so pair it with IsConsumeOrbAndMoon to
    /// learn whether the purchase is affordable.
    /// </summary>
    public OokamiConst.eCurrencyCd GetCurrentCd() {
        // 所持オーブがある場合
        if (GetMyData().GetOrb() >= OokamiConst.CONST_ORB_COST) {
            return OokamiConst.eCurrencyCd.Orb;
        }
        // 不足分課金ストーンから補える場合　※両方使うパターン
        else if (GetMyData().GetOrb() > 0 && GetMyData().GetOrb() < OokamiConst.CONST_ORB_COST && GetMyData().GetOrb() + GetMyData().GetMoon() >= OokamiConst.CONST_ORB_COST) {
            return OokamiConst.eCurrencyCd.OrbAndMoon;
        }

        return OokamiConst.eCurrencyCd.Moon;

    }

    /// <summary>
    /// Deletes the file only when it exists, so a missing file is skipped without an error.
    /// </summary>
    void FileDelete(string fullPath) {
        if (FileIO.IsFileExists(fullPath)) {
            FileManager.DeleteFile(fullPath);
        }
    }

    /// <summary>
    /// Both callbacks take only a success flag, and the response handlers in this class compute it
    /// from IsError.
    /// </summary>
    public delegate void GardenAPICallback(bool success);
    public delegate void MyPageAPICallback(bool success);

    public int m_specialClearStatusCd;
    UserItemData m_tmpUseItemData = null;
}
