/*
 * Base component for pooled objects. While idle, the object is inactive and parented under the
 * generator object. StartUse and StartUseWorldPos reparent it, place it and activate it, then call
 * OnStartUse; EndUse reverses this and calls OnEndUse. Setup must run first, since it stores the
 * owning PoolObject.
 */
using UnityEngine;

public class PoolComponent : MonoBehaviour
{
    // Unused、Destroyを抑止
    private bool m_isLock;
    // 使用された
    private bool m_isUsed;

    private float m_fLifTime;

    private PoolObject m_PoolObject;
    
    void Awake()
    {

    }

	// Use this for initialization
	void Start ()
	{
	}

    void Update()
    {
        _Update();
    }

    protected virtual void _Update()
    {
    }

    public void Setup( PoolObject pool_obj )
    {
        gameObject.SetActive( false );

        m_PoolObject = pool_obj;

        transform.AttachParent( m_PoolObject.GetGeneratorObject() );
    }

    public void StartUse( object initData, Vector3 pos, GameObject parent )
    {
        _StartUseWorldPos( false , initData, pos, parent );
    }

    public void StartUseWorldPos( object initData, Vector3 pos, GameObject parent )
    {
        _StartUseWorldPos( true, initData, pos, parent );
    }

    void _StartUseWorldPos( bool isWorldPos, object initData, Vector3 pos, GameObject parent )
    {
        m_isUsed = true;
    
        // A null parent returns the object to the generator object.
        transform.AttachParent( ( parent == null ) ? m_PoolObject.GetGeneratorObject() : parent );
    
        if( isWorldPos )
        {
            transform.SetWorldPos( pos );
        }
        else
        {
            transform.SetPos( pos );
        }
        // The object is activated only after it is placed, so it appears at its new position, and
        // OnStartUse runs while it is active.
        gameObject.SetActive( true );

        OnStartUse( initData );
    }

    protected virtual void OnStartUse( object initData )
    {
    }

    public void EndUse()
    {
        // A repeated EndUse does nothing, so OnEndUse runs once per use.
        if( !m_isUsed )
        {
            return;
        }

        // 使用中フラグ
        m_isUsed = false;

        // 非表示に
        gameObject.SetActive( false );

        // 生成者へ
        transform.AttachParent( m_PoolObject.GetGeneratorObject() );

        OnEndUse();
    }

    protected virtual void OnEndUse()
    {
    }

    public bool IsUsed()
    {
        return m_isUsed;
    }

    public bool IsLock()
    {
        return m_isLock;
    }

    public void Lock()
    {
        m_isLock = true;
    }
    
    public void UnLock()
    {
        m_isLock = false;
    }

    /// <summary>
    /// Clears the used flag only, without deactivating or reparenting the object.
    /// </summary>
    protected void UnUsed()
    {
        m_isUsed = false;
    }

    public virtual void SetRenderQueue( int queue )
    {
    }

    public virtual void ObjectActive( bool active, int index = -1 )
    {
    }
}
