/*
 * Debug gacha screen that plays the UnitGacha effect when it starts. An on-screen button fills the
 * menu list with the player's unit list and then waits on a short animation coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugGacha : OokamiBaseMenu 
{
    private const int GET_UNIT_COUNT = 12;
    private const int ONE_LINE_COUNT = 5;
    [SerializeField]
    private GameObject m_PartyPosGuidPrefab;

	// Use this for initialization
	void Awake () 
    {
	
	}
	
    void Start()
    {
        // The effect is parented to the scene's shared effect base, with no callbacks and a zero
        // final argument.
        SingletonMonoBehaviour<EffectManager>.Instance.EffectStart(SingletonMonoBehaviour<SceneManager>.Instance.GetEffectBase(),
                                                                       EffectManager.eEffectCode.UnitGacha, null, null, null, 0);

    }

	// Update is called once per frame
	void Update () 
    {

	}

    void OnGUI()
    {
        if(GUI.Button(new Rect(100, 50, 100, 30), "create list"))
            StartCoroutine(CreateGachaList());
    }

    private IEnumerator CreateGachaList()
    {
        int lineCount = 2;
        int rest = 2;
        if (rest > 0)
            lineCount++;

        List<UserUnitListData> dataList = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList;

        // The player's full unit list goes to the base menu's list builder with a value of 6.
        base.CreateList<UserUnitListData>(dataList, 6, null, null);

        // Waiting on the nested coroutine keeps CreateGachaList running until the half-second
        // delay ends.
        yield return StartCoroutine(StartUnitListAnimatrion());

    }

    private IEnumerator StartUnitListAnimatrion()
    {
        yield return new WaitForSeconds(0.5f);
    }



	public override void PreviousInit ()
	{
		// The list creator is resized with zero arguments before the menu is shown.
		m_creator.AutoResize(0, 0);
	}

}
