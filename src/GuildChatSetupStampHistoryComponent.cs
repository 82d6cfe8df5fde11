/*
 * Builds one page of recently used stamps. GetDispStampList matches the player's stamp-use history
 * against the first stamp group, capped at CONST_STAMPHISTORY_SPACE_NUM. The result becomes a
 * single GuildChatStampHistoryCenterItem page.
 */
using System.Collections.Generic;

public class GuildChatSetupStampHistoryComponent : GuildChatSetupBaseComponent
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

		//取得したマスタデータをリスト型にする
		var stamp_list = new List<MasterStamp.StampData>( list[0].ToArray() );

		//ユーザが使用したスタンプデータをフィルターをかける
		stamp_list = GetDispStampList(stamp_list);

		// With no matching history, no page is returned, so the loop below never reads from an
		// empty list.
		if (stamp_list.Count <= 0)
			return result;

		//スタンプの表示上限数に合わせて分割
		var pageCount = 1;
		
		// paging
		int index = 0;
		// Only one page is built, because GetDispStampList already caps the list at the page
		// capacity.
		for( var i=0; i<pageCount; ++i )
		{
			//まずは表示上限分だけ格納
			var stampList = new List<MasterStamp.StampData>();
			for( var j=0; j<GuildDataManager.CONST_STAMPHISTORY_SPACE_NUM; ++j )
			{
				stampList.Add( stamp_list[index] );
				index += 1;
				if( index >= stamp_list.Count )
				{
					break;
				}
			}
			if( stampList.Count <= 0 )
			{
				break;
			}

			var data = new GuildChatStampHistoryCenterItem.InitData( i , stampList , callback );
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
	#region ユーザが過去に使用したスタンプをフィルターする処理
	public List < MasterStamp.StampData> GetDispStampList(List<MasterStamp.StampData> list)
	{
		var user = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();

		//ユーザデータから過去に使用したスタンプのデータを取得(スプライトID、最終使用時間)
		Dictionary<string, string> stampHistory;
		stampHistory = user.GetChatStampUseHistory();
		

		var result = new List<MasterStamp.StampData>();

		//ユーザのスタンプ使用データをList型に変換
		List<string> spriteIds = new List<string>(stampHistory.Keys), lastUseTimes = new List<string>( stampHistory.Values );
		// num is the smaller of the history size and the page capacity. For example, 20 history
		// entries with a capacity of 15 give 15.
		int num = System.Math.Min( spriteIds.Count , GuildDataManager.CONST_STAMPHISTORY_SPACE_NUM );
		// The output follows the order in which the history dictionary enumerates its keys, not
		// master order. Keys are compared as sprite ID strings, and history entries with no
		// matching stamp are skipped.
		for (int i = 0; i < spriteIds.Count; i++)
		{
			for (int j = 0; j < list.Count; j++)
			{
				// Returns as soon as num stamps have been collected.
				if (result.Count >= num)
				{
					return result;
				}
                else
				if ( spriteIds[i] == list[j].GetSpriteId().ToString() )
				{
					result.Add(list[j]);
					break;
				}
			}
		}


		return result;
	}
	#endregion
}
