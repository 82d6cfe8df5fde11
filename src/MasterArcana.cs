/*
 * Holds the arcana master and the lookups the guild battle UI and damage code make on it. onParse
 * turns a JSON array into Data objects, each stored in m_Dic under its mst_arcana_id text. Static
 * helpers map eTypeCd to sprite names, one-character labels and damage kinds and back again. Other
 * helpers pick slot icons from two tables, indexing rows by unit shot type and columns by whether
 * atk_count makes the arcana multi-hit. Data parses one row and tests the arcana_status and
 * target_status bit masks. It forwards to the static mappers and works out GP cost, which is
 * halved when the using unit's type matches the arcana's main or sub shot type.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/*==============================================================*/
// @brief		アルカナマスタ管理クラス.
/*==============================================================*/

/**********************************************/
// クラス定義.
/**********************************************/
public class MasterArcana : MasterBase<MasterArcana, MasterArcana.Data>
{
    //	コンストラクタ.
    public MasterArcana(){}

    /// <summary>
    /// Values count up from None = 0, so Attack is 1, Special 5, Secret 9 and Num 10. The
    /// constructor casts arcana_type_cd from the master straight to this type, so master codes must
    /// use these numbers.
    /// </summary>
    public enum eTypeCd{
        None = 0,

        Attack,		// 攻撃
        Defence,	// 防御
        Cure,		// 治癒
        Evil,		// 邪悪
        Special,	// 特殊

        UnSet,	    // 未使用
        UnSet2,	    // 未使用
        UnSet3,	    // 未使用
        Secret,	    // 秘匿

        Num,
    }

    // 効果エリア種別（MST_ARCANA_TARGETとは違う）
    public enum eEffectAreaType{
        /// <summary>
        /// Simple (0) and Multiple (1) are used directly as the column index into both slot sprite
        /// tables.
        /// </summary>
        Simple = 0,	    // 単体
        Multiple,	    // 複数

        Num
    }

    // UnitPositionクラスの
    static private readonly string[][] READ_ONLY_SLOT_SPRITE_NAME_TBL = new string[][]
	{
		//------------------------------------------------------
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },	// アルカナ非装備
		new string[]{  "guildbattle_icon_solostrike01",       "guildbattle_icon_multistrike01" },	// 近距離
		new string[]{  "guildbattle_icon_solotechnical01",    "guildbattle_icon_multitechnical01" },// 遠距離［精密］
		new string[]{  "guildbattle_icon_solorange01",        "guildbattle_icon_multirange01" },	// 遠距離［貫通］
		new string[]{  "guildbattle_icon_soloheal01",         "guildbattle_icon_multiheal01" },		// サポート
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_solosecret01",       "guildbattle_icon_multisecret01" },	// シークレット
	};

    // UnitPositionクラスの
    static private readonly string[][] READ_ONLY_SUB_SLOT_SPRITE_NAME_TBL = new string[][]
	{
		//------------------------------------------------------
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },	// アルカナ非装備
		new string[]{  "guildbattle_icon_solostrike02",       "guildbattle_icon_multistrike02" },	// 近距離
		new string[]{  "guildbattle_icon_solotechnical02",    "guildbattle_icon_multitechnical02" },// 遠距離［精密］
		new string[]{  "guildbattle_icon_solorange02",        "guildbattle_icon_multirange02" },	// 遠距離［貫通］
		new string[]{  "guildbattle_icon_soloheal02",         "guildbattle_icon_multiheal02" },		// サポート
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_skillempty01",       "guildbattle_icon_skillempty01" },
		new string[]{  "guildbattle_icon_solosecret01",       "guildbattle_icon_multisecret01" },	// シークレット
	};
	

	/**
	* @override
	* @brief マスタデータのファイルフルパスを返す(一部オーバーライド)
	*/
	protected override string makeFullPath( string fileName ) {
		// Same path rule as the other masters: the file name is appended to the master data path
		// with no separator added.
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}

    /*==============================================================*/
    /**
     * @override
     * @brief Json からのパース処理
     */
    /*==============================================================*/
    protected override bool onParse( string json )
    {
        // 汎用リストで取得
        List<System.Object> masters = MiniJSON.Json.Deserialize( json ) as List<System.Object>;

        for ( int j = 0; j < masters.Count; j++ )
        {
            // dictで取得
            Dictionary<string, System.Object> dic = masters[j] as Dictionary<string, System.Object>;
            // Each element must be a JSON object, because Data reads its fields from the
            // dictionary cast here.
            Data data = new Data( dic );

            // Entries are keyed by mst_arcana_id as a string, for example "305" for id 305.
            m_Dic.Add( data.mst_arcana_id.ToString(), data);
        }

        return true;
    }

    /*==============================================================*/
    /**
     * @brief アルカナ種類から スプライト名を取得する
     * @param		arcana_type_cd		設定したいアルカナ種別コード.
     * @retval		スプライト名の名前をstringで返す.
     */
    /*==============================================================*/
    public static string GetArcanaTypeCdToSpriteName( eTypeCd arcana_type_cd )
    {
        // Evil, UnSet2, UnSet3, Secret, None and Num have no case and fall through to
        // string.Empty. UnSet returns a button base sprite rather than an icon.
        switch( arcana_type_cd ){

        case eTypeCd.Attack: 	return "guildbattle_icon_attack01";
        case eTypeCd.Defence:	return "guildbattle_icon_assist01";
        case eTypeCd.Cure:		return "guildbattle_icon_cure01";
        case eTypeCd.Special:	return "guildbattle_icon_special01";
        case eTypeCd.UnSet:	    return "guildbattle_other_gpbtnbase03";

        }

        return string.Empty;
    }

    public static string GetTypeCdToText( eTypeCd arcana_type_cd )
    {
        // Only the five main combat types get a one-character label; every other code yields an
        // empty string.
        switch( arcana_type_cd ){
        case eTypeCd.Attack: 	return "攻";
        case eTypeCd.Defence:	return "防";
        case eTypeCd.Cure:		return "治";
        case eTypeCd.Evil:		return "邪";
        case eTypeCd.Special:	return "特";
        }
        
        return string.Empty;
    }

    // アルカナ種別コードから ダメージ計算用のダメージ種別を取得
    public static GuildBattleConst.eDamageKind GetArcanaTypeCdToDamageKind( eTypeCd inTypeCd )
    {
        // Five arcana types each map to one damage kind. The method below is its exact inverse for
        // these five, so Evil goes to ArcanaEvil and back to Evil, while any other input maps to
        // None on either side.
        switch (inTypeCd)
        {
        case eTypeCd.Attack: return GuildBattleConst.eDamageKind.ArcanaAttack;
        case eTypeCd.Defence: return GuildBattleConst.eDamageKind.ArcanaDefence;
        case eTypeCd.Cure: return GuildBattleConst.eDamageKind.ArcanaCure;
        case eTypeCd.Evil: return GuildBattleConst.eDamageKind.ArcanaEvil;
        case eTypeCd.Special: return GuildBattleConst.eDamageKind.ArcanaSpecial;
        }

        return GuildBattleConst.eDamageKind.None;
    }

    // ダメージ計算用のダメージ種別から アルカナ種別を取得
    public static eTypeCd GetDamageKindToArcanaTypeCd( GuildBattleConst.eDamageKind kind )
    {
        switch (kind)
        {
        case GuildBattleConst.eDamageKind.ArcanaAttack: return eTypeCd.Attack;
        case GuildBattleConst.eDamageKind.ArcanaDefence: return eTypeCd.Defence;
        case GuildBattleConst.eDamageKind.ArcanaCure: return eTypeCd.Cure;
        case GuildBattleConst.eDamageKind.ArcanaEvil: return eTypeCd.Evil;
        case GuildBattleConst.eDamageKind.ArcanaSpecial: return eTypeCd.Special;
        }

        return eTypeCd.None;
    }

    /*==============================================================*/
    /**
     * @brief UI表示用の UnitPositionクラスの シンボルスプライト名取得
     * @param		data		アルカナマスターデータ.
     * @retval		スプライト名の名前をstringで返す.
     */
    /*==============================================================*/
    public static string GetSlotSpriteName( Data data )
    {
        // アルカナ非装備時は0に情報を格納
        if ( data == null )
        {
            // A null argument means no arcana is equipped, which always uses row 0, column 0.
            return READ_ONLY_SLOT_SPRITE_NAME_TBL[0][0];
        }

        int multi_number;
        // Two or more hits select column 1 (Multiple); 0 or 1 hits select column 0 (Simple). For
        // example, atk_count 3 gives column 1.
        if ( data.atk_count >= 2 ) 
            multi_number = 1;
        else 
            multi_number = 0;

        // 複数ヒット判定
        eEffectAreaType effectArea = ( eEffectAreaType )multi_number;

        // The row comes from unit_shot_type_cd cast to int, so it must fall in 0–9, the table's
        // ten rows. For example, type 2 with atk_count 1 reads row 2, column 0.
        return READ_ONLY_SLOT_SPRITE_NAME_TBL[ ( int )data.unit_shot_type_cd ][ ( int )effectArea ];
    }

    /*==============================================================*/
    /**
     * @brief    UI表示用の UnitPositionクラスの 右上吹き出しスプライト名取得
     * @param	 data		アルカナマスターデータ.
     * @param   isFront     スプライトの前面側(右側)かどうか
     * @retval	 スプライト名の名前をstringで返す.
     */
    /*==============================================================*/
    public static string GetHarfSlotSpriteName( Data data, bool isFront = false )
    {
        // アルカナ非装備時は0に情報を格納
        if ( data == null )
        {
            // With no arcana, only the front half shows the empty slot icon; the back half gets an
            // empty string.
            return isFront ? READ_ONLY_SLOT_SPRITE_NAME_TBL[ 0 ][ 0 ] : string.Empty;
        }

        int multi_number;
        if ( data.atk_count >= 2 )
            multi_number = 1;
        else
            multi_number = 0;

        // 複数ヒット判定
        eEffectAreaType effectArea = ( eEffectAreaType )multi_number;
        
        if (isFront)
        {
            // The front half always shows the main shot type, drawn from the sub table, with the
            // same multi-hit column as GetSlotSpriteName.
            return READ_ONLY_SUB_SLOT_SPRITE_NAME_TBL[(int)data.unit_shot_type_cd][(int)effectArea];
        }
        else if ((int)data.sub_unit_shot_type_cd > 0 && (int)data.sub_unit_shot_type_cd < 5)
        {
            // The back half shows only sub types 1 to 4, the rows with real icons. Sub type None
            // (0) or any value of 5 and above returns an empty string, which also keeps the index
            // inside the table.
            return READ_ONLY_SUB_SLOT_SPRITE_NAME_TBL[(int)data.sub_unit_shot_type_cd][(int)effectArea];
        }

        return string.Empty;

    }

	/**
	* @brief　スキルアイコンの色を決める
	*/ 
	public static UnityEngine.Color GetTargetIconColor(MasterArcana.Data arcana_data, GuildBattleConst.eBitStatus status)
	{
		// Color32 channels are bytes that convert to Color's 0–1 floats. This near-black grey is
		// both the starting colour and the "not a target" result.
		UnityEngine.Color notTarget = (UnityEngine.Color)new UnityEngine.Color32( 25 , 25 , 25 , 255 );

		UnityEngine.Color targetColor = notTarget;

		// 味方
		if(arcana_data.IsUseTargetIsBit(GuildBattleConst.eBitStatus.Friend))
		{
			// The friend colour is set first, so it survives only when the enemy bit is absent.
			targetColor = (UnityEngine.Color)new UnityEngine.Color32( 0 , 255 , 255, 255 );
		}

		// 敵
		if(arcana_data.IsUseTargetIsBit(GuildBattleConst.eBitStatus.Enemy))
		{
			// Checked after Friend, so an arcana whose target_status has both bits ends up with
			// the enemy colour.
			targetColor = (UnityEngine.Color)new UnityEngine.Color32( 255 , 0 , 74 , 255 );
		}
		
		// The side colour is returned only if the queried status bit itself is present in
		// target_status.
		if(arcana_data.IsUseTargetIsBit(status))
		{
			return targetColor;
		}
		
		// 通常攻撃なら自分は含められる
		if((status == GuildBattleConst.eBitStatus.Regular) && 
		   (arcana_data.IsUseTargetIsBit(GuildBattleConst.eBitStatus.MyUnit)))
		{
			// For a Regular status, a MyUnit bit also counts as a match, even if the Regular bit
			// is absent from target_status.
			return targetColor;
		}
		
		// Every other case falls back to the grey from the start of the method.
		return notTarget;
	}

	// アルカナマスターデータ
	public class Data{
        /// <summary>
        /// Fields read with GetDictData are taken as required. effect_desc, effect_period_cd and
        /// sub_unit_shot_type_cd are read only when their key exists, and otherwise keep null, 0 or
        /// None.
        /// </summary>
        public Data( Dictionary<string, System.Object> dic )
        {
			this.mst_arcana_id	= DataGetter.GetDictData<int>( dic, "mst_arcana_id", false );
			this.sort_no	 	= DataGetter.GetDictData<int>( dic, "sort_no", false );
			this.arcana_cd	 	= DataGetter.GetDictData<int>( dic, "arcana_cd", false );
			
			// The raw integer is cast without a range check, so any number outside eTypeCd still
			// yields an eTypeCd value.
			this.arcana_type_cd	= ( eTypeCd )DataGetter.GetDictData<int>( dic, "arcana_type_cd", false );
            this.arcana_name	= DataGetter.GetDictData<string>( dic, "arcana_name", false );
            this.arcana_desc	= DataGetter.GetDictData<string>( dic, "arcana_desc", false );
            this.activity_message = DataGetter.GetDictData<string>(dic, "activity_message", false);

            this.atk_count      = DataGetter.GetDictData<int>( dic, "atk_count", false);

			// 使用時必要GP変動
			this.use_gp			= DataGetter.GetDictData<int>( dic, "use_gp", false);
			// 使用マナ
			this.use_mana		= DataGetter.GetDictData<int>( dic, "use_mana", false);
			// 使用クールダウン量
			this.use_count		= DataGetter.GetDictData<int>( dic, "use_count", false);

			// 説明文
			if( dic.ContainsKey( "effect_desc" ) ){
				// The master stores line breaks as a literal backslash followed by n, which is
				// swapped for a real newline. For example, the text A\nB becomes two lines.
				this.effect_desc	= DataGetter.GetDictData<string>( dic, "effect_desc", false );
				
				// 改行文字が入っていた場合は 正規の形に置き換える
				if( this.effect_desc.Contains( "\\n" ) ){ this.effect_desc = this.effect_desc.Replace( "\\n", "\n" ); }
			}

            // 効果発生タイミングコード
            if (dic.ContainsKey("effect_period_cd")) { this.effect_period_cd = DataGetter.GetDictDataIntZ(dic, "effect_period_cd"); }

			// 攻撃距離
			this.unit_shot_type_cd = ( OokamiConst.eUnitType )DataGetter.GetDictData<int>( dic, "unit_shot_type_cd" , false);
			// None marks "no sub type". GetUseGpCost and GetHarfSlotSpriteName rely on this when
			// the key is missing.
			this.sub_unit_shot_type_cd = OokamiConst.eUnitType.None;
			if(dic.ContainsKey("sub_unit_shot_type_cd"))
			{
				this.sub_unit_shot_type_cd = ( OokamiConst.eUnitType )DataGetter.GetDictData<int>( dic, "sub_unit_shot_type_cd" , false);
			}
				
			// 適用対象等
			this.arcana_status	= DataGetter.GetDictData<uint>( dic, "arcana_status", false);
			// Both values are bit masks that IsUse, IsUseTargetIsBit and IsUseTarget test against
			// GuildBattleConst.eBitStatus values.
			this.target_status	= DataGetter.GetDictData<uint>( dic, "target_status", false);


			// 範囲は int[](,で区切ってあるので int[]に 変更
			string arcanaRangeStr	= DataGetter.GetDictData<string>( dic, "range_cds", false );
			// range_cds is built by splitting the comma-separated range_cds string with
			// Util.SplitToIntArray.
			this.range_cds			= Util.SplitToIntArray( ',', arcanaRangeStr );

		}
				
		// 属性
		public eTypeCd	arcana_type_cd	{ get; private set; }
        
        // 攻撃距離
        // メインタイプ
        public OokamiConst.eUnitType unit_shot_type_cd { get; private set; }
		// サブタイプ
		public OokamiConst.eUnitType sub_unit_shot_type_cd { get; private set; }

		// 番号
		public int      mst_arcana_id { get; private set; }
		
		// ソート番号
		public int		sort_no	      { get; private set; }
		public int		arcana_cd	      { get; private set; }
        // 攻撃回数
		public int		atk_count	  { get; private set; }

		// 必要GP変動量
		public int		use_gp	  { get; private set; }

		// 使用時マナ消費量
		public int		use_mana  { get; private set; }
		
		// 使用時のクールダウン量
		public int		use_count  { get; private set; }
		
		// 使用対象情報
		public uint		arcana_status	  { get; private set; }

		// どっち側にたいして使用可能かという情報
		public uint		target_status	  { get; private set; }

		// 効果範囲
		public int[] 	range_cds { get; private set; }

		// アルカナの名称
		public string   arcana_name	  { get; private set; }

		// アルカナの効果説明文
		public string   arcana_desc	  { get; private set; }

        // アルカナの発動時メッセージ
        public string activity_message { get; private set; }

		// 説明文
		public string  effect_desc{ get; private set; }

        // 効果適応タイミング種別コード
        public int effect_period_cd{get; private set;}

        /**
        * @brief 使用対象範囲にあった場合使用可能かどうかを返す
        */
        public bool IsUse( GuildBattleConst.eBitStatus status ){
			// Tests the status flag against arcana_status, the mask of how the arcana may be used;
			// IsRegularArcana and IsSupportArcana build on this.
			return Util.IsBit( ( uint )status, this.arcana_status );
		}
		
		// どっち側にたいして使用可能かという情報が含まれるかどうか調べる
		public bool IsUseTargetIsBit( GuildBattleConst.eBitStatus status )
		{
			// Same test as IsUse, but against target_status, the mask of which side the arcana may
			// target; GetTargetIconColor relies on it.
			return Util.IsBit( ( uint )status, this.target_status );
		}
		
		// どっち側にたいして使用可能かという情報が含まれるかどうか調べる
		public bool IsUseTarget( uint status )
		{
			// Takes a raw uint mask and checks it with Util.IsIncludBit instead of Util.IsBit, so
			// several flags can be passed at once.
			return Util.IsIncludBit( status, this.target_status );
		}

        // 通常アルカナなら true を返す
		public bool IsRegularArcana()
		{
			return IsUse( GuildBattleConst.eBitStatus.Regular );
		} 

		// リーダースキル以外のアルカナなら true を返す
		public bool IsSupportArcana()
		{
			// Tests the ArcanaUseSupportMask value through IsUse rather than a single flag.
			return IsUse( GuildBattleConst.eBitStatus.ArcanaUseSupportMask );
		}

        /*==============================================================*/
        /**
         * @brief UI表示用の Sprite から アルカナ特殊系種別のシンボルスプライト名取得
         * @retval		スプライト名の名前をstringで返す.
         */
        /*==============================================================*/
        public string GetArcanaTypeSpriteName()
        {
            // Shares the static mapping, so Evil and Secret arcana get an empty sprite name here.
            return MasterArcana.GetArcanaTypeCdToSpriteName( arcana_type_cd );
        }

        public string GetTypeCdText()
        {
            return MasterArcana.GetTypeCdToText( arcana_type_cd );
        }

        public GuildBattleConst.eDamageKind GetDamageKind()
        {
            return MasterArcana.GetArcanaTypeCdToDamageKind( arcana_type_cd );
        }

        public string GetIconTextSpriteName()
        {
            // Unlike GetArcanaTypeCdToSpriteName, this covers Evil and Secret. None and the UnSet
            // codes return empty.
            switch ( arcana_type_cd )
            {
            case eTypeCd.Attack:	return "guildbattle_icon_textattack02";
            case eTypeCd.Defence:	return "guildbattle_icon_textassist02";
            case eTypeCd.Cure:		return "guildbattle_icon_textcure02";
            case eTypeCd.Evil:		return "guildbattle_icon_texthindrance02";
            case eTypeCd.Special:	return "guildbattle_icon_textspecial02";
            case eTypeCd.Secret:	return "guildbattle_icon_textsecret02";
            }
 
            return string.Empty;         
        }

        /*==============================================================*/
        /**
         * @brief UI表示用の アルカナシステム系種別のシンボルスプライト名取得( 通常攻撃 か リーダースキル )
         * @retval		スプライト名の名前をstringで返す.
         */
        /*==============================================================*/
        public string GetSubTextSpriteName()
        {
            // Regular arcana get the first sub-text sprite; all others get the second.
            return IsRegularArcana() ? "guildbattle_other_rentext01" : "guildbattle_other_rentext02";
        }

        /*==============================================================*/
        /**
         * @brief    UI表示用の UnitPositionクラスの シンボルスプライト名取得
         * @retval	 スプライト名の名前をstringで返す.
         */
        /*==============================================================*/
        public string GetSlotSpriteName()
        {
			// Forwards to the static overload with this instance, which is never null here, so the
			// no-arcana row is not reached this way.
			return MasterArcana.GetSlotSpriteName( this );
        }

        /*==============================================================*/
        /**
         * @brief    使用するときに消費するGPを取得する
         * @params  unitType     使うユニットのタイプ
         * @retval	消費GPをcost(ref)、使用消費GPから半減なら true、フラグなしなら false
         */
        /*==============================================================*/
        public bool GetUseGpCost(OokamiConst.eUnitType unitType, ref int cost)
        {
            // Halving applies when the unit's type equals the main shot type, or equals the sub
            // type while not being None. A None unit therefore matches only through the main type,
            // not through an absent sub type.
            if ((unitType == unit_shot_type_cd) ||
                (unitType != OokamiConst.eUnitType.None && unitType == sub_unit_shot_type_cd))
            {
               
                // Floor division by two. For example, use_gp 7 gives 3 and use_gp -7 gives -4,
                // because Math.Floor rounds toward negative infinity.
                cost = (int)Math.Floor(use_gp / 2f);
                return true;
            }

            // Without a match the full use_gp is reported, and false tells the caller no discount
            // was applied.
            cost = use_gp;
            return false;
        }
        /*==============================================================*/
        /**
         * @brief    	使用するときに消費するGPを取得する
         * @params  	unitType    使うユニットのタイプ
         * @retval		消費GP値だが、特別効果がある場合色指定を入れ込んだ文字列で返す
         */
        /*==============================================================*/
        public string GetUseGpCostText(OokamiConst.eUnitType unitType)
        {
            int cost = 0;
            if (GetUseGpCost(unitType, ref cost))
            {
                // A halved cost is wrapped in a colour tag and a closing [-]. For example, a cost
                // of 3 becomes [ff54fdff]3[-]; an unhalved cost is plain digits.
                return "[ff54fdff]" + cost.ToString() + "[-]";
            }

            return cost.ToString();
        }

		// 攻撃パターンを文字列で取得
		public string GetActionPatternText()
		{
			string ret = string.Empty;
			
            // The pattern text is simply the arcana name; the empty initial value is always
            // replaced.
            ret = this.arcana_name;

			return ret;
		}
	}
    /**********************************************/
    // クラス定義.ここまで.
    /**********************************************/
}
