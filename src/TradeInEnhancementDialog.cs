/*
 * Lets the player pick how many of one food item to sell, showing the count and the coin total
 * (count times the item's sell price). The plus and minus buttons step the count by one on a tap,
 * and a long tap starts a repeat mode that OnUpdate advances every frame until the button is
 * released or a limit is reached. While repeating, OK, cancel and further taps are ignored. OK
 * hands the chosen count to the caller's callback, and cancel sends -1 through OnClick.
 */
using UnityEngine;
using System.Collections;

public class TradeInEnhancementDialog : SubDialog {
#region Constant Define
	private const int CONST_MIN_COUNT = 1;
	private const float CONST_COUNT_VALUE = 1.25f;
#endregion

#region variable

	[SerializeField] private UILabel m_lblHaveCount = null;
	[SerializeField] private UILabel m_lblSaleCount = null;
	[SerializeField] private UILabel m_lblSaleCoin = null;
	[SerializeField] private UILabel m_lblSaleBtn = null;
	[SerializeField] private FoodListGridItem m_SaleFoodIcon;
	[SerializeField] private UIButton m_btnClose = null;

	[SerializeField] private LongTapButton m_btnPlus = null;
	[SerializeField] private LongTapButton m_btnMinus = null;
	[SerializeField] private UIButton m_btnSale = null;

	private UserFoodData m_Food;
	private int m_Coin;
	private int m_SaleCount;				//売る個数
	private int m_HaveCount;				//保持している個数

	/// <summary>
	/// 0 means idle, 1 means the plus button is repeating and 2 means the minus button is
	/// repeating; both are set only by the long-tap handlers.
	/// </summary>
	private short m_Status;					//1～2ならなんか動作中

	/// <summary>
	/// Fractional accumulator for repeat mode; m_SaleCount is its truncated value, so the tap
	/// handlers reset it to match after each step.
	/// </summary>
	private float m_SaleCountCalc;			//売る個数の計算用
	private int m_tmpCount;
	private HANDLE m_handle;
#endregion

#region System method

	protected override void OnUpdate()
	{
		base.OnUpdate();
		// After Init this value is at least 1, so in practice the block runs only while m_Status
		// is nonzero.
		if(m_SaleCountCalc > 0 && m_Status > 0){		//長押ししてるときは動く

			if(m_Status == 1){
				//+リピートボタン用
				if(m_btnPlus.GetIsTap()){
					// Held from 1, the value goes 2.25, 3.5, 4.75, 6.0, so the shown count reads
					// 2, 3, 4 and then 6 in one frame.
					m_SaleCountCalc += CONST_COUNT_VALUE;
					if(m_SaleCountCalc > m_Food.FoodCount){
						m_SaleCountCalc = m_Food.FoodCount;
						m_Status = 0;
					}
				}else{
					m_Status = 0;
				}
			}else if(m_Status == 2){
				//-リピートボタン用
				if(m_btnMinus.GetIsTap()){
					m_SaleCountCalc -= CONST_COUNT_VALUE;
					if(m_SaleCountCalc < CONST_MIN_COUNT){
						m_SaleCountCalc = CONST_MIN_COUNT;
						m_Status = 0;
					}
				}else{
					m_Status = 0;
				}
			}

			// The labels are refreshed only when the integer count actually changes, not on every
			// frame.
			m_tmpCount = m_SaleCount;
			m_SaleCount = (int)m_SaleCountCalc;
			if(m_tmpCount != m_SaleCount){
				UpdateValue();
			}

			//リピートボタンから指を離した場合
			if(m_Status == 0){
				OokamiSoundManager.StopSe(m_handle);
			}
		}
	}
#endregion

#region method

	public override void Init(stDialogEntity param)
	{
		callback = param.btnFunc;
		m_Food = param.exParam as UserFoodData;
		// The count starts at 1, the minimum allowed by CONST_MIN_COUNT.
		m_SaleCount = 1;
		m_SaleCountCalc = m_SaleCount;
		m_Coin = m_Food.MasterData.sell_coin * m_SaleCount;
		m_HaveCount = m_Food.FoodCount;

		var userData = new Hashtable();
		userData.Add("param", m_Food);
		m_SaleFoodIcon.Init(0, userData);
		
		OokamiUtil.SetLabelL(lbTitle,param.title);
		OokamiUtil.SetLabelS(m_lblSaleBtn, TextGetter.Get("Food_Sale_Btn_Text"));
		
		// Each button gets a single-step handler for a tap and a repeat-mode handler for a long
		// tap.
		m_btnPlus.SetTapAction(TapItemPlus, LongTapItemPlus);
		m_btnMinus.SetTapAction(TapItemMinus,LongTapItemMinus);
		
		OokamiUtil.SetLabelM(m_lblHaveCount, m_HaveCount.ToString());
		UpdateValue();
	}
	
	public void UpdateValue()
	{
		// For example, 3 items with a sell_coin of 50 show 150.
		m_Coin = m_SaleCount * m_Food.MasterData.sell_coin;
		OokamiUtil.SetLabelM( m_lblSaleCoin, m_Coin.ToString());
		OokamiUtil.SetLabelL( m_lblSaleCount, m_SaleCount.ToString());
	}
	
	//decideボタンが押された
	public void OnClickOk()
	{
		// Confirming is blocked while repeat mode is active.
		if (m_Status > 0) {
			return;
		}
		OokamiSoundManager.PlaySeOk();
		OnClickEnhance(m_SaleCount);
	}
	
	//キャンセルボタンが押された
	public void OnClickNg()
	{
		if (m_Status > 0) {
			return;
		}
		OokamiSoundManager.PlaySeCancel();
		OnClickEnhance(-1);
	}

	/// <summary>
	/// A positive count goes to the callback when one is set; -1, or any value when no callback is
	/// set, goes to OnClick instead.
	/// </summary>
	public void OnClickEnhance(int index)
	{
		if(index > 0 && callback != null)
		{
			callback(index);
		} else {
			OnClick(index);
		}
	}

	//+ボタン押した時
	private void TapItemPlus(System.Object obj)
	{
		if (m_Status > 0) {
			return;
		}
		// The tap sound plays before the checks, so it also plays when the count does not change.
		OokamiSoundManager.PlaySeTap();
		if(m_btnMinus.GetIsTap())
		{
			return;
		}
		// The count never goes above the food count the player holds.
		if(m_SaleCount+1 > m_Food.FoodCount)
		{
			return;
		}
		m_SaleCount++;
		m_SaleCountCalc = m_SaleCount;
		
		UpdateValue();
	}
	private void LongTapItemPlus(System.Object obj)
	{
		if (m_Status > 0) {
			return;
		}
		m_Status = 1;
		// Any sound still playing under the old handle is stopped first, so only one repeat sound
		// is tracked.
		OokamiSoundManager.StopSe(m_handle);
		m_handle = OokamiSoundManager.PlaySe(eSeId.MyPage_Tap_repeat, 0, 0, true);
	}

	
	//-ボタン押した時
	private void TapItemMinus(System.Object obj)
	{
		if (m_Status > 0) {
			return;
		}
		OokamiSoundManager.PlaySeTap();
		if(m_btnPlus.GetIsTap())
		{
			return;
		}
		// The count never goes below 1.
		if(m_SaleCount-1 < CONST_MIN_COUNT)
		{
			return;
		}
		m_SaleCount--;
		m_SaleCountCalc = m_SaleCount;
		
		UpdateValue();
	}
	private void LongTapItemMinus(System.Object obj)
	{
		if (m_Status > 0) {
			return;
		}
		m_Status = 2;
		OokamiSoundManager.StopSe(m_handle);
		m_handle = OokamiSoundManager.PlaySe(eSeId.MyPage_Tap_repeat, 0, 0, true);
	}

	public void Close()
	{
        MenuManager.Instance.ClosePopup(code);
	}

#endregion
}
