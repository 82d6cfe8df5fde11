/*
 * Runs a table of states, each a StateObject holding enter, per-frame and exit callbacks.
 * ChangeState only records the requested state, and Main performs the switch on its next call: it
 * runs the old state's exit callback, then the new state's enter callback. Main runs the current
 * state's per-frame callback only when no further change is pending. A string-keyed cache lets
 * states hand data to each other; Init creates it, so Init must come before any cache call.
 */
using System;
using System.Collections.Generic;

//----------------------------------------------------------------------------
//
//----------------------------------------------------------------------------
// StateObject
//----------------------------------------------------------------------------
public class StateObject
{
	public	int 	m_nState	{ get; private set; }

    public	Action		 	m_Constractor	{ get; private set; }
	public	Action<float> 	m_Main			{ get; private set; }
    public	Action		 	m_Destoractor	{ get; private set; }

	/// <summary>
	/// Null callbacks are replaced with no-op methods, so the controller can invoke all three
	/// without null checks.
	/// </summary>
	public	StateObject( int state, System.Action ctor = null, System.Action<float> main = null, System.Action dtor = null )
	{
		m_nState		= state;
		m_Constractor	= ( null != ctor ) ? ctor : NullFuncCtor;
		m_Main			= ( null != main ) ? main : NullFuncMain;
		m_Destoractor	= ( null != dtor ) ? dtor : NullFuncDtor;
    }

	private	static	void	NullFuncCtor			()				{}
	private	static	void	NullFuncMain			( float deltaTime )	{}
	private	static	void	NullFuncDtor			()				{}
}

//----------------------------------------------------------------------------
// StateController
//----------------------------------------------------------------------------
public class StateController
{
	/// <summary>
	/// The dummy state (number -1) fills both the current and previous slots until the first
	/// switch, so Main's first transition calls its empty exit callback.
	/// </summary>
	public	StateController()
	{
		m_DummyState	= new StateObject( -1, DummyStateCtor, DummyStateMain, DummyStateDtor );

		m_NewState		= null;
		m_PrevState		= m_DummyState;
		m_NowState		= m_DummyState;
		
		m_StateArray	= null;

	    m_dicCacheData  = null;
        m_uStatus = 0x0;
    }
	
	public void		Init			( StateObject[] states, int start_state = 0 )
	{
        m_dicCacheData = new Dictionary<string, object>();
		m_StateArray = states;

        // Only queues the start state; its enter callback runs on the first Main call.
        ChangeState (start_state);
    }
	
	public void		SetCacheData	( string key, object data)
	{
		if ( !IsCacheData( key ) )
		{
			m_dicCacheData.Add( key, data );
		}
		else
		{
			m_dicCacheData[ key] = data;
		}
	}
	
	/// <summary>
	/// Removes the entry by default, so a second read of the same key returns null unless deleteFlg
	/// was false.
	/// </summary>
	public object	GetCacheData	( string key, bool deleteFlg = true )
	{
		if ( !IsCacheData( key ) )	return null;
		object	data = m_dicCacheData[ key];
		if ( deleteFlg )			m_dicCacheData.Remove( key );
		return	data;
	}
	
	public bool		IsCacheData		( string key )
	{
		return	m_dicCacheData.ContainsKey( key );
	}
	
	public void		ReleaseAllCacheData()
	{
		m_dicCacheData.Clear();
	}
    
    public bool		IsEnabled( int state = 0 )
    {
        return m_StateArray != null && ( 0 <= state && m_StateArray.Length > state );
    }
    
    public int      GetState()
    {
        return m_NowState.m_nState;
    }
    
    public int      GetPrevState()
    {
        return m_PrevState.m_nState;
    }
    
    public int      GetCount()
    {
        return (m_StateArray == null) ? 0 : m_StateArray.Length;
    }
    
    
    public bool		IsRetryMain()
    {
        return Util.IsBit( m_uStatus, (uint)eStatus.DoRetry );
    }
    
    public void		OnRetryMain()
    {
        Util.SetBit( ref m_uStatus, (uint)eStatus.DoRetry );
    }

    public void     ChangeState( int state, bool isStateCheck = false )
    {
		// Numbers outside the table are ignored silently. With isStateCheck, asking for the
		// current state returns without touching any pending request.
		if ( IsEnabled( state ) )
		{
			if ( isStateCheck )
			{
				if ( state == GetState() ) return;
			}
	
            m_NewState = m_StateArray[state];
		}
    }

    public void     Main( float deltaTime )
    {
        // A callback that calls OnRetryMain makes this loop run again within the same call,
        // passing the same deltaTime.
        do
        {
            // Retry回数リセット
            Util.ResetBit( ref m_uStatus, (uint)eStatus.DoRetry );

            // state change
            if (m_NewState != null)
            {
                m_NowState.m_Destoractor();         // state終了コール

                m_PrevState = m_NowState;
                m_NowState = m_NewState;
                m_NewState = null;

                m_NowState.m_Constractor();         // state開始コール
            }


            // state main
            if (m_NewState == null)
            {
                // If an enter callback called ChangeState, this pass skips the per-frame callback,
                // and the newer switch waits for the next pass or the next Main call.
                m_NowState.m_Main( deltaTime );		// state処理コール

            }

        } while ( Util.IsBit( m_uStatus, (uint)eStatus.DoRetry ) );


    }

	private static void		DummyStateCtor	()					{}
	private static void		DummyStateMain	( float deltaTime )	{}
	private static void		DummyStateDtor	()					{}

    private StateObject	m_DummyState;	// 暫定用ステート

    private	StateObject		m_PrevState;
    private	StateObject		m_NewState;
    private	StateObject		m_NowState;

    
    private	StateObject[]	m_StateArray;

    private Dictionary<string, object> m_dicCacheData = null;

    enum eStatus
    {
        None    = 0,

        DoRetry = 0x1,
    }
	
	private uint	m_uStatus;

}
