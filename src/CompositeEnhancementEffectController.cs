/*
 * Runs the composite-enhancement effect. Start caches the scene header and starts a coroutine that
 * hides the header's max effect, refreshes the menu header and waits for the inherited
 * InitUIEfefct. After that wait it fetches GouseiData from the animator and initialises it with
 * isEnhancement set to true. Update polls the inherited animation state each frame. OnFinish shows
 * the header effect again, stops GouseiData's sound, reports Finish under CompositeEnhance and
 * destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class CompositeEnhancementEffectController : BaseEffectController
{
  private GouseiData m_GouseiData = (GouseiData) null;
  private HeaderView header;

  private void Start()
  {
    this.header = SceneManager.Instance.m_CurrentScene.GetHeader();
    this.StartCoroutine(this.PostStartProc());
  }

  private IEnumerator PostStartProc()
  {
    CompositeEnhancementEffectController enhancementEffectController = this;
    if ((UnityEngine.Object) enhancementEffectController.header != (UnityEngine.Object) null)
    {
      enhancementEffectController.header.IsVisibleMaxEffect(false);
      SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }
    yield return (object) enhancementEffectController.StartCoroutine(enhancementEffectController.InitUIEfefct(false, 7f));
    enhancementEffectController.m_GouseiData = enhancementEffectController.m_Animator.GetComponent<GouseiData>();
    // The flag has to be set before Init so that Init runs in enhancement mode.
    enhancementEffectController.m_GouseiData.isEnhancement = true;
    enhancementEffectController.m_GouseiData.Init();
  }

  private void Update() => this.CheckAnimationState();

  public override void OnFinish()
  {
    if ((UnityEngine.Object) this.header != (UnityEngine.Object) null)
    {
      this.header.IsVisibleMaxEffect(true);
      SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }
    // Depends on m_GouseiData having been assigned by the coroutine after its wait.
    this.m_GouseiData.StopSe();
    this.m_Callback(EffectManager.eEffectCode.CompositeEnhance, BaseEffectController.eCallbackKind.Finish);
    this.DestroyObj();
  }
}
