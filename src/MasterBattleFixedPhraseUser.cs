/*
 * Loads a second phrase table from a JSON array, keyed by phrase id as a string; its Data type is
 * what ArraySam in MasterBattleFixedPhrase receives from the player's data.
 */
using System.Collections.Generic;



public class MasterBattleFixedPhraseUser : MasterBase<MasterBattleFixedPhraseUser, MasterBattleFixedPhraseUser.Data>
{
	public MasterBattleFixedPhraseUser() {}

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
			// Missing keys fall back to -1 and an empty message; since every entry without
			// phrase_id is keyed "-1", a second such entry makes Add throw.
			mst_phrase_id = ( dic.ContainsKey( "phrase_id" ) ) ?
				DataGetter.GetDictData<int>( dic, "phrase_id" ) : -1;

			message = ( dic.ContainsKey( "message" ) ) ?
				DataGetter.GetDictData<string>( dic, "message" ) : string.Empty;
		}

		public void SetMessage( string s_message )
		{
			message = s_message;
		}
	}
}
