/*
 * Grid item for the corps preset list dialog: its base-class hooks do nothing, it returns no
 * parameter, and it only reports its collider's size. CallBackData wraps one ePreset value that is
 * set at construction and cannot be changed from outside.
 */
using UnityEngine;

/// <summary>
/// ギルド編成リスト画面グリッド内アイテム(ダイアログ版).
/// </summary>
public class GuildMenuCorpsPresetListDialogGridItem : BaseGridItem
{
	public struct CallBackData
	{
		public enum ePreset
		{
			None = 0,

			ClickLog,
			ClickPerformance,
			ClickSchedule,

			/// <summary>
			/// Num comes after the three click values and equals 4, because None takes 0.
			/// </summary>
			Num,
		}

		public ePreset preset { get; private set; }

		public CallBackData(ePreset inPreset)
		{
			this.preset = inPreset;
		}
	}

	[SerializeField]
	protected BoxCollider m_boxCollider;
	[SerializeField]
	protected UIWidget m_uiWidget;

	public GuildMenuCorpsPresetListDialogGridItem()
	{
	}

	public override void Init(int index, object param, bool reinit = false)
	{

	}

	/// <summary>
	/// デフォルトデータ用の初期化処理.
	/// </summary>
	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override object GetParameter()
	{
		// Callers reading this item's parameter always get null.
		return null;
	}

	/// <summary>
	/// コライダーの横幅、立幅を返します.
	/// </summary>
	/// <returns>横幅、立幅</returns>
	public Vector2 GetSize()
	{
		// BoxCollider.size is a Vector3, and the conversion to Vector2 drops z; an unassigned
		// m_boxCollider throws here.
		return m_boxCollider.size;
	}
}
