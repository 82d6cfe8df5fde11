/// <summary>
/// Two cache holders for loaded assets. ResourceOne wraps one object, reports a count of 1 or 0 and
/// ignores the index. ResourceArray keeps its own copy of an array and returns null for an
/// out-of-range index. Both drop their references in OnRelease after the base release runs.
/// </summary>
public class ResourceOne : ResourceObj
{
	private object m_Res;

	public ResourceOne(bool isWWWLoad, ulong uKey, string fileName, object res) : base(isWWWLoad, uKey, fileName)
	{
		m_Res = res;
	}

	public override object GetRes(int nIdx=0)
	{
		return m_Res;
	}

	public override int GetResCount()
	{
		return (m_Res != null) ? 1 : 0;
	}

	protected override void OnRelease()
	{
		base.OnRelease();
		m_Res = null;
	}
}

public class ResourceArray : ResourceObj
{
	private object[] m_ResArray;

	public ResourceArray(bool isWWWLoad, ulong uKey, string fileName, object[] res) : base(isWWWLoad, uKey, fileName)
	{
		int resCount = res.Length;
		m_ResArray = new object[resCount];
		for ( int i=0; i<resCount; ++i ) { m_ResArray[i] = res[i]; }
	}

	public override object GetRes(int nIdx=0)
	{
		return (nIdx >= 0 && nIdx < GetResCount()) ? m_ResArray[nIdx] : null;
	}

	public override int GetResCount()
	{
		return (m_ResArray != null) ? m_ResArray.Length : 0;
	}

	protected override void OnRelease()
	{
		base.OnRelease();
		m_ResArray = null;
	}
}
