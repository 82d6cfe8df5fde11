/*
 * Holds one int, float, double and string for debug lists, and its Sort returns 0 for every input.
 */
using UnityEngine;

public class ListDebugData : Sortable<ListDebugData>
{
	public int i;
	public float f;
	public double d;
	public string s;

	public ListDebugData()
	{
	}

	public ListDebugData(int i, float f, double d, string s)
	{
		this.i = i;
		this.f = f;
		this.d = d;
		this.s = s;
	}

	public override int Sort(int result, ListDebugData data)
	{
		return 0;
	}

	public string ToString()
	{
		return "i->" + i + "  f->" + f + "  d->" + d + "  s->" + s;
	}
}
