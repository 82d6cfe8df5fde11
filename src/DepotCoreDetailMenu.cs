/*
 * Shows the detail view for one user core. On each enable it throws away any earlier detail object
 * and reads the return screen and the core from scene transfer data. It then builds a fresh
 * CoreDetail from the prefab and hands it the core with the return and favorite handlers. Awake
 * registers this screen and any "PreLoad" ids in the preload list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DepotCoreDetailMenu : OokamiBaseMenu
{
    [SerializeField]
    private CoreDetail m_CoreDetailPrefab;

    private CoreDetail m_coreDetailObj;
    private int m_returnBack;

    private UserCoreData m_coreData = null;

    protected void Awake()
    {
        SetInfoMySelf();

        // If the "PreLoad" entry is missing or is not a List<int>, the cast gives null and the
        // preload list holds only this screen's own number.
        var preLoad = SceneManager.Instance.GetTransferData("PreLoad", true) as List<int>;
        if (null == preLoad) return;
        SetPreLoadList(preLoad);
    }

    virtual protected void SetInfoMySelf()
    {
        SetScreenNo(SceneManager.eScreenState.DepotCoreDetailMenu);
        m_PreLoadList.Add(m_ScreenNo);
    }

    private void SetPreLoadList(List<int> list)
    {
        for (int ii = 0; ii < list.Count; ii++)
        {
            m_PreLoadList.Add(list[ii]);
        }
    }

    private void OnEnable()
    {
        // A new detail object is built on every enable, so the one from the previous showing is
        // destroyed first to keep copies from stacking up.
        if (m_coreDetailObj != null)
        {
            Destroy(m_coreDetailObj.gameObject);
        }
        // With no "ReturnBack" entry, the return screen from the previous showing is kept.
        // Likewise, m_coreData keeps the last core when "CoreDetail" is absent.
        object backTo = SceneManager.Instance.GetTransferData("ReturnBack", true);
        if (null != backTo)
        {
            m_returnBack = (int)backTo;
        }

        object coreObj = SceneManager.Instance.GetTransferData("CoreDetail", true);
        if(null != coreObj)
        {
            m_coreData = (UserCoreData)coreObj;
        }
        m_coreDetailObj = Instantiate(m_CoreDetailPrefab) as CoreDetail;
        m_coreDetailObj.transform.AttachParent(transform);
        m_coreDetailObj.transform.AttachParent(GetRootMenuObj().transform);
        m_coreDetailObj.gameObject.SetActive(true);
        m_coreDetailObj.BaseInitialize(m_coreData, this.OnClickReturn, this.OnClickFavorite);
        base.OnEnable();
    }

    protected void Start()
    {
    }

    protected void Update()
    {
        CheckSelfDelete();
    }

    public virtual void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);
        // m_returnBack is stored as an int and cast back to a screen state; if no return screen
        // was ever passed it is 0.
        ScreenTransitions((SceneManager.eScreenState)m_returnBack, true);
    }
    public virtual void OnClickFavorite()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);
    }

    public override void ScreenOut(OnComplete _callback)
    {
        base.ScreenOut(_callback);
    }

    protected override void CompleteScreenInHandler(OnComplete _callback)
    {
        base.CompleteScreenInHandler(_callback);
    }

    protected override void CompleteScreenOutHandler(OnComplete _callback)
    {
        base.CompleteScreenOutHandler(_callback);
    }
}
