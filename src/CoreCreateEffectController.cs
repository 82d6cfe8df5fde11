/*
 * Drives the core-creation effect. It hides the header's max effect while it plays, waits for the
 * base UI effect setup, and then initialises the GouseiData on the animator's object in
 * non-enhancement mode. Update polls the animation state. OnFinish restores the header, stops the
 * sound, reports Finish to the callback and destroys the object.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// コア製造エフェクト追加クラス.
/// </summary>
public class CoreCreateEffectController : BaseEffectController
{


    /// <summary> 強化データクラス </summary>
    GouseiData m_GouseiData;
    HeaderView header;
    void Start()
    {
        header = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetHeader();
        StartCoroutine(PostStartProc());
    }

    private IEnumerator PostStartProc()
    {
        if (header != null)
        {
            header.IsVisibleMaxEffect(false);
            SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
        }

        yield return StartCoroutine(InitUIEfefct(false, 7f));


        // m_GouseiData is set only after the coroutine above completes, and OnFinish relies on it
        // being set.
        m_GouseiData = m_Animator.GetComponent<GouseiData>();
        m_GouseiData.isEnhancement = false;
        m_GouseiData.Init();
    }
     

    void Update()
    {
        CheckAnimationState();
    }

    public override void OnFinish()
    {

        if (header != null)
        {
            header.IsVisibleMaxEffect(true);
            SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
        }
        m_GouseiData.StopSe();
        m_Callback(EffectManager.eEffectCode.CreateCore, eCallbackKind.Finish);
        DestroyObj();
    }
}
