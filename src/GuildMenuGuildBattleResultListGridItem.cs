/*
 * Base class for the battle-result list items. It supplies do-nothing defaults for the
 * BaseGridItem overrides and reports the item's size through its box collider. Subclasses resize
 * m_boxCollider in their Init, and the hosting container reads GetSize afterwards to size its own
 * collision area and background.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


public class GuildMenuGuildBattleResultListGridItem : BaseGridItem
{
	/// <summary>
	/// Wraps one eResult value, settable only by its constructor; Num counts the values before it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct CallBackData
    {
		public enum eResult
		{
			None = 0,
			ClickLog,
			ClickPerformance,
			ClickSchedule,

            Num
        };

		public CallBackData(
			eResult			inResult
		)
		{
			result = inResult;
		}
        public eResult				result		{ get; private set; }
    }

    /// <summary>
    /// Subclasses set its size and centre during Init. GetSize reads it, so the size must be final
    /// before the container asks for it.
    /// </summary>
    [SerializeField] protected BoxCollider		m_boxCollider;

    //----------------------------------------------------------------
	/// <summary>
	/// Init.
	/// </summary>
    //----------------------------------------------------------------
	public override void Init( int index, System.Object param, bool reinit = false )
	{
	}

	//---------------------------------------------------------------------
	public override void InitDefault()
	{
	}

    //----------------------------------------------------------------
	/// <summary>
	/// タップ時呼ばれます.
	/// </summary>
	//----------------------------------------------------------------
	public override void OnTapItem(){}

	//---------------------------------------------------------------------
	/// <summary>
	/// 長押し時.
	/// </summary>
    //---------------------------------------------------------------------
	public override void OnLongTapItem(){}

	//---------------------------------------------------------------------
	/// <summary>
	/// 呼び出し方で、型合ってるか保証しない.
	/// </summary>
	/// <returns></returns>
    //---------------------------------------------------------------------
	public override System.Object GetParameter()
	{
		return	null;
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// サイズゲッタ.
	/// </summary>
	/// <returns></returns>
    //---------------------------------------------------------------------
	public Vector2 GetSize()
	{
		// The Vector3 size converts to Vector2, dropping z.
		return	m_boxCollider.size;
	}
} // class.
