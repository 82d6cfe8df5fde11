using UnityEngine;

/// <summary>
/// Shrinks away and hides itself; Parent must be set before ChangeActive or DownParentEnemy runs,
/// since both read it.
/// </summary>
public class EnemyTreasure : MonoBehaviour
{
	// 親
	Transform parent;
	
	/// <summary>
	/// 親の敵を落とす
	/// </summary>
	public void DownParentEnemy()
	{
		OokamiSoundManager.PlaySeOneShot (eSeId.Quest_Tresure, 0, 0);

		//縮小アニメーション開始
		GetAnimation();
	}
	
	/// <summary>
	/// アニメーション開始
	/// 消えるまでの時間は1秒に設定
	/// </summary>
	private void GetAnimation()
	{
		// The oncomplete callback only fires if gameObject is still active after the 1 second
		// scale-down.
		iTween.ScaleTo(gameObject,iTween.Hash("x",0f,"y",0f,"z",0f,"time",1f,"oncomplete","EndAnimation","oncompletetarget",gameObject));
	}
	
	/// <summary>
	/// アニメーション終了
	/// </summary>
	private void EndAnimation()
	{
		//宝箱を非表示にする
		ChangeActive(false);
	}
	
	/// <summary>
	/// 座標を親に合わせてactiveを切り替え
	/// </summary>
	/// <param name='active'>
	/// アクト
	/// </param>
	public void ChangeActive(bool active)
	{
		//座標を親と同じに
		transform.position = new Vector3(parent.position.x,parent.position.y,parent.position.z + 1);

		// Position is snapped one unit further along z than the parent before the active state
		// changes.
		gameObject.SetActive(active);
	}


	public Transform Parent
	{
		set
		{
			parent = value;
		}
	}
}
