/// <summary>
/// Screen for the grade-up effect step. It registers itself and the grade-up pre-result screen for
/// preloading and runs the base self-delete check every frame. On return it switches back to that
/// pre-result screen.
/// </summary>
public class UnitEffectGradeUpMenu : OokamiBaseMenu
{
	//================================================================================
	// functions
	//================================================================================

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.UnitEffectGradeUpMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitPreResultGradeUpMenu);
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
		ScreenTransitions(SceneManager.eScreenState.UnitPreResultGradeUpMenu);
	}
}
