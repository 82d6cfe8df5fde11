/*
 * Fills in a continue prompt and turns its two buttons into result codes. Init asks PlayerManager
 * whether the purchase is possible and which currency and amount it needs, and keeps the answer in
 * m_BuyFlag. It then builds the message from the TimeUpManager flags and that currency, shows the
 * player's orb and moon balances and stores param.btnFunc as callback. OnClickLeft and
 * OnClickRight play a sound and pass 0, 1 or 2 to OnClick, and the right button's code depends on
 * the flag Init saved, so Init has to run before a click.
 */
using UnityEngine;

public class ContinuePopup : SubDialog
{
	[SerializeField] private UILabel m_lbOrbCount;
	[SerializeField] private UILabel m_lbMoonCount;
	
	/// <summary>
	/// Set only by Init from IsEnableBuy and false until then, so a right click before Init sends
	/// code 2.
	/// </summary>
	private bool m_BuyFlag = false;
	
	public override void Init( BaseDialog.stDialogEntity param )
	{
		bg.gameObject.SetActive(false);
	
		int ConsumeCnt = OokamiConst.CONST_ORB_COST;
		OokamiConst.eCurrencyCd currencyCode = OokamiConst.eCurrencyCd.Orb;
		int recoveryItemCd = -1;	// デフォルトでは回復アイテムは表示しない。
		// ConsumeCnt and currencyCode start as the orb cost and Orb but are passed by ref, so the
		// call may replace them; every later branch reads the returned values, not these defaults.
		m_BuyFlag = PlayerManager.IsEnableBuy( ref ConsumeCnt, ref currencyCode, recoveryItemCd );


		OokamiUtil.SetLabelLL( lbTitle, TextGetter.Get( "Quest_ContinueTitle" ), UtilColor.White );
		
		// Each currency has three message cases: time-up shown with the total timer spent, time-up
		// shown while time is being extended, and no time-up shown.
		if( SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUpShow == true )
		{
			// TimeUp
			if( SingletonMonoBehaviour<TimeUpManager>.Instance.m_isTimeUp == true )
			{
				// 合計タイマー経過済み
				if(currencyCode == OokamiConst.eCurrencyCd.Orb)
				{
					OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessage_TimeUp"), ((int)SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime).ToString() ), UtilColor.White );
				}
				else if( currencyCode == OokamiConst.eCurrencyCd.OrbAndMoon )
				{
                    // GetConsumCnt splits the cost into per-currency amounts, indexed by the
                    // eCurrencyCd value of Orb and of Moon.
                    OokamiUtil.SetLabelSForDialog(lbMessage, string.Format(TextGetter.Get("Quest_ContinueMessage_TimeUp_OrbAndMoon"),
                        ((int)SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime).ToString(),
                        PlayerManager.GetConsumCnt(ConsumeCnt)[(int)OokamiConst.eCurrencyCd.Orb].ToString(),
                        PlayerManager.GetConsumCnt(ConsumeCnt)[(int)OokamiConst.eCurrencyCd.Moon].ToString()), UtilColor.White);
				}
				else
				{
					OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessageMoon_TimeUp"), ConsumeCnt.ToString(), ((int)SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime).ToString() ), UtilColor.White );
				}
			}
			else
			{
				// 合計タイム延長中
				if(currencyCode == OokamiConst.eCurrencyCd.Orb)
				{
					// Shows quest time plus added time truncated to a whole number, e.g. 120.5 +
					// 30 shows "150".
					OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessage_TimeUpAdd"), ((int)(SingletonMonoBehaviour<TimeUpManager>.Instance.m_QuestTime + SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime)).ToString() ), UtilColor.White );
				}
				else if( currencyCode == OokamiConst.eCurrencyCd.OrbAndMoon )
				{
					OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessage_TimeUp_OrbAndMoon"), ((int)SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime).ToString(), PlayerManager.GetConsumCnt( ConsumeCnt )[(int)OokamiConst.eCurrencyCd.Orb].ToString(), PlayerManager.GetConsumCnt( ConsumeCnt )[(int)OokamiConst.eCurrencyCd.Moon].ToString() ), UtilColor.White );
				}
				else
				{
					OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessageMoon_TimeUpAdd"), ConsumeCnt.ToString(), ((int)(SingletonMonoBehaviour<TimeUpManager>.Instance.m_QuestTime + SingletonMonoBehaviour<TimeUpManager>.Instance.m_addContinueTime)).ToString() ), UtilColor.White );
				}
			}
		}
		else
		{
			// Normal
			if(currencyCode == OokamiConst.eCurrencyCd.Orb)
			{
				OokamiUtil.SetLabelSForDialog( lbMessage, TextGetter.Get( "Quest_ContinueMessage"), UtilColor.White );
			}
			else if( currencyCode == OokamiConst.eCurrencyCd.OrbAndMoon )
			{
				OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessage_OrbAndMoon" ), PlayerManager.GetConsumCnt( ConsumeCnt )[(int)OokamiConst.eCurrencyCd.Orb].ToString(), PlayerManager.GetConsumCnt( ConsumeCnt )[(int)OokamiConst.eCurrencyCd.Moon].ToString() ), UtilColor.White );
			}
			else
			{
				OokamiUtil.SetLabelSForDialog( lbMessage, string.Format( TextGetter.Get( "Quest_ContinueMessageMoon"), ConsumeCnt.ToString() ), UtilColor.White );
			}
		}
		
		
		if(currencyCode == OokamiConst.eCurrencyCd.Orb)
		{
			// Balances are read once here; nothing in this class refreshes them afterwards.
			OokamiUtil.SetLabelSForDialog( m_lbOrbCount, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb().ToString(), UtilColor.White );
			OokamiUtil.SetLabelSForDialog( m_lbMoonCount, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon().ToString(), UtilColor.White );
		}
		else
		{
			OokamiUtil.SetLabelSForDialog( m_lbOrbCount, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb().ToString(), UtilColor.White );
			OokamiUtil.SetLabelSForDialog( m_lbMoonCount, SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetMoon().ToString(), UtilColor.White );
		}
		
		OokamiUtil.SetLabelS( lbRight, TextGetter.Get( "Quest_ContinueYes" ) );
		OokamiUtil.SetLabelS( lbLeft, TextGetter.Get( "Quest_ContinueNo" ) );
		

		// Stores the caller's button handler only after every label is filled.
		callback = param.btnFunc;
	}
	
	public void OnClickLeft()
	{
		OokamiSoundManager.PlaySeCancel( 0f );
		OnClick( 0 );
	}
	
	public void OnClickRight()
	{
		OokamiSoundManager.PlaySeOk( 0f );

		// 1 means the continue can be bought and 2 means it cannot, so the handler can tell them
		// apart; the left button always sends 0.
		if( m_BuyFlag )
		{
			OnClick( 1 );
		}
		else 
		{
			OnClick( 2 );
		}

	}
	
	/// <summary>
	/// Empty override, so a size passed in changes nothing on this popup.
	/// </summary>
	public override void SetSize( Vector2 size )
	{
	}
}
