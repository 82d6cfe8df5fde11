/*
 * Builds pages from the player's favorite stamps. The comma-separated favorite IDs are matched
 * against the first stamp group of the master and kept in favorite order. The matches are then
 * split into pages of GuildChatCenterItem data that share one callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildChatSetupFaboriteStampComponent : GuildChatSetupBaseComponent
{
	#region 初期化
	public override List<ICenterItem.stCenterItem> GetCenterItems( int parentDepth , ICenterItem prefab , System.Action<uint> callback )
	{
		var result = new List<ICenterItem.stCenterItem>();
		var list = MasterBase<MasterStamp, MasterStamp.GroupData>.ToArray();
		if( list == null || list.Length <= 0 )
		{
			return result;
		}

		// Only the first group of the stamp master is searched.
		var stamp_list = new List<MasterStamp.StampData>( list[0].ToArray() );

		var playerManager = SingletonMonoBehaviour<PlayerManager>.Instance;
		var user = playerManager.GetMyData();
		string ids = user.GetChatStampFaboriteIds();
		// When no favorites are saved, no pages are returned.
		if (ids != null && ids != "")
		{
			string[] spriteIds = ids.Split(',');
			List<MasterStamp.StampData> faboriteList = new List<MasterStamp.StampData>();
			for (int i = 0; i < spriteIds.Length; i++)
			{
				// Each entry must parse as an integer, or int.Parse throws. IDs with no matching
				// stamp are skipped.
				int id = int.Parse(spriteIds[i]);
				for (int j = 0; j < stamp_list.Count; j++)
				{
					if (id == stamp_list[j].mst_stamp_id)
					{
						faboriteList.Add(stamp_list[j]);
						break;
					}
				}
			}

			stamp_list = faboriteList;
		}
		else
		{
			return result;
		}

		// Ceiling division: 17 favorites at 8 per page give 16 / 8 + 1 = 3 pages.
		var pageCount = ( stamp_list.Count - 1 ) / GuildDataManager.CONST_STAMP_SPACE_NUM + 1 ;
		// paging
		int index_or_stamp = 0;
		for( var i=0; i<pageCount; ++i )
		{
			var stampList = new List<MasterStamp.StampData>();
			for( var j=0; j<GuildDataManager.CONST_STAMP_SPACE_NUM; ++j )
			{
				// Handles an empty match list. In that case the page count is still 1, because -1
				// / n is 0 in C#.
				if( stamp_list == null || stamp_list.Count <= 0 )
				{
					break;
				}
				stampList.Add( stamp_list[index_or_stamp] );
				index_or_stamp += 1;
				if( index_or_stamp >= stamp_list.Count )
				{
					break;
				}
			}
			if( stampList.Count <= 0 )
			{
				break;
			}

			var data = new GuildChatCenterItem.InitData( i , stampList , callback );
			var item = new ICenterItem.stCenterItem(
				prefab,
				data,
				i
			);
			result.Add( item );
		}
		return result;
	}
	#endregion
}
