/// <summary>
/// Power-up counterpart of the grade-up effect screen. It preloads itself and the power-up
/// pre-result screen and checks for self-deletion every frame. On return it plays the confirm sound
/// before switching back to that pre-result screen.
/// </summary>
public class UnitEffectPowerUpMenu : OokamiBaseMenu
{
	//================================================================================
	// functions
	//================================================================================

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitEffectPowerUpMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitPreResultPowerUpMenu);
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

	//================================================================================
	// callback
	//================================================================================

	public void OnClickReturn()
	{
		OokamiSoundManager.PlaySeOk();
		ScreenTransitions(SceneManager.eScreenState.UnitPreResultPowerUpMenu);
	}
}
