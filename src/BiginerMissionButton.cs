/*
 * Drives one beginner-mission entry in the list: Init fills it from a BiginerMissionRewardData and
 * stores the owning menu's two callbacks, and PlayAnim later either plays the completion ribbon
 * animation or reports the end at once. Both paths end in OnComplete, which invokes the stored end
 * callback, while a tap passes the stored data to the click callback. Init must run before
 * PlayAnim or OnClickDetail, since both read the fields it sets.
 */
using System;
using System.Collections;
using UnityEngine;

public class BiginerMissionButton : MonoBehaviour
{

    [SerializeField] private UILabel m_Title;
    [SerializeField] private UISprite m_MissionNo;
    [SerializeField] private LoadUnitIcon m_LoadIcon;
    [SerializeField] private UILabel m_Reward;
    [SerializeField] private UIButton m_Button;
    [SerializeField] private GameObject m_ListCoverObj;
    [SerializeField] private GameObject m_CompleteObj;

    private BiginerMissionRewardData m_param;

    /// <summary>
    /// Invoked when the entry's animation ends, or at once when there is none; the menu uses it to
    /// count finished entries.
    /// </summary>
    private System.Action m_AnimEndCallback;

    private System.Action<BiginerMissionRewardData> m_ClickCallback;
   
	// Use this for initialization
	void Start () {
       
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //初期化
    public void Init(System.Action callbackAnimEnd,System.Action<BiginerMissionRewardData> callbackClick, BiginerMissionRewardData reward)
    {
        //データ保持
        m_param = reward;
        //コールバック作成
        m_AnimEndCallback = callbackAnimEnd;
        m_ClickCallback = callbackClick;

        //ミッション番号作成
        int missionNo = int.Parse(m_param.m_MissionNum);
        // The two-digit format picks the number sprite, e.g. mission number 3 gives the suffix
        // "03"; m_MissionNum must parse as an int or int.Parse throws.
        m_MissionNo.spriteName = string.Format("mypage_other_bigmenutext{0}", missionNo.ToString("00"));

        //達成済みで今回は新規達成ではない
        if (m_param.m_CompleteFlg == 1 && m_param.m_NewCompleteFlg == 0)
        {
            //ボタン非表示
            gameObject.SetActive(false);
            // Entries completed earlier and not newly completed are hidden, and their labels, icon
            // and ribbon are not set up; only the number sprite above has been set.
            return;
        }

        //報酬テキスト作成
        string reward_name = m_param.m_PresentName;
        // Color codes are stripped so the reward text shows in the single label color passed
        // below.
        reward_name = NGUIColorFormatUtil.RemoveColorCode(reward_name);

        //ミッション名作成
        OokamiUtil.SetLabelS(m_Title, m_param.m_MissionName);
        OokamiUtil.SetLabelS(m_Reward, reward_name, UtilColor.CoconutsBrown);
        
        //達成リボン非表示
        m_CompleteObj.SetActive(false);

        //一覧カバー非表示
        m_ListCoverObj.SetActive(false);

        //達成リボン位置設定
        var pos = Vector3.zero;
        // The ribbon starts hidden at the local origin at five times its size; CompleteAnimation
        // later shows it and scales it down to 1.
        m_CompleteObj.transform.localPosition = pos;

        //拡縮設定
        m_CompleteObj.transform.SetScale(5, 5, 1);

        //アイコン作成
        m_LoadIcon.SetIconSprite(m_param.m_PresentCd, m_param.m_PresentId, m_param.m_SlotCd);
        return;
    }

    //達成リボン動作
    private IEnumerator CompleteAnimation(float time)
    {
        //多重起動防止
        m_Button.collider.enabled = false;

        //アニメーション開始時間
        yield return new WaitForSeconds(time);

        //達成リボン表示
        m_CompleteObj.SetActive(true);

        //一覧カバー表示
        m_ListCoverObj.SetActive(true);

        //移動位置作成
        var hash = new Hashtable();
        // The id is the delay as text, so the move and scale tweens started below share one id;
        // oncomplete is sent by name to this object, which runs OnComplete.
        hash.Add("id", time.ToString());
        hash.Add("y", 0f);
        hash.Add("time", 0.5f);
        hash.Add("isLocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutCirc);
        hash.Add("oncomplete", "OnComplete");
        hash.Add("oncompletetarget", gameObject);

        //リボン移動
        iTween.MoveTo(m_CompleteObj, hash);

        //リボン拡縮
        iTween.ScaleTo(m_CompleteObj, iTween.Hash(
               "id", time.ToString(),
               "x", 1f,
               "y", 1f,
               "time", 0.5f));

        //SE
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Beginner_Achieve);
    }

    //アニメーション開始
    public void PlayAnim()
    {
        //新規達成
        if (m_param.IsNewComplete())
        {
            // The start delay is half the data's animation delay in seconds, e.g. a delay of 3
            // waits 1.5 s, so entries with different delays animate in turn; the coroutine runs on
            // the menu manager.
            MenuManager.Instance.RunStartCoroutine(CompleteAnimation(0.5f * m_param.m_AnimationDelay));
        }
        //初期アニメーション
        else
        {
            // Entries with nothing newly completed report their end at once, so the menu's count
            // of finished entries still reaches the total.
            OnComplete();
        }
    }

    //アニメーション終了コールバック
    private void OnComplete()
    {
        //コールバック呼び出し
        m_AnimEndCallback();
    }

    //詳細ボタンクリックイベント
    public void OnClickDetail()
    {
        m_ClickCallback(m_param);
    }

    //新規達成判定
    public bool isNewComplete()
    {
        // True only when the data is both complete and newly complete, compared through the menu's
        // flag enums.
        if (m_param.m_CompleteFlg == (int)BiginerMissionMenu.eCompleteFlg.complete 
              &&m_param.m_NewCompleteFlg == (int)BiginerMissionMenu.eNewCompleteFlg.newComplete)
        {
            return true;
        }

        return false;
    }
}
