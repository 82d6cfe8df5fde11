/*
 * Acts as a drop target that takes a dragged unit list item, looks up that unit's data for the
 * current player and passes it to the registered trash callback. Hiding is deferred through a
 * coroutine run on the menu manager, which clears the drop flag a frame before the object is
 * deactivated.
 */
using UnityEngine;
using System.Collections;

public class UnitPartyTrashUnit : MonoBehaviour {
	#region event
	// ドロップ時にデータ削除するユニットを引数で渡してもらう
	private System.Action<UserUnitListData> m_OnTrashListener;

	// ドロップしたか
	private bool hasDropItem = false;
	#endregion

	#region drop event
	// アイテムがドロップされた時に呼ばれる
	void OnDrop(GameObject obj)
	{
		// ドロップした -> OnHoverイベントを呼ばないように
		this.hasDropItem = true;

		// ユニット情報を取得
		UnitListGridItem item = obj.GetComponent<UnitListGridItem>();
		// Drops of objects without a grid item are ignored, but the drop flag set above stays
		// true.
		if ((item == null))
		{
			return;
		}

		// ユニットデータを取得
		UserUnitListData unitData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(item.m_user_unit_id);

		// With no listener set, a drop looks up the unit and then does nothing with it.
		if(m_OnTrashListener != null) {
			// 呼び出す
			m_OnTrashListener(unitData);
		}
	}

	public void SetOnTrashListener(System.Action<UserUnitListData> func)
	{
		m_OnTrashListener = func;
	}
	#endregion

	#region 有効化・無効化
	// 有効化・無効化を設定
	public void SetActive(bool flg)
	{
		if(flg){
			// 有効にする場合は普通に有効に
			this.gameObject.SetActive(flg);
		}else{
			// 無効化する場合は遅延させる
			SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine(this.DisableProc());
		}
	}

	/*
	 * 無効化の処理
	 * (OnHoverイベントが呼ばれる前に無効化されると、
	 * OnHoverイベントは呼ばれないのでこの処理を実行する)
	 */
	public IEnumerator DisableProc()
	{
		yield return null;

		// ドロップ判定をリセット
		if (this.hasDropItem)
		{
			this.hasDropItem = false;
		}

		yield return null;

		// 無効化
		this.gameObject.SetActive(false);
	}

	#endregion 有効化・無効化
}
