/*
 * Holds one tutorial page: its message background and label, a highlight circle moved onto a
 * target object each time the page is enabled, and an inspector-set callback run on enable.
 */
using UnityEngine;

/// <summary>
/// チュートリアルターゲット
/// </summary>
public class TutorialObjTarget : MonoBehaviour {
    [SerializeField]
    public GameObject m_MessageBackGround;
    [SerializeField]
    public UILabel m_message;
    [SerializeField]
    private string m_JpTextKey;

    [SerializeField]
    public GameObject m_CercleObj;
    [SerializeField]
    public GameObject m_SetOnObj;

	[SerializeField]
	public EventDelegate m_Callback = new EventDelegate();

	void Start () {
	
	}

	void Update () {
	
	}
	
	void OnEnable(){
		if(m_CercleObj != null && m_SetOnObj != null)
		{
			m_CercleObj.transform.SetWorldPos(m_SetOnObj.transform.GetWorldPos());
		}

		if(m_Callback != null){
			m_Callback.Execute();
		}
	}

	public void Init(){
		string sts = TextGetter.Get (m_JpTextKey);
		// A null or empty result keeps the label's existing text.
		if (sts != null && sts != string.Empty) {
			OokamiUtil.SetLabelTutorial (m_message, sts, UtilColor.BrownFont);
		}
	}

}
