/*
 * Shows a combo count of up to three digits. Init casts its parameter to InitData and toggles the
 * tens and hundreds sprite slots by magnitude. It then picks a digit sprite for each slot, enables
 * the count-up Animator and sets the combo-bonus object from the data.
 */
using UnityEngine;

public class GBYellEffect : GBYellBaseEffect
{
	#region field
	
	#region public
	public struct InitData
	{
		public int now_combo { get; set; }

		public bool isComboBonus { get; set; }
	}
	#endregion

	#region serializeField
	[SerializeField] private Animator m_countUpAnimObj = null;
	[SerializeField] private GameObject m_comboBonusObj = null;
	[SerializeField] private SpriteRenderer[] m_comboCountSpr = new SpriteRenderer[0];
	[SerializeField] private Sprite[] m_comboCountSprList = new Sprite[0];

	#endregion

	#region private
	InitData m_InitData;
	#endregion
	#endregion

	// 初期化
	public override void Init(object param)
	{
		m_countUpAnimObj.enabled = false;
		
		m_InitData = (InitData)param;

		int num = m_InitData.now_combo;

		// A count of 7 shows one digit, 42 shows two, and 100 or more shows all slots.
		if (num < 10)
		{
			m_comboCountSpr[2].gameObject.SetActive(false);
			m_comboCountSpr[1].gameObject.SetActive(false);
		}
		else if (num < 100)
		{
			m_comboCountSpr[2].gameObject.SetActive(false);
			m_comboCountSpr[1].gameObject.SetActive(true);
		}
		else
		{
			for(int i = 0; i < m_comboCountSpr.Length; i++)
			{
				if(!m_comboCountSpr[i].gameObject.activeSelf)
					m_comboCountSpr[i].gameObject.SetActive(true);
			}
		}
		
		// Peels off digits from the right: 237 gives 7, 3 and 2, and 1234 gives 4, 3 and 2, so
		// only the last three digits appear.
		int oneDigitNum = num%10;
		num /= 10;
		int TenDigitNum = num%10;
		num /= 10;
		int hundredDigitNum = num%10;
		num /= 10;
		
		// m_comboCountSprList is indexed by digit value, so it needs entries for every digit from
		// 0 to 9.
		m_comboCountSpr[0].sprite = m_comboCountSprList[oneDigitNum];
		m_comboCountSpr[1].sprite = m_comboCountSprList[TenDigitNum];
		m_comboCountSpr[2].sprite = m_comboCountSprList[hundredDigitNum];

		m_countUpAnimObj.enabled = true;
		m_comboBonusObj.SetActive(m_InitData.isComboBonus);
	}
}
