/*
 * Shows one guild's MVP block: a title coloured by whether the guild is the viewer's, then a
 * vertical stack of user rows built from the prefab. The background and collider grow to fit the
 * stack. A tap on a row is forwarded to the owner's tap handler with that row.
 */
using System;
using UnityEngine;


//------------------------------------------------------------------------
/// <summary>
/// MVP表示用のやつ.
/// </summary>
//------------------------------------------------------------------------
public class GuildMenuGuildBattleResultMvpInfoListGridItem : GuildMenuGuildBattleResultListGridItem
{
	[SerializeField] private GuildMenuGuildBattleMvpUserInfo			m_prefabUserInfo;
	[SerializeField] private GameObject									m_rootUserInfo;
	[SerializeField] private UILabel									m_lblTitle;
	[SerializeField] private UISprite									m_sprTitleBg;
	[SerializeField] private UISprite									m_sprBg;

	public override void Init( int index, System.Object param, bool reinit = false )
	{
		// A param that is not a GuildMvp yields null, and the next line then throws.
		GuildMvp	data	= param as GuildMvp;

		m_lblTitle.text = data.title;

		// 自ギルドは青、相手ギルドは赤.
		m_sprTitleBg.color =
			( data.trn_guild_id == GuildDataManager.GetTrnGuildId() )
			? new Color32(56, 206, 255, 255)
			: new Color32(244, 92, 85, 255);

		float addPosY = 0;
		for( int n = 0; n < data.user_mvp_list.Count; ++n )
		{
			GuildMenuGuildBattleMvpUserInfo userInfo = Instantiate(m_prefabUserInfo) as GuildMenuGuildBattleMvpUserInfo;
			userInfo.gameObject.SetActive(true);
			userInfo.transform.AttachParent( m_rootUserInfo );
			userInfo.transform.SetPosY(addPosY);
			userInfo.Init( n+1, data.user_mvp_list[n], ClickItemCallback );
			// Each row sits 15 units below the previous one. For example, three rows of height 80
			// land at 0, -95 and -190, leaving addPosY at -285.
			addPosY -= ( userInfo.GetHeight() + 15 );

			// 最後でなければ区切り線を表示.
			userInfo.SetUnderLineEnabled( n != data.user_mvp_list.Count-1 );
		}

		// With the root at y -50, that example gives a background height of 335.
		m_sprBg.height			= Math.Abs((int)(m_rootUserInfo.transform.GetPosY() + addPosY));

		Vector3 sizeChild		= m_boxCollider.size;
		sizeChild.y				= m_sprBg.height+30;
		m_boxCollider.size		= sizeChild;
		Vector3 centerChild		= m_boxCollider.center;
		centerChild.y			= -( sizeChild.y/2 );
		m_boxCollider.center	= centerChild;
	}

	/// <summary>
	/// ユーザー情報タップ時コールバック.
	/// </summary>
	/// <param name="item"></param>
	private void ClickItemCallback( GuildMenuGuildBattleMvpUserInfo item )
	{
		if( tapFunc != null )
		{
			tapFunc( item );
		}
	}
}
