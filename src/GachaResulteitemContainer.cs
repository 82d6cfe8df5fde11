/*
 * Runs the staged opening of gacha results: each result slot shows a rarity-dependent box sprite,
 * then reveals its unit one at a time. Init fills the slots and prepares a hidden box-opening
 * effect per slot, and InitImmidiate reveals every slot at once. OnScreenIn raises
 * m_AnimationStart, Update turns that into a UnitOpenAnimation coroutine, and each finished
 * coroutine raises the flag again for the next index. A new unit of rarity 4 or more leaves for
 * the detail screen, and on return the same index resumes. m_playingAnimationIndex, m_dic,
 * m_objectDic and ReturnFlag carry the progress between these runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// ガチャ結果表示メニューアイテムコンテナスクリプト
/// </summary>
public class GachaResulteItemContainer : MonoBehaviour
{
    // 設定値
    /// <summary>
    /// ユニット開封演出の間隔時間（演出の冒頭）
    /// </summary>
    private const float m_UnitOpenWaitTimeFront = 0.1f;

    /// <summary>
    /// ユニット開封演出の間隔時間（演出の末尾）
    /// </summary>
    private const float m_UnitOpenWaitTimebehind = 0.1f;

    /// <summary>
    /// ガチャーケース表示スプライト名
    /// </summary>
    private const string SPRITE_NAME_FORMAT = "common_other_hood{0:D2}";

    // 各要素
    /// <summary>
    /// 保有するユニットリスト
    /// </summary>
    [SerializeField]
    private UnitListGridItem[] m_childItems;

    /// <summary>
    /// ガチャーケース表示スプライト群
    /// </summary>
    [SerializeField]
    private UISprite[] m_tmpIconList;

    /// <summary>
    /// アイコン表示コンテナ
    /// </summary>
    public GameObject icons;

    /// <summary>
    /// 表示数
    /// </summary>
    public int count;

    /// <summary>
    /// 背景
    /// </summary>
    public UIWidget bg;

    /// <summary>
    /// 表示フラグ
    /// </summary>
    public bool visible;

    /// <summary>
    /// ユニット演出カウンタ
    /// </summary>
    private int m_AnimationStart;

    /// <summary>
    /// リストインデックス
    /// </summary>
    private int m_CurrentListIndex;

    /// <summary>
    /// ユニット情報遷移フラグ(0:通常遷移、1:別表示遷移)
    /// </summary>
    private int m_ReturnFlag;

    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_isInit;

    /// <summary>
    /// 全ての表示アニメーションが完了したか
    /// </summary>
    public bool m_isAllEnd;

    /// <summary>
    /// 表示ユニットインデックス
    /// </summary>
    private int m_playingAnimationIndex;

    /// <summary>
    /// 再生フラグ
    /// </summary>
    private Dictionary<int, bool> m_dic = new Dictionary<int, bool>();


    /// <summary>
    /// Effect object per slot index, first the hidden OpenBox effect made in Init and, for a new
    /// unit of rarity 4 or more, the NEW effect that replaces it.
    /// </summary>
    private Dictionary<int, GameObject> m_objectDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// デフォルト処理
    /// </summary>
    public void InitDefault()
    {
        // Resets the progress state so the container can replay from slot 0, and re-enables every
        // box sprite that earlier openings disabled.
        m_AnimationStart = 0;
        m_CurrentListIndex = 0;
        m_ReturnFlag = 0;
        m_isInit = false;
        m_isAllEnd = false;
        m_playingAnimationIndex = 0;
        m_dic.Clear();
        m_objectDic.Clear();
        
        foreach (UnitListGridItem unit in m_childItems)
        {
            unit.InitDefault();
        }
        
        foreach (UISprite icon in m_tmpIconList)
        {
            icon.enabled = true;
        }
    }

    /// <summary>
    /// コンポーネント定義情報
    /// </summary>
    public ScrollListCreator.stListItem m_data{private get; set;}

    /// <summary>
    /// ユニット情報遷移フラグ(0:通常遷移、1:別表示遷移)
    /// </summary>
    private int ReturnFlag
    {
        get{return m_ReturnFlag;}
        set
        {
            m_ReturnFlag = value;
        }
    }

    /// <summary>
    /// 指定したインデックスのアイテムを返す
    /// </summary>
    /// <param name="index">取得したいアイテムのインデックス</param>
    /// <returns>指定したインデックスのアイテム</returns>
    public GameObject GetItem(int index)
    {
        return m_childItems[index].gameObject;
    }

    /// <summary>
    /// 演出False時、演出をスキップする
    /// </summary>
    /// <param name="param">ユニット情報</param>
    /// <param name="tapFunc">タップ処理</param>
    /// <param name="longTapFunc">ロングタップ処理</param>
    public void InitImmidiate(List<UserUnitListData> param, System.Action<object> tapFunc, System.Action<object> longTapFunc)
    {
        // Setting the index to 99 puts it past any list of up to 99 units, so UnitOpenAnimation
        // returns at its first check and Update's end-of-effect condition holds.
        m_isAllEnd = true;
        GachaManager.isEffectEnd = true;
        m_playingAnimationIndex = 99;
        // Always walks exactly 10 slots, so both serialized arrays need at least 10 entries, while
        // slots past param.Count get null data and are hidden.
        for (int i = 0; i < 10; i++)
        {
            m_tmpIconList[i].enabled = false;
            m_childItems[i].Init(i, i >= param.Count ? null : param[i] , false);
            m_childItems[i].SetTapAction(tapFunc, longTapFunc);
            
            m_childItems[i].gameObject.SetActive(param.Count > i);
        }
        SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
    }

    /// <summary>
    /// 初期処理
    /// </summary>
    /// <param name="index">挿入インデックス</param>
    /// <param name="param">ユニット情報</param>
    /// <param name="tapFunc">タップ処理</param>
    /// <param name="longTapFunc">ロングタップ処理</param>
    /// <returns></returns>
    public IEnumerator Init(int index, List<UserUnitListData> param, System.Action<object> tapFunc, System.Action<object> longTapFunc)
    {
        List<UserUnitListData> list = param;

        // The count field bounds this loop, not the list, so count must not exceed the array
        // lengths; slots beyond the list lose their box sprite but still get an effect.
        for (int i = 0; i < count; i++)
        {
            if (i >= list.Count)
            {
                m_tmpIconList[i].enabled = false;
                m_childItems[i].gameObject.SetActive(false);
            }
            else
            {
                // Each filled slot starts hidden; UnitOpenAnimation activates it later, when its
                // turn comes.
                m_childItems[i].gameObject.SetActive(false);
                m_childItems[i].SetTapAction(tapFunc, longTapFunc);
                m_childItems[i].Init(i, list[i] , false);

                // Maps rarity to a box sprite number: rarity 3 becomes 2 and gives
                // "common_other_hood02", while rarity 0 or 1 is kept as it is.
                int spriteNo = (int)list[i].Rarity;

                if (spriteNo >= 2) spriteNo--;      //★1が存在しないので
                else if (spriteNo > 5) spriteNo = 4;      //SRまで(5: UR)。でもこのままでOK
                m_tmpIconList[i].enabled = true;
                m_tmpIconList[i].spriteName = string.Format(SPRITE_NAME_FORMAT, spriteNo);
            }

            // The effect is parented to the sprite's parent at the sprite's position and
            // deactivated at once, so it shows only when UnitOpenAnimation turns it on.
            m_objectDic[i] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(m_tmpIconList[i].gameObject.transform.parent.gameObject, EffectManager.e2DEffectCode.OpenBox, ClassExtension.GetPos(m_tmpIconList[i].transform), null, true).gameObject;
            m_objectDic[i].SetActive(false);

        }

        yield return null;
    }

    private void OnDestroy()
    {
        m_CurrentListIndex = 0;
    }

    /// <summary>
    /// アップデート
    /// </summary>
    private void Update()
    {
        // Clearing the flag before starting the coroutine starts exactly one opening per request;
        // the coroutine raises the flag again when it wants the next slot.
        if (m_AnimationStart == 1)
        {
            m_AnimationStart = 0;
            StartCoroutine(UnitOpenAnimation());
        }

        //演出終了後タプガ解除
        if (m_AnimationStart == 0 
            && GachaManager.GetUnitList.Count <= m_playingAnimationIndex)
        {
            // Once the index is past the unit list and no opening is pending, this marks the whole
            // sequence done and closes the tap guard, but only while a popup is open.
            if (SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen)
            {
                m_isAllEnd = true;
                SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
            }
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    private void OnEnable()
    {
        // Only the first enable sets the flag; InitDefault clears it again.
        if (m_isInit == true)
        {
            return;
        }
        m_isInit = true;
    }

    /// <summary>
    /// ユニット開封演出
    /// </summary>
    /// <returns></returns>
    public IEnumerator UnitOpenAnimation()
    {
        yield return new WaitForSeconds(m_UnitOpenWaitTimeFront);

        // An index already in m_dic has begun opening earlier, typically before the trip to the
        // detail screen, so the effect part is skipped and the code goes straight to the
        // ReturnFlag wait.
        if (!m_dic.ContainsKey(m_playingAnimationIndex))
        {
            //ユニット表示演出中か完了済み
            if (GachaManager.GetUnitList.Count <= m_playingAnimationIndex
                || m_childItems[m_playingAnimationIndex] == null 
                || m_childItems[m_playingAnimationIndex].m_param == null)
            {
                // No unit to open at this index, so the sequence stops here without asking for
                // another slot.
                m_AnimationStart = 0;
                SingletonMonoBehaviour<MenuManager>.Instance.CloseTapGuard();
                yield break;
            }

            m_dic[m_playingAnimationIndex] = true;

            bool isNormalOpen = false;

            if (m_playingAnimationIndex < m_childItems.Length)
            {
                // Only a new unit of rarity 4 or more skips this branch. For example, a new rarity
                // 4 unit gets the NEW effect, while an owned rarity 5 unit or a new rarity 3 unit
                // opens here.
                if (m_childItems[m_playingAnimationIndex].m_param.NewFlg == 0 || m_childItems[m_playingAnimationIndex].m_param.Rarity < 4)	// 4: SR
                {
                    int idx = m_playingAnimationIndex;
                    m_objectDic[idx].SetActive(true);

                    if (m_playingAnimationIndex == m_childItems.Length || m_childItems[m_playingAnimationIndex].m_param == null)
                    {
                        m_AnimationStart = 0;
                        yield break;
                    }
                    m_tmpIconList[idx].enabled = false;
                    m_childItems[idx].gameObject.SetActive(true);
                    // ReturnFlag 1 lets the wait loop below pass at once, so the normal path goes
                    // on to the next slot without leaving the screen.
                    ReturnFlag = 1;

                    isNormalOpen = true;
                }
            }

            if (!isNormalOpen)
            {
                // ReturnFlag 0 makes a later rerun for this index wait until OnScreenIn supplies a
                // value from the "ReturnFlag" transfer data.
                ReturnFlag = 0;

                //NEW!演出
                {
                    int idx = m_playingAnimationIndex;
                    Vector3 pos = m_tmpIconList[idx].transform.GetPos();
                    // The NEW effect replaces this slot's entry in m_objectDic, and its completion
                    // callback runs the screen change to the detail menu.
                    m_objectDic[idx] = SingletonMonoBehaviour<EffectManager>.Instance.UIEffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetUIEffectBase(),
                        EffectManager.e2DEffectCode.NewGetEffect, pos, () =>
                    {
                        // The finished NEW effect is taken out of the dictionary so it is not
                        // destroyed with the others, and is handed to the detail screen instead.
                        GameObject go = m_objectDic[idx];
                        m_objectDic.Remove(idx);

                        List<int> destList = new List<int>();

                        // Destroys the remaining effects at or before the current index; keys are
                        // collected, not removed, during this loop because a dictionary cannot
                        // change while it is being enumerated.
                        foreach (var pair in m_objectDic)
                        {
                            if (m_playingAnimationIndex >= pair.Key)
                            {
                                Destroy(pair.Value);
                                destList.Add(pair.Key);

                            }
                        }

                        if (m_objectDic != null && m_objectDic.Count != 0)
                        {
                            // Drops the keys below the current index, whose effects were just
                            // destroyed; effects for later slots stay in the dictionary.
                            for (int i = 0; i < m_playingAnimationIndex; i++)
                            {
                                m_objectDic.Remove(i);
                            }
                        }

                        //ユニット情報メニューで使用するユニット
                        List<int> reserveDecks = new List<int>(){(int)SceneManager.eScreenState.GachaResultDetailMenu};

                        //GachaResultMenuで受け取るデータ
                        GachaResultDetailMenu.SetScreenItem(m_childItems[idx].m_param, reserveDecks, SceneManager.eScreenState.GachaResultMenu);

                        // Passes the NEW effect object to the next screen under the key
                        // "NewEffectGO".
                        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("NewEffectGO", go);

                        SingletonMonoBehaviour<SceneManager>.Instance.ScreenTransitions((int)SceneManager.eScreenState.GachaResultMenu, (int)SceneManager.eScreenState.GachaResultDetailMenu, true, false);
                    }, true).gameObject;
                }
                // Ends without moving the index forward, so the next UnitOpenAnimation after
                // OnScreenIn handles this same slot again.
                yield break;
            }
        }

        // Polls once per frame until ReturnFlag is nonzero, which the normal path sets itself and
        // OnScreenIn can set after a return from the detail screen.
        while (ReturnFlag == 0)
        {
            yield return null;
        }

        m_tmpIconList[m_playingAnimationIndex].enabled = false;
        m_childItems[m_playingAnimationIndex].gameObject.SetActive(true);

        yield return new WaitForSeconds(m_UnitOpenWaitTimebehind);

        // Only an index equal to count - 1 marks the end here; Update can also mark it once the
        // index passes the unit list.
        if (m_playingAnimationIndex == count - 1)
        {
            m_isAllEnd = true;
        }

        m_CurrentListIndex++;
        // Raising the flag asks Update to start the coroutine for the next index on its next
        // frame.
        m_AnimationStart = 1;
        m_playingAnimationIndex++;

        // Past the last slot, no further opening is requested.
        if (m_playingAnimationIndex == m_childItems.Length)
        {
            m_AnimationStart = 0;
        }
    }

    /// <summary>
    /// アイテム画像表示
    /// </summary>
    /// <param name="idx">アイテム情報リストの番号</param>
    /// <returns></returns>
    private IEnumerator ShowGetItemProc(int idx)
    {
        yield return null;

    }

    /// <summary>
    /// スクリーンイン
    /// </summary>
    public void OnScreenIn()
    {
        // Reads and clears the "ReturnFlag" transfer data. A value lets an opening that is waiting
        // on ReturnFlag continue, and setting m_AnimationStart starts or resumes the sequence.
        object transDataReturnFlag = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData("ReturnFlag", true);
        if (transDataReturnFlag != null)
        {
            ReturnFlag = (int)transDataReturnFlag;
        }

        //ユニット演出開始
        m_AnimationStart = 1;
    }

    /// <summary>
    /// ユニット情報コンポーネント一覧を返す
    /// </summary>
    /// <returns>ユニット情報コンポーネント一覧</returns>
    public BaseGridItem[] GetItems()
    {
        // Returns the container's own array rather than a copy, so callers see and can change the
        // same slot list.
        return m_childItems;
    }
}
