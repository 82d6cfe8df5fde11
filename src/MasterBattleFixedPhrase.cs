/*
 * Loads the battle fixed phrase table from the file "battleFixedPhrase" and lets ArraySam overlay
 * the player's own phrase texts onto it.
 */
using System.Collections.Generic;

public class MasterBattleFixedPhrase : MasterBase<MasterBattleFixedPhrase, MasterBattleFixedPhrase.Data>
{
	public MasterBattleFixedPhrase() {}

	public static void Create()
	{
		Create( "battleFixedPhrase" );
	}

	protected override string makeFullPath( string fileName )
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

	protected override bool onParse( string json )
	{
		List<object> dicList = MiniJSON.Json.Deserialize( json ) as List<object>;

		for( int i = 0; i < dicList.Count; ++i )
		{
			Dictionary<string, object> dic = dicList[i] as Dictionary<string, object>;

			Data data = new Data( dic );

			m_Dic.Add( data.mst_phrase_id.ToString(), data );
		}

		return true;
	}

	public class Data
	{
		public int mst_phrase_id { get; private set; }

		public string message { get; private set; }

		public Data( Dictionary<string, object> dic )
		{
			// Source keys are "phrase_id" and "phrase", not the property names.
			mst_phrase_id = DataGetter.GetDictData<int>( dic, "phrase_id" );

			message = DataGetter.GetDictData<string>( dic, "phrase" );
		}

		public void SetMessage( string s_message )
		{
			message = s_message;
		}
	}
	
	public static Data[] ArraySam() {
		
		// ToArray copies references to the stored Data objects, so SetMessage below also changes
		// what Get returns later.
		Data[] master = ToArray ();
		
		MyUserData myUserData = PlayerManager.Instance.GetMyData ();
		
		List<MasterBattleFixedPhraseUser.Data> listUser = myUserData.GetUserFixedPhrase ();
		
		if (listUser == null || master == null) {
			return master;
		}

		for (var i = 0; i < listUser.Count; i++) {
			for (var j = 0; j < master.Length; j++) {
				// User entries with a null message leave the table text alone; for a user entry
				// with id 3 and text "Go", the first table entry with id 3 gets "Go" and the inner
				// loop stops.
				if (listUser[i].message != null && master[j].mst_phrase_id == listUser[i].mst_phrase_id ) {
					master[j].SetMessage (listUser[i].message );
					break;
				}
			}
		}
		
		return master;
	}
}
