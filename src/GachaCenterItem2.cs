/*
 * Fills one gacha item in a scrolling list from a UserGachaData: the name and owned-currency
 * labels, two execute buttons, and up to six images named by the data. Init is a coroutine. It
 * moves the button and currency groups based on screen height and sets up the buttons. It hides
 * any button whose image name is empty or "0", builds m_gachaData from the image names, then waits
 * for TextureDownloads before LoadTexture requests the images by uKey. LoadCompleate matches each
 * loaded resource back to its UITexture and keeps it in m_lResourceObj, which OnReleaseResource
 * empties on the next load and on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static OokamiPathMaker;

public class GachaCenterItem2 : ICenterItem
{
	private enum eUICategory
	{
		Button,
		InfoBtn,
		LabelTexture,
		MainTexture,
	}

	[SerializeField] private UILabel m_LehtBtnDesc = null;
	[SerializeField] private UILabel m_RightBtnDesc = null;

	[SerializeField] private UITexture m_MainImg = null;
	[SerializeField] private UITexture m_LeftBtnImg = null;
	[SerializeField] private UITexture m_LehtPlusImg = null;
	[SerializeField] private UITexture m_RightBtnImg = null;
	[SerializeField] private UITexture m_RightPlusImg = null;
	[SerializeField] private UITexture m_PossibillityImg = null;
	[SerializeField] private UITexture m_BtnRecommend = null;

	[SerializeField] private GameObject m_GoRecommend = null;

	[SerializeField]private UISprite m_LehtCurrency = null;
	[SerializeField]private UISprite m_RightCurrency = null;

	[SerializeField] GachaExecBtn2 m_LeftBtns = null;
	[SerializeField] GachaExecBtn2 m_RightBtns = null;
	[SerializeField] GachaExecBtn2 m_RecommendBtns = null;

	/// <summary>
	/// Copied from each button's btnData after InitBtn; a disabled button that has an image gets
	/// the next image number.
	/// </summary>
	private bool m_leftBtnEnabled = false;
	private bool m_rightBtnEnabled = false;

	[SerializeField]
	UILabel m_GachaNaem = null;

	[SerializeField]
	GameObject m_CurrencyGourp = null;

	[SerializeField]
	UILabel m_HavingCurrency = null;

	[SerializeField]
	UILabel m_CurrencyPt = null;

	[SerializeField]
	UISprite m_CurrencyIcon = null;

	/// <summary>
	/// Set by Init; the other methods read it, so they assume Init has run. LoadCompleate also
	/// writes the main texture back into it.
	/// </summary>
	private UserGachaData m_param = null;

	[SerializeField]
	GameObject m_BtnExecGroup = null;

	/// <summary>
	/// Parses names of the form root_category_number, and fileName rebuilds them with the number
	/// padded to two digits, so "abc_3_5" gives category 3, imageNo 5 and fileName "abc_3_05".
	/// </summary>
	public struct stImageData
	{
		private string fileRoot;
		/// <summary>
		/// A non-empty name other than "0" needs at least two underscores with numeric parts, or Split/Parse
		/// throws.
		/// </summary>
		public stImageData( string _fileName ) : this()
		{

			// An empty or "0" name leaves exist at 0 and the root empty, so fileName becomes
			// "_0_00", which TextureDownloads skips.
			if( !string.IsNullOrEmpty( _fileName ) && _fileName != "0" )
			{
				string[] split = _fileName.Split( '_' );
				fileRoot = split[ 0 ];
				category = uint.Parse( split[ 1 ] );
				imageNo = uint.Parse( split[ 2 ] );
				exist = 1;
			}
			else
			{
				fileRoot = string.Empty;
				category = 0;
				imageNo = 0;
				exist = 0;
			}
		}

		public uint category { get;private set; }

		/// <summary>
		/// A public field so Init can increment it after construction; fileName and uKey are
		/// computed on each read, so both pick up the change.
		/// </summary>
		public uint imageNo;
		public uint exist { get; private set; }

		/// <summary>
		/// Nonzero only when fileName contains "gacha"; a zero key is never requested by
		/// CreateResourceRequestData. Two slots with the same name share a key, so LoadCompleate
		/// fills only the first of them.
		/// </summary>
		public ulong uKey
		{
			get
			{
				var cat = 0uL;
				if( fileName.Contains( "gacha" ) )
				{
					cat = ResourceDetail.MakeGachaResourceKey( category, imageNo, exist );
				}
				return cat;
			}
		}

		public string fileName
		{
			get
			{
				return string.Format( TMPRATE, fileRoot, category, imageNo );
			}
		}

		/// <summary>
		/// D2 pads to at least two digits: 7 becomes "07", while 123 stays "123".
		/// </summary>
		private const string TMPRATE = "{0}_{1}_{2:D2}";

		/// <summary>
		/// Set by LoadCompleate. Because the slots are struct fields of the m_gachaData field, that
		/// assignment updates the stored slot and not a copy.
		/// </summary>
		public ResourceObj resourseObj { get; set; }

		public void Release()
		{
			if( resourseObj != null )
			{
				resourseObj.Release();
			}
		}
	}

	/// <summary>
	/// Groups the six image slots, each parsed from the matching image-name field of UserGachaData.
	/// </summary>
	public struct stGachaImageData
	{
		public stImageData Background;
		public stImageData LeftBtn;
		public stImageData LeftLabel;
		public stImageData RightBtn;
		public stImageData RightLabel;
		public stImageData InfoBtn;

		public stGachaImageData( UserGachaData data )
		{
			this.Background = new stImageData( data.m_MainImg );
			this.LeftBtn = new stImageData( data.m_LeftBtnImg );
			this.LeftLabel = new stImageData( data.m_LeftPlusBtnImg );
			this.RightBtn = new stImageData( data.m_RightBtnImg );
			this.RightLabel = new stImageData( data.m_RightPlusBtnImg );
			this.InfoBtn = new stImageData( data.m_InfoBtnImg );
		}

		public void AllRelease()
		{
			Background.Release();
			LeftBtn.Release();
			LeftLabel.Release();
			RightBtn.Release();
			RightLabel.Release();
			InfoBtn.Release();
		}

	}

	private GachaCenterItem2.stGachaImageData m_gachaData;

	private List<ResourceObj> m_lResourceObj = new List<ResourceObj>();

	void OnDestroy()
	{
		OnReleaseResource();
	}

	// index:　自分で何番目のアイテムなのか教える
	protected override IEnumerator Init( int index, object obj )
	{

		m_param = ( UserGachaData )obj;

		bool isPageView = Configuration.DisplayToGame( Screen.height ) < 1010 ? true : false;

		// Only taller screens move: first down 35, then by a share of the height above 1010. At
		// height 1136 the difference is 126, so the buttons move -35-55 = -90 and the currency
		// group -35-45 = -80.
		if( !isPageView )
		{
			m_BtnExecGroup.transform.AddPosY( -35 );
			m_CurrencyGourp.transform.AddPosY( -35 );

			int height = Configuration.DisplayToGame( Screen.height );

			float btnMove = -0.43650794f * ( height - 1010 );
			float currencyMove = -0.35714287f * ( height - 1010 );

			m_BtnExecGroup.transform.AddPosY( btnMove );
			m_CurrencyGourp.transform.AddPosY( currencyMove );
		}

		OokamiUtil.SetLabelL( m_GachaNaem, m_param.m_Name );
		OokamiUtil.SetLabelS( m_LehtBtnDesc, TextGetter.Get( "Gacha_Count" ) );
		// Besides the labels, this may shift m_BtnExecGroup again and hide the currency group for
		// currency codes other than Item and PreTicket.
		SetHavingCurrency( m_param.m_CurrencyCd, m_param.m_CurrencyId );

		// The cast throws InvalidCastException if m_callback is not an Action<int>.
		var cb = ( System.Action<int> )m_param.m_callback;
		// The left button runs a single pull at m_CurrencyCount. The right button runs
		// m_GachaCountN pulls at m_CurrencyCountN.
		m_LeftBtns.InitBtn( m_param.m_Name, m_param.m_MstGachaId
			, m_param.m_CurrencyCd, m_param.m_CurrencyId, m_param.m_CurrencyCount, 1, cb );
		m_RightBtns.InitBtn( m_param.m_Name, m_param.m_MstGachaId
			, m_param.m_CurrencyCd, m_param.m_CurrencyId
			, m_param.m_CurrencyCountN, m_param.m_GachaCountN, cb );

		m_gachaData = new stGachaImageData( m_param );

		if( m_gachaData.InfoBtn.exist == 0 )
		{
			m_GoRecommend.SetActive( false );
		}

		// With no right image, the right button is hidden and the left one is moved to the centre.
		// If both names are missing, the next block hides both.
		if( string.IsNullOrEmpty( m_param.m_RightBtnImg ) ||
			m_param.m_RightBtnImg == "0" )
		{
			m_RightBtns.gameObject.SetActive( false );
			m_LeftBtns.transform.localPosition = Vector3.zero;
		}

		if( string.IsNullOrEmpty( m_param.m_LeftBtnImg ) ||
			m_param.m_LeftBtnImg == "0" )
		{
			m_LeftBtns.gameObject.SetActive( false );
			m_RightBtns.transform.localPosition = Vector3.zero;
		}

		// Read after InitBtn so the values reflect this gacha's button state.
		m_leftBtnEnabled = m_LeftBtns.btnData.m_enable;
		m_rightBtnEnabled = m_RightBtns.btnData.m_enable;
		// A disabled button loads the next numbered image, so "x_2_01" is downloaded and loaded as
		// "x_2_02".
		if( !m_leftBtnEnabled && m_gachaData.LeftBtn.exist != 0 )
		{
			m_gachaData.LeftBtn.imageNo++;
		}
		if( !m_rightBtnEnabled && m_gachaData.RightBtn.exist != 0 )
		{
			m_gachaData.RightBtn.imageNo++;
		}

		yield return null;

		//テクスチャダウンロード
		yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( TextureDownloads() );

		// 動的リソースのロード
		LoadTexture();
	}

	/// <summary>
	/// Releases each non-null entry, then clears the list. It does nothing harmful on an empty
	/// list, so it can run before every load and again on destroy.
	/// </summary>
	private void OnReleaseResource()
	{
		if( this.m_lResourceObj != null )
		{
			for( int i = 0 ; i < this.m_lResourceObj.Count ; i++ )
			{
				var resTmp = this.m_lResourceObj[ i ];
				if( resTmp != null )
				{
					resTmp.Release();
					this.m_lResourceObj[ i ] = null;
				}
			}
			this.m_lResourceObj.Clear();
		}
	}

	/////////////////////////////////
	//
	// 外部用　内容：InfoBtn　で開くURLの中身を変更
	//
	/////////////////////////////////
	public void OnClickInfo()
	{
		// Opens the gacha info web view, passing the gacha id as its single parameter.
		// CallbackWebView receives the view's messages.
		OokamiSoundManager.PlaySeOk( 0.0f );

		var detailUrl = WebViewWindow.GetUrlWithParameter(
			OokamiPathMaker.eWebViewType.GachaInfo
			, new string[] { m_param.m_MstGachaId.ToString() } );

		ApplicationLayerManager.OpenUrlFullWithCloseBar(
			detailUrl
			, CallbackWebView , null );
	}

	private void CallbackWebView( WebMediatorMessage message )
	{
		// Only the "/gacha_close" path is handled; the callback ignores all other messages.
		if( message.path == "/gacha_close" )
		{
			OokamiSoundManager.PlaySeOk( 0.0f );
			SingletonMonoBehaviour<MenuManager>.Instance.CloseWeb();
		}
	}

	/// <summary>
	/// Requests all six slots in a fixed order; CreateResourceRequestData drops the ones with zero
	/// keys. LoadCompleate runs with the results.
	/// </summary>
	private void LoadTexture()
	{
		List<ResourceRequestData> list = new List<ResourceRequestData>();
		CreateResourceRequestData( m_gachaData.Background, ref list );
		CreateResourceRequestData( m_gachaData.LeftBtn, ref list );
		CreateResourceRequestData( m_gachaData.LeftLabel, ref list );
		CreateResourceRequestData( m_gachaData.RightBtn, ref list );
		CreateResourceRequestData( m_gachaData.RightLabel, ref list );
		CreateResourceRequestData( m_gachaData.InfoBtn, ref list );

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( ResourceManager.LoadFormWWW( list, LoadCompleate ) );
	}

	private void CreateResourceRequestData( stImageData data, ref List<ResourceRequestData> list )
	{
		if( data.uKey != 0 )
		{
			list.Add( ResourceDetail.MakeGachaRequestData( data.uKey, data.fileName ) );
		}
	}

	/// <summary>
	/// Releases the resources from any earlier load first, so a repeat load does not keep them.
	/// Results with errors are released and skipped. Each good result is kept, then matched by
	/// m_uFlg against the slots' uKey in Background-to-InfoBtn order, and the first match wins.
	/// </summary>
	private void LoadCompleate( List<ResourceObj> texList )
	{
		OnReleaseResource();

		for( var i = 0 ; i < texList.Count ; i++ )
		{
			var res = texList[ i ];

			if( res.IsError() )
			{
				res.Release();
				continue;
			}
			this.m_lResourceObj.Add( res );

			UITexture imageTmp = null;

			if( res.m_uFlg == m_gachaData.Background.uKey )
			{
				imageTmp = m_MainImg;
				m_gachaData.Background.resourseObj = res;
			}
			else if( res.m_uFlg == m_gachaData.LeftBtn.uKey )
			{
				imageTmp = m_LeftBtnImg;
				m_gachaData.LeftBtn.resourseObj = res;
			}
			else if( res.m_uFlg == m_gachaData.LeftLabel.uKey )
			{
				imageTmp = m_LehtPlusImg;
				m_gachaData.LeftLabel.resourseObj = res;
			}
			else if( res.m_uFlg == m_gachaData.RightBtn.uKey )
			{
				imageTmp = m_RightBtnImg;
				m_gachaData.RightBtn.resourseObj = res;
			}
			else if( res.m_uFlg == m_gachaData.RightLabel.uKey )
			{
				imageTmp = m_RightPlusImg;
				m_gachaData.RightLabel.resourseObj = res;
			}
			else if( res.m_uFlg == m_gachaData.InfoBtn.uKey )
			{
				imageTmp = m_BtnRecommend;
				m_gachaData.InfoBtn.resourseObj = res;
			}

			imageTmp.mainTexture = res.GetRes() as Texture2D;

			// Resizes the widget to the new texture's pixel size.
			imageTmp.MakePixelPerfect();

			// Only the background texture is stored back on m_param.
			if( imageTmp == m_MainImg )
			{
				m_param.m_mainTexure = imageTmp.mainTexture as Texture2D;
			}
		}
	}

	
	/////////////////////////////////
	//
	// 外部用　リセットボタンの有効化
	//
	/////////////////////////////////
	public void SetActiveBtnsRedo()
	{
		if( !string.IsNullOrEmpty( m_param.m_RightBtnImg ) &&
			m_param.m_RightBtnImg != "0" )
		{
			m_RightBtns.gameObject.SetActive( false );
			m_RightBtns.gameObject.SetActive( true );
		}
		else
		{
			m_RightBtns.gameObject.SetActive( true );
			m_RightBtns.gameObject.SetActive( false );
		}

		if( !string.IsNullOrEmpty( m_param.m_LeftBtnImg ) &&
			m_param.m_LeftBtnImg != "0" )
		{
			m_LeftBtns.gameObject.SetActive( false );
			m_LeftBtns.gameObject.SetActive( true );
		}
		else
		{
			m_LeftBtns.gameObject.SetActive( true );
			m_LeftBtns.gameObject.SetActive( false );
		}

	}

	public object GetParameter()
	{
		return m_param;
	}

	/// <summary>
	/// Releases the objects held in the slots; LoadCompleate also added these same objects to
	/// m_lResourceObj.
	/// </summary>
	public void Release()
	{
		m_gachaData.AllRelease();
	}

	/// <summary>
	/// For Item and PreTicket the owned count comes from the user's item data. The icon uses a
	/// fixed common-atlas sprite for ids 101–104 and 111; any other id downloads its atlas. Other
	/// currency codes hide the currency group and shift the buttons up, by 25 in page view or else
	/// 0.17460318 × (height − 1010). At height 1136 that is 22. These codes return before the
	/// labels are set.
	/// </summary>
	private void SetHavingCurrency( int currencyCd, int currencyId )
	{
		UIAtlas atlas = SingletonMonoBehaviour<MenuManager>.Instance.GetCommonAtlas();

		int getCount = 0;
		string currencyName = null;

		switch( ( OokamiConst.eCurrencyCd )currencyCd )
		{
			case OokamiConst.eCurrencyCd.Item:
			case OokamiConst.eCurrencyCd.PreTicket:
				// itemData and nameData come from the same master lookup. itemData is only used
				// for the atlas download.
				MasterItem.MasterItemData itemData
					= MasterBase<MasterItem, MasterItem.MasterItemData>.Get( currencyId.ToString() );
			UserItemData userItemData =
				PlayerManager.Instance.GetMyData().GetUserItem( currencyId );
			MasterItem.MasterItemData nameData =
				MasterBase<MasterItem, MasterItem.MasterItemData>.Get( currencyId.ToString() );
			currencyName = nameData.name;
			getCount = userItemData.m_ItemCount;

			switch( currencyId )
			{
				case 101:
					m_CurrencyIcon.atlas = atlas;
					m_CurrencyIcon.spriteName = "common_other_item06";
					break;
				case 102:
					m_CurrencyIcon.atlas = atlas;
					m_CurrencyIcon.spriteName = "common_other_item07";
					break;
				case 103:
					m_CurrencyIcon.atlas = atlas;
					m_CurrencyIcon.spriteName = "common_other_item08";
					break;
				case 104:
				case 111:
					m_CurrencyIcon.atlas = atlas;
					m_CurrencyIcon.spriteName = "common_other_item05";
					break;
				default:
					SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( GetDownloadAtlas( itemData ) );
					break;
			}
			break;

			default:

			bool isPageView = Configuration.DisplayToGame( Screen.height ) < 1010 ? true : false;

			if( isPageView )
			{
				m_BtnExecGroup.transform.AddPosY( 25 );
			}
			else
			{
				int height = Configuration.DisplayToGame( Screen.height );

				float btnMove = 0.17460318f * ( height - 1010 );

				m_BtnExecGroup.transform.AddPosY( btnMove );

			}
			m_CurrencyGourp.gameObject.SetActive( false );
			return;
		}
		OokamiUtil.SetLabelS( m_HavingCurrency, getCount.ToString() );
		// The format text receives the currency name and is shown in yellow.
		OokamiUtil.SetLabelS( m_CurrencyPt, string.Format( TextGetter.Get( "Format_HavingCurrency" ), currencyName ), UtilColor.YellowFont );
	}

	/// <summary>
	/// A null item hides the icon. Otherwise one atlas request is built, and its key is kept before
	/// the list is sent. The coroutine polls each frame until that key has loaded, then sets the
	/// sprite name "item_&lt;mst_id&gt;_thum" and the atlas.
	/// </summary>
	private IEnumerator GetDownloadAtlas( MasterItem.MasterItemData item )
	{
		if( item == null )
		{
			m_CurrencyIcon.enabled = false;
			yield break;
		}
		List<ResourceRequestData> requests = new List<ResourceRequestData>();
		ResourceAtlas.SetResourceRequest( ref requests, 4, ( uint )item.resource_id, item.atlas_name );
		ulong key = requests[0].m_uKey;
		ResourceAtlas.Request( requests );

		while( !ResourceAtlas.IsLoadCompleate( key ) )
		{
			yield return null;
		}

		m_CurrencyIcon.spriteName = "item_" + item.mst_id + "_thum";
		m_CurrencyIcon.atlas = ResourceAtlas.GetAtlas( key );
	}

	/// <summary>
	/// Each slot whose fileName is not the "_0_00" empty form becomes base URL + fileName + file
	/// type. Unlike uKey, this does not check for "gacha", so a slot can be downloaded yet never
	/// requested by LoadTexture.
	/// </summary>
	private IEnumerator TextureDownloads()
	{
		string download_path = SystemManager.GetDownloadApiUrl( TextGetter.Get( "Gacha_Download_Url" ) );
		string download_type = TextGetter.Get( "Gacha_Download_File_Type" );

		List<object> download_list = new List<object>();

		if( !string.IsNullOrEmpty( m_gachaData.Background.fileName ) && "_0_00" != m_gachaData.Background.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.Background.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		if( !string.IsNullOrEmpty( m_gachaData.InfoBtn.fileName ) && "_0_00" != m_gachaData.InfoBtn.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.InfoBtn.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		if( !string.IsNullOrEmpty( m_gachaData.LeftBtn.fileName ) && "_0_00" != m_gachaData.LeftBtn.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.LeftBtn.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		if( !string.IsNullOrEmpty( m_gachaData.LeftLabel.fileName ) && "_0_00" != m_gachaData.LeftLabel.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.LeftLabel.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		if( !string.IsNullOrEmpty( m_gachaData.RightBtn.fileName ) && "_0_00" != m_gachaData.RightBtn.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.RightBtn.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		if( !string.IsNullOrEmpty( m_gachaData.RightLabel.fileName ) && "_0_00" != m_gachaData.RightLabel.fileName )
		{
			SingletonMonoBehaviour<DownloadManager>.Instance.AddDownloadList( download_path + m_gachaData.RightLabel.fileName
				+ download_type , ref download_list, eResourceType.GachaImg );
		}

		yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( OnDownload( download_list ) );
	}

	/// <summary>
	/// Ends at once for an empty list; otherwise it polls each frame until the finish callback sets
	/// download_finish.
	/// </summary>
	private IEnumerator OnDownload( List<object> download_list )
	{
		bool download_finish = false;

		if( 0 < download_list.Count )
		{
			// The second callback reports progress; only the finish callback ends the wait.
			SingletonMonoBehaviour<DownloadManager>.Instance.GetTransferOneDownloadList( ( result ) =>
			{
				download_finish = true;
			} , ( result ) =>
			{
			
			} , download_list , MasterDownloader.eDownLoadStatus.IndividualDownloadNotChangePath );
		}
		else
		{
			download_finish = true;
		}

		while( !download_finish )
		{
			yield return null;
		}
	}
}
