/*
 * Shows one shop product as a grid cell and handles its buy and detail-image buttons. Init or
 * SetExParameter stores a ShopItemListData in m_param, and SetTexture fills the name, description,
 * price and icon from it. The buy button only forwards the cell to tapFunc, so the list owner
 * decides what a purchase does. The detail button either opens an application-layer object or
 * loads the image over the network and shows it in a dialog. Loaded resources are kept in
 * m_lResourceObj until the dialog closes, then released.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SetShopItem : BaseGridItem 
{
	[SerializeField]
	private LoadIcon m_LoadIcon;

	[SerializeField]
	private UILabel m_BtnLabel;

	public System.Action<object> action;
	private ShopItemListData m_param;

	[SerializeField]
	private UILabel m_ItemName;

	[SerializeField]
	private UILabel m_ItemDetail;

	[SerializeField]
	private UILabel m_ItemSpDetail;

	[SerializeField]
	private UILabel m_ItemCount;

	//詳細画像用
	SetShopMainItem.stImageData m_ImgData;
	private Texture2D m_ItemDetailTexture = null;
	private List<ResourceObj> m_lResourceObj = new List<ResourceObj>();

	// 生成のイニシャライズ
	public override void Init(int index, object param, bool reinit = false)
	{
		// A direct cast, so a param of another type throws InvalidCastException; a null param
		// fails on the next line when ItemName is read.
		m_param = (ShopItemListData)param;
		OokamiUtil.SetLabelShadowM(m_ItemName, m_param.ItemName, UtilColor.CoconutsBrown, UtilColor.Shadow);

		SetTexture();
	}

	// 何も入っていない時のアイコンはどうするか set Or 非表示
	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	private void SetTexture()
	{
		// A nonzero currency code always shows the description. Code 0 hides an empty description
		// or special note, and shows the special note in red when present.
		if (m_param.CurrencyCd != 0)
		{
			m_BtnLabel.text = TextGetter.Get("ShopMenu_BuyItemButtonA");//"購入する"
			OokamiUtil.SetLabelS(m_ItemDetail, m_param.ItemDesc,UtilColor.White);
		}
		else
		{
			m_BtnLabel.text = TextGetter.Get("ShopMenu_BuyItemButtonB");//"購入する"

			if (m_param.ItemDesc.Length > 0)
			{
				m_ItemDetail.gameObject.SetActive(true);
				OokamiUtil.SetLabelS(m_ItemDetail, m_param.ItemDesc,UtilColor.White);
			}
			else
			{
				m_ItemDetail.gameObject.SetActive(false);
			}

			if (m_param.ItemSpDesc.Length > 0)
			{
				m_ItemSpDetail.gameObject.SetActive(true);
				OokamiUtil.SetLabelS(m_ItemSpDetail, m_param.ItemSpDesc,UtilColor.Red);
			}
			else
			{
				m_ItemSpDetail.gameObject.SetActive(false);
			}
		}

		string count;
		if (m_param.CurrencyCd == 0)
		{
			// Price 480 gives the ShopMenu_MoonDenomination text followed by "480".
			count = TextGetter.Get("ShopMenu_MoonDenomination")+ m_param.Price.ToString();//"￥"
			OokamiUtil.SetLabelS(m_ItemCount, count,UtilColor.White);
			//ローカル画像
			m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, (uint)m_param.ItemMaster.resource_id, m_param.ItemMaster.atlas_name,
				m_param.ItemMaster.sprite_name, 0, 0);
		}
		else
		{	// イベントの購入だと価格ダミーで0になるため対処するために一行下記を追加
			// The price and currency are copies passed by ref, so IsEnableBuy can replace both;
			// the switch formats whatever values it leaves.
			int m_price = m_param.Price;


			OokamiConst.eCurrencyCd m_CurrencyCd = (OokamiConst.eCurrencyCd)m_param.CurrencyCd;
			// -1 unless the currency code is 3, in which case the item's CurrencyId is passed as
			// the specific currency.
			int sp_id = -1;

			//短期のチケット消費するイベントだった場合はmst_idが0で来ているので
			if(m_param.CurrencyCd == 3){
				sp_id = m_param.CurrencyId;
			}

			bool chk = PlayerManager.IsEnableBuy(ref m_price,ref m_CurrencyCd,sp_id);

			// For example, Moon at price 50 fills "ShopMenu_CurrencyCountB" with "50". Coin and
			// PrincessCoin share the same text.
			switch (m_CurrencyCd)
			{
			case OokamiConst.eCurrencyCd.Moon:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountB"), m_price.ToString());//"ムーン×{0}"
				break;
			case OokamiConst.eCurrencyCd.PreTicket:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountA"), m_param.CurrencyName, m_price.ToString());//"{0}×{1}"
				break;
			case OokamiConst.eCurrencyCd.Item:
				// Uses the shorter CountE text when it is defined; otherwise falls back to CountA
				// with the currency name.
				if(TextGetter.Get("ShopMenu_CurrencyCountE")!=string.Empty){
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountE"), m_price.ToString());//"×{0}"	
				}else{
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountA"), m_param.CurrencyName, m_price.ToString());	
				}
				break;
			case OokamiConst.eCurrencyCd.Free:
				count = TextGetter.Get("ShopMenu_CurrencyCountD");//"無料"
				break;
			case OokamiConst.eCurrencyCd.Orb:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountA"), m_param.CurrencyName, m_price.ToString());//"{0}×{1}"
				break;
			case OokamiConst.eCurrencyCd.Coin:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountC"), m_price.ToString());//"金貨×{0}"
				break;
			case OokamiConst.eCurrencyCd.PrincessCoin:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountC"), m_price.ToString());//"金貨×{0}"
				break;
			case OokamiConst.eCurrencyCd.OrbAndMoon:
				count = string.Format(TextGetter.Get("ShopMenu_CurrencyCountA"), m_param.CurrencyName, m_price.ToString());//"{0}×{1}"
				break;
			// Any code without its own case shows only the bare number.
			case OokamiConst.eCurrencyCd.None:
			default:
				count = m_price.ToString();
				break;
			}
			OokamiUtil.SetLabelS(m_ItemCount, count,UtilColor.Orange);
			m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Item, (uint)m_param.ItemMaster.resource_id, m_param.ItemMaster.atlas_name,
				m_param.ItemMaster.sprite_name, 0, 0);
		}
	}

	public override void SetExParameter(int num, object data)
	{
		base.SetExParameter(num, data);
		// Unlike Init, this uses "as", so data of another type sets m_param to null instead of
		// throwing.
		m_param = data as ShopItemListData;
	}

	public override object GetParameter()
	{ 
		return m_param;
	}

	public void OnClickButton()
	{
		OokamiSoundManager.PlaySeOk();
		// The handler receives this cell and reads the product through GetParameter.
		if (tapFunc != null)
		{
			tapFunc(this);
		}
	}

	//詳細画像ボタン押下
	public void OnclickDetailImg(){
		// Null, empty or "0" all mean the product has no detail image, so the tap does nothing.
		if (m_param.DetailImg == (null) ||
			m_param.DetailImg == "0" ||
			m_param.DetailImg == string.Empty)
		{
			return;
		}
		//applicationLayerのデータか確認
		ApplicationLayerObject appObj = ApplicationLayerManager.CreateApplicationLayerObject(m_param.DetailImg);
		if (appObj.IsApplicationLayer())
		{
			ApplicationLayerManager.Open(appObj);
		}else{
		StartCoroutine(ShowDetailImg());
		}
	}

	private IEnumerator ShowDetailImg()
	{
		OokamiSoundManager.PlaySeOk();

		// Waits for the whole load; m_ItemDetailTexture is filled inside LoadTextureCompleate.
		yield return StartCoroutine(LoadTexture());

		if (m_ItemDetailTexture == null)
		{
			yield break;
		}

		BaseDialog.stDialogEntity entity = new BaseDialog.stDialogEntity();

		// The dialog calls this on close; OnReleaseResource then runs 0.2 seconds later by name
		// through Invoke.
		Action func = () => { this.Invoke("OnReleaseResource", 0.2f); };

		Hashtable ht = new Hashtable();
		ht["DetailTexture"] = m_ItemDetailTexture;
		ht["CloseFunc"] = func;

		entity.exParam = ht;
        SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.ShopItemDetailDialog, entity, 0f, 0f, BaseDialog.eTextAnchor.Center, 0, null);
	}

	IEnumerator LoadTexture()
	{
		List<ResourceRequestData> request_datas = new List<ResourceRequestData>();

		request_datas.Add(ResourceDetail.MakeShopRequestData(((uint)m_param.Id), m_param.DetailImg));

		// Runs on the MenuManager instance, so the load is tied to that object's lifetime rather
		// than this cell's.
		yield return SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(ResourceManager.LoadFormWWW(request_datas, LoadTextureCompleate));
	}

	private void LoadTextureCompleate(List<ResourceObj> texList)
	{
		// Errored entries are released at once; good ones are kept for OnReleaseResource. Walking
		// backwards means the lowest-index non-null texture is the one left in
		// m_ItemDetailTexture.
		for (int i = texList.Count - 1; i >= 0; i-- ){
			if (texList[i].IsError())
			{
				texList[i].Release();
				continue;
			}else{
				m_lResourceObj.Add(texList[i]);
				
				Texture2D tmpTex = (Texture2D)texList[i].GetRes(0);
				if (tmpTex != null)
				{
					m_ItemDetailTexture = tmpTex;
				}
			}
		}
	}

	void OnReleaseResource()
	{
		// Releases every kept resource once, nulls the slots and empties the list, so a second
		// call does nothing.
		if (m_lResourceObj != null)
		{
			for (int i = 0; i < m_lResourceObj.Count; i++)
			{
				if (m_lResourceObj[i] != null)
				{
					m_lResourceObj[i].Release();
					m_lResourceObj[i] = null;
				}
			}
			m_lResourceObj.Clear();
		}
	}
}
