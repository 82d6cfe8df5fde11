/*
 * Sets up one gacha draw button from a gacha id, currency code, currency id and cost, and picks
 * the currency name, icon sprites and layout for it. On click it checks what the player holds,
 * shows a shortage popup or a confirmation popup, and sends the draw request from the confirm
 * button. On success it records the currency that was spent, starts the single or multi draw
 * effect once the loading indicator closes, and calls the callback with the number of drawn units.
 * GachaManager keeps shared static state: the parsed result unit list, the redo flag and per-unit
 * voice loading. InitBtn must run first, because the click path reads btnData and
 * m_ContinuityFlag, which are only set there.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Gachaの実行ボタン
/// </summary>
public class GachaExecBtn2 : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// Item id that replaces the given currency id when the currency code is 2, both for the master
	/// lookup and for the id stored in btnData.
	/// </summary>
	const int	CONST_PREMIUM_GACHA_TICKET_ID = 102;
	#endregion

	//Gachaを回したら呼ばれる
	System.Action<int> m_callback;

	/// <summary>
	/// ガチャボタンデータ
	/// </summary>
	public class GachaBtn
	{
		public string					m_Name;
		public int						m_MstGachaId;
		public int						m_CurrencyCd;
		public int						m_CurrencyId;
		public int						m_CurrencyCount;
		public int						m_GachaCountN;
		public bool						m_enable;
	}
	/// <summary>
	/// Created in InitBtn; CheckUserMony, GachaStart and OnSuccessGachaExec all read it.
	/// </summary>
	public GachaBtn		btnData;

	/// <summary>
	/// Currency name put into the shortage and confirmation texts; a Free button leaves it empty.
	/// </summary>
	string m_Currency = string.Empty;

	[SerializeField]
	UILabel							m_BtnLbl;
	[SerializeField]
	UISprite						m_BtnSprite;
	[SerializeField]
	UISprite						m_BtnSprite2;
	[SerializeField]
	UISprite						m_BtnLabelBg;
	[SerializeField]
	UIButton						m_Btn;
	[SerializeField]
	UIButton[]						m_Btns;

	//現在の所持量
	int								m_BeforeCurrency;
	//連続ガチャかどうか
	int								m_ContinuityFlag;
	/// <summary>
	/// Sent as continuity_flag; InitBtn picks Continuity when the draw count is greater than 1.
	/// </summary>
	public enum eGachaContinuityFlag
	{
		One			= 0,
		Continuity	= 1,
	}

	/// <summary>
	/// Atlas of the main icon as set up in the scene; SetCurrencySprite restores it because
	/// GetDownloadAtlas can swap in a downloaded atlas.
	/// </summary>
	UIAtlas	m_defaultAtlas;

	/// <summary>
	/// True when the code passed to InitBtn is Orb; the button then shows both the orb and moon
	/// icons, the same as OrbAndMoon.
	/// </summary>
	bool	isOrbAndMoon;

	public void InitBtn(string gacha_name, int mst_gacha_id, int currency_cd, int currency_id, int currency_count,int gacha_count,System.Action<int> callback)
	{
		// Must be captured before SetCurrencySprite or GetDownloadAtlas can change the atlas.
		m_defaultAtlas = m_BtnSprite.atlas;

		btnData = new GachaBtn();
		btnData.m_Name				= gacha_name;
		btnData.m_MstGachaId		= mst_gacha_id;
		btnData.m_CurrencyCd		= currency_cd;
		btnData.m_CurrencyId		= currency_id;
		btnData.m_CurrencyCount		= currency_count;
		btnData.m_GachaCountN		= gacha_count;
		m_callback = callback;

		MasterItem.MasterItemData master;
		// For code 2 the ticket master is looked up instead of currency_id; master is only read by
		// the PreTicket and Item cases below.
		if ((int)currency_cd == 2)
		{
			master = MasterItem.Get(CONST_PREMIUM_GACHA_TICKET_ID.ToString());
		}
		else
		{
			master = MasterItem.Get(btnData.m_CurrencyId.ToString());
		}


		//連続ガチャかどうか
		if (btnData.m_GachaCountN > 1)		{ m_ContinuityFlag = (int)eGachaContinuityFlag.Continuity;	}
		else								{ m_ContinuityFlag = (int)eGachaContinuityFlag.One;			}

		// IsEnableBuy takes cd and the cost by ref, so the switch, the stored m_CurrencyCd and the
		// label use whatever values it leaves.
		OokamiConst.eCurrencyCd cd = (OokamiConst.eCurrencyCd)currency_cd;
		// The id is replaced after the master lookup so that the affordability check and the icon
		// use the ticket id.
		if (currency_cd == 2)
		{
			btnData.m_CurrencyId = CONST_PREMIUM_GACHA_TICKET_ID;
		}

		// Computed from the code before IsEnableBuy can change it, so the orb-and-moon display
		// still applies afterward.
		isOrbAndMoon = cd == OokamiConst.eCurrencyCd.Orb;

		//所持と必要量をチェック
		btnData.m_enable = PlayerManager.IsEnableBuy(ref btnData.m_CurrencyCount, ref cd, btnData.m_CurrencyId);

		//押すオーブ＋月の場合はここから
		m_BtnSprite2.gameObject.SetActive(false);

		switch (cd)
		{
		case OokamiConst.eCurrencyCd.Moon:
			m_Currency = TextGetter.Get("Currency_Moon");
			break;

		case OokamiConst.eCurrencyCd.PreTicket:
		case OokamiConst.eCurrencyCd.Item:
			m_Currency = master.name;
			break;

		// Hides the icon; the zero-cost branch below turns it back on to show the free-draw image.
		case OokamiConst.eCurrencyCd.Free:
			m_BtnSprite.gameObject.SetActive(false);
			break;

		case OokamiConst.eCurrencyCd.Orb:
			m_Currency = TextGetter.Get("Currency_Orb");
			m_BtnSprite2.gameObject.SetActive(true);
			break;

		case OokamiConst.eCurrencyCd.Coin:
			m_Currency = TextGetter.Get("Currency_Coin");
			break;

		case OokamiConst.eCurrencyCd.PrincessCoin:
			m_Currency = TextGetter.Get("Currency_PrincessCoin");
			break;

		case OokamiConst.eCurrencyCd.OrbAndMoon:
			m_Currency = TextGetter.Get("Currency_Orb");
			m_BtnSprite.gameObject.SetActive(true);
			m_BtnSprite2.gameObject.SetActive(true);
			break;
		}

		// Reapplies the two-icon orb setup even if IsEnableBuy changed cd to some other code.
		if (isOrbAndMoon)
		{
			m_Currency = TextGetter.Get("Currency_Orb");
			m_BtnSprite.gameObject.SetActive(true);
			m_BtnSprite2.gameObject.SetActive(true);
		}

		// Stores the code that may have been changed, which CheckUserMony later compares against.
		btnData.m_CurrencyCd = (int)cd;

		//ボタンのラベル
		string label;
		// A cost of 0 or less shows the free-draw image instead of a price label.
		if (btnData.m_CurrencyCount >= 1)
		{
			label = string.Format(CurrencyFormat(cd), " ", btnData.m_CurrencyCount);
			OokamiUtil.SetLabelS(m_BtnLbl, label, UtilColor.White);
			// The icon is placed at minus half the label width, then the label and the icon both
			// move right by half the icon width. For example, with a label 100 wide and an icon 40
			// wide, the icon ends at x = -50 + 20 = -30.
			SetCurrencySprite(m_BtnLbl.width / 2, cd, btnData.m_CurrencyId);
			ClassExtension.AddPosX(m_BtnLbl.transform, m_BtnSprite.width / 2);
			ClassExtension.AddPosX(m_BtnSprite.transform, m_BtnSprite.width / 2);
		}
		else
		{
			label = string.Empty;
			OokamiUtil.SetLabelS(m_BtnLbl, label, UtilColor.White);
			// The Free case above hid the icon, which here becomes the free-draw image.
			m_BtnSprite.gameObject.SetActive(true);
			m_BtnSprite.pivot = UIWidget.Pivot.Center;
			m_BtnSprite.spriteName = "gacha_other_tadagacha01";
			ClassExtension.SetPosX(m_BtnSprite.transform, 0f);
			m_BtnSprite.width = m_BtnSprite.GetAtlasSprite().width;
			m_BtnSprite.height = m_BtnSprite.GetAtlasSprite().height;
		}

		// When the label is longer than 11 (as measured by GetLengthZenkau), the background is
		// stretched to the label width plus the icon width plus 10.
		if (ClassExtension.GetLengthZenkau(label) > 11)
		{
			m_BtnLabelBg.width = m_BtnLbl.width + m_BtnSprite.width + 10;
		}

		// The second icon takes the first icon's position, and the first icon moves left by the
		// second icon's width, so the two sit side by side.
		if (cd == OokamiConst.eCurrencyCd.Orb || cd == OokamiConst.eCurrencyCd.OrbAndMoon || isOrbAndMoon)
		{
			m_BtnSprite2.transform.position = m_BtnSprite.transform.position;
			ClassExtension.SetPosX(m_BtnSprite.transform, ClassExtension.GetPosX(m_BtnSprite.transform) - m_BtnSprite2.width);
		}
	}

	/// <summary>
	/// Used for item ids with no built-in sprite. If there is no master entry, the icon is hidden.
	/// Otherwise the coroutine requests the item's atlas, polls every frame until it has loaded,
	/// then shows sprite item_{id}_thum from that atlas.
	/// </summary>
	IEnumerator GetDownloadAtlas(int id)
	{
		MasterItem.MasterItemData item = MasterItem.Get(id.ToString());
		if (item == null)
		{
			m_BtnSprite.enabled = false;
			yield break;
		}

		var requests = new System.Collections.Generic.List<ResourceRequestData>();
		ResourceAtlas.SetResourceRequest(ref requests, 4, (uint)item.resource_id, item.atlas_name);
		// Key of the request that SetResourceRequest just added, used both to poll for loading and
		// to fetch the atlas.
		ulong uKey = requests[0].m_uKey;
		ResourceAtlas.Request(requests);

		while (!ResourceAtlas.IsLoadCompleate(uKey)) { yield return null; }

		m_BtnSprite.spriteName = "item_" + id + "_thum";
		m_BtnSprite.atlas = ResourceAtlas.GetAtlas(uKey);
	}

	/// <summary>
	/// 通貨の表記変更用チケットだったら記号を付けない
	/// </summary>
	string CurrencyFormat(OokamiConst.eCurrencyCd cd)
	{
		// Coin and PrincessCoin use the ticket-style format text, and every other code uses the
		// standard one.
		if (cd == OokamiConst.eCurrencyCd.PrincessCoin || cd == OokamiConst.eCurrencyCd.Coin)
		{
			return TextGetter.Get("Gacha_CurrencyTicket");
		}
		return TextGetter.Get("Gacha_Currency");
	}

	/// <summary>
	/// 通貨アイコンの設定
	/// </summary>
	void SetCurrencySprite(int width, OokamiConst.eCurrencyCd cd, int id)
	{
		// Restores the default atlas so the built-in sprite names below resolve even after an
		// earlier download changed it.
		m_BtnSprite.atlas = m_defaultAtlas;

		switch (cd)
		{
		case OokamiConst.eCurrencyCd.PreTicket:
		case OokamiConst.eCurrencyCd.Item:
			switch (id)
			{
			case 101:
				m_BtnSprite.spriteName = "common_other_item06";
				break;

			case 102:
				m_BtnSprite.spriteName = "common_other_item07";
				break;

			case 103:
				m_BtnSprite.spriteName = "common_other_item08";
				break;

			case 104:
			case 111:
				m_BtnSprite.spriteName = "common_other_item05";
				break;

			default:
				// Runs on MenuManager, not on this button, and the icon changes only when loading
				// finishes. The code still goes on to enable the icon and set its position.
				SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(GetDownloadAtlas(id));
				break;
			}
			break;

		case OokamiConst.eCurrencyCd.Moon:
			m_BtnSprite.spriteName = "common_other_item01";
			break;

		case OokamiConst.eCurrencyCd.Orb:
			m_BtnSprite.spriteName = "common_other_item02";
			m_BtnSprite2.spriteName = "common_other_item01";
			break;

		case OokamiConst.eCurrencyCd.PrincessCoin:
			m_BtnSprite.spriteName = "common_other_item03";
			break;

		case OokamiConst.eCurrencyCd.Coin:
			m_BtnSprite.spriteName = "common_other_item04";
			break;

		case OokamiConst.eCurrencyCd.OrbAndMoon:
			m_BtnSprite.spriteName = "common_other_item02";
			m_BtnSprite2.spriteName = "common_other_item01";
			break;

		// Any code not listed, including Free, hides the icon and skips the positioning step.
		default:
			m_BtnSprite.enabled = false;
			return;
		}

		if (isOrbAndMoon)
		{
			m_BtnSprite.spriteName = "common_other_item02";
			m_BtnSprite2.spriteName = "common_other_item01";
		}

		m_BtnSprite.enabled = true;
		// The caller passes half the label width, so the icon starts to the left of center.
		ClassExtension.SetPosX(m_BtnSprite.transform, -width);
	}

	/// <summary>
	/// ガチャボタンを押した時の挙動
	/// </summary>
	public void OnClickGachaStart()
	{
		OokamiSoundManager.PlaySeOk();
		CheckUserMony();
	}

	/// <summary>
	/// ガチャを回す通貨を所持しているかチェック
	/// </summary>
	public void CheckUserMony()
	{
		// The checks run in this order: the enable flag from InitBtn, the live balance,
		// OrbAndMoon's moon share, then unit capacity. Any failure shows a popup and stops.
		string error_text = string.Empty;
		//所持通貨が足りない
		if (!btnData.m_enable)
		{
			// Moon shortages offer a way to the shop (MoveShop); other currencies only get an OK
			// dialog.
			if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Moon)
			{
				error_text = string.Format(TextGetter.Get("Gacha_ErrorShop"), m_Currency);

				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(btnData.m_Name, error_text, MoveShop, TextGetter.Get("Dialog_DefaultBtn_Right"), Error, TextGetter.Get("Dialog_DefaultBtn_Left"));
			}
			else
			{
				error_text = string.Format(TextGetter.Get("Gacha_Error"), m_Currency);

				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(btnData.m_Name, error_text, null, "O K");
			}
			return;
		}

		int gachaCount = btnData.m_GachaCountN;

		MyUserData data = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// The balance is read again at click time, so it can differ from what InitBtn saw.
		m_BeforeCurrency = data.GetCurrencyNum((OokamiConst.eCurrencyCd)btnData.m_CurrencyCd, btnData.m_CurrencyId);
		int after = m_BeforeCurrency - btnData.m_CurrencyCount;

		// OrbAndMoon is skipped here because its cost is split; the moon part is checked below.
		if (after < 0 && btnData.m_CurrencyCd != (int)OokamiConst.eCurrencyCd.OrbAndMoon)
		{
			//---- 所持オーブ計算 ----
			error_text = string.Format(TextGetter.Get("Gacha_Error"), m_Currency);

			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane(btnData.m_Name, error_text, Error, TextGetter.Get("Dialog_DefaultBtn_Center"));
			return;
		}

		string gachaCheck;
		if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Free)
		{
			gachaCheck = string.Format(TextGetter.Get("Gacha_ExecFree"), btnData.m_Name);
		}
		else if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.OrbAndMoon)
		{
			// GetConsumCnt splits the cost: index 0 is subtracted from orbs and index 1 from moon,
			// both here and in the message.
			if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon() < PlayerManager.GetConsumCnt(btnData.m_CurrencyCount)[1])
			{
				error_text = string.Format(TextGetter.Get("Gacha_ErrorShop"), TextGetter.Get("Currency_Moon"));

				SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(btnData.m_Name, error_text, MoveShop, TextGetter.Get("Dialog_DefaultBtn_Right"), Error, TextGetter.Get("Dialog_DefaultBtn_Left"));

				return;
			}
			else
			{
				gachaCheck = string.Format(TextGetter.Get("Gacha_ExecOrb_OrbAndMoon")
										, btnData.m_Name
										, gachaCount
										, PlayerManager.GetConsumCnt(btnData.m_CurrencyCount)[0]
										, PlayerManager.GetConsumCnt(btnData.m_CurrencyCount)[1]
										, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb().LeadingZeroToClearColor(9)
										, (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb() - PlayerManager.GetConsumCnt(btnData.m_CurrencyCount)[0]).LeadingZeroToClearColor(9)
										, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon().LeadingZeroToClearColor(9)
										, (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon() - PlayerManager.GetConsumCnt(btnData.m_CurrencyCount)[1]).LeadingZeroToClearColor(9));
			}
		}
		else if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Orb || btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Moon)
		{
			string currencyText;
			int currencyValue;
			int currencyLeftValue;
			if (btnData.m_CurrencyCd == (int)OokamiConst.eCurrencyCd.Orb)
			{
				currencyText	= TextGetter.Get("Currency_Orb");
				currencyValue   = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb();
				currencyLeftValue = currencyValue - btnData.m_CurrencyCount;
			}
			else
			{
				currencyText	= TextGetter.Get("Currency_Moon");
				currencyValue	= SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon();
				currencyLeftValue = currencyValue - btnData.m_CurrencyCount;
			}

			// Shows the currency name, the cost, the current amount and the amount left, with the
			// two amounts padded to 9 digits by LeadingZeroToClearColor.
			gachaCheck = string.Format(TextGetter.Get("Gacha_ExecOrbOrMoon")
										, btnData.m_Name
										, gachaCount
										, currencyText
										, btnData.m_CurrencyCount.ToString()
										, currencyText
										, currencyValue.LeadingZeroToClearColor(9).ToString()
										, currencyLeftValue.LeadingZeroToClearColor(9).ToString());
		}
		else
		{
			// Ticket, item and coin draws show the balance read above and the balance after the
			// draw.
			gachaCheck = string.Format(TextGetter.Get("Gacha_ExecOrb"), btnData.m_Name, gachaCount, m_Currency, btnData.m_CurrencyCount.ToString(), m_BeforeCurrency.ToString(), after.ToString());
		}

		// When the unit storage is full, the over-unit dialog is shown instead, and GachaStart
		// cannot be reached from this click.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.CheckUnitNumMax())
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOverUnitDialog(true);
		}
		else
		{
			SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupTwoBtnPlane(btnData.m_Name, gachaCheck, GachaStart, TextGetter.Get("GachaStartBtn"), Error, TextGetter.Get("Cansel"));
		}
		return;
	}

	/// <summary>
	/// Cancel handler for the popups; it does nothing else and returns true.
	/// </summary>
	bool Error()
	{
		return true;
	}

	/// <summary>
	/// Forwards to the shop only when the current menu is a GachaMenu2.
	/// </summary>
	bool MoveShop()
	{
		GachaMenu2 parent_menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu() as GachaMenu2;
		
		if (parent_menu != null)
		{
			parent_menu.MoveShop();
		}

		return true;
	}

	void OnMoveResult()
	{
		m_callback(GachaManager.GetUnitList.Count);
	}

	/// <summary>
	/// Runs only from the confirm button. It sends the user, gacha id, continuity flag and redo
	/// flag, and passes the currency code and id and the gacha id to Run.
	/// </summary>
	bool GachaStart()
	{
		//final check it's hard code but don't change this way!
		NetworkAPI_GachaExec api = new NetworkAPI_GachaExec();
		System.Collections.Hashtable send_info = new System.Collections.Hashtable();
		send_info["usr_user_id"] = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		send_info["mst_gacha_id"] = btnData.m_MstGachaId;
		send_info["continuity_flag"] = m_ContinuityFlag;
		send_info["redo_flag"] = 0;//引数に入っていないので0固定
		api.Run(
			send_info, true,
			OnSuccessGachaExec,
			OnErrorAPI,
			btnData.m_CurrencyCd, btnData.m_CurrencyId, btnData.m_MstGachaId
			);

		return true;
	}

	void OnSuccessGachaExec(NetworkAPI_Base api)
	{
		//Sound
		HANDLE gachaSeHandle = OokamiSoundManager.PlaySe(eSeId.MyPage_Gacha_Play,0.2f,0.2f,true);
		// The looping sound handle is saved as scene transfer data so that later code can stop it.
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("GachaSeHandle", gachaSeHandle);

		OokamiSoundManager.StopBGM(0.2f);

		//演出が終わるまで閉じられないようにボタンを消す
		for (int i = 0; i < m_Btns.Length; i++)
		{
			// Null slots in the serialized array are skipped.
			if (m_Btns[i] == null)
			{
				continue;
			}
			m_Btns[i].enabled = false;
		}
		//ガチャを回すのに必要だった通貨
		System.Collections.Generic.Dictionary<int, int> gachaEffSworData = new System.Collections.Generic.Dictionary<int, int>();
		// Holds a single entry that maps the currency code to the currency id used for this draw.
		gachaEffSworData.Add(btnData.m_CurrencyCd, btnData.m_CurrencyId);

		GachaManager.GachaEffSwordData = gachaEffSworData;

		// The redo flag comes from GachaManager.SetRedoFlg and is not set by this class.
		if (GachaManager.GachaRedoFlg == 1)
		{
			//ガチャやり直しあればデータを持っておかないとSceneタイトル、まで戻ってしまう
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("MstGachaId", btnData.m_MstGachaId);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyCd", btnData.m_CurrencyCd);
			SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("CurrencyId", btnData.m_CurrencyId);
		}

		//エフェクトのロードが完了するのを待ってからエフェクトを始める
		SingletonMonoBehaviour<OokamiManager>.Instance.StartCoroutine(StartEffect());
    }

	/// <summary>
	/// Waits frame by frame while the indicator is shown. Exactly one unit plays UnitGacha and any
	/// other count plays UnitGachaN. The callback then runs right after the effect starts.
	/// </summary>
	IEnumerator StartEffect()
	{
		while (SingletonMonoBehaviour<MenuManager>.Instance.IsShowIndicator())
		{
			yield return null;
		}

		if (GachaManager.GetUnitList.Count == 1)
		{
			SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
															SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
															EffectManager.eEffectCode.UnitGacha, null, null, null, 0);
		}
		else
		{
			SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(
															SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
															EffectManager.eEffectCode.UnitGachaN, null, null, null, 0);
		}

		OnMoveResult();
	}

	void OnErrorAPI(NetworkAPI_Base api)
	{

	}
}

/// <summary>
/// Static state shared between the draw button and other code: draw results, the redo flag and
/// various display values.
/// </summary>
public static class GachaManager
{
	public class GachaData
	{
		public int					m_maxRarity;
		public int					m_doorColore;
		public int					m_magicColore;
		public int					m_foodColore;
		public int					m_swordType;
		public int					m_cutInType;

		public System.Collections.Generic.List<UserUnitListData>		m_userUnitData = new System.Collections.Generic.List<UserUnitListData>();
	};
	/// <summary>
	/// Its m_userUnitData is replaced by the list that SetGachaResulteData builds.
	/// </summary>
	public static GachaData		m_GachaData = new GachaData();
	public enum eGachaResouseId
	{
		MainBg,
		LeftBtn,
		LeftPlusBtn,
		RightBtn,
		RightPlusBtn,
		PossibillityBtn,
		InfoBtn,
	}

	public static bool	isEffectEnd { get; set; }

	public static System.Collections.Generic.List<UserUnitListData> GetUnitList
	{
		get;
		private set;
	}

	public static System.Collections.Generic.Dictionary<int, int> GachaEffSwordData
	{
		get;
		set;
	}

	public static string BonusMessage
	{
		get;
		set;
	}

	public static int GachaRedoFlg
	{
		get;
		private set;
	}

	public static string AppDriverImgPath
	{
		get;
		set;
	}

	public static string NoahPassImgPath
	{
		get;
		set;
	}

	/// <summary>
	/// Replaces the result list with a new one, each entry built from one dictionary of the
	/// response. It clears all voices and sound effects, then loads the common voice bundle plus
	/// the other voice of each unit that has one.
	/// </summary>
	public static void SetGachaResulteData(System.Collections.Generic.List<object> resDataList)
	{
		GetUnitList = new System.Collections.Generic.List<UserUnitListData>();

		// The foreach casts every element to a dictionary, so an element of any other type throws
		// InvalidCastException.
		foreach (System.Collections.Generic.Dictionary<string, object> res in resDataList)
		{
			UserUnitListData data = new UserUnitListData(res);
			GetUnitList.Add(data);
		}

		// Both references point to the same list object, so changes made by SetFavoriteFlg show
		// through m_GachaData as well.
		m_GachaData.m_userUnitData = GetUnitList;

		VoiceManager.AllRemoveVoice();
		VoiceManager.AllReleaseResource();
		SoundManager.AllRemoveSe();

		VoiceManager.LoadResource(OokamiConst.CONST_MYPAGE_COMMON_VOICE_BUNDLENAME);
		for (int i = 0; i < m_GachaData.m_userUnitData.Count; ++i)
		{
			if (m_GachaData.m_userUnitData[i].MasterData.is_other_voice)
			{
				VoiceManager.LoadResource(m_GachaData.m_userUnitData[i].MasterData.mst_id, VoiceManager.eVoiceType.OTHER, true);
			}
		}
	}

	public static void SetRedoFlg(int redoFlg)
	{
		GachaRedoFlg = redoFlg;
	}

	/// <summary>
	/// Updates only the first unit whose id matches; if no unit matches, nothing changes.
	/// </summary>
	public static void SetFavoriteFlg(int uid, int favoriteFlg)
	{
		for (int i = 0; i < GetUnitList.Count; i++)
		{
			if (GetUnitList[i].UserUnitId == uid)
			{
				GetUnitList[i].Favorite = favoriteFlg;
				break;
			}
		}
	}
}
