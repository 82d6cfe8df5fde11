/*
 * Splits the first group of the stamp master into pages of GuildDataManager.CONST_STAMP_SPACE_NUM
 * stamps. Each page becomes GuildChatCenterItem data with its page number as the index and the
 * shared callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildChatSetupStampComponent : GuildChatSetupBaseComponent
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

		var stamp_list = new List<MasterStamp.StampData>( list[0].ToArray() );

        // Ceiling division: 17 stamps at 8 per page give 16 / 8 + 1 = 3 pages, and the last page
        // holds one stamp.
        var pageCount = ( stamp_list.Count - 1 ) / GuildDataManager.CONST_STAMP_SPACE_NUM + 1 ;
		// paging
		int index = 0;
		for( var i=0; i<pageCount; ++i )
		{
			var stampList = new List<MasterStamp.StampData>();
			for( var j=0; j<GuildDataManager.CONST_STAMP_SPACE_NUM; ++j )
			{
				stampList.Add( stamp_list[index] );
				index += 1;
				// Filling stops once the list runs out, so only the last page can be short.
				if( index >= stamp_list.Count )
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
