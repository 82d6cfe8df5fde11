/*
 * Runs core creation from a chosen unit and plays its result. A caller stores the base unit and
 * material ids with Prepare; PreActions reads them, collects the used-up materials for the effect
 * and calls the create-core API. On success it fills the core detail view, shows the success rank,
 * starts the creation effect and removes the unit from the player's data. It then reports success
 * through m_PreActionCallback, and on an error it reports failure instead. The OK button stays
 * hidden until three seconds after the effect camera becomes active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepotCoreResultMenu : OokamiBaseMenu
{
    enum eLabelKind
    {
        Btn_Ok,
    }

    [SerializeField]
    private CoreDetailInitializer m_initializer;
    [SerializeField]
    private GameObject m_rankObj;
    [SerializeField]
    private UISprite m_rankSprite;

    [SerializeField]
    private BaseEffectController m_effectPrefab;

    [SerializeField]
    private UIButton m_btnFinish;

    private NetworkAPI_CoreCreateCore m_api;

    /// <summary>
    /// Makes sure WaitResult starts only once per run; PreActions clears it before the next
    /// creation.
    /// </summary>
    private bool m_flg = false;

    private void Awake()
    {
        SetScreenNo(SceneManager.eScreenState.DepotCoreResultMenu);
        m_PreLoadList.Add(m_ScreenNo);
        m_PreLoadList.Add(2900);
        m_btnFinish.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        base.OnEnable();
        SetupTitleBar(this.OnClickReturn);
    }

    void Start()
    {
        BaseMenuStart();
    }

    void Update()
    {
        CheckSelfDelete();
        // Waits until the effect manager's main camera is active before starting the delay for the
        // finish button.
        if (!m_flg && SingletonMonoBehaviour<EffectManager>.Instance.GetMainCamera().isActiveAndEnabled)
        {
            m_flg = true;
            StartCoroutine( WaitResult() );
        }
    }

    private IEnumerator WaitResult()
    {
        yield return new WaitForSeconds(3.0f);
        m_btnFinish.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
    }

    private void SetSuccessRank( int rank )
    {
        // Rank 1 shows no badge and keeps the rank object at x 0. Any other rank shows a badge at
        // x 85, named by appending the rank; for example, rank 2 gives "unit_other_success02".
        if( rank == 1 )
        {
            m_rankObj.transform.SetPosX( 0 );
            m_rankSprite.enabled = false;
            m_rankSprite.spriteName = string.Empty;
        }
        else
        {
            m_rankObj.transform.SetPosX( 85 );
            m_rankSprite.enabled = true;
            m_rankSprite.spriteName = "unit_other_success0" + rank;
        }
    }

    public static void Prepare( UserUnitListData unit, List<int> matList )
    {
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "CoreBaseUnit", unit );
        SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData( "CoreMatList", matList );
    }

    protected override void PreActions()
    {
        // A non-null m_api means a request or its effect is still running. It is reset when the
        // request fails or the effect finishes, so repeat calls in between do nothing.
        if( m_api != null )
        {
            return;
        }
        m_flg = false;

        GameObject rootObj = GetRootMenuObj();
        // Shifts the root up or down by half the gap between the configured height and the display
        // height in game units. The finish button below uses the same offset.
        rootObj.transform.SetPosY( ( Configuration.HEIGHT - Configuration.DisplayToGame( Screen.height ) ) / 2 );

        UserUnitListData unit = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "CoreBaseUnit", true ) as UserUnitListData;
        List<int> matList = SingletonMonoBehaviour<SceneManager>.Instance.GetTransferData( "CoreMatList", true ) as List<int>;

        #region effectInit
        MyUserData uData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
        // エフェクトには消えた素材情報を渡す
        List<object> effectList = new List<object>();
        foreach( int ii in matList)
        {
            UserMaterialData material = uData.GetMaterial(ii);
            // A material that is no longer in the user's data is looked up among the substitute
            // records, which are cleared once the list is built.
            if( material == null )
            {
                material = uData.GetSubstituteUserMaterialData(ii);
            }
            effectList.Add(material);
        }
        uData.ClearSubstituteUserMaterialData();
        #endregion

        m_api = new NetworkAPI_CoreCreateCore();
        m_api.Run(
            unit.UserUnitId,
            unit.MasterData.mst_core_id,
            (api)=>
            {
                if( api.IsError() )
                {
                    // 失敗
                    m_PreActionCallback( false );
                    m_api = null;
                    return;
                }

                NetworkAPI_CoreCreateCore data = (NetworkAPI_CoreCreateCore)api;

                UserCoreData core = data.ResultCoreData;

                m_initializer.Init( core, true );
                SetSuccessRank( data.SuccessRank );

                SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicatorImmediate();
                SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
                                                        SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
                                                        EffectManager.eEffectCode.CreateCore,
                                                        core,
                                                        effectList,
                                                        ()=>
                                                        {
                                                            m_api = null;
                                                        },
                                                        (int)data.SuccessRank );

                // The base unit is removed from local data only after a successful response.
                SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().RemoveUnit( unit );

                m_PreActionCallback( true );
            }
        );

        m_btnFinish.transform.SetPosY( -550 + ( Configuration.HEIGHT - Configuration.DisplayToGame( Screen.height ) ) / 2 );
        OokamiUtil.SetLabelOutlineM(m_Labels[(int)eLabelKind.Btn_Ok], TextGetter.Get("OK"), UtilColor.White, UtilColor.GreenOutLine);
    }

    public override string GetTitleBarText()
    {
        return TextGetter.Get("Depot_Title_CreCreateResult");
    }

    public void OnClickReturn()
    {
        OokamiSoundManager.PlaySeCancel(0.0f);
        ScreenTransitions(SceneManager.eScreenState.DepotCoreCreateSelectBaseMenu, true);
    }

}
