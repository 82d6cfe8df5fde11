/*
 * Holds raid parameters for one arcana entry: id, turn and attack, defence and HP effects. Each
 * key is optional and a missing one leaves its value at 0; the setter later overwrites all five.
 */
using System.Collections.Generic;

//レイド用パラメータ情報クラス
public class UserAbilityStatusListData
{
	//奥義ID
	public int mstArcanaId{ get; private set; }
	//ターン
	public int turn{ get; private set; }
	//攻撃力
	public int atkEffect{ get; private set; }
	//防御力
	public int defEffect{ get; private set; }
	//HP
	public int hpEffect{ get; private set; }

    //コンストラクタ
	public UserAbilityStatusListData( Dictionary<string, object> dic )
	{
		if ( dic.ContainsKey( "mst_arcana_id") )
		{
			this.mstArcanaId = DataGetter.GetDictDataIntZ( dic, "mst_arcana_id");
		}

		if ( dic.ContainsKey( "turn") )
		{
			this.turn = DataGetter.GetDictDataIntZ( dic, "turn");
		}

		if ( dic.ContainsKey( "atk_effect") )
		{
			this.atkEffect = DataGetter.GetDictDataIntZ( dic, "atk_effect");
		}
		if ( dic.ContainsKey( "def_effect") )
		{
			this.defEffect = DataGetter.GetDictDataIntZ( dic, "def_effect");
		}
		if ( dic.ContainsKey( "hp_effect") )
		{
			this.hpEffect = DataGetter.GetDictDataIntZ( dic, "hp_effect");
		}

	}

	//データのセッター  ※生成時に呼ぶ
	public void SetUserAbilityStatusListData( int in_mstArcanaId, int in_turn, int in_atkEffect, int in_defEffect, int in_hpEffect)
	{
		// All five values are replaced together, discarding whatever the constructor read,
		// including ones it left at 0.
		mstArcanaId = in_mstArcanaId;
		turn = in_turn;
		atkEffect = in_atkEffect;
		defEffect = in_defEffect;
		hpEffect = in_hpEffect;

	}
}
