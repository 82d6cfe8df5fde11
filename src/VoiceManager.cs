/*
 * Loads per-unit voice asset bundles and plays their clips through SoundManager. LoadResource
 * queues bundle requests with ResourceManager. loadCompleate then registers each successful result
 * in m_ResourceObjs under its full file URL, and its AudioClips in m_dicLoadSound under the bundle
 * name. The play methods look clips up in those tables, so a clip is found only after its bundle
 * has finished loading and before it is released. Clip names join a group prefix and the unit ID.
 * Ducked playback lowers the SE master volume through a coroutine and a shared counter until the
 * last ducked voice stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ボイス再生クラス
/// 
/// 現状はSound、AssetBundleに依存している形になっている
/// </summary>
public class VoiceManager : SingletonMonoBehaviour<VoiceManager>
{
  #region Value
  /// <summary> ボイスのフォルダ名  </summary>
  private const string VOICE_NAME_FOLDER = "voice";

  /// <summary> ボイスのアセットバンドルヘッダ名  </summary>
  private const string VOICE_NAME_HEADER = "voice";

  #region Ducking
  /// <summary> SEの音量にかける減少値 </summary>
  private const float DUCKING_VALUE = 0.5f;
  #endregion Ducking

  /// <summary> ロードするアセットバンドル数をカウントするもの </summary>
  private int loadCnt = 0;

  /// <summary> Number of ducked voices currently holding the SE volume lowered </summary>
  private static int duckingCnt = 0;

  /// <summary> SE volume saved when the first ducked voice started </summary>
  private static float duckingSEVolum = 0.0f;

  /// <summary> ロードしたボイスを保管するDictionary </summary>
  public Dictionary<string, Dictionary<string, AudioClip>> m_dicLoadSound;

  /// <summary>
  /// Counts bundles that loadCompleate registered, including ones without clips, plus duplicates it
  /// released; Init resets it to zero.
  /// </summary>
  public int m_resCnt = 0;
  /// <summary>
  /// Counts results that loadCompleate treated as failed: a load error, no asset bundle, or a
  /// bundle with no AudioClip.
  /// </summary>
  public int m_errCnt = 0;

  private eBgmId m_CrossFadePlaySoundBgmId = eBgmId.None;  // クロスフェードでBGMを切り替える場合に次再生BGM管理
  private eBgmId m_NowPlayBgmId = eBgmId.None;  // ゲーム中再生のBGM管理
  Dictionary<string, ResourceObj> m_ResourceObjs = new Dictionary<string, ResourceObj>();
  #endregion

  /// <summary>
  /// 初期化
  /// </summary>
  private void Awake()
  {
    // Read before base.Awake, which may make this object the instance; comparing the value before
    // and after tells whether this Awake is the one that claimed it.
    bool flag = isInstance;   /* シーン遷移を跨ぐ場合、遷移前のシーンが残っている場合がある */

    base.Awake();

    // DontDestroyOnLoad runs only on the false-to-true change, so the object that became the
    // instance survives scene loads.
    if (!flag && isInstance)
    {
      // DontDestroyOnLoad
      Object.DontDestroyOnLoad(this);
    }

    // Runs only when this object first becomes the instance, so a later instance's Awake leaves
    // the clip table and the counters of the instance in use as they are.
    if (!flag && isInstance)
    {
      // Init writes through Instance, which at this point is this object.
      Init();
    }
  }

  /// <summary>
  /// スタート
  /// </summary>
  void Start()
  {
  }

  /// <summary>
  /// 更新
  /// </summary>
  void Update()
  {
  }

  /// <summary>
  /// ボイスクラスの初期化
  /// </summary>
  public static void Init()
  {
    // Replaces the clip table with an empty one and zeroes the counters. m_ResourceObjs is left as
    // it is, so registered bundles still count as loaded for IsLoadCompleate while the play
    // methods no longer find their clips.
    Instance.m_dicLoadSound = null;
    Instance.m_dicLoadSound = new Dictionary<string, Dictionary<string, AudioClip>>();
    Instance.m_resCnt = 0;
    Instance.loadCnt = 0;
    Instance.m_errCnt = 0;
  }

  /// <summary>
  /// 外部からのAudioClip取得処理(ボイス用)
  /// </summary>
  /// <param name="bundle">バンドル名</param>
  /// <param name="clip">クリップ名</param>
  /// <param name="ac">受け取るAudioclip</param>
  private static void GetAudioClipVoice(string bundle, string clip, ref AudioClip ac)
  {
    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    CheckLocalfullPath += "/";
    CheckLocalfullPath += bundle + ".unity3d";

    // Both tables must hold the bundle. A registered bundle with no AudioClip has no clip table,
    // and a clip name absent from the table falls through to null.
    if (Instance.m_ResourceObjs.ContainsKey(CheckLocalfullPath) && Instance.m_dicLoadSound.ContainsKey(bundle))
    {
      Dictionary<string, AudioClip> tmpC = Instance.m_dicLoadSound[bundle];

      if ((tmpC != null) && (tmpC.ContainsKey(clip)))
      {
        ac = tmpC[clip];
        return;
      }
    }

    // Any miss leaves ac null. Most callers hand that on to SoundManager unchanged; the overload
    // with isPlay returns early instead.
    ac = null;
  }

  /// <summary>
  /// 外部からのAudioClip取得処理(ostリソース用)
  /// </summary>
  /// <param name="bundle">バンドル名</param>
  /// <param name="clip">クリップ名</param>
  /// <param name="ac">受け取るAudioclip</param>
  private static void GetAudioClipVoiceLocal(string bundle, string clip, ref AudioClip ac)
  {
    // Builds the same key as GetAudioClipVoice.
    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    CheckLocalfullPath += "/";
    CheckLocalfullPath += bundle + ".unity3d";

    if (Instance.m_ResourceObjs.ContainsKey(CheckLocalfullPath))
    {
      Dictionary<string, AudioClip> tmpC = Instance.m_dicLoadSound[bundle];

      if ((tmpC != null) && (tmpC.ContainsKey(clip)))
      {
        ac = tmpC[clip];
        return;
      }
    }

    ac = null;
  }

  /// <summary>
  /// ボイス再生(ワンショット)
  /// </summary>
  /// <param name="bundleName">バンドル名</param>
  /// <param name="fileName">ファイル名</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  public static void PlayVoiceOneShot(string bundleName, string fileName, float fade = 0.0f, float delay = 0.0f)
  {
    AudioClip ac = null;
    // Only looks up an already loaded bundle; nothing is loaded here, so LoadResource must have
    // completed for this bundle first.
    GetAudioClipVoice(bundleName, fileName, ref ac);
    SoundManager.PlayVoiceOneShot(ac, fade, delay);
  }

  /// <summary>
  /// ボイス再生(ワンショット)
  /// </summary>
  /// <param name="mst_unit_id">ユニットID</param>
  /// <param name="sound_group">ボイス再生パーツ指定</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  public static void PlayVoiceOneShot(int mst_unit_id, OokamiConst.eVoiceGroup sound_group, float fade = 0.0f, float delay = 0.0f)
  {
    AudioClip ac = null;
    // Bundle and clip name both end in the unit ID: unit 2001 with VoiceBattleWin gives bundle
    // "voice2001" and clip "voice_battlewin_2001".
    string bundle = VOICE_NAME_HEADER + mst_unit_id;
    string filename = "voice_";

    switch (sound_group)
    {
      case OokamiConst.eVoiceGroup.VoiceSkill: filename = "voice_skill_"; break;                 //!< スキル発動
      case OokamiConst.eVoiceGroup.VoiceArcana: filename = "voice_arcana_"; break;               //!< アルカナ発動
      case OokamiConst.eVoiceGroup.VoiceAttack: filename = "voice_attack_"; break;               //!< 通常攻撃
      case OokamiConst.eVoiceGroup.VoiceSupport: filename = "voice_support_"; break;             //!< フレンド武将出演
      case OokamiConst.eVoiceGroup.VoiceDeath: filename = "voice_death_"; break;                 //!< 死亡
      case OokamiConst.eVoiceGroup.VoiceTitle: filename = "voice_title_"; break;                 //!< タイトル挨拶
      case OokamiConst.eVoiceGroup.VoiceBattleStart: filename = "voice_battlestart_"; break;     //!< 召喚時
      case OokamiConst.eVoiceGroup.VoiceBattleWin: filename = "voice_battlewin_"; break;         //!< 勝利時
      case OokamiConst.eVoiceGroup.VoiceGuildBattleLose: filename = "voice_battlelose_"; break;  //!< 敗北時
      case OokamiConst.eVoiceGroup.VoiceGacha: filename = "voice_gacha_"; break;
      case OokamiConst.eVoiceGroup.VoiceMyPage: filename = "voice_mypage_"; break;               //!< マイページ選択中
      case OokamiConst.eVoiceGroup.VoiceLevelUp: filename = "voice_levelup_"; break;             //!< レベルアップ            
      case OokamiConst.eVoiceGroup.VoiceSoulUp: filename = "voice_soulup_"; break;               //!< 昇格                    
      case OokamiConst.eVoiceGroup.VoiceAwakening: filename = "voice_awaking_"; break;            //!< 覚醒
      // Groups not listed keep the plain "voice_" prefix, so the clip becomes "voice_" plus the
      // ID.
      default:
        break;
    }

    // The ID is appended after the prefix in every case, including the default one.
    filename += mst_unit_id.ToString();

    GetAudioClipVoice(bundle, filename, ref ac);
    SoundManager.PlayVoiceOneShot(ac, fade, delay);
  }

  /// <summary>
  /// ボイス再生
  /// </summary>
  /// <param name="mst_unit_id">ユニットID</param>
  /// <param name="sound_group">ボイス再生パーツ指定</param>
  /// <param name="voiceHandle">ボイスハンドル</param>
  /// <param name="isSEDucking">音量減衰するかの指定</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  public static void PlayVoice(int mst_unit_id, OokamiConst.eVoiceGroup sound_group, ref HANDLE voiceHandle, bool isSEDucking = false, float fade = 0.0f, float delay = 0.0f)
  {
    string strSoundGroup = string.Empty;

    // Only the non-battle groups are mapped here. Any other group leaves the prefix empty, so the
    // clip name is just the unit ID, for example "2001".
    switch (sound_group)
    {
      case OokamiConst.eVoiceGroup.VoiceTitle: strSoundGroup = "voice_title_"; break;                 //!< タイトル挨拶
      case OokamiConst.eVoiceGroup.VoiceBattleStart: strSoundGroup = "voice_battlestart_"; break;     //!< 召喚時
      case OokamiConst.eVoiceGroup.VoiceBattleWin: strSoundGroup = "voice_battlewin_"; break;         //!< 勝利時
      case OokamiConst.eVoiceGroup.VoiceGuildBattleLose: strSoundGroup = "voice_battlelose_"; break;  //!< 敗北時
      case OokamiConst.eVoiceGroup.VoiceGacha: strSoundGroup = "voice_gacha_"; break;
      case OokamiConst.eVoiceGroup.VoiceMyPage: strSoundGroup = "voice_mypage_"; break;               //!< マイページ選択中
      case OokamiConst.eVoiceGroup.VoiceLevelUp: strSoundGroup = "voice_levelup_"; break;             //!< レベルアップ            
      case OokamiConst.eVoiceGroup.VoiceSoulUp: strSoundGroup = "voice_soulup_"; break;               //!< 昇格                    
      case OokamiConst.eVoiceGroup.VoiceAwakening: strSoundGroup = "voice_awaking_"; break;           //!< 覚醒
      default: break;
    }

    // Same bundle name that VOICE_NAME_HEADER + ID gives in the one-shot overload.
    string bundle = "voice" + mst_unit_id;
    string filename = strSoundGroup + mst_unit_id;

    float seVolum = 0.0f;
    if (isSEDucking)
    {
      // The first ducked voice stores the current SE master volume. Later overlapping ones reuse
      // that stored value instead of reading the already lowered volume, so the restore target
      // stays at the original level.
      if (duckingCnt == 0)
      {
        duckingSEVolum = OokamiSoundManager.GetMasterVolume(eSoundKind.ENABLE_INDEX_START);
      }
      seVolum = duckingSEVolum;
      // Incremented before playback and decremented only at the end of ReturnSEVolum, so the count
      // equals the ducked voices still being watched.
      ++duckingCnt;
    }

    // Resolves to the string overload, which looks up the clip and assigns the handle that the
    // coroutine then watches.
    PlayVoice(bundle, filename, ref voiceHandle, fade, delay);

    if (isSEDucking)
    {
      // The coroutine runs on OokamiManager's instance and receives the handle by value, after
      // playback has assigned it.
      OokamiManager.Instance.StartCoroutine(ReturnSEVolum(voiceHandle, seVolum));
    }
  }

  /// <summary>
  /// SE音量を戻す
  /// </summary>
  /// <param name="voiceHandle">処理対象のボイスハンドル</param>
  /// <param name="seVolum">SE音量</param>
  /// <returns>コルーチン</returns>
  private static IEnumerator ReturnSEVolum(HANDLE voiceHandle, float seVolum)
  {
    // 1フレーム待つ
    yield return null;

    // After one frame, IsDelayVoice is polled once per frame until the handle is no longer waiting
    // out its delay, so the SE volume drops when the voice starts rather than when it is
    // requested.
    bool isDelay = true;

    // ボイス処理が始まるまで待つ
    while (isDelay)
    {
      IsDelayVoice(voiceHandle, ref isDelay);

      yield return null;
    }

    // SEの音量を小さくする
    if (seVolum > 0.0f)
    {
      // A stored volume of 0 skips both lowering and restoring. Example: a stored 0.8 is set to
      // 0.8 × 0.5 = 0.4 while the voice plays.
      OokamiSoundManager.SetMasterVolume(eSoundKind.ENABLE_INDEX_START, seVolum * DUCKING_VALUE);
    }

    bool isStop = true;

    // ボイスが停止するまで待つ
    while (isStop)
    {
      // Polled once per frame; the handle is removed only after SoundManager reports it is no
      // longer playing.
      IsPlayingVoice(voiceHandle, ref isStop);

      yield return null;
    }

    // ボイスハンドルを削除
    RemoveVoice(voiceHandle);

    // Example: two overlapping ducked voices start from a 0.8 level. The first to finish brings
    // the count to 1 and leaves the volume at 0.4; the second brings it to 0 and restores 0.8.
    --duckingCnt;

    // SEの音量を元に戻す
    if (seVolum > 0.0f && duckingCnt == 0)
    {
      OokamiSoundManager.SetMasterVolume(eSoundKind.ENABLE_INDEX_START, seVolum);
    }
  }

  /// <summary>
  /// ボイス再生
  /// </summary>
  /// <param name="inFolderName">フォルダ名</param>
  /// <param name="inFileName">ファイル名</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  public static void PlayVoiceLocal(string inFolderName, string inFileName, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    // Loads straight from Resources under the sound-for-resources path plus "voice/" and the
    // folder, bypassing the bundle tables. A missing asset, or one that is not an AudioClip, gives
    // a null clip.
    string FullPathLocal = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.SoundForResources);
    FullPathLocal += VOICE_NAME_FOLDER + "/";
    FullPathLocal += inFolderName;

    AudioClip ac = null;
    ac = Resources.Load(FullPathLocal + "/" + inFileName) as AudioClip;
    SoundManager.PlayVoiceOneShot(ac, fade, delay);
  }

  /// <summary>
  /// ボイス再生(バンドル名、指定)
  /// </summary>
  /// <param name="bundleName">バンドル名</param>
  /// <param name="fileName">ファイル名</param>
  /// <param name="pHandle">Soundハンドル</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  /// <param name="isLoop">ループ指定するか</param>
  public static void PlayVoice(string bundleName, string fileName, ref HANDLE pHandle, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    AudioClip ac = null;
    GetAudioClipVoice(bundleName, fileName, ref ac);
    // The handle comes back through pHandle, overwriting its previous value whatever the lookup
    // found.
    pHandle = SoundManager.PlayVoice(ac, fade, delay, isLoop);
  }

  /// <summary>
  /// ボイス再生(ユニットID、バンドル自動生成)
  /// </summary>
  /// <param name="mst_unit_id">ユニットID</param>
  /// <param name="pHandle">Soundハンドル</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  /// <param name="isLoop">ループ指定するか</param>
  public static void PlayVoice(int mst_unit_id, ref HANDLE pHandle, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    AudioClip ac = null;
    // Fixed "voice_" + ID clip name with no group prefix, taken from bundle "voice" + ID.
    string bundle = "voice" + mst_unit_id.ToString();         // バンドル名
    string filename = "voice_" + mst_unit_id.ToString();     // ファイル名
    GetAudioClipVoice(bundle, filename, ref ac);            // ボイスClipを取得
    pHandle = SoundManager.PlayVoice(ac, fade, delay, isLoop);  // ボイス再生
  }

  /// <summary>
  /// ボイス再生 (Pattern3)
  /// </summary>
  public static void PlayVoice(string bundleName, string mst_unit_id, OokamiConst.eVoiceGroup sound_group, ref HANDLE pHandle, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    AudioClip ac = null;
    string strSoundGroup = string.Empty;
    switch (sound_group)
    {
      // This overload maps only the battle groups; any other group gives an empty prefix, so the
      // clip name is just mst_unit_id. The bundle name is used as given, not built from the ID.
      case OokamiConst.eVoiceGroup.VoiceSkill: strSoundGroup = "voice_skill_"; break;
      case OokamiConst.eVoiceGroup.VoiceArcana: strSoundGroup = "voice_arcana_"; break;
      case OokamiConst.eVoiceGroup.VoiceAttack: strSoundGroup = "voice_attack_"; break;
      case OokamiConst.eVoiceGroup.VoiceSupport: strSoundGroup = "voice_support_"; break;
      case OokamiConst.eVoiceGroup.VoiceDeath: strSoundGroup = "voice_death_"; break;
      default: break;
    }
    GetAudioClipVoice(bundleName, strSoundGroup + mst_unit_id, ref ac);
    pHandle = SoundManager.PlayVoice(ac, fade, delay, isLoop);
  }

  /// <summary>
  /// ボイス再生(ユニットID、ファイルネーム指定、バンドル自動生成)
  /// </summary>
  /// <param name="mst_unit_id">ユニットID</param>
  /// <param name="inFileName">ファイルネーム</param>
  /// <param name="pHandle">Soundハンドル</param>
  /// <param name="isPlay">再生できたか</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  /// <param name="isLoop">ループ指定するか</param>
  public static void PlayVoice(int mst_unit_id, string inFileName, ref HANDLE pHandle, ref bool isPlay, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    AudioClip ac = null;
    // When the clip is not found, isPlay becomes false and pHandle is left unchanged, so callers
    // can tell a missing voice from a started one.
    isPlay = true;
    string bundle = "voice" + mst_unit_id.ToString();
    string filename = inFileName;
    GetAudioClipVoice(bundle, filename, ref ac);
    if (ac == null) { isPlay = false; return; }
    pHandle = SoundManager.PlayVoice(ac, fade, delay, isLoop);
  }

  /// <summary>
  /// ボイスハンドル再生
  /// </summary>
  /// <param name="hSe">ボイスハンドル</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="delay">再生開始までの待ち時間(デフォルト0)</param>
  /// <param name="isLoop">ループ指定するか</param>
  public static void PlayVoiceHandle(HANDLE hSe, float fade = 0.0f, float delay = 0.0f, bool isLoop = false)
  {
    // This method and the ones below forward to SoundManager. The query methods return their
    // answer through a ref parameter instead of a return value.
    SoundManager.PlayVoiceHandle(hSe, fade, delay, isLoop);
  }

  /// <summary>
  /// ボイス再生しているか
  /// </summary>
  /// <param name="hSe">ボイスハンドル</param>
  /// <param name="isPlaying">再生中フラグ</param>
  public static void IsPlayingVoice(HANDLE hSe, ref bool isPlaying)
  {
    // ReturnSEVolum polls this each frame to decide when to restore the SE volume.
    isPlaying = SoundManager.IsPlayingVoice(hSe);
  }

  /// <summary>
  /// ボイス停止
  /// </summary>
  /// <param name="hSe">ボイスハンドル</param>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  /// <param name="isRemoveSe">停止後に消すか消さないか</param>
  public static void StopVoice(HANDLE hSe, float fade = 0.0f, bool isRemoveSe = true)
  {
    // By default the handle is also removed after stopping.
    SoundManager.StopVoice(hSe, fade, isRemoveSe);
  }

  /// <summary>
  /// ボイス処理開始待ちされているか
  /// </summary>
  /// <param name="hSe">ボイスハンドル</param>
  /// <param name="isDelay">処理開始待ちフラグ</param>
  public static void IsDelayVoice(HANDLE hSe, ref bool isDelay)
  {
    isDelay = SoundManager.IsDelayVoice(hSe);
  }

  /// <summary>
  /// ボイス削除
  /// </summary>
  /// <param name="hSe">ボイスハンドル</param>
  public static void RemoveVoice(HANDLE hSe)
  {
    SoundManager.RemoveVoice(hSe);
  }

  /// <summary>
  /// すべてのボイス停止
  /// </summary>
  /// <param name="fade">フェード時間(デフォルト0)</param>
  public static void AllStopVoice(float fade = 0.0f)
  {
    SoundManager.AllStopVoice(fade);
  }

  /// <summary>
  /// すべてのボイスが停止したか
  /// </summary>
  /// <param name="isAllStopVoice">全停止フラグ</param>
  public static void IsAllStopVoice(ref bool isAllStopVoice)
  {
    isAllStopVoice = SoundManager.IsAllStopVoice();
  }

  /// <summary>
  /// すべてのボイスを削除
  /// </summary>
  public static void AllRemoveVoice()
  {
    SoundManager.AllRemoveVoice();
  }

  /// <summary>
  /// アセットバンドル読み込み List
  /// </summary>
  /// <param name="AssetsBundleNames">アセットバンドルの名前一覧</param>
  public static void LoadResource(List<string> AssetsBundleNames)
  {
    // リソースのリクエスト準備
    List<ResourceRequestData> requests = new List<ResourceRequestData>();
    // Requests go to the sound resource path plus "voice", and each name is prefixed with "/".
    string tmpIncloud = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    tmpIncloud += VOICE_NAME_FOLDER;

    // Every name is queued without checking whether it is already loaded; loadCompleate releases a
    // duplicate result when the path is already registered.
    for (int i = 0; i < AssetsBundleNames.Count; ++i)
    {
      // loadCnt is part of each request flag and goes up by one per request, so requests get
      // distinct counter values until Init resets it.
      ulong flg = ResourceObj.MakeResourceFlg(4, 9999, (uint)Instance.loadCnt, 3, 2);   //!< SE用フラグ生成
      requests.Add(new ResourceRequestData(flg, "/" + AssetsBundleNames[i], tmpIncloud));
      ++Instance.loadCnt;
    }

    if (requests.Count > 0)
    {
      // Loading is asynchronous. The coroutine runs on this manager and calls loadCompleate with
      // all results, so the clips are not available when this method returns.
      Instance.StartCoroutine(ResourceManager.LoadFormWWW(requests, loadCompleate));
    }
  }

  /// <summary>
  /// アセットバンドル読み込み 直接的に
  /// </summary>
  /// <param name="AssetsBundleName">アセットバンドルの名前</param>
  public static void LoadResource(string AssetsBundleName)
  {
    bool isLoadCheck = false;
    // A bundle already registered without error is not requested again. A bundle still loading is
    // not registered yet, so a second call before completion queues another request.
    IsLoadCompleate(AssetsBundleName, ref isLoadCheck);

    if (isLoadCheck)
    {
      // 読み込まれているので何もしない
      return;
    }

    // リソースのリクエスト準備
    List<ResourceRequestData> requests = new List<ResourceRequestData>();
    string tmpIncloud = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    tmpIncloud += VOICE_NAME_FOLDER;

    ulong flg = ResourceObj.MakeResourceFlg(4, 9999, (uint)Instance.loadCnt, 3, 2);   //!< SE用フラグ生成

    requests.Add(new ResourceRequestData(flg, "/" + AssetsBundleName, tmpIncloud));
    ++Instance.loadCnt;

    if (requests.Count > 0)
    {
      Instance.StartCoroutine(ResourceManager.LoadFormWWW(requests, loadCompleate));
    }
  }

  /// <summary>
  /// アセットバンドル読み込み IDと対応
  /// </summary>
  /// <param name="mstUnitId">武将のMST_UNIT_ID</param>
  /// <param name="type">ボイスタイプ</param>
  /// <param name="flagCheck">ユニットマスタでボイスの有無を確認するか</param>
  public static void LoadResource(int mstUnitId, eVoiceType type = eVoiceType.DEFAULT, bool flagCheck = true)
  {
    // With flagCheck set, an unknown unit, or one whose master flag for this voice type is false,
    // returns before anything is requested.
    if (flagCheck)
    {
      // ユニットマスタのボイスがあるかどうかIDを参照
      MasterUnit.MasterUnitData unit = MasterUnit.Get(mstUnitId.ToString());
      if (unit == null)
      {
        return;
      }

      // DEFAULT checks is_voice and any other type checks is_other_voice; either way the bundle
      // requested below is "voice" + ID.
      if (type == eVoiceType.DEFAULT)
      {
        if (unit.is_voice == false)
        {
          return;
        }
      }
      else
      {
        if (unit.is_other_voice == false)
        {
          return;
        }
      }
    }

    bool isLoadCheck = false;
    IsLoadCompleate(mstUnitId, ref isLoadCheck);

    if (isLoadCheck)
    {
      // 読み込まれているので何もしない
      return;
    }

    // リソースのリクエスト準備
    List<ResourceRequestData> requests = new List<ResourceRequestData>();
    string tmpIncloud = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    tmpIncloud += VOICE_NAME_FOLDER;

    ulong flg = ResourceObj.MakeResourceFlg(4, 9999, (uint)Instance.loadCnt, 3, 2);   //!< SE用フラグ生成
    // Same bundle name the play overloads build from the unit ID.
    string fileName = "/voice" + mstUnitId.ToString();
    requests.Add(new ResourceRequestData(flg, fileName, tmpIncloud));
    ++Instance.loadCnt;

    if (requests.Count > 0)
    {
      Instance.StartCoroutine(ResourceManager.LoadFormWWW(requests, loadCompleate));
    }
  }

  /// <summary>
  /// 読み込んでいるか IDと対応
  /// </summary>
  /// <param name="mstUnitId">mstで定義する各武将のユニークIDで割り当て</param>
  /// <param name="isLoadCompleate">判定格納用</param>
  public static void IsLoadCompleate(int mstUnitId, ref bool isLoadCompleate)
  {
    // True only when the bundle's full URL key is registered and its result reports no error; an
    // unregistered or still-loading bundle gives false.
    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    CheckLocalfullPath += "/";
    CheckLocalfullPath += "voice" + mstUnitId.ToString() + ".unity3d";

    if ((Instance.m_ResourceObjs != null) && (Instance.m_ResourceObjs.ContainsKey(CheckLocalfullPath)))
    {
      isLoadCompleate = !Instance.m_ResourceObjs[CheckLocalfullPath].IsError();
      return;
    }

    isLoadCompleate = false;
  }

  /// <summary>
  /// 読み込んでいるか バンドルと対応
  /// </summary>
  /// <param name="bundleName">バンドル名 例：voice2001</param>
  /// <param name="isLoadCompleate">判定格納用</param>
  public static void IsLoadCompleate(string bundleName, ref bool isLoadCompleate)
  {
    // Same test, keyed by the bundle name instead of the unit ID.
    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    CheckLocalfullPath += "/";
    CheckLocalfullPath += bundleName + ".unity3d";

    if ((Instance.m_ResourceObjs != null) && (Instance.m_ResourceObjs.ContainsKey(CheckLocalfullPath)))
    {
      isLoadCompleate = !SingletonMonoBehaviour<VoiceManager>.Instance.m_ResourceObjs[CheckLocalfullPath].IsError();
      return;
    }

    isLoadCompleate = false;
  }

  /// <summary>
  /// アセットバンドルが存在するか
  /// </summary>
  /// <param name="eGroup">Soundのグループ</param>
  public static bool IsResourceExists(eSoundGroup eGroup)
  {
    // The path comes from the group table entry: the sound path when m_IsAssetBundle is set,
    // otherwise the sound-for-resources path, then m_strDirectory and ".unity3d", with no "voice"
    // folder.
    SoundGroup tmpSoundGroup = SoundList.g_SoundGroupTbl[(int)eGroup];
    string fullpath = OokamiPathMaker.GetResourcePath((tmpSoundGroup.m_IsAssetBundle) ? OokamiPathMaker.eResourceType.Sound : OokamiPathMaker.eResourceType.SoundForResources);
    fullpath += tmpSoundGroup.m_strDirectory + ".unity3d";
    return FileManager.IsFileExists(fullpath);
  }

  /// <summary>
  /// アセットバンドルが存在するか
  /// </summary>
  /// <param name="mstUnitId">ID</param>
  public static bool IsResourceExists(int mstUnitId)
  {
    string fullpath = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    fullpath += VOICE_NAME_FOLDER;
    fullpath += "/";
    fullpath += VOICE_NAME_HEADER + mstUnitId.ToString() + ".unity3d";
    return FileManager.IsFileExists(fullpath);
  }

  /// <summary>
  /// アセットバンドルが存在するか
  /// </summary>
  /// <param name="fileName">ファイル名</param>
  public static bool IsResourceExists(string fileName)
  {
    string fullpath = OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    fullpath += VOICE_NAME_FOLDER;
    fullpath += "/";
    fullpath += fileName + ".unity3d";
    return FileManager.IsFileExists(fullpath);
  }

  /// <summary>
  /// リソースの解放処理 一つの場合
  /// </summary>
  /// <param name="mstUnitId">mstで定義する各武将のユニークIDで割り当て</param>
  public static void ReleaseResource(int mstUnitId)
  {
    bool isLoadCheck = false;
    // Releases only a bundle registered without error. The string overload below skips that check
    // and relies on the containment tests in ReleaseResouceFullPath.
    IsLoadCompleate(mstUnitId, ref isLoadCheck);

    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    string fileName = CheckLocalfullPath + "/voice" + mstUnitId.ToString() + ".unity3d";

    if (isLoadCheck)
    {
      ReleaseResouceFullPath(fileName);
    }
  }

  /// <summary>
  /// リソースの解放処理 一つの場合
  /// </summary>
  /// <param name="AssetsBundleName">アセットバンドルの名前</param>
  public static void ReleaseResource(string AssetsBundleName)
  {
    string CheckLocalfullPath = "file:///" + OokamiPathMaker.GetResourcePath(OokamiPathMaker.eResourceType.Sound);
    CheckLocalfullPath += VOICE_NAME_FOLDER;
    string fileName = CheckLocalfullPath + "/" + AssetsBundleName + ".unity3d";

    ReleaseResouceFullPath(fileName);
  }

  /// <summary>
  /// フルパスからリソース解放
  /// </summary>
  /// <param name="fullpath">フルパス</param>
  private static void ReleaseResouceFullPath(string fullpath)
  {
    // Releases and removes the load result, then drops the clip table keyed by the file name
    // without extension, for example "voice2001". A path in neither table is ignored.
    if (Instance.m_ResourceObjs.ContainsKey(fullpath))
    {
      SingletonMonoBehaviour<VoiceManager>.Instance.m_ResourceObjs[fullpath].Release();
      SingletonMonoBehaviour<VoiceManager>.Instance.m_ResourceObjs[fullpath] = null;
      SingletonMonoBehaviour<VoiceManager>.Instance.m_ResourceObjs.Remove(fullpath);
    }

    if (Instance.m_dicLoadSound.ContainsKey(System.IO.Path.GetFileNameWithoutExtension(fullpath)))
    {
      Instance.m_dicLoadSound.Remove(System.IO.Path.GetFileNameWithoutExtension(fullpath));
    }
  }

  /// <summary>
  /// リソースの解放
  /// </summary>
  public static void AllReleaseResource()
  {
    // Copying the keys first lets the loop write null into each entry without enumerating the
    // dictionary it changes.
    List<string> removeKetKeys = new List<string>(Instance.m_ResourceObjs.Keys);

    for (int i = 0; i < removeKetKeys.Count; ++i)
    {
      Instance.m_ResourceObjs[removeKetKeys[i]].Release();
      Instance.m_ResourceObjs[removeKetKeys[i]] = null;
    }

    Instance.m_ResourceObjs.Clear();
    // Both tables end empty, so every bundle has to be loaded again before its voices can play.
    Instance.m_dicLoadSound.Clear();
  }

  /// <summary>
  /// 読み込み完了時コールバック
  /// </summary>
  /// <param name="objs">結果情報</param>
  private static void loadCompleate(List<ResourceObj> objs)        //処理実体
  {
    // bFailed is reset for each result and cleared only once a clip table is stored, so an error,
    // a null bundle or a bundle without AudioClips each add one to m_errCnt.
    bool bFailed = true;
    for (int i = 0; i < objs.Count; i++)
    {
      bFailed = true;
      if (!objs[i].IsError())
      {
        string fileName = objs[i].m_FileName;
        // A path that is already registered keeps its first entry; the duplicate is released.
        if (Instance.m_ResourceObjs.ContainsKey(fileName))
        {
          objs[i].Release();
          // A released duplicate counts in m_resCnt, and continue skips the failure count.
          ++Instance.m_resCnt;
          continue;
        }
        // Registered before its clips are read, so a bundle with no AudioClip still stays in
        // m_ResourceObjs and counts as loaded for IsLoadCompleate, while play lookups for it find
        // nothing.
        Instance.m_ResourceObjs.Add(fileName, objs[i]);

        if (objs[i] != null)
        {
          AssetBundle tmp = Instance.m_ResourceObjs[fileName].GetAssetBundle();

          if (tmp != null)
          {
            // AssetBundle内のオブジェクト一覧を取得
            object[] objects = tmp.LoadAll();

            // 必要な情報のみを取り出す
            Dictionary<string, AudioClip> tmpClipTable = new Dictionary<string, AudioClip>();

            for (int j = 0; j < objects.Length; j++)
            {
              // Exact type comparison: only objects whose runtime type is AudioClip are kept,
              // keyed by clip name.
              if (objects[j].GetType() == typeof(AudioClip))
              {
                AudioClip ac = (AudioClip)objects[j];
                tmpClipTable.Add(ac.name, ac);
              }
            }

            if (tmpClipTable.Count > 0)
            {
              // Keyed by the bundle name without extension, which is the bundle argument that
              // GetAudioClipVoice receives.
              Instance.m_dicLoadSound.Add(System.IO.Path.GetFileNameWithoutExtension(objs[i].m_FileName), tmpClipTable);
              bFailed = false;
            }
          }

          ++Instance.m_resCnt;
        }
      }

      if (bFailed)
      {
        ++Instance.m_errCnt;
      }
    }
  }

  /// <summary>
  /// ボイスタイプ
  /// voice_*** や voice_other_***　と言うような感じ
  /// </summary>
  public enum eVoiceType
  {
    /// <summary>
    /// Selects which master flag LoadResource checks; both values load the same "voice" + ID
    /// bundle.
    /// </summary>
    DEFAULT,
    OTHER,
  }
}
