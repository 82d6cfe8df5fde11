/*
 * Runs the accessory-creation effect. Start caches the current scene's header and launches a
 * coroutine that hides the header's max effect, refreshes the menu header and waits for the
 * inherited InitUIEfefct to finish. Only then does it take GouseiData from the animator and
 * initialise it in non-enhancement mode. Update runs the inherited animation-state check every
 * frame, and OnFinish restores the header, stops GouseiData's sound and reports completion.
 */
using System;
using System.Collections;
using UnityEngine;

public class AccessoryCreateEffectController : BaseEffectController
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
    AccessoryCreateEffectController createEffectController = this;
    if ((UnityEngine.Object) createEffectController.header != (UnityEngine.Object) null)
    {
      createEffectController.header.IsVisibleMaxEffect(false);
      SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }
    yield return (object) createEffectController.StartCoroutine(createEffectController.InitUIEfefct(false, 5f));
    // OnFinish calls StopSe on this field, so it relies on this coroutine having got past the wait
    // above.
    createEffectController.m_GouseiData = createEffectController.m_Animator.GetComponent<GouseiData>();
    createEffectController.m_GouseiData.isEnhancement = false;
    createEffectController.m_GouseiData.Init();
  }

  private void Update() => this.CheckAnimationState();

  public override void OnFinish()
  {
    if ((UnityEngine.Object) this.header != (UnityEngine.Object) null)
    {
      this.header.IsVisibleMaxEffect(true);
      SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }
    this.m_GouseiData.StopSe();
    this.m_Callback(EffectManager.eEffectCode.CreateAccesory, BaseEffectController.eCallbackKind.Finish);
    this.DestroyObj();
  }
}
