using UnityEngine;

/// <summary>
/// Material detail panel: the material's icon, name, text, count held and sell price, and the
/// return and sell buttons that call back the screen that shows it.
/// </summary>
public class MaterialDetail : MonoBehaviour
{
	public delegate void ButtonCallback();

	[SerializeField] private GameObject m_objAreaSpriteBg = null;	// 詳細の背景 (チュートリアルの指し先)
	[SerializeField] private LoadIcon m_LoadIcon = null;
	[SerializeField] private UILabel m_lblName = null;
	[SerializeField] private UILabel m_lblDesc = null;
	[SerializeField] private UILabel m_lblHaveCount = null;			// 所持数
	[SerializeField] private UILabel m_lblSellCoin = null;			// 売却額
	[SerializeField] private UIButton m_btnSell = null;

	private ButtonCallback m_onReturn = null;
	private ButtonCallback m_onSell = null;

	public GameObject m_GetAreaSpriteBg { get { return m_objAreaSpriteBg; } }

	public void GardenMaterialDetaiilInitialize(UserMaterialData data, ButtonCallback onReturn, ButtonCallback onSell)
	{
		m_onReturn = onReturn;
		m_onSell = onSell;

		MasterMaterial.MasterMaterialData master = data.m_Mastar;
		m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Material, master.mst_id);
		OokamiUtil.SetLabelM(m_lblName, master.name);
		OokamiUtil.SetLabelS(m_lblDesc, master.description);
		OokamiUtil.SetLabelS(m_lblHaveCount, data.m_UserMaterialCount.ToString());
		OokamiUtil.SetLabelS(m_lblSellCoin, master.sell_coin.ToString());

		m_btnSell.gameObject.SetActive(m_onSell != null);
	}

	public void OnClickReturn()	{ if (m_onReturn != null) { m_onReturn(); } }
	public void OnClickSell()	{ if (m_onSell != null) { m_onSell(); } }
}
