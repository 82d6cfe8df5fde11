/// <summary>
/// Runs a fixed-size pool that hands out uint handles for object references and maps them back to
/// instances. Each HANDLE packs a slot index in its low bits, a reuse counter above them that grows
/// by uTotalNum on every delete, and bit 31 as the in-use flag. The index is read by masking with
/// uTotalNum - 1, which is why Init accepts only a power of two. Free slots form a singly linked
/// list through nNextIdx from nFreeHeadIdx to nTailIdx: CreateHandle pops the head and DeleteHandle
/// appends at the tail. GetInstance and DeleteHandle accept a handle only if it exactly equals the
/// slot's current value, so a stale handle is refused.
/// </summary>
public struct HANDLE
{
    public static uint NULL = 0;	// 無効ハンドル
    public static uint USE = ((uint)1 << 31);	// 使用中

    private uint uState;
    
    public HANDLE( uint uValue )	{ uState = uValue; }
    public static implicit operator HANDLE( uint uValue ) { return new HANDLE( uValue ); }
    public static implicit operator uint( HANDLE handle ) { return handle.uState; }
}

//----------------------------------------------------------------------------
//----------------------------------------------------------------------------
public class Handle<T> where T : class
{
    private class HANDLE_TAG
    {
        public		HANDLE_TAG()
		{
		}

		public		HANDLE		handle		{ get; set; }
        public T instance { get; set; }
        public      int         nNextIdx    { get; set; }
    };

    public	uint	uTotalNum	{ get; private set; }		// 総数
    public	uint	uUseNum		{ get; private set; }		// 使用中数

    public	int		nFreeHeadIdx { get; private set; }		// 未使用の先頭インデックス
    public	int		nHeadIdx	{ get; private set; }		// 開始インデックス
    public	int		nTailIdx	{ get; private set; }		// 終端インデックス           
    
    private HANDLE_TAG[]	m_Tables;

    public void Init(uint uTotalNum)
    {
        Final();

        // Counts how many times total >> 1 can be halved, giving n = floor(log2 total). For 8, n =
        // 3 and 1 << 3 = 8 passes the check; for 6, n = 2, so 4 fails and Init returns with the
        // pool left empty by Final.
        uint u = uTotalNum >> 1;
        int n = 0;
        while (0 < u)
        {
            u >>= 1;
            ++n;
        }

        uint uCheck = (uint)1 << n;
        if (uCheck != uTotalNum) return;

        m_Tables = new HANDLE_TAG[uTotalNum];

        for (uint i = 0; i < uTotalNum; ++i)
        {
            m_Tables[i] = new HANDLE_TAG();
            m_Tables[i].handle = (HANDLE)i;
            m_Tables[i].nNextIdx = (int)(i + 1);
        }
        // The last slot ends the free list, so at the start every slot is free in index order.
        m_Tables[uTotalNum - 1].nNextIdx = -1;


        this.uTotalNum = uTotalNum;
        this.uUseNum = 0;

        this.nFreeHeadIdx = 0;
        this.nHeadIdx = 0;
        this.nTailIdx = (int)this.uTotalNum - 1;
    }

    public void	Final()
	{
        m_Tables = null;

        uTotalNum = 0;
        uUseNum   = 0;
        
        nFreeHeadIdx = -1;
        nHeadIdx    = -1;
        nTailIdx    = -1;
	}

    public HANDLE CreateHandle( T refInst )
    {
        if (refInst == null) return HANDLE.NULL;

        if (uUseNum >= uTotalNum) return HANDLE.NULL;

        ++uUseNum;

        // nFreeHeadIdx is the head of the free list; taking a slot pops it from that list.
        HANDLE_TAG t = m_Tables[nFreeHeadIdx];
        if (-1 == nHeadIdx || nFreeHeadIdx < nHeadIdx) nHeadIdx = nFreeHeadIdx;
        nFreeHeadIdx = t.nNextIdx;
        if (-1 == nFreeHeadIdx) nTailIdx = -1;

        t.handle    |= HANDLE.USE;
        t.instance = refInst;

        return t.handle;
    }

    public void DeleteHandle( HANDLE handle )
    {
        if (HANDLE.NULL == handle) return;
        
        int nIdx = GetHandleToIndex(handle);
        HANDLE_TAG t = m_Tables[nIdx];
 
        if (0 == ((uint)t.handle & HANDLE.USE) || (uint)t.handle != (uint)handle) return;

        // This must run while the slot still has its USE bit, because GetNextIdx returns -1 for a
        // slot that is not in use. It moves the start index on to the next used slot.
        if (nHeadIdx == nIdx) nHeadIdx = GetNextIdx(nIdx);

        // 強制ハンドル解除
        t.handle    &= ~HANDLE.USE;
        // Adding uTotalNum bumps the reuse counter without touching the index bits. With 8 slots,
        // slot 3's first handle 0x80000003 becomes 11, and the next CreateHandle there returns
        // 0x8000000B, which the old handle no longer matches. A carry into bit 31 is cleared so
        // that a freed slot never reads as in use.
        t.handle    += uTotalNum;
		if( 0 != ((uint)t.handle & HANDLE.USE) ) t.handle    &= ~HANDLE.USE;
        t.nNextIdx = -1;

        // 未使用接続
        if (-1 == nTailIdx)
        {
            nFreeHeadIdx = nIdx;
            nTailIdx = nIdx;
        }
        else
        {
            m_Tables[nTailIdx].nNextIdx = nIdx;
            nTailIdx = nIdx;
        }

        --uUseNum;
    }

    public T GetInstance(HANDLE handle)
    {
        int nIdx = GetHandleToIndex(handle);
        HANDLE_TAG t = m_Tables[nIdx];

        if (0 != ((uint)t.handle & HANDLE.USE) && (uint)t.handle == (uint)handle) return t.instance; 

        return null;
    }

    public T GetIdxToInstacne(int nIdx)
    {
        if (nIdx < 0 || nIdx >= uTotalNum ) return null;

        HANDLE_TAG t = m_Tables[nIdx];

        if (0 != ((uint)t.handle & HANDLE.USE))
        {
            return t.instance;
        }

        return null;
    }

    public HANDLE GetIdxToHandle(int nIdx)
    {
        if (nIdx < 0 || nIdx >= uTotalNum) return HANDLE.NULL;

        HANDLE_TAG t = m_Tables[nIdx];

        return t.handle;
    }

    public int GetNextIdx(int nIdx)
    {
        if (nIdx < 0 || nIdx >= uTotalNum) return -1;

        HANDLE_TAG t = m_Tables[nIdx];

        int nNextIdx = -1;
        if (0 != ((uint)t.handle & HANDLE.USE))
        {
            for (int i = nIdx + 1; i < uTotalNum; ++i)
            {
                if (0 != ((uint)m_Tables[i].handle & HANDLE.USE)) { nNextIdx = i; break; }
            }
        }
        return nNextIdx;
    }

    private int GetHandleToIndex(HANDLE handle)
    {
        uint uMask = (uTotalNum - 1);
		return (int)((uint)handle & uMask);
	}

}
