using UnityEngine;

/// <summary>
/// チュートリアルオブジェクトのタップ対象オブジェクト
/// </summary>
public class TutorialObjTapTaget : MonoBehaviour {
    [SerializeField] TutorialObj m_TutorialObj;

    [SerializeField] GameObject m_CercleObj;
    [SerializeField] GameObject m_SetOnObj;

    private bool isTapButton;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// アクティブになったら
    /// </summary>
    void OnEnable() {
        isTapButton = false;
        // Taps are blocked from the moment the page becomes active.
        m_TutorialObj.isTap = false;
        if(m_CercleObj != null && m_SetOnObj != null)
        {
            // The circle is moved onto the world position of the object it highlights.
            m_CercleObj.transform.SetWorldPos(m_SetOnObj.transform.GetWorldPos());
        }
    }

	// Update is called once per frame
	void Update () {
        // Same per-frame block as on the select page: only OnClickCercle can advance the tutorial.
        if (!isTapButton)
            m_TutorialObj.isTap = false;
    }

    /// <summary>
    /// TutorialObj.OnClickTutorial()を呼ぶ
    /// </summary>
    public void OnClickCercle()
    {
        isTapButton = true;
        m_TutorialObj.isTap = true;
        m_TutorialObj.OnClickTutorial();
    }
}
