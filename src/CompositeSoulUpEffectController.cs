/*
 * Runs the composite soul-up effect. Start caches the scene header and starts a coroutine that
 * hides the header's max effect, refreshes the menu header and waits for the inherited
 * InitUIEfefct. It then takes GouseiData from the animator and initialises it with isEnhancement
 * set to true. Update polls the inherited animation state each frame. OnFinish restores the
 * header, stops GouseiData's sound, reports Finish under CompositeSoulUp and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class CompositeSoulUpEffectController : BaseEffectController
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
    CompositeSoulUpEffectController soulUpEffectController = this;
    if ((UnityEngine.Object) soulUpEffectController.header != (UnityEngine.Object) null)
    {
      soulUpEffectController.header.IsVisibleMaxEffect(false);
      SingletonMonoBehaviour<MenuManager>.Instance.UpdateHeaderView();
    }
    yield return (object) soulUpEffectController.StartCoroutine(soulUpEffectController.InitUIEfefct(false, 4f));
    soulUpEffectController.m_GouseiData = soulUpEffectController.m_Animator.GetComponent<GouseiData>();
    // The flag is assigned before Init so that Init sees enhancement mode.
    soulUpEffectController.m_GouseiData.isEnhancement = true;
    soulUpEffectController.m_GouseiData.Init();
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
    this.m_Callback(EffectManager.eEffectCode.CompositeSoulUp, BaseEffectController.eCallbackKind.Finish);
    this.DestroyObj();
  }
}
