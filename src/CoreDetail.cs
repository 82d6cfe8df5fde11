/*
 * Relays a Core detail panel's two buttons to its caller: BaseInitialize stores the return and
 * favorite actions, then hands the data to the initializer for display.
 */
using UnityEngine;

/// <summary>
/// Core詳細パネル。表示は CoreDetailInitializer に任せ、戻る・お気に入りボタンを呼び出し元へ返す。
/// </summary>
public class CoreDetail : MonoBehaviour
{
	[SerializeField] private CoreDetailInitializer m_initializer = null;

	private System.Action m_onReturn = null;
	private System.Action m_onFavorite = null;

	public void BaseInitialize(UserCoreData data, System.Action onReturn, System.Action onFavorite)
	{
		m_onReturn = onReturn;
		m_onFavorite = onFavorite;
		m_initializer.Init(data);
	}

	/// <summary>
	/// Either action may be null; a click then does nothing.
	/// </summary>
	public void OnClickReturn()		{ if (m_onReturn != null) { m_onReturn(); } }
	public void OnClickFavorite()	{ if (m_onFavorite != null) { m_onFavorite(); } }
}
