/*
 * Result-list item that only sets its one label to the localized MVP tag text, fetched by key;
 * index and param are ignored.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------
/// <summary>
/// MVPタグ表示用.
/// </summary>
//------------------------------------------------------------------------
public class GuildMenuGuildBattleResultMvpBarListGridItem : GuildMenuGuildBattleResultListGridItem
{
	[SerializeField] private UILabel							m_lbl;

	public override void Init( int index, System.Object param, bool reinit = false )
	{
		m_lbl.text				= TextGetter.Get("Guild_Battle_Result_Mvp_Tag");
	}
}
