/*
 * Grid button for one role menu entry. Init copies the RoleMenuData fields. Each time the object
 * is enabled, it loads the current scene's default sub-menu atlas and shows m_imgName on the
 * sprite and on every button state. If no atlas comes back, the button root is moved under a new
 * inactive object. OnClickButton forwards the item to tapFunc.
 */
using System.Collections;
using UnityEngine;

public class ScrollMenuListItem : BaseGridItem
{
    public int m_index {get; private set;}
    public MyUserData.RoleMenuData m_param{get; private set;}

    [SerializeField]
    private UISprite	m_BtnSprite;

    [SerializeField]
    private UIButton	m_Btn;

    [SerializeField]
    private GameObject m_rootObj;

    private int m_id;
    private string m_atlasName;
    private string m_imgName;
    private string m_url;
    private int m_batchCount;
    private string m_batchMsg;
    
    //------------------------------------------------------------------------------------------
    // Mono
    //------------------------------------------------------------------------------------------
    
    private void Start()
    {
    }

    //初期化
    public override void Init( int index, object param, bool reinit = false )
    {
        // Direct cast, so a param of another type throws InvalidCastException.
        m_param      = (MyUserData.RoleMenuData)param;
        //スプライトデータ
        m_id         = m_param.id;
        m_atlasName  = m_param.atlasName;
        m_imgName    = m_param.imgName;

        //バッチ情報
        m_url        = m_param.url;
        m_batchCount = m_param.batchCount;
        m_batchMsg   = m_param.batchMsg;
        
        m_index      = index;
    }

    public override void InitDefault()
    {
    }

    public override void OnTapItem()
    {
    }

    public override void OnLongTapItem()
    {
    }
    
    private void OnEnable()
    {
        // The coroutine runs on the SceneManager instance rather than on this object, so
        // deactivating this item does not stop it.
        SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SetTexture());
    }

    public override object GetParameter()
    {
        return m_param;
    }
    
    private IEnumerator SetTexture()
    {
        UIAtlas atlas = null;
        // Waits for the scene's atlas loader; atlas stays null unless its callback supplies one.
        yield return SingletonMonoBehaviour<SceneManager>.Instance.StartCoroutine(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetDefaultSubMenuAtlas(res => { atlas = res; } ));
        
        if (atlas != null)
        {
            m_BtnSprite.atlas        = atlas;
            // The image name is read only after the wait, so it uses whatever Init has stored by
            // then.
            m_BtnSprite.spriteName   = m_imgName;
            // All four button states use the same sprite, so the button's look does not change on
            // hover or press.
            m_Btn.normalSprite       = m_imgName;
            m_Btn.hoverSprite        = m_imgName;
            m_Btn.pressedSprite      = m_imgName;
            m_Btn.disabledSprite     = m_imgName;
        }
        else
        {
            // With no atlas, m_rootObj's transform goes through AttachParent with this new
            // GameObject, which is then deactivated.
            GameObject tmpGameObject = new GameObject();
            m_rootObj.transform.AttachParent(tmpGameObject);
            tmpGameObject.SetActive(false);
        }

    }
    
    public void OnClickButton()
    {
        if(tapFunc != null)
        {
            tapFunc(this);
        }
    }
    
    public int GetIndex()
    {
        return m_index;
    }
}
