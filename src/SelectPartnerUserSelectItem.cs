/*
 * Drives one list item that shows a user's leader icon, attribute, rank and name. SetParameter
 * fills the views and stores the data, and ClearParameter hides them and drops the data. Taps from
 * the TapController reach the callback given to SetCallback only while both a callback and data
 * are present, and the item passes itself to that callback.
 */
using UnityEngine;

/// <summary>
/// ユーザー選択リストアイテム	コンポーネント
/// </summary>
public class SelectPartnerUserSelectItem : MonoBehaviour {
	[SerializeField] private LoadIcon m_LoadIcon;
	[SerializeField] private GameObject m_objParams;
	[SerializeField] private UISprite[] m_sprPositions;
	[SerializeField] private int m_nPositionCd = 0;
	[SerializeField] private UISprite m_sprAttribute;
	[SerializeField] private UISprite m_sprCorpsRank;
	[SerializeField] private UILabel m_lblName;
	[SerializeField] private TapController m_TapCtrl;

	//ポジションcd
	private enum ePositionCd
	{ 
		Vangard,	//前衛
		Support,	//後衛
	}
	

	private System.Action<object> m_tapCallback;
	private System.Action<UserSearchData> m_longTapCallback;

	private UserSearchData m_data;

	public System.Action<int,SelectPartnerUserSelectItem> m_action { get; private set; }
	
	private void OnEnable()
	{
		// m_nPositionCd is set in the inspector and indexes m_sprPositions, which needs at least
		// two entries. A value of 0 shows only the Vangard sprite and 1 shows only the Support
		// sprite, while any other value leaves both as they are.
		switch( m_nPositionCd )
		{
			case (int)ePositionCd.Vangard:
				m_sprPositions[(int)ePositionCd.Vangard].gameObject.SetActive(true);
				m_sprPositions[(int)ePositionCd.Support].gameObject.SetActive(false);
				break;
			case (int)ePositionCd.Support:
				m_sprPositions[(int)ePositionCd.Vangard].gameObject.SetActive(false);
				m_sprPositions[(int)ePositionCd.Support].gameObject.SetActive(true);
				break;
		}
		// The tap handler is registered again on every enable.
		m_TapCtrl.SetCallback((obj) => {OnTapCallBack(obj);},null);
	}

	private void OnTapCallBack( object obj)
	{
		if(	m_tapCallback == null || m_data == null ){ return;}
		OokamiSoundManager.PlaySeTap(0.0f);
		m_tapCallback(this);
	}

	/// <summary>
	/// タップ時のコールバック設定
	/// </summary>
	/// <param name="tapCallback"></param>
	/// <param name="longTapCallback"></param>
	public void SetCallback(System.Action<object> tapCallback, System.Action<UserSearchData> longTapCallback = null)
	{
		m_tapCallback = tapCallback;
		m_longTapCallback = longTapCallback;
	}

	/// <summary>
	/// データセット
	/// </summary>
	/// <param name="data"></param>
	public void SetParameter(UserSearchData data)
	{
		m_data = data;

		m_LoadIcon.SetIconSprite( (int)OokamiConst.ePresentCd.Unit, m_data.m_LeaderUnitId );
		m_sprAttribute.spriteName = OokamiConst.GetUnitAttributeIconSpriteName( (OokamiConst.eUnitType)m_data.m_unitAttribute );
		// The grade is zero-padded to two digits, so grade 5 yields the rank prefix followed by
		// 05.
		m_sprCorpsRank.spriteName = OokamiConst.userRankSpriteName + m_data.m_GradeCd.ToString("00");
		m_lblName.text = m_data.m_UserName;
		m_objParams.gameObject.SetActive(true);
		m_LoadIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// データクリア
	/// </summary>
	public void ClearParameter()
	{
		// With the data null, OnTapCallBack ignores taps until SetParameter is called again.
		m_data = null;
		m_objParams.gameObject.SetActive(false);
		m_LoadIcon.SetDefault();
	}

	/// <summary>
	/// 現在持つデータを返す
	/// </summary>
	/// <returns></returns>
	public UserSearchData GetParameter()
	{ 
		return m_data;
	}

	public  void SetCallback( System.Action<int, SelectPartnerUserSelectItem> action )
	{
		m_action = action;
	}

}
