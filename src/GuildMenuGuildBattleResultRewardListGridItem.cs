/*
 * Lists battle reward entries under a localized title. It stacks one prefab instance per present
 * downward and sizes the background and collider to fit the stack.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;


public class GuildMenuGuildBattleResultRewardListGridItem : GuildMenuGuildBattleResultListGridItem
{
	[StructLayout( LayoutKind.Sequential, Size = 1 )]
	public struct InitData
	{
		public InitData(
			List<PresentList>	inPresentList
		)
		{
			present_list		= inPresentList;
		}
		public List<PresentList>	present_list	{ get; private set; }
	}

	[SerializeField] private GuildBattleResultRewardItem		m_prefabReward;
	[SerializeField] private UISprite							m_sprBg;	//!< サイズ変更用背景
	[SerializeField] private UILabel							m_lblTitle;	//!< タイトル

	public override void Init( int index, System.Object param, bool reinit = false )
	{
		InitData		init_data	= (InitData)param;
		List<PresentList> present_list = init_data.present_list;

		m_lblTitle.text	= TextGetter.Get("Guild_Battle_Result_RewardItem_Title");

		// Rows start 50 units below the title. An empty list skips the loop, so the height is just
		// that offset.
		float		addPosY		= m_lblTitle.transform.GetPosY()-50;
		int			max_index	= present_list.Count-1;
		for(int n = 0; n <= max_index; ++n )
		{
			GuildBattleResultRewardItem item = Instantiate(m_prefabReward) as GuildBattleResultRewardItem;
			item.transform.AttachParent( base.gameObject );
			item.transform.SetPosY(addPosY);
			item.Init( present_list[n] );
			addPosY			-= item.GetHeight();
			item.SetUnderLineDisp( n < (max_index) );	// 最後以外は下線表示.
		}

		// For example, a title at y -20 and two rows of 60 put the rows at -70 and -130 and leave
		// addPosY at -190. The background and collider height are then 190, and the collider
		// centre is -95.
		addPosY				= Mathf.Abs(addPosY);
		m_sprBg.height		= (int)(addPosY);

		Vector2	sizeChild	= m_boxCollider.size;
		sizeChild.y			= (int)(addPosY);
		m_boxCollider.size	= sizeChild;
		Vector3 centerChild	= m_boxCollider.center;
		centerChild.y		= -( sizeChild.y/2 );
		m_boxCollider.center= centerChild;
	}
} // class.
