/*
 * Fills a Unity power-up panel from a GardenObjectData: the level, the next-level message, the
 * remaining experience, an experience slider and the state of the power-up button. At max level
 * the button's state depends on the caller's flag.
 */
using UnityEngine;

public class PowerUpObject : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LblLv;
	[SerializeField]
	private UILabel m_ValLv;
	[SerializeField]
	private UILabel m_ValNextMessage;
	[SerializeField]
	private UISlider m_SliderExp;
	[SerializeField]
	private UILabel m_LblNextExp;
	[SerializeField]
	private UILabel m_ValNextExp;
	[SerializeField]
	private UILabel m_LblPowerUp;
	[SerializeField]
	private UIButton m_BtnPowerUp;

	[SerializeField]
	private UILabel	m_LblUpperRace;

	void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

	/// <summary>
	/// Can be called again on the same panel, because each call rewrites every label except the
	/// upper-race one.
	/// </summary>
	public void InitializeObjectData(GardenObjectData data, bool bMaxLvUp = false)
	{
		OokamiUtil.SetLabelS(m_LblLv, TextGetter.Get("Label_Level"), UtilColor.White);
		OokamiUtil.SetLabelS(m_ValNextMessage, data.m_NextLvMessage, UtilColor.White);
		OokamiUtil.SetLabelS(m_LblNextExp, TextGetter.Get("Label_After"), UtilColor.White);
		OokamiUtil.SetLabelS(m_ValNextExp, data.m_NeedExp.ToString(), UtilColor.White);

		if (data.m_MaxLvFlag)
		{
			int needExp = 0;
			OokamiUtil.SetLabelS(m_ValLv, TextGetter.Get("Level_Max"), UtilColor.Green);
			// At max level the remaining experience shows 0 and the slider is full.
			OokamiUtil.SetLabelS(m_ValNextExp, needExp.ToString(), UtilColor.White);
			// Button and label are active only when bMaxLvUp is true; otherwise they are grayed.
			OokamiUtil.SetLabelM(m_LblPowerUp, TextGetter.Get("Text_PowerUp"), bMaxLvUp ? UtilColor.White : UtilColor.GrayFont);
			m_BtnPowerUp.SetEnable(m_LblPowerUp, bMaxLvUp ? true : false, bMaxLvUp ? UtilColor.GreenOutLine : UtilColor.GrayOutLine, false);

			m_SliderExp.value = 1.0f;
		}
		else
		{
			OokamiUtil.SetLabelS(m_ValLv, data.m_Lv.ToString(), UtilColor.White);
			OokamiUtil.SetLabelS(m_ValNextExp, data.m_NeedExp.ToString(), UtilColor.White);
			OokamiUtil.SetLabelM(m_LblPowerUp, TextGetter.Get("Text_PowerUp"), UtilColor.White);
			m_BtnPowerUp.SetEnable(m_LblPowerUp, true, UtilColor.GreenOutLine, false);

			// Shows the fraction already earned: for a max of 100 with 25 still needed, (100 - 25)
			// / 100 = 0.75.
			m_SliderExp.value = ((float)data.m_MaxNeedExp - (float)data.m_NeedExp) / data.m_MaxNeedExp;
		}

		// Only collect objects update the upper-race label. For other data it keeps its previous
		// text.
		if (data is CollectObjectData)
		{
			OokamiUtil.SetLabelS(m_LblUpperRace, ((CollectObjectData)data).m_UpperRace, UtilColor.CyanFont);
		}
	}
}
