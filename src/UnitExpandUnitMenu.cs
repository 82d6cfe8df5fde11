/*
 * Extends the player's unit box through a server call. On enable it fills two labels: one with the
 * cost and the size of the increase, one with the current unit limit. The expand action starts the
 * request and shows a loading indicator. The success and error callbacks both close the indicator,
 * and success first refreshes the labels so the new limit appears.
 */
using UnityEngine;

public class UnitExpandUnitMenu : OokamiBaseMenu
{

	//================================================================================
	// variables
	//================================================================================
	[SerializeField]
	UILabel		m_msgLabel;

	[SerializeField]
	UILabel		m_unitLimit;

	bool		m_useMoon;

	//================================================================================
	// function
	//================================================================================
	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitExpandUnitMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitListMenu);
	}

	private void OnEnable()
	{
		base.OnEnable();
		UpdateText();
	}

	private void Start()
	{
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	private void OnDisable()
	{
	}

	public void OnClickReturn()
	{
		ScreenTransitions(SceneManager.eScreenState.UnitListMenu);
	}

	public void OnClickExpandUnit()
	{
		ProcExpandUnit();
	}

	void ShowConfirmDialog()
	{
		// The Yes/No popup reuses the text already shown in the message label and runs the same
		// expand request when Yes is chosen.
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupYesNoPlane(TextGetter.Get("PopupTitle_ExpandUnitBox"), m_msgLabel.text, () => { ProcExpandUnit(); return true; });
	}

	public void ProcExpandUnit()
	{
		var api = new NetworkAPI_UserExtendUnitBox();
		api.Run(OnSuccessAPI, OnErrorAPI);
		SingletonMonoBehaviour<MenuManager>.Instance.ShowIndicator();
	}

	void UpdateText()
	{
		// An orb balance above zero selects the orb wording, and zero or less selects the moon
		// wording; both are formatted with the same cost and range constants.
		var res = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetOrb() > 0;
		var source = TextGetter.Get(res ? "Unit_ExpandUnitMessageOrb" : "Unit_ExpandUnitMessageMoon");
		OokamiUtil.SetLabelS(m_msgLabel, string.Format(source, OokamiConst.COST_EXPAND_BOX, OokamiConst.RANGE_EXPAND_BOX));
		OokamiUtil.SetLabelS(m_unitLimit, string.Format(TextGetter.Get("Unit_ExpandUnitCuurentMax"), SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnitMax()));
	}

	void OnSuccessAPI(NetworkAPI_Base api)
	{
		UpdateText();
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}

	void OnErrorAPI(NetworkAPI_Base api)
	{
		SingletonMonoBehaviour<MenuManager>.Instance.CloseIndicator();
	}
}
