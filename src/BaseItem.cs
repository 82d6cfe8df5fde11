/// <summary>
/// 所持・報酬になるもの（ユニット、素材、アイテム…）のマスターデータの基底クラス
/// </summary>
public class BaseItem
{
	/// <summary>素材アイテムID</summary>
	public enum eMaetrialItemID
	{
		CoinPayment = 121,	// ゴールド（コイン支払い）
	}

	/// <summary>マスタID</summary>
	public int mst_id { get; protected set; }
	/// <summary>並び順</summary>
	public int sort_no { get; protected set; }
	/// <summary>名前</summary>
	public string name { get; protected set; }
	/// <summary>説明</summary>
	public string description { get; protected set; }
	/// <summary>レアリティ</summary>
	public int rarity { get; protected set; }
	/// <summary>表示するか</summary>
	public bool show_flag { get; protected set; }
	/// <summary>アイコンのアトラス名とそこから取ったリソースID</summary>
	public string atlas_name { get; protected set; }
	/// <summary>
	/// All setters are protected, so only subclasses fill these values; everything else sees them
	/// as read-only.
	/// </summary>
	public int resource_id { get; protected set; }
	/// <summary>アイコン・詳細のスプライト名</summary>
	public string sprite_name { get; protected set; }
	public string detail_sprite_name { get; protected set; }
	/// <summary>売却額（コイン・プリンセスメダル）</summary>
	public int sell_coin { get; protected set; }
	public int sell_princess_coin { get; protected set; }
}
