/*
 * Debug gacha menu that registers its own screen for preloading and opens the gacha result detail
 * screen when a unit is clicked.
 */
using UnityEngine;

public class DebugUnitClick : OokamiBaseMenu 
{

	// Use this for initialization
	void Awake () 
    {
        SetScreenNo(SceneManager.eScreenState.GachaMenu);
        m_PreLoadList.Add(m_ScreenNo);
	}
	
	void Start () {
	
	}

    void Update()
    {

    }

	public void OnClickUnit()
	{
        ScreenTransitions(SceneManager.eScreenState.GachaResultDetailMenu, true, false);
	}
}
