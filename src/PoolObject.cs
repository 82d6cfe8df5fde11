/*
 * Handle pairing a PoolComponent with its generator object and a callback into PoolGenerator. It
 * forwards use, lock, activity and position calls to the component. After Destroy, StartUse,
 * StartUseWorldPos and UnUsed return early.
 */
using UnityEngine;

public class PoolObject
{
    // 削除されたか
    private bool m_isDestroy;

    private bool m_isCanDestroy;
    
    private GameObject m_objGenerator;
    
    private PoolComponent m_Component;

    /// <summary>
    /// The callback receives this object and the isDestroy flag; PoolGenerator uses it to destroy
    /// and remove the entry.
    /// </summary>
    System.Action<PoolObject, bool > m_UnUsedCallback;

    public PoolObject(System.Action<PoolObject, bool > unused_callback, GameObject generator_object, PoolComponent component )
    {
        m_UnUsedCallback = unused_callback;

        m_isDestroy = false;

        m_objGenerator = generator_object;

        m_Component = component;

        // 初期化
        m_Component.Setup( this );
    }

    /// <summary>
    /// オブジェクトの使用を開始する
    /// </summary>
    public void StartUse( object initData, Vector3 pos, GameObject parent = null )
    {
        if( IsDestroy() )
        {
            return;
        }

        m_Component.StartUse( initData, pos, parent );
    }

    public void StartUseWorldPos( object initData, Vector3 pos, GameObject parent = null )
    {
        if( IsDestroy() )
        {
            return;
        }

        m_Component.StartUseWorldPos( initData, pos, parent );
    }

    public bool IsUsed()
    {
        return m_Component.IsUsed();
    }

    public bool IsAnimator()
    {
        // Returns true only when an EffectController is attached and reports an animator
        // controller.
        var effect = m_Component.gameObject.GetComponent<EffectController>();
        if( effect != null && effect.IsAnimatorController() )
        {
            return true;
        }

        return false;
    }

    public bool IsLock()
    {
        return m_Component.IsLock();
    }

    public void Lock()
    {
        m_Component.Lock();
    }

    public void UnLock()
    {
        m_Component.UnLock();
    }

    public void ObjectActive( bool active )
    {
        m_Component.ObjectActive( active, -1 );
    }

    public bool IsDestroy()
    {
        return m_isDestroy;
    }

    public GameObject GetGeneratorObject()
    {
        return m_objGenerator;
    }
    
    /// <summary>
    /// 使用終了に
    /// </summary>
    public void UnUsed( bool isDestroy = false )
    {
        if( IsDestroy() )
        {
            return;
        }

        // EndUse runs before the notification, so a component about to be destroyed is already
        // inactive. The callback fires even when the object was not in use.
        m_Component.EndUse();

        // 使用終了の通知
        m_UnUsedCallback( this, isDestroy );
    }

    public void SetPos( Vector3 pos )
    {
        m_Component.transform.SetPos( pos );
    }

    public Vector3 GetPos()
    {
        return m_Component.transform.GetPos();
    }

    public void SetWorldPos( Vector3 pos )
    {
        m_Component.transform.SetWorldPos( pos );
    }

    public Vector3 GetWorldPos()
    {
        return m_Component.transform.GetWorldPos();
    }

    public void SetRenderQueue( int queue )
    {
        m_Component.SetRenderQueue( queue );
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void Destroy()
    {
        // The flag is set first so that later use calls are ignored, and the component reference
        // is cleared after its GameObject is destroyed.
        m_isDestroy = true;

        if( m_Component != null )
        {
            // Destroying the component's GameObject removes it from the scene.
            GameObject.Destroy( m_Component.gameObject );
            m_Component = null;
        }
    }
}
