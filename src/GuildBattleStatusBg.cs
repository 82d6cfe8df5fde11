using UnityEngine;

public class GuildBattleStatusBg : MonoBehaviour {

	private UISprite m_sprBg;
	
	void Awake() {
	}

	// Use this for initialization
	void Start () {
		m_sprBg = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// 自チームのターンか否か
		m_sprBg.color = SingletonMonoBehaviour<GuildBattleManager>.Instance.IsMyTeamTurn() ? new Color32(60, 88, 190, 255) : new Color32(35, 35, 35, 255);
	}
}
