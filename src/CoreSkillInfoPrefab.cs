/*
 * Fills a core skill info panel from one spirit core. CoreInfoInit must be called with the core
 * before the panel shows anything; in one pass it sets the icon, name, description, background
 * tint, type row and shot-count label.
 */
using UnityEngine;





public class CoreSkillInfoPrefab : MonoBehaviour
{
	/// <summary>
	/// Set by CoreInfoInit; no other member of this class reads it.
	/// </summary>
	private UserCoreData	m_coreData;										//!< プレハブ上に表示して精霊コアの参照

													//	UIオブジェクト
	[SerializeField]	public UISprite		m_skillTypeIcon;			//!< スキルアイコンスプライト
	[SerializeField]	public UILabel		m_skillName;				//!< スキル名ラベル
	[SerializeField]	public UILabel		m_skillDesc;				//!< スキル説明ラベル
	[SerializeField]	public GameObject	m_skillDescBg;				//!< スキル説明背景
	[SerializeField]	public GameObject	m_skillTypeObj;				//!< スキル種別(コアの表示分割用)オブジェクト
	[SerializeField]	public UILabel		m_skillType;				//!< スキル種別(コアの表示分割用)
	[SerializeField]	public	UILabel		m_skillTime;				//!< スキル発動制限時間

	void Start(){}

	void Update(){}

	/// <summary>
	/// 精霊コアの情報を設定
	/// </summary>
	/// <param name="coredata">設定対象の精霊コア</param>
	public void CoreInfoInit( UserCoreData coredata )
	{
		m_coreData = coredata;

		//	アイコン用テクスチャーの切り替え
		m_coreData.ChangeSkillIcon( m_skillTypeIcon );

		//	アルカナの名前を変える
		OokamiUtil.SetLabelM( m_skillName, m_coreData.GetSkillName(), UtilColor.Black );
        

		//	アルカナの説明を変える
		OokamiUtil.SetLabelS( m_skillDesc, m_coreData.GetSkillDesc(), UtilColor.White );

		UISprite skillDescBg = m_skillDescBg.GetComponent<UISprite>();	//!< 説明背景スプライト
		// SlotCd sets the background tint. The same value also decides the rows below: slot 0
		// hides the type row, and only slot 2 shows the required shot count, so every other slot
		// hides the time label.
		skillDescBg.color = MasterCore.GetSkillTypeBgColor( m_coreData.SlotCd );

		//	スキルアプリケーションの表示を切るか
		if( m_coreData.SlotCd == 0 )
		{	
			//	スキルアプリケーションの表示を切る
			m_skillTypeObj.SetActive(false);
		}
		else
		{	//	スキルアプリケーションの名前を変える
			OokamiUtil.SetLabelS( m_skillType, m_coreData.GetSkillTypeString(), UtilColor.White );
		}

		//	スキルアプリケーションの名前を変える (スキル残り発動回数)
		if( m_coreData.SlotCd == 2 )
		{	OokamiUtil.SetLabelS( m_skillTime, string.Format( TextGetter.Get("Format_SkillShotCnt"), m_coreData.GetSkillNeedShotCount() ), UtilColor.White ); }
		// それ以外は発動制限時間を表示しない
		else
		{	m_skillTime.enabled = false; }
	}
} // class CoreSkillInfoPrefab
