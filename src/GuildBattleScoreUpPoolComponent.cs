/*
 * Shows a pooled number that pops up, rises and fades. OnStartUse unpacks InitData and runs OnPlay
 * as a coroutine on MenuManager; OnPlay sets colored text, fades and lifts the label, then calls
 * EndUse.
 */
using System.Collections;
using UnityEngine;

public class GuildBattleScoreUpPoolComponent : PoolComponent {
	[SerializeField] private UILabel m_lblScore;
	
	public enum eKind {
		Score,		// スコア
		Damage,		// ダメージ
		
		Num,
	}
	
	public struct InitData {
		public eKind kind;
		public int value;
	}

	protected override void OnStartUse(object initData) {
		InitData data = (InitData)initData;
			
		m_lblScore.depth = 30 ;

		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(OnPlay(data.kind, data.value));
	}
	
	private IEnumerator OnPlay(eKind kind, int value) {
		switch(kind){
			case eKind.Score:
				m_lblScore.text = "[FF9933]" + string.Format("{0:#,0}", value) + "[-]";
				break;
			case eKind.Damage:
				m_lblScore.text = "[ff0000]" + value.ToString() + "[-]";
				break;
		}
		m_lblScore.alpha = 1.0f;
		yield return new WaitForSeconds(0.2f);
		// Alpha stays clamped at 1 until 0.7 seconds pass, then fades over one more second while
		// rising 30 units per second.
		float rate = 1.7f;
		while(m_lblScore.alpha > 0.0f){
			rate -= TimeManager.deltaTime;
			m_lblScore.alpha = rate > 1.0f ? 1.0f : rate;
			transform.SetPosY( transform.GetPosY() + TimeManager.deltaTime * 30.0f );
			yield return null;
		}
		m_lblScore.alpha = 0f;
		
		EndUse();
	}
}
