/*
 * Center item that unpacks a Hashtable of party data and callbacks, forwards them to its
 * UnitPartyEditUnit and keeps the party in param.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyEditCenterItem : ICenterItem
{
	[SerializeField]
	private UnitPartyEditUnit m_unitPartyEditUnit = null;

	public UserParty param { get; set; }

	/// <summary>
	/// param must be a Hashtable. A missing key, or a value of another type, gives null for that
	/// entry, and the optional setunit action is wired only when its key is present.
	/// </summary>
	protected override IEnumerator Init(int index, object param)
	{
		Hashtable ht = param as Hashtable;
		UserParty party = ht["party"] as UserParty;
		Action<bool> action = ht["action"] as Action<bool>;
		Action<object> detail = ht["detail"] as Action<object>;
		Action<int, bool> callback = ht["callback"] as Action<int, bool>;
		Action changed = ht["changed"] as Action;
		Action autoedit = ht["autoedit"] as Action;
		Action<UnitPartyWallUnit> selectUnit = ht["selectUnit"] as Action<UnitPartyWallUnit>;
		m_unitPartyEditUnit.Init(party, action, detail, callback, changed, autoedit, selectUnit);
		this.param = party;
		if (ht.ContainsKey("setunit"))
		{
			Action setUnit = ht["setunit"] as Action;
			m_unitPartyEditUnit.m_wall.SetOnSetUnit(setUnit);
		}
		yield return null;
	}

	public UnitPartyEditUnit GetEditUnit()
	{
		return m_unitPartyEditUnit;
	}
}
