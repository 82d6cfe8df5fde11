/*
 * Value type carrying one reward entry, whose constructor fills every field and defaults slotCd to
 * 0 when it is omitted.
 */
using UnityEngine;

public struct stResultReward {
		public int id;
		public int cd;
		public int rarity;
		public int count;
		public int newFlag;
		public object extra;
		public int slotCd;
		
		public stResultReward( int id, int cd, int rarity, int count, int newFlag, object extra, int slotCd = 0 ) {
				this.id = id;
				this.cd = cd;
				this.rarity = rarity;
				this.count = count;
				this.newFlag = newFlag;
				this.extra = extra;
				this.slotCd = slotCd;
		}
}
