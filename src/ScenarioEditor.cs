/*
 * Plays a story scenario, a list of rows that each set a background, up to three characters, a
 * typed message, a name plate, BGM, voice and a screen shake. SetScenario resets state, starts
 * character-texture preloading and the first background in parallel, waits for voice assets, then
 * shows the first row through AutoStart or directly. Every tap goes through OnClickTextProc, a
 * three-state machine: None shows the current row, Play completes the typing at once, and Finish
 * either hands extra_param to the callback or advances. Update animates the continue arrow and
 * starts BGM volume coroutines depending on whether voice is playing. OnDestroy releases loaded
 * backgrounds and voice resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds a BoxCollider automatically whenever this component is added.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ScenarioEditor : MonoBehaviour
{
    /// <summary>
    /// Default length of each half of a background fade, and also the pause between fade-out and
    /// fade-in in ChangeBG.
    /// </summary>
    private const float DURATION_BG = 0.2f;
    /// <summary>
    /// Token that MessageReplace swaps, at every occurrence, for the player's user name.
    /// </summary>
    private const string REPLACE_USERNAME = "##USERNAME##";

    /// <summary>
    /// Cast from data.message_size, with S starting at 1, so 1..4 map to S..XL and any other value
    /// takes the default branches of the size lookups.
    /// </summary>
    private enum eFontSize
    {
        S = 1,
        M,
        L,
        XL,
    }

    /// <summary>
    /// None means the current row is not yet shown, Play means it is being typed, and Finish means
    /// it is fully shown and waiting for a tap.
    /// </summary>
    public enum eState
    {
        None,
        Play,
        Finish,
    }

    /// <summary>
    /// Cast from data.shake_type; each non-None type loops without end in PlayShakeAnimation.
    /// </summary>
    public enum eShakeType
    {
        None,
        Earthquake,
        Ship,
        Plane,
    }

    /// <summary>
    /// Cast from data.shake_size and turned into a Y amplitude by GetShakeYPos.
    /// </summary>
    public enum eShakeSize
    {
        None,
        S,
        M,
        L,
    }

    [SerializeField]
    private ScenarioTypewritterEffect m_typeEffect = null;
    [SerializeField]
    private UILabel m_text = null;

    [SerializeField]
    private StoryCharacter m_left = null;
    [SerializeField]
    private StoryCharacter m_right = null;
    [SerializeField]
    private StoryCharacter m_center = null;

    [SerializeField]
    private GameObject m_nameRoot = null;
    [SerializeField]
    private UILabel m_name = null;
    [SerializeField]
    private UISprite m_nameFrame = null;

    [SerializeField]
    private UITexture m_background = null;

    [SerializeField]
    private UISprite m_arrow = null;

    private List<MasterStoryScenario.MasterStoryScenarioData> m_scenarioList = null;
    /// <summary>
    /// Index of the current row; LocalStepNextMessage moves it and treats reaching Count as the
    /// end.
    /// </summary>
    private int m_index = 0;
    /// <summary>
    /// Id of the shown background; it starts at 0, so a background whose leading id is 0 is skipped
    /// by SetBackgroundId.
    /// </summary>
    private int m_currentBG = 0;

    /// <summary>
    /// Shake type that ShakeAnimationEndLoop replays for each new leg; None is never stored by
    /// PlayShakeAnimation.
    /// </summary>
    private ScenarioEditor.eShakeType m_shakeType = ScenarioEditor.eShakeType.None;
    /// <summary>
    /// Last size passed to GetShakeYPos, reused when a shake loops.
    /// </summary>
    private ScenarioEditor.eShakeSize m_preShakeSize = ScenarioEditor.eShakeSize.None;
    private ScenarioEditor.eState m_state = ScenarioEditor.eState.None;

    private Action m_OnScenarioEndListener = null;
    private List<Texture2D> m_preloadTexture = null;
    /// <summary>
    /// Keyed by message_id, each list holding three textures in left, right, center order;
    /// LoadTexture fills it and CharacterInit reads it, so rows sharing a message_id share one
    /// entry.
    /// </summary>
    private Dictionary<int, List<Texture2D>> m_preloadTextures = null;
    /// <summary>
    /// LoadingBG and FinishLoadBG are set when a background change starts and reversed when
    /// ChangeBG ends.
    /// </summary>
    public bool LoadingBG { get; private set; }
    public bool FinishLoadBG { get; private set; }
    /// <summary>
    /// Becomes true once the first row's characters have been pre-initialised.
    /// </summary>
    public bool LoadEnd { get; private set; }
    public Action OnScenarioEndListener { set { m_OnScenarioEndListener = value; } }
    /// <summary>
    /// Arrow animation phase in degrees, kept in [0, 360).
    /// </summary>
    private float m_fDeg = 0;
    /// <summary>
    /// Update shows and animates the arrow only while this is true; set when a message finishes or
    /// the scenario ends.
    /// </summary>
    private bool m_arrowVisibled = false;


    /// <summary>
    /// m_isStarted keeps SetScenario from starting playback more than once, and m_isStartDelayed
    /// picks AutoStart over an immediate start.
    /// </summary>
    public bool m_isStarted = false;
    public bool m_isStartDelayed = true;
    public bool m_isTutorial = false;
    public bool m_isTypewrite = false;

    /// <summary>
    /// True while ChangeBG runs; OnClickText and NextText drop taps while it is set.
    /// </summary>
    private bool m_isLoadingBackgound = false;
    /// <summary>
    /// Every loaded background resource is kept here until OnDestroy releases it.
    /// </summary>
    private List<ResourceObj> m_bgObjList = new List<ResourceObj>();

    /// <summary>
    /// Receives extra_param when a finished row has a positive extra_param; the row index is then
    /// left to the callback.
    /// </summary>
    private QuestStoryMenu.ExtraCallback m_ExtCallback = null;

    /// <summary>
    /// Set at the end of every LoadTexture, so it becomes true once the first row's textures are
    /// stored, while later rows may still be loading.
    /// </summary>
    private bool m_endPreLoad = false;

    /// <summary>
    /// ボイス再生用ハンドル
    /// </summary> 
    private HANDLE m_HdlVoice;

    /// <summary>
    /// ボイス再生対象Asset名リスト
    /// </summary>
    private List<string> m_lVoiceAssetList = new List<string>();

    /// <summary>
    ///プレイ前のBGMの音量関連
    /// </summary>
    private float m_TempBGMVolume;
    /// <summary>
    /// BGM volume coroutines run only when both saved master volumes are above zero.
    /// </summary>
    private float m_TempVoiceVolume;


    private void Awake()
    {
        m_isStarted = false;
        m_isStartDelayed = true;
    }

    private void Start()
    {
        m_isStarted = false;
        m_isStartDelayed = true;
        // Typing completion finishes the row the same way as a tap during Play.
        m_typeEffect.OnReadingEnd = OnTextEnd;

        // Master volumes are captured once here, before any scenario sound plays, and used as the
        // restore target.
        m_TempBGMVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.BGM);
        m_TempVoiceVolume = OokamiSoundManager.GetMasterVolume(eSoundKind.VOICE);
    }

    private void Update()
    {
        ManageArrowAnimation();

        bool playingVoice = false;
        // The playing flag is written through the ref parameter.
        VoiceManager.IsPlayingVoice(m_HdlVoice, ref playingVoice);

        // Checked every frame, so while voice and BGM both play a new volume-change coroutine is
        // started each frame.
        if (playingVoice && OokamiSoundManager.IsPlayingBGM())
        {
            if (m_TempBGMVolume > 0f && m_TempVoiceVolume > 0f)
            {
                // Started on the SceneManager singleton, so the coroutine's lifetime follows that
                // object, not this one.
                SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SoundManager.BgmVolumeChange(eSoundKind.BGM, m_TempBGMVolume, 0.8f, 30));
            }
        }
        else
        {
            if (m_TempBGMVolume > 0f && m_TempVoiceVolume > 0f)
            {
                SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SoundManager.ReturnBGMVolume(m_TempBGMVolume, 20f));
            }
        }
    }

    private void OnDestroy()
    {
        // BG解放.
        for (int i = 0; i < m_bgObjList.Count; ++i)
        {
            if (m_bgObjList[i] != null)
            {
                m_bgObjList[i].Release();
            }
        }

        // The voice handle is removed before the voice resources it may use are released.
        VoiceManager.RemoveVoice(m_HdlVoice);

        // ボイス資源削除
        for (int i = 0; i < m_lVoiceAssetList.Count; i++)
        {
            if (VoiceManager.IsResourceExists(m_lVoiceAssetList[i]))
            {
                VoiceManager.ReleaseResource(m_lVoiceAssetList[i]);
            }
        }

        // Run on SceneManager because this object is being destroyed and its own coroutines would
        // stop.
        if(m_TempBGMVolume > 0f && m_TempVoiceVolume > 0f)
        {
            SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SoundManager.ReturnBGMVolume(m_TempBGMVolume, 20f));
        }

    }

    /// <summary>
    /// Requires a non-empty list, since list[0] is read for the first background and first
    /// pre-init.
    /// </summary>
    public IEnumerator SetScenario(List<MasterStoryScenario.MasterStoryScenarioData> list, QuestStoryMenu.ExtraCallback _callback, bool isTutorial, bool isTypewriteStart = true)
    {
        m_index = 0;
        m_state = ScenarioEditor.eState.None;
        m_text.text = string.Empty;
        m_name.text = string.Empty;
        m_scenarioList = list;
        m_ExtCallback = _callback;
        m_isTutorial = isTutorial;
        m_isTypewrite = isTypewriteStart;

        // A fresh texture dictionary per scenario, so entries from an earlier scenario are
        // dropped.
        m_preloadTextures = new Dictionary<int, List<Texture2D>>();
        // Texture preload and the first background are started without waiting; only voice loading
        // is awaited below.
        StartCoroutine(RunLoadAndInit());
        // With duration 0 both fade loops in ChangeBG are skipped, so the texture swaps at once,
        // followed by the DURATION_BG pause.
        StartCoroutine(SetBackgroundId(list[0].background, 0f));
        // ボイスアセット名一覧作成.
        m_lVoiceAssetList = MakeAssetNameList(list);

        // ボイス事前ロード.
        yield return StartCoroutine(LoadVoiceResource(m_lVoiceAssetList));
        // Clears the background guard once voices are loaded so the first start below is not
        // dropped by OnClickText.
        m_isLoadingBackgound = false;

        // Playback starts only while m_isStarted is false; later calls reset and reload without
        // showing a row.
        if (!m_isStarted)
        {
            if (m_isStartDelayed)
            {
                StartCoroutine(AutoStart());
            }
            else
            {
                // Even this immediate path waits inside OnClickTextProc until the first row's
                // textures are preloaded.
                OnClickText();
            }

            m_isStarted = true;
            // Put back to true so the delayed start is the default for the next start.
            m_isStartDelayed = true;
        }
    }

    public IEnumerator AutoStart()
    {
        // The tap guard covers the preload wait and lasts 0.5 seconds after the first row starts.
        SingletonMonoBehaviour<MenuManager>.Instance.ShowTapGuard(null);

        while (!m_endPreLoad)
        {
            yield return null;
        }

        OnClickText();

        yield return new WaitForSeconds(0.5f);
        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
    }

    public void OnClickText()
    {
        if(m_isLoadingBackgound)
        {
            return;
        }
        StartCoroutine(OnClickTextProc());
    }

    public void NextText()
    {
        if (m_isLoadingBackgound)
        {
            return;
        }
        StartCoroutine(OnClickTextProc());
    }

    /// <summary>
    /// Waits for preloading first, because RunText's CharacterInit reads m_preloadTextures for the
    /// row.
    /// </summary>
    public IEnumerator OnClickTextProc()
    {
        while (!m_endPreLoad)
        {
            yield return null;
        }

        if (m_state == ScenarioEditor.eState.Finish)
        {
            var data = m_scenarioList[m_index];
            // With a positive extra_param and a callback, the index is not advanced here; the
            // callback decides what follows, for example a jump via StepNextMessage(messageId).
            if (data.extra_param > 0 && m_ExtCallback != null)
            {
                m_ExtCallback(data.extra_param);
            }
            else
            {
                StepNextMessage(true);
            }
        }
        else if (m_state == ScenarioEditor.eState.Play)
        {
            // A tap while typing shows the whole message instead of advancing.
            OnTextEnd();
        }
        else if (m_state == ScenarioEditor.eState.None)
        {
            // Reached for the first row only, since RunTextProc switches the state to Play.
            var data = m_scenarioList[m_index];
            PlayBgm(data.story_bgm);
            RunText(data);
        }
    }

    /// <summary>
    /// Advances to the next row; messageId 0 selects the plain increment.
    /// </summary>
    public void StepNextMessage(bool isTypewrite = true)
    {
        LocalStepNextMessage(0, isTypewrite);
    }

    public void StepNextMessage(int messageId, bool isTypewrite = true)
    {
        LocalStepNextMessage(messageId, isTypewrite);
    }

    /// <summary>
    /// A positive messageId jumps to the first row with that message_id; for ids [10, 20, 30], 30
    /// gives index 2. If none matches, m_index is unchanged and the current row is shown again.
    /// Zero or negative ids advance by one.
    /// </summary>
    private void LocalStepNextMessage(int messageId, bool isTypewrite)
    {
        if (messageId > 0)
        {
            int index = 0;
            foreach (var data in m_scenarioList)
            {
                if (data.message_id == messageId)
                {
                    m_index = index;
                    break;
                }

                index++;
            }
        }
        else
        {
            m_index++;
        }

        // Passing the last row ends the scenario instead of reading past the list.
        if (m_index >= m_scenarioList.Count)
        {
            OnScenarioEnd();
        }
        else
        {
            m_isTypewrite = isTypewrite;
            var data = m_scenarioList[m_index];
            // A null row stops here without touching state or sound.
            if (data == null) return;
            PlayBgm(data.story_bgm);
            RunText(data);
        }
    }

    /// <summary>
    /// The arrow is hidden first; text and voice start in the same frame, so the voice can begin
    /// before the background change completes.
    /// </summary>
    private void RunText(MasterStoryScenario.MasterStoryScenarioData data)
    {
        m_arrowVisibled = false;
        StartCoroutine(RunTextProc(data));
        StartVoice(data);
    }

    /// <summary>
    /// story_bgm must parse as an integer; empty or non-numeric values leave the current BGM
    /// playing, 2 selects the serious track and any other number the default one.
    /// </summary>
    private void PlayBgm(string id)
    {
        int dataId;
        if (!int.TryParse(id, out dataId))
        {
            return;
        }

        eBgmId bgmId = GetStoryBgmId(dataId);
        StoryScene.PlayBgm(bgmId);

    }

    private IEnumerator RunTextProc(MasterStoryScenario.MasterStoryScenarioData data)
    {
        // The background change is awaited, so name, text and characters appear only after any
        // fade.
        yield return StartCoroutine(SetBackgroundId(data.background));

        string message = MessageReplace(data.message);
        string name = data.chara_name;

        SetNamePos(data.chara_pos, name);
        // Font size, line spacing and label position all derive from message_size; the XL position
        // also depends on the message length.
        m_typeEffect.StartReadingText(message, GetFontSize((eFontSize)data.message_size), GetLineSpacing((eFontSize)data.message_size), GetLabelPos((eFontSize)data.message_size, message), m_isTypewrite);
        m_state = ScenarioEditor.eState.Play;
        CharacterInit(data);
        var tmpType = (ScenarioEditor.eShakeType)data.shake_type;
        // A shake restarts only when its type changes; a row with the same type but another size
        // keeps the running shake.
        var isIntercept = m_type != tmpType;
        m_type = (eShakeType)data.shake_type;
        m_size = (eShakeSize)data.shake_size;

        if (isIntercept) PlayShakeAnimation(m_type, m_size, true);
    }

    private void OnTextEnd()
    {
        // Re-reads the current row so the full text with the user name replaced overwrites
        // whatever the typewriter had shown.
        string message = MessageReplace(m_scenarioList[m_index].message);
        m_typeEffect.enabled = false;
        m_text.text = message;

        m_state = ScenarioEditor.eState.Finish;
        m_arrowVisibled = true;
    }

    /// <summary>
    /// Requires a non-null message, since Contains is called on it.
    /// </summary>
    private string MessageReplace(string originMessage)
    {
        string replace = originMessage;
        if(replace.Contains(REPLACE_USERNAME))
        {
            replace = replace.Replace(REPLACE_USERNAME, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserName);
        }
        return replace;
    }

    private void OnScenarioEnd()
    {
        m_arrowVisibled = true;
        // The listener must be set before the last row is passed, as it is invoked without a null
        // check.
        m_OnScenarioEndListener();
    }

    /// <summary>
    /// Requires a preloaded entry for the row's message_id; slots 0, 1 and 2 match the left, right,
    /// center order built in LoadTexture.
    /// </summary>
    private void CharacterInit(MasterStoryScenario.MasterStoryScenarioData data)
    {
        m_left.Init(m_preloadTextures[data.message_id][0], data, m_isTutorial, data.message_id, data.left_chara, data.left_reverse == 1);
        m_right.Init(m_preloadTextures[data.message_id][1], data, m_isTutorial, data.message_id, data.right_chara, data.right_reverse == 1);
        m_center.Init(m_preloadTextures[data.message_id][2], data, m_isTutorial, data.message_id, data.center_chara, data.center_reverse == 1);
    }

    /// <summary>
    /// Pre-initialises the first row's characters with null data, skipping each position whose
    /// action value is 2.
    /// </summary>
    private void CharacterPreInit(MasterStoryScenario.MasterStoryScenarioData data)
    {
        if (data.left_action != 2)
        {
            m_left.Init(m_preloadTextures[data.message_id][0], null, m_isTutorial, data.message_id, data.left_chara, data.left_reverse == 1);
        }
        if (data.right_action != 2)
        {
            m_right.Init(m_preloadTextures[data.message_id][1], null, m_isTutorial, data.message_id, data.right_chara, data.right_reverse == 1);
        }
        if (data.center_action != 2)
        {
            m_center.Init(m_preloadTextures[data.message_id][2], null, m_isTutorial, data.message_id, data.center_chara, data.center_reverse == 1);
        }

        LoadEnd = true;
    }

    /// <summary>
    /// Every row is preloaded before the first row's characters are pre-initialised.
    /// </summary>
    private IEnumerator RunLoadAndInit()
    {
        yield return StartCoroutine(RunPreload());
        CharacterPreInit(m_scenarioList[0]);
    }

    private IEnumerator RunPreload()
    {
        //宿途中前提の実装になっているので、マスタの並び順が影響を受けないように先読みをしておく
        foreach (var scenario in m_scenarioList)
        {
            // Rows load one after another, each awaited in turn.
            yield return StartCoroutine(LoadTexture(scenario));
        }
    }

    private IEnumerator LoadTexture(MasterStoryScenario.MasterStoryScenarioData data)
    {
        // Character ids in left, right, center order; a 0 id is not requested.
        var ary = new int[] { data.left_chara, data.right_chara, data.center_chara };
        for(int i = 0; i < ary.Length; ++i)
        {
            if (ary[i] == 0) continue;

            bool isLoaded = false;
            // The callback only signals completion; the texture itself is fetched again below.
            SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(ary[i], (tex) => { isLoaded = true; });
            while (!isLoaded)
            {
                yield return null;
            }
        }

        var texList = new List<Texture2D>();
        // All three slots are always added, including 0 ids, so the indices used by CharacterInit
        // stay aligned.
        for (int i = 0; i < ary.Length; ++i)
        {
            texList.Add(SingletonMonoBehaviour<MenuManager>.Instance.GetUnitDetailTexture(ary[i]));
        }
        m_preloadTextures[data.message_id] = texList;
        m_endPreLoad = true;
    }

    private IEnumerator SetBackgroundId(int id, string fileName, float duration = DURATION_BG)
    {
        // A request for the shown background does nothing and leaves LoadingBG and FinishLoadBG as
        // they were.
        if (m_currentBG == id) yield break;

        LoadingBG = true;
        FinishLoadBG = false;
        // Updated before loading finishes, so a repeated request for the same id during the fade
        // is skipped.
        m_currentBG = id;
        yield return StartCoroutine(ChangeBG(id, fileName, duration));
    }

    private IEnumerator SetBackgroundId(string id, float duration = DURATION_BG)
    {
        // The leading part before the first '_' must parse as an integer: "12_b" gives id 12 and
        // the whole "12_b" is passed as the file name.
        var str = id.Split('_');
        yield return StartCoroutine(SetBackgroundId(int.Parse(str[0]), id, duration));
    }


    /// <summary>
    /// ボイス取得
    /// </summary>
    private IEnumerator LoadVoiceResource(List<string> asset_list)
    {
        // ボイスロード依頼
        for (int i = 0; i < asset_list.Count; i++)
        {
            // Null entries and the no-voice marker are skipped when requesting loads.
            if (asset_list[i] == null ||
                asset_list[i] == VOICE_ASSET_NULL_NAME)
            {
                continue;
            }
            string dict_common_key = asset_list[i].ToString();
            // A load is requested only for assets VoiceManager reports as existing.
            if (VoiceManager.IsResourceExists(asset_list[i]))
            {
                VoiceManager.LoadResource(dict_common_key);
            }
        }

        // ボイスロード待ち
        for (int i = 0; i < asset_list.Count; i++)
        {
            bool isLoadComplete = false;
            while (!isLoadComplete)
            {
                // A missing asset ends the whole wait, so assets later in the list are not
                // awaited.
                if (!VoiceManager.IsResourceExists(asset_list[i]))
                {
                    yield break;
                }
                VoiceManager.IsLoadCompleate(asset_list[i], ref isLoadComplete);
                yield return null;
            }
        }
        yield return null;
    }

    private const string VOICE_NAME_HEADER = "voice";
    /// <summary>
    /// Marker for rows with no voice bundle; MakeAssetNameList drops it and LoadVoiceResource skips
    /// it.
    /// </summary>
    private const string VOICE_ASSET_NULL_NAME = "0";

    /// <summary>
    /// ボイスを再生させる
    /// </summary> 
    /// 
    private void StartVoice(MasterStoryScenario.MasterStoryScenarioData data)
    {
        // 再生終了後削除
        VoiceManager.RemoveVoice(m_HdlVoice);

        // ボイスが登録されていない場合、何もしない
        if (data.voice_name == null ||
            data.voice_name == string.Empty)
        {
            return;
        }
        string voice_asset_name = data.voice_asset_bundle;
        if (VoiceManager.IsResourceExists(voice_asset_name))
        {
            bool iOSFlag = false;
            // The new handle is written into m_HdlVoice, which Update polls and OnDestroy removes.
            VoiceManager.PlayVoice(voice_asset_name, data.voice_name, ref m_HdlVoice, 0f, 0f, iOSFlag);
        }
    }

    private const int TUTORIAL_QUEST_ID = 2000;

    /// <summary>
    /// Fades the background to black, swaps the texture, pauses DURATION_BG, then fades back; with
    /// duration 0.2 and 0.05-second frames the brightness goes 0.75, 0.5, 0.25, 0.
    /// </summary>
    private IEnumerator ChangeBG(int id, string fileName, float _duration)
    {
        m_isLoadingBackgound = true;
        yield return StartCoroutine(LoadBackground(id, fileName));

        // Taken from m_tmpBgTex, which LoadBackground sets in its completion callback.
        var tex = m_tmpBgTex;
        var time = 0f;
        var duration = _duration;
        float value = 1f;
        while (duration > time)
        {
            var rate = TimeManager.deltaTime;
            value -= rate / duration;
            time += rate;
            // Clamped because the last frame can overshoot the remaining time.
            if (value < 0) value = 0;
            m_background.color = new Color(value, value, value);
            yield return null;
        }

        m_background.mainTexture = tex;
        yield return new WaitForSeconds(DURATION_BG);
        time = 0f;
        while (duration > time)
        {
            var rate = TimeManager.deltaTime;
            value += rate / duration;
            time += rate;
            if (value > 1f) value = 1;
            m_background.color = new Color(value, value, value);
            yield return null;
        }

        FinishLoadBG = true;
        LoadingBG = false;
        m_isLoadingBackgound = false;
    }
    private Texture2D m_tmpBgTex = null;
    /// <summary>
    /// Clears the previous texture, requests one background and waits for the callback, which keeps
    /// the first resource's first object as the texture.
    /// </summary>
    private IEnumerator LoadBackground(int backgroundId, string fileName)
    {
        m_tmpBgTex = null;
        var loaded = false;
        var rrd = ResourceDetail.MakeStoryBackgroundRequestData((uint)backgroundId, fileName);
        List<ResourceRequestData> list = new List<ResourceRequestData>();

        list.Add(rrd);
        StartCoroutine(ResourceManager.LoadFormWWW(list, (obj) =>
        {
            m_tmpBgTex = obj[0].GetRes(0) as Texture2D;
            // Kept for release in OnDestroy.
            m_bgObjList.Add(obj[0]);
            loaded = true;
        }));

        while (!loaded)
        {
            yield return null;
        }
    }

    /// <summary>
    /// For example message_size 3 is L and gives 38; any unknown size gives 24.
    /// </summary>
    private int GetFontSize(eFontSize size)
    {
        switch (size)
        {
            case eFontSize.S:
                return 24;
            case eFontSize.M:
                return 30;
            case eFontSize.L:
                return 38;
            case eFontSize.XL:
                return 46;

            default:
                return 24;
        }
    }

    /// <summary>
    /// S, M and L share spacing 20; XL gets 40 and unknown sizes 24.
    /// </summary>
    private int GetLineSpacing(eFontSize size)
    {
        switch (size)
        {
            case eFontSize.S:
            case eFontSize.M:
            case eFontSize.L:
                return 20;
            case eFontSize.XL:
                return 40;

            default:
                return 24;
        }
    }

    private Vector3 GetLabelPos(eFontSize size, string str)
    {
        switch (size)
        {
            case eFontSize.S:
            case eFontSize.M:
            case eFontSize.L:
                return new Vector3(3, 158, 0);
            case eFontSize.XL:
                // For XL the label sits at y 132 when GetLengthZenkau exceeds 12, otherwise at 95.
                return new Vector3(3, str.GetLengthZenkau() > 12 ? 132 : 95, 0);

            default:
                return new Vector3(3, 158, 0);
        }
    }

    /// <summary>
    /// Position 2 puts the name plate at x 175, sets the frame rotation and moves the label to -5;
    /// every other value, including 1 and 3, gives the layout at -175.
    /// </summary>
    private void SetNamePos(int talkPos, string name)
    {
        switch(talkPos)
        {
            case 2:
                m_nameRoot.transform.SetPosX(175);
                m_nameFrame.transform.localRotation = new Quaternion(0, 180, 0, 0);
                m_name.transform.SetPosX(-5);
                break;

            case 1:
            case 3:
            default:
                m_nameRoot.transform.SetPosX(-175);
                m_nameFrame.transform.localRotation = new Quaternion(0, 0, 0, 0);
                m_name.transform.SetPosX(5);
                break;
        }

        OokamiUtil.SetLabelM(m_name, name);
        // The label is still set, but the plate is hidden when the name is null or empty.
        m_nameRoot.SetActive(!string.IsNullOrEmpty(name));
    }

    #region ShakeAnimation
    /// <summary>
    /// Inspector toggle that OnGUI consumes once to replay the current m_type and m_size.
    /// </summary>
    public bool ShakeAnimTest = false;  // for animation test
    /// <summary>
    /// -1 makes a shake loop without end; m_AnimCnt counts finished legs and its parity picks the
    /// direction.
    /// </summary>
    private int m_maxAnimCnt = 0;
    private int m_AnimCnt = 0;
    /// <summary>
    /// m_type and m_size hold the last shake read from data, compared in RunTextProc to detect a
    /// change.
    /// </summary>
    public ScenarioEditor.eShakeType m_type = ScenarioEditor.eShakeType.None;
    public ScenarioEditor.eShakeSize m_size = ScenarioEditor.eShakeSize.None;

    private void PlayShakeAnimation(eShakeType type, eShakeSize size, bool intercept)
    {
        // Intercepting resets the counters and puts this object back at the origin before the new
        // shake.
        if (intercept) this.InterceptAnimation();
        if (type != ScenarioEditor.eShakeType.None) m_shakeType = type;

        // 自身にアニメーションがアタッチされているか
        TweenPosition pos = UITweener.Begin<TweenPosition>(this.gameObject, 0.0f);
        // If no tween came back, one is added to this object and fetched.
        if (pos == null)
        {
            this.gameObject.AddComponent<TweenPosition>();
            pos = this.GetComponent<TweenPosition>();
        }

        float y = GetShakeYPos(size);
        // Even counts move from 0 to y, odd counts back; with y 10, leg 0 goes 0→10 and leg 1 goes
        // 10→0.
        bool isPositive = m_AnimCnt % 2 == 1;

        pos.enabled = false;
        pos.from = isPositive ? new Vector3(0.0f, y, 0.0f) : Vector3.zero;
        pos.to = !isPositive ? new Vector3(0.0f, y, 0.0f) : Vector3.zero;
        pos.eventReceiver = this.gameObject;
        // The tween calls ShakeAnimationEndLoop by name after each leg, so this string must match
        // that method's name.
        pos.callWhenFinished = "ShakeAnimationEndLoop";

        switch (type)
        {
            // None stops the shake and resets the position.
            case eShakeType.None:
                this.InterceptAnimation();
                break;
            // Earthquake uses 0.05-second linear legs, Plane 1-second legs after a 0.5-second
            // delay, and Ship 2-second legs after a 1-second delay.
            case eShakeType.Earthquake:
                pos.method = UITweener.Method.Linear;
                pos.duration = 0.05f;
                pos.delay = 0.0f;
                m_maxAnimCnt = -1;  // 永続
                break;
            case eShakeType.Plane:
                pos.method = UITweener.Method.EaseInOut;
                pos.duration = 1.0f;
                pos.delay = 0.5f;
                m_maxAnimCnt = -1;  // 永続
                break;
            case eShakeType.Ship:
                pos.method = UITweener.Method.EaseInOut;
                pos.duration = 2.0f;
                pos.delay = 1.0f;
                m_maxAnimCnt = -1;  // 永続
                break;
        }

        pos.enabled = true;
    }

    /// <summary>
    /// Records the size so looping legs keep it; None and unknown sizes give amplitude 0.
    /// </summary>
    private float GetShakeYPos(eShakeSize size)
    {
        m_preShakeSize = size;
        switch (size)
        {
            case eShakeSize.S:
                return 5.0f;
            case eShakeSize.M:
                return 10.0f;
            case eShakeSize.L:
                return 30.0f;
        }
        return 0.0f;
    }

    private void ManageArrowAnimation()
    {
        if(m_arrowVisibled)
        {
            m_arrow.gameObject.SetActive(true);
            ArrowAnimation(TimeManager.deltaTime);
        }
        else
        {
            m_arrow.gameObject.SetActive(false);
        }
    }
    
    private void ArrowAnimation(float deltaTime)
    {
        // At 280 degrees per second |sin| repeats every 180 degrees, one bounce about every 0.64
        // seconds.
        m_fDeg += deltaTime * 280f;
        if (m_fDeg >= 360)
        {
            m_fDeg -= 360;
        }
      
        // Offset between 0 and 5, so the arrow's y moves between -29 and -34.
        var a = Mathf.Abs(Mathf.Sin(UtilMath.DegToRad(m_fDeg))) * 5f;
        var pos = m_arrow.transform.GetPos();
        pos.y = -29 - a; // 画像サイズに合わせて↑の位置を変更
        m_arrow.transform.SetPos(pos);

        var scaleMin = 0.85f;
        // Y scale swings between 0.85 and 1.0 in step with the bounce.
        var scaleYdiv = Mathf.Abs(Mathf.Sin(UtilMath.DegToRad(m_fDeg))) * 0.15f + scaleMin;

        m_arrow.transform.SetScaleY(scaleYdiv);
    }

    private void ShakeAnimationEnd()
    {
        if (m_shakeType != ScenarioEditor.eShakeType.None) m_shakeType = ScenarioEditor.eShakeType.None;
    }

    private void ShakeAnimationEndLoop()
    {
        // turn -> -1: 永続, !-1: 1往復
        if (m_maxAnimCnt > m_AnimCnt || m_maxAnimCnt == -1)
        {
            m_AnimCnt++;
            PlayShakeAnimation(m_shakeType, m_preShakeSize, false);
        }
        else
        {
            m_AnimCnt = 0;
            m_maxAnimCnt = 0;
        }
    }

    /// <summary>
    /// Without a TweenPosition it returns before touching the counters or position.
    /// </summary>
    public void InterceptAnimation()
    {
        TweenPosition pos = this.GetComponent<TweenPosition>();
        if (pos == null)
        {
            return;
        }

        pos.enabled = false;
        m_AnimCnt = 0;
        m_maxAnimCnt = 0;
        this.ShakeAnimationEnd();
        this.transform.SetPos(Vector3.zero);
    }

    public void StartTextRun()
    {
        this.m_typeEffect.StartTypewrite();
    }

    /// <summary>
    /// pos, from and to mirror the tween's endpoints each OnGUI call for inspection.
    /// </summary>
    private TweenPosition pos = null;
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

    void OnGUI()
    {
        if (ShakeAnimTest)
        {
            ShakeAnimTest = false;
            PlayShakeAnimation(m_type, m_size, true);
        }

        if(this.pos == null)
        {
            this.pos = this.GetComponent<TweenPosition>();
        }
        else
        {
            this.from = this.pos.from;
            this.to = this.pos.to;
        }
    }
    #endregion // ShakeAnimation

    /// <summary>
    /// 2 gives the serious story BGM; every other id gives the default story BGM.
    /// </summary>
    public static eBgmId GetStoryBgmId(int id)
    {
        if(id == 2)
        {
            return eBgmId.Bgm_Story_Bgm_Serious;
        }

        return eBgmId.Bgm_Story_Bgm;
    }

    /// <summary>
    /// ボイスアセット名リスト作成
    /// </summary>
    private List<string> MakeAssetNameList(List<MasterStoryScenario.MasterStoryScenarioData> baseList)
    {
        List<string> baseAssetName = new List<string>();
        // 全ユーザーボイスアセット格納
        for (int i = 0; i < baseList.Count; i++)
        {
            baseAssetName.Add(baseList[i].voice_asset_bundle);
        }
        // アセット名被り削除
        List<string> tmpUserAssetList = new List<string>();
        for (int i = 0; i < baseList.Count; i++)
        {
            if (!tmpUserAssetList.Contains(baseAssetName[i]) && baseAssetName[i] != VOICE_ASSET_NULL_NAME)
            {
                tmpUserAssetList.Add(baseAssetName[i]);
            }
        }

        return tmpUserAssetList;
    }
}
