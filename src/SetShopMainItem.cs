/*
 * Shows one shop banner cell in a grid. Init takes a ShopListData. App-driver and Noah-pass
 * entries load their button image through their own handlers; other entries start a coroutine on
 * MenuManager that downloads the banner file. That download ends in LoadCompleate, which keeps one
 * loaded ResourceObj as the banner and then shows or hides the time-limit labels based on EndDate.
 * The kept resource is released when it is replaced or in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NoahUnity;

public class SetShopMainItem : BaseGridItem
{
	public struct stImageData
	{
		/// <summary>
		/// Splits the name on underscores and parses the second segment, so a_12_b gives imageNo
		/// 12. A name with no underscore, or with a non-numeric second segment, makes uint.Parse
		/// throw. An empty name becomes null with imageNo 0.
		/// </summary>
		public stImageData( string fileName )
		{
			this.fileName = fileName;

			if( !string.IsNullOrEmpty( fileName ) )
			{
				string[] temp = fileName.Split( '_' );
				imageNo = uint.Parse( temp[ 1 ] );
			}
			else
			{
				this.fileName = null;
				imageNo = 0;
			}
		}

		public uint imageNo;
		public string fileName;
	};

	public struct stShopImageData
	{
		private stImageData m_SaleDescTex;

		public stShopImageData( ShopListData param )
		{
			m_SaleDescTex = new stImageData( param.BannerName );
		}
		public stImageData SaleDescTex { get { return m_SaleDescTex; } }
	}

	[SerializeField]
	private UISprite m_sprLimitBg;	//<! 制限付きバナーの背景

	[SerializeField]
    private UILabel m_lblLimitPre;	//<! 制限文字その１

	[SerializeField]
    private UILabel m_lblLimitDate;	//<! 制限文字その２

    [SerializeField]
    private UILabel m_lblLimitUnit;	//<! 制限文字その３

	[SerializeField]
	private UITexture m_texBanner;	//<! アプリドライバーのバナー

	public System.Action<System.Object> action;

	private ShopListData m_param;
	private stShopImageData m_shopData;
	/// <summary>
	/// These hold label widths and the pre label's X position, read in CalcLimitTime before the
	/// text changes; they are used to re-center the labels afterwards.
	/// </summary>
	private int startsize1 = 0;
	private int startsize2 = 0;
	private int startsize3 = 0;
	private float startpos = 0f;
	/// <summary>
	/// This is the single banner resource the item keeps; it is released when SetResorseTexture
	/// replaces it or when the object is destroyed.
	/// </summary>
	private ResourceObj m_bannerRes = null;

	public override void InitDefault()
	{

	}

	void OnDestroy()
	{
		if( m_bannerRes != null )
		{
			m_bannerRes.Release();
			m_bannerRes = null;
		}
	}

	public override void Init( int index, object param, bool reinit = false )
	{
		m_param = (ShopListData)param;

		// Other entries download the banner through a coroutine hosted on MenuManager rather than
		// on this item.
		if( m_param.IsAppDriver() || m_param.IsNoahPass() )
		{
			LoadTexture( m_param );
		}
		else
		{
        	MenuManager.Instance.StartCoroutine(LoadTexture());
		}
	}

	public override void OnLongTapItem()
	{

	}

	public override void OnTapItem()
	{

	}

	/// <summary>
	/// プレート画像を読み込む
	/// </summary>
    private IEnumerator LoadTexture()
    {
		stShopImageData shopData = new stShopImageData( m_param );

		//画像パスがなければ、くるくる停止してエンドです。
		//プレート画像を読み込んでないですが、プレートがなければ表示されないので、エラー画像を張り付ける事も現状しません。
		if( string.IsNullOrEmpty( shopData.SaleDescTex.fileName ) )
		{
			// An empty list still goes through LoadCompleate, so the limit labels are set even
			// when there is no banner.
			LoadCompleate( new List<ResourceObj>() );
			yield break;
		}

		LoadShopTexture( shopData, LoadCompleate );
    }

	private void LoadCompleate( List<ResourceObj> objs )
	{
		SetResorseTexture( objs );

		// With no end date, all four limit widgets are hidden.
		if( m_param.EndDate == string.Empty )
		{
			m_lblLimitPre.gameObject.SetActive( false );
			m_lblLimitDate.gameObject.SetActive( false );
			m_lblLimitUnit.gameObject.SetActive( false );
			m_sprLimitBg.gameObject.SetActive( false );
		}
		else
		{
			DateTime endtime = DateTime.Parse( m_param.EndDate );

			CalcLimitTime();
		}
	}

	/// <summary>
	/// Shows the remaining time in its largest nonzero unit. For example, 1 day 5 hours shows 1
	/// with the day unit, and 3 hours 20 minutes shows 3 with the hour unit. Once the end time has
	/// passed, the date and unit labels keep their earlier text.
	/// </summary>
	private void CalcLimitTime()
	{
		TimeSpan nowtime = DateTime.Parse( m_param.EndDate ) - DateTime.Now;

		// Widths are read before the text changes, so the differences below measure how much each
		// label shrank or grew.
		startsize1 = m_lblLimitPre.width;
		startsize2 = m_lblLimitDate.width;
		startsize3 = m_lblLimitUnit.width;
		
		startpos = m_lblLimitPre.transform.GetPosX();

		OokamiUtil.SetLabelS( m_lblLimitPre, string.Format( TextGetter.Get( "Label_After" ) ) );

		if( nowtime.TotalSeconds > 0.0 )
		{
			if( nowtime.Days > 0 )
			{
				OokamiUtil.SetLabelL( m_lblLimitDate, nowtime.Days.ToString(), UtilColor.YellowFont );
				m_lblLimitUnit.text = TextGetter.Get( "ShopMenu_Label_Limit_Day" );
			}
			else if( nowtime.Hours > 0 )
			{
				OokamiUtil.SetLabelL( m_lblLimitDate, nowtime.Hours.ToString(), UtilColor.YellowFont );
				m_lblLimitUnit.text = TextGetter.Get( "ShopMenu_Label_Limit_Hour" );
			}
			else if( nowtime.Minutes > 0 )
			{
				OokamiUtil.SetLabelL( m_lblLimitDate, nowtime.Minutes.ToString(), UtilColor.YellowFont );
				m_lblLimitUnit.text = TextGetter.Get( "ShopMenu_Label_Limit_Minite" );
			}
			else if( nowtime.Seconds > 0 )
			{
				OokamiUtil.SetLabelL( m_lblLimitDate, nowtime.Seconds.ToString(), UtilColor.YellowFont );
				m_lblLimitUnit.text = TextGetter.Get( "ShopMenu_Label_Limit_Second" );
			}
		}

		//文字を少し小さく設定し直して、中央に配置する
		m_lblLimitPre.fontSize = 19;
		m_lblLimitUnit.fontSize = 19;

		// The date label shifts by the unit label's width change, and the pre label by both
		// changes. For example, if the unit label goes from 40 to 30 and the date label stays at
		// 20, both move right by 10. The background then shrinks by the distance the pre label
		// moved right.
		m_lblLimitDate.transform.SetPosX( m_lblLimitDate.transform.GetPosX() + (startsize3 - m_lblLimitUnit.width) );
		m_lblLimitPre.transform.SetPosX( m_lblLimitPre.transform.GetPosX() +  (startsize2 - m_lblLimitDate.width) + (startsize3 - m_lblLimitUnit.width) );
		m_sprLimitBg.width = m_sprLimitBg.width + (int)(startpos - m_lblLimitPre.transform.GetPosX());
	}

	/// <summary>
	/// ショップ画像の取得
	/// </summary>
	private void LoadShopTexture( stShopImageData data, System.Action<List<ResourceObj>> callback )
	{
		List<ResourceRequestData> request_datas = new List<ResourceRequestData>();

		CreateResourceRequestData( data.SaleDescTex, ref request_datas );

		LoadShopTexture( request_datas, callback );
	}

	/// <summary>
	/// プレート画像のリクエストデータを作成します。
	/// </summary>
	private void CreateResourceRequestData( stImageData data, ref List<ResourceRequestData> list )
	{
		ResourceRequestData _data = ResourceDetail.MakeShopRequestData( data.imageNo, data.fileName );

		list.Add( _data );
	}

	/// <summary>
	/// 実際のロード関数
	/// </summary>
	public void LoadShopTexture( List<ResourceRequestData> request_datas, System.Action<List<ResourceObj>> callback )
	{
		MenuManager.Instance.StartCoroutine(ResourceManager.LoadFormWWW( request_datas, callback ));
	}

	public override void SetExParameter(int num, object data)
	{
		base.SetExParameter( num, data );

		// Unlike the cast in Init, as gives null when data is not a ShopListData.
		m_param = data as ShopListData;
	}

	/// <summary>
	/// テクスチャをセットする。
	/// </summary>
	/// <param name="texList">TexList.</param>
	private void SetResorseTexture(List<ResourceObj> texList )
	{
		// Walks the list from the end. Entries that report an error, have no texture, or come with
		// an empty BannerName are released. Each usable entry replaces and releases the previous
		// one, so the lowest-index usable entry ends up kept.
		for( int i = texList.Count - 1; i >= 0; i-- )
		{
			if( texList[ i ].IsError() )
			{
				texList[ i ].Release();
				continue;
			}

			Texture2D tex = (Texture2D)texList[ i ].GetRes( 0 );

			if( tex != null && !string.IsNullOrEmpty( m_param.BannerName ) )
			{
				m_texBanner.mainTexture = tex;
				if( m_bannerRes != null )
				{
					m_bannerRes.Release();
				}
				m_bannerRes = texList[ i ];
			}
			else
			{
				texList[ i ].Release();
			}
		}
	}

	/// <summary>
	/// パラメータを返却
	/// </summary>
	public override object GetParameter()
	{
		return m_param;
	}

	//================================
	// アプリドライバー
	//================================
	private void LoadTexture( ShopListData data )
	{
		// With no button image nothing loads, and the limit widgets are left as they are.
		if( string.IsNullOrEmpty( data.ShopPlusBtnImg ) )
			return;

		m_sprLimitBg.gameObject.SetActive( false );
		m_lblLimitPre.gameObject.SetActive( false );
		m_lblLimitDate.gameObject.SetActive( false );
		m_lblLimitUnit.gameObject.SetActive( false );

		if( data.IsNoahPass() )
		{
			NoahUnity.OokamiNoahHandler.LoadTexture( NoahUnity.OokamiNoahHandler.eNoahPassBtnState.Shop, data.ShopPlusBtnImg, OnLoadTextureSuccess, OnLoadTextureError );
		}
		else
		{
			AppDriverManager.LoadTexture( AppDriverManager.eAppDriverBtnState.Shop, data.ShopPlusBtnImg, OnLoadTextureSuccess, OnLoadTextureError );
		}
	}

	private void OnLoadTextureSuccess(Texture2D tex2D)
	{
		m_texBanner.mainTexture = tex2D;

		var imageWidth = tex2D.width;
		var imageHeight= tex2D.height;

		m_texBanner.width = imageWidth;
		m_texBanner.height = imageHeight;
		m_texBanner.enabled = true;
	}

	private void OnLoadTextureError()
	{
		OnLoadErrorAppDriverBtn();
	}
	
	private void OnLoadErrorAppDriverBtn()
	{
		// A failed load hides the grandparent object, which removes the whole entry from view.
		transform.parent.parent.gameObject.SetActive( false );
	}

	/// <summary>
	/// ボタン押下時の処理
	/// </summary>
	public void OnClickButton()
	{
		OokamiSoundManager.PlaySeOk( 0.0f );

        // Without tapFunc a tap only plays the sound, even for app-driver and Noah-pass entries.
        if( tapFunc != null )
		{
			if( m_param.IsAppDriver() )
			{
				AppDriverManager.OpenOfferWall();
			}
			else if( m_param.IsNoahPass() )
			{
				NoahUnity.OokamiNoahHandler.Instance.OfferGlobalOrientation();
			}
			else
			{
            	this.tapFunc(this);
			}
		}
	}
}
