/*
 * A single menu tab: Init fills its background sprite and badge from role menu data and creates or
 * refreshes the application layer for its URL, and a click plays a sound and opens that layer.
 * ChangeState tweens the scale and sets the dimming and draw depth through a coroutine. Press and
 * release raise the depth and then restore it from the state that ChangeState stored. PlayAnimIcon
 * chains two iTween scale tweens through message names and then runs a caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyPageSubMenuItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_BgSprite;

    [SerializeField]
    private IconBadge m_BatchObj;

	[SerializeField]
	private GameObject m_Tutorial;


    public int m_Id { get; private set; }
    /// <summary>
    /// Written by Init and ChangeStateCotoutine and read by OnPress, so that a release returns the
    /// tab to the depth that matches its current size.
    /// </summary>
    private eState m_eState;
    private string m_Url;
    private ApplicationLayerObject m_AppLayerObj;
    private Action m_AnimCallback;

    public enum eState
    {
        Default = 0,
        Small,
        Num,
    }

    /// <summary>
    /// These values are NGUI sprite depths, and the badge is always drawn one above them, so Click
    /// (10) puts the badge at 11.
    /// </summary>
    private enum eDepth
    {
        Back = 8,
        Default = 9,
        Click = 10,
    }

    private void Start()
    {
    }

	private void Update()
	{
	}

	private void OnDisable()
	{
        // A disabled tab collapses to zero scale and stays invisible after it is enabled again
        // until a scale tween such as ChangeState sizes it back up.
        this.transform.SetScale(Vector3.zero);
	}

    public void Init(UIAtlas defaultAtlas, UIAtlas atlas, MyUserData.RoleMenuData data)
    {
        //初期状態はデフォルト
        m_eState = eState.Default;

        //ID取得
        m_Id = data.id;

        //URL取得
        m_Url = data.url;

        //アトラス取得
        m_BgSprite.atlas = atlas;

        //タブ画像名取得
        m_BgSprite.spriteName = data.imgName;

        //バッジ画像にデフォルトアトラスセット
        m_BatchObj.GetSprite().atlas = defaultAtlas;

        //バッジ画像設定
        m_BatchObj.SetValue(data.batchCount, false);
  
        //アプリケーションレイヤー生成
        if (m_AppLayerObj == null)
        {
            // The layer is created only on the first Init, and later Init calls reuse it and pass
            // it the new URL.
            m_AppLayerObj = ApplicationLayerManager.CreateApplicationLayerObject(m_Url, 0);
        }
        //アプリケーションレイヤー更新
        else
        {
            m_AppLayerObj.Update(m_Url);
        }
        
        int count = data.batchCount;

        //バッジ表示/非表示切り替え
        SetDispEnable(count);

        //バッジのテキストセット
        SetText(data);
    }

    private void SetDispEnable(int count)
    {
        // Any nonzero count shows the badge, including a negative one.
        m_BatchObj.SetDispEnable(count != 0);
    }

    private void SetText(MyUserData.RoleMenuData data)
    {
        // A negative count shows "!" and a positive one shows the number. A zero count hides the
        // badge unless batchMsg has text, in which case the badge is reactivated to show that
        // message.
        if (data.batchCount != 0)
        {
            if (data.batchCount < 0)
            {
                m_BatchObj.SetText("!", false);
            }
            else if (data.batchCount > 0)
            {
                m_BatchObj.gameObject.SetActive(true);
                m_BatchObj.SetText(data.batchCount.ToString(), false);
            }
            else
            {
                m_BatchObj.gameObject.SetActive(false);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(data.batchMsg))
            {
                m_BatchObj.gameObject.SetActive(false);
            }
            else
            {
                m_BatchObj.gameObject.SetActive(true);
                m_BatchObj.SetText(data.batchMsg, false);
            }
        }
    }

	// チュートリアル用エフェクトの表示
	public void SetEnableTutorial(bool flag)
	{
        m_Tutorial.SetActive(flag);
	}

    // グロバルアプリケーションのステート取得
    public SceneManager.eScreenState GetScreenState()
    {
        // Init must have run first, because m_AppLayerObj is only assigned there.
        return m_AppLayerObj.ScreenState;
    }

    // 大きさ切替
    public void ChangeState(eState state, float time = 0.8f, float delay = 0f,iTween.EaseType easetype = iTween.EaseType.easeOutExpo)        
    {
        // The coroutine is started on the MenuManager instance, so Unity does not tie it to this
        // object's active state.
        MenuManager.Instance.StartCoroutine(ChangeStateCotoutine(state, time, delay, easetype));
    }

    private IEnumerator ChangeStateCotoutine(eState state, float time, float delay, iTween.EaseType easetype)
    {
        float tgtScale = 1.0f;
        float tgtColor = 1f;
        eDepth depth = eDepth.Default;
        m_eState = state;
        // Only Small changes the targets, to scale 0.5, grey (0.5, 0.5, 0.5) and depth 8, which
        // puts the badge at 9. Every other state keeps scale 1, white and depth 9.
        switch (state)
        {
            case eState.Small:
                tgtScale = 0.5f;
                tgtColor = 0.5f;
                depth = eDepth.Back;
                break;
        }

        iTween.ScaleTo(this.gameObject, iTween.Hash("x", tgtScale, "y", tgtScale, "time", time, "delay", delay, "easetype", easetype));
        SetDepth(depth);
        // The depth changes at once, but the colour changes 0.05 s after the delay, just as the
        // scale tween starts rather than when it ends.
        yield return new WaitForSeconds(0.05f + delay);
        m_BgSprite.color = new Color(tgtColor, tgtColor, tgtColor);
    }

    private void SetDepth(eDepth depth)
    {
        m_BgSprite.depth = (int)depth;
        m_BatchObj.SetDepth(m_BgSprite.depth + 1);
    }

    private void OnClick()
    {
        OokamiSoundManager.PlaySeOk(0f);
        ApplicationLayerManager.Open(m_AppLayerObj);
    }

    private void OnPress(bool pressed)
    {
        if (pressed == true)
        {
            SetDepth(eDepth.Click);
        }
        else
        {
            // Default returns to depth 9 and any other state returns to depth 8.
            SetDepth((m_eState == eState.Default) ? eDepth.Default : eDepth.Back);
        }
    }

    //チュートリアルからのオープンメソッド
    public void OnClickTutorial()
    {
        OnClick();
    }

    // アイコンのアニメーション
    public void PlayAnimIcon(Action callback)
    {
        // The callback is kept in a field, so calling this again before the chain finishes
        // replaces the earlier callback.
        m_AnimCallback = callback;    
        Hashtable propertyList = new Hashtable();
        propertyList.Add("x", 1.2f);
        propertyList.Add("y", 1.2f);
        propertyList.Add("delay", 1.5f);
        propertyList.Add("time", 0.3f);
        propertyList.Add("isLocal", true);
        propertyList.Add("easetype", iTween.EaseType.easeOutCirc);
        // iTween resolves the oncomplete names by message on the target object, so renaming
        // PlayEndAnimIcon or ScaleEndCallback breaks the chain. Timing: wait 1.5 s, grow to 1.2
        // over 0.3 s, shrink to 1 over 0.3 s, then run the callback at about 2.1 s.
        propertyList.Add("oncomplete", "PlayEndAnimIcon");
        propertyList.Add("oncompletetarget", this.gameObject);

        iTween.ScaleTo(this.gameObject, propertyList);
    }

    private void PlayEndAnimIcon()
    {
        Hashtable propertyList = new Hashtable();
        propertyList.Add("x", 1f);
        propertyList.Add("y", 1f);
        propertyList.Add("time", 0.3f);
        propertyList.Add("isLocal", true);
        propertyList.Add("easetype", iTween.EaseType.easeOutCirc);
        propertyList.Add("oncomplete", "ScaleEndCallback");
        propertyList.Add("oncompletetarget", this.gameObject);

        iTween.ScaleTo(this.gameObject, propertyList);
    }

    private void ScaleEndCallback()
    {
        // A null callback is allowed and just ends the animation.
        if (m_AnimCallback != null)
        {
            m_AnimCallback();
        }   
    }
}
