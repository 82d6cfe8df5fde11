/*
 * Splits the phrase array from MasterBattleFixedPhrase.ArraySam into pages of up to eight. Each
 * page becomes GuildChatFixedPhraseCenterItem data that draws one depth level above the parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildChatSetupFixedPhraseComponent : GuildChatSetupBaseComponent
{
	#region 初期化
	public override List<ICenterItem.stCenterItem> GetCenterItems( int parentDepth , ICenterItem prefab , System.Action<uint> callback )
	{
		var result		= new List<ICenterItem.stCenterItem>();
		var arrPhrase	= MasterBattleFixedPhrase.ArraySam();
		// Example: 20 phrases give 19 / 8 + 1 = 3 pages, holding 8, 8 and 4 phrases.
		var pageCount	= (arrPhrase.Length - 1) / GuildChatFixedPhraseCenterItem.CONST_ITEM_MAX + 1;

		// paging
		int nIndex4 = 0;
		for( var i=0; i < pageCount; ++i )
		{
			var lFixedPhrase = new List<MasterBattleFixedPhrase.Data>();
			for( var j=0; j < GuildChatFixedPhraseCenterItem.CONST_ITEM_MAX; ++j )
			{
				if( arrPhrase.Length <= nIndex4 )
				{
					break;
				}
				lFixedPhrase.Add( arrPhrase[ nIndex4 ] );
                nIndex4 += 1;
			}
			// ひとつでも数が足りなかったらここで抜ける
			if( lFixedPhrase.Count <= 0 )
			{
				// Reached only when the phrase array is empty, where the formula still yields one
				// page.
				break;
			}

			var	data = new GuildChatFixedPhraseCenterItem.InitData(
                parentDepth + 1,
				lFixedPhrase,
				callback
			);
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
