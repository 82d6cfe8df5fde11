using UnityEngine;

/// <summary>
/// Enhancement (cube) detail panel: the item's icon, name, text, count held, exp value and sell
/// price, and the return and sell buttons that call back the screen that shows it.
/// </summary>
public class EnhancementDetail : MonoBehaviour
{
	public delegate void ButtonCallback();

	[SerializeField] private LoadIcon m_LoadIcon = null;
	[SerializeField] private UILabel m_lblName = null;
	[SerializeField] private UILabel m_lblDesc = null;
	[SerializeField] private UILabel m_lblHaveCount = null;			// 所持数
	[SerializeField] private UILabel m_lblExp = null;				// 経験値
	[SerializeField] private UILabel m_lblSellCoin = null;			// 売却額
	[SerializeField] private UIButton m_btnSell = null;

	private ButtonCallback m_onReturn = null;
	private ButtonCallback m_onSell = null;

	public void GardenEnhancementDetaiilInitialize(UserFoodData data, ButtonCallback onReturn, ButtonCallback onSell)
	{
		m_onReturn = onReturn;
		m_onSell = onSell;

		MasterFood.MasterFoodData master = data.MasterData;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Food, master.mst_id);
		OokamiUtil.SetLabelM(m_lblName, master.name);
		OokamiUtil.SetLabelS(m_lblDesc, master.description);
		OokamiUtil.SetLabelS(m_lblHaveCount, data.FoodCount.ToString());
		OokamiUtil.SetLabelS(m_lblExp, master.enhancement_exp.ToString());
		OokamiUtil.SetLabelS(m_lblSellCoin, master.sell_coin.ToString());

		m_btnSell.gameObject.SetActive(m_onSell != null);
	}

	public void OnClickReturn()	{ if (m_onReturn != null) { m_onReturn(); } }
	public void OnClickSell()	{ if (m_onSell != null) { m_onSell(); } }
}
