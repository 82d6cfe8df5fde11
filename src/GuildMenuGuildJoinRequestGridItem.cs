/*
 * Shows one guild in a join-request list. On the first Init it creates a single
 * GuildMenuGuildInfoPrefab under the item, and on every Init it refreshes that prefab with the
 * GuildData passed in. The prefab's button callbacks return here and are turned into an eStatus
 * that GetStatus exposes only while tapFunc runs. Icon taps go to longTapFunc instead.
 */
using UnityEngine;
public class GuildMenuGuildJoinRequestGridItem : BaseGridItem{

	//================================================================================
	// 定義

	//------------------------------------------------------------
	// ナンバー
	public int m_nIndex{ private set; get; }

    public enum eStatus{
		None,
        ClickDetail,        // ギルド詳細ボタン を押した時
        ClickJoinMember,    // ギルド加入ボタン を押した時
    }

	//================================================================================
	// ローカル変数

	[SerializeField] private GuildMenuGuildInfoPrefab m_prefabInfo;         // ギルドボタンPrefab
    GuildMenuGuildInfoPrefab m_Info;                                        // 表示するギルド情報

    eStatus m_eStatus;          // ボタン種

    //================================================================================
    // 外部から実行

	//------------------------------------------------------------
	// 初期化
	public override void Init( int index, object param,bool reinit=false ){

        // A null param passes this cast, and the empty check below lets it continue on to Refresh.
        GuildData guild_data = (GuildData)param;

        // エラー処理
        if( guild_data == null )
        {
        }

        m_eStatus = eStatus.None;
		m_nIndex = index;

        // インスタンスに持たせる
        if( m_Info == null ) 
        {
			// The prefab is created only once per item, so later Inits reuse the same child and
			// its callbacks are wired a single time.
			m_Info = Instantiate(m_prefabInfo) as GuildMenuGuildInfoPrefab;
			m_Info.transform.AttachParent( gameObject );
			m_Info.transform.SetPosY( 0.0f );
            m_Info.SetCallbackDetail(OnClickDetail);
            m_Info.SetCallbackAccept( OnClickAccede );
            m_Info.SetCallbackCancelJoin( OnClickCancelJoin );
            m_Info.SetCallbackMemberShipBid( OnClickMembershipBid );
            m_Info.SetCallbackTapIcon (TapIcon);
		}

        // 表示の更新
        m_Info.Refresh ( guild_data,IsCancelJoin(guild_data));
	}

	//------------------------------------------------------------
	// 加入申請取消ボタンを出すか (申請一覧は常に出す)
	protected virtual bool IsCancelJoin( GuildData guild_data ){ return true; }

    //------------------------------------------------------------
    // アイコンタップされた時
    private void TapIcon( object obj )
    {
        if( longTapFunc != null )
        {
            // Icon taps are reported through longTapFunc and skipped when no listener is set.
            longTapFunc( this );
        }
    }

	//------------------------------------------------------------
	// ロングタップされた時に呼ばれる想定
	public override void OnLongTapItem() {}

	//------------------------------------------------------------
	// タップされた時に呼ばれる想定
	public override void OnTapItem() {}

	//------------------------------------------------------------
	// GridItem表示到達時に呼ばれる関数
	public override void InitDefault() {}

    //------------------------------------------------------------
    // 自身の再初期化を行う際、Container経由で呼ばれる関数
    public override object GetParameter() { return null; }


    //================================================================================
    // 外部公開

    //------------------------------------------------------------
    // 種類を受け取る
    public eStatus GetStatus()
    {
        return m_eStatus;
    }

    //------------------------------------------------------------
    // タップされた時の処理
    private void OnTapFunc(eStatus status)
    {
        // The status holds only during the tapFunc call and is None otherwise, so GetStatus is
        // meaningful only inside the listener.
        m_eStatus = status;
        // 通知
        if (tapFunc != null)
        {
            tapFunc(this);
        }
        m_eStatus = eStatus.None;
    }

    //------------------------------------------------------------------------
    // [ギルド詳細]ボタンから通知を受け取る
    public void OnClickDetail( GuildMenuGuildInfoPrefab info)
    {
        OnTapFunc(eStatus.ClickDetail);
    }


    //------------------------------------------------------------------------
    // [ギルド加入]ボタンから通知を受け取る
    public void OnClickAccede(GuildMenuGuildInfoPrefab info)
    {
        OnTapFunc(eStatus.ClickJoinMember);
    }

    //------------------------------------------------------------------------
    // [ギルド加入]ボタンから通知を受け取る
    public void OnClickMembershipBid(GuildMenuGuildInfoPrefab info)
    {
        OnTapFunc(eStatus.ClickJoinMember);
    }

    //------------------------------------------------------------------------
    // [ギルド脱退申請]ボタンから通知を受け取る
    public void OnClickCancelJoin(GuildMenuGuildInfoPrefab info)
    {
        // Cancel reports ClickJoinMember, the same status as accept and membership bid.
        OnTapFunc(eStatus.ClickJoinMember);
    }

}
