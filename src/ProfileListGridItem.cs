using UnityEngine;

/// <summary>
/// プロフィールアイテム
/// </summary>
public class ProfileListGridItem : BaseGridItem
{
	/// <summary>
	/// 開始
	/// </summary>
	private void Start()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
	}
	
	/// <summary>
	/// ロングタップ時処理
	/// </summary>
	public override void OnLongTapItem() {
	}
	/// <summary>
	/// タップ時処理
	/// </summary>
	public override void OnTapItem() {
	}
	
	/// <summary>
	/// アイテム初期化
	/// </summary>
	/// <param name="index">インデックス(アイテムID)</param>
	/// <param name="param">パラメータ</param>
	/// <param name="reinit">再初期化フラグ</param>
	public override void Init(int index, object param, bool reinit = false) {
	}

	/// <summary>
	/// アイテムデフォルト初期化
	/// </summary>
	public override void InitDefault() {
	}

	/// <summary>
	/// 選択済みアイテム受け渡し用パラメータ取得
	/// </summary>
	/// <returns>パラメータ</returns>
	public override object GetParameter() {
		// Returns null, so a selected profile item passes no parameter on.
		return null;
	}
}
