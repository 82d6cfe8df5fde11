/*
 * Owns a list of PoolObjects built from one prefab. GetUseObject returns the first entry that is
 * neither used nor locked; otherwise it instantiates a new one and adds it, so the pool only
 * shrinks through destruction. AllUnUse ends the use of every used entry, and with isDestroy the
 * callback also destroys and removes each one. OnDestroy destroys all remaining entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PoolGenerator : MonoBehaviour
{
    // チップ複製用
    [SerializeField]
    private PoolComponent m_prefab;
    
    // オブジェクトプール
    private List<PoolObject> m_lObjs;

    void Awake()
    {
        m_lObjs = new List<PoolObject>();
    }

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
    }

    void OnDestroy()
    {
        if( m_lObjs != null )
        {
            // The loop runs backward because OnDestroyObject removes entries from the list.
            for( int i = m_lObjs.Count - 1; i >= 0; --i )
            {
                OnDestroyObject( m_lObjs[ i ] );
            }

            m_lObjs.Clear();
            m_lObjs = null;
        }
    }

    /// <summary>
    /// 使用していないオブジェクトを返す
    /// </summary>
    public PoolObject GetUseObject()
    {
        for( int i = 0; i < m_lObjs.Count; ++i )
        {
            var obj = m_lObjs[ i ];
            if( !obj.IsUsed() && !obj.IsLock() )
            {
                return obj;
            }
        }

        // The PoolObject constructor runs Setup, so the new object starts inactive and not in use.
        // Until the caller calls StartUse, later calls return this same object.
        var component = OokamiManager.WrapToInstantiate( m_prefab ) as PoolComponent;
        var pool_obj = new PoolObject( UnUsedCallback, gameObject, component );
        m_lObjs.Add( pool_obj );

        return pool_obj;
    }

    /// <summary>
    /// 全てを非使用に
    /// </summary>
    /// <param name="isDestroy"></param>
    public void AllUnUse( bool isDestroy = false )
    {
        // The loop runs backward because destroying an entry removes it from the list.
        for( int i = m_lObjs.Count - 1; i >= 0; --i )
        {
            var obj = m_lObjs[ i ];
            if( obj.IsUsed() )
            {
                obj.UnUsed( isDestroy );
            }
        }
    }

    /// <summary>
    /// PoolObject.UnUsed calls this after EndUse. Entries are removed only when isDestroy is set.
    /// </summary>
    void UnUsedCallback( PoolObject obj, bool isDestroy )
    {
        if( isDestroy )
        {
            OnDestroyObject( obj );
        }
    }

    void OnDestroyObject( PoolObject obj )
    {
        // Objects that are not in this pool are ignored.
        if( m_lObjs.Contains( obj ) )
        {
            obj.Destroy();
            m_lObjs.Remove( obj );
            obj = null;
        }
    }

    public int GetCount()
    {
        return m_lObjs.Count;
    }

    public PoolObject GetPoolObject( int idx )
    {
        // An index outside the list returns null.
        return m_lObjs.Count > idx && 0 <= idx ? m_lObjs[ idx ]: null;
    }
}
