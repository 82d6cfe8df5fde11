/*
 * A shield piece that moves back and forth between two limits every frame. ShieldMain calls
 * Setting, which stores limits, speed, size and owner, chooses the starting direction from the
 * move type, and adds a box collider, a CheckHit pointing at the owner, and a fully frozen
 * rigidbody. Update then calls Move, which steps the piece through UnitMoveController while it is
 * inside the limits and turns it around when it reaches one.
 */
using UnityEngine;

public class ShieldChild : MonoBehaviour 
{
	/// <summary>
	/// 移動タイプの種類
	/// </summary>
	public enum eKindMoveType
	{
		LeftRight,
		RightLeft,
		UpDown,
		DownUp,
		NearFar,
		FarNear,
		Stay,
		End,
	}
	
	/// <summary>
	/// 現在の方向
	/// </summary>
	public enum eKindDir
	{
		None,
		Left,
		Right,
		Down,
		Up,
		Near,
		Far,
		End,
	}

	[SerializeField] private eKindMoveType m_MoveType;
	[SerializeField] private Vector3 m_MinPos = new Vector3(0,0,0);
	[SerializeField] private Vector3 m_MaxPos = new Vector3(1,1,1);
	[SerializeField] private float m_Speed = 1;
	[SerializeField] private float m_Size = 1;

	private ShieldMain m_Parent;
	private eKindDir m_Dir;

	void Update()
	{
		Move();
	}

	public void Setting(eKindMoveType type, float minX, float maxX, float speed, float size, ShieldMain parent)
	{
		m_MoveType = type;
		// Only x comes from the arguments, and y and z of both limits become 0.
		m_MinPos = new Vector3(minX,0,0);
		m_MaxPos = new Vector3(maxX,0,0);
		m_Speed = speed;
		m_Size = size;
		m_Parent = parent;

		Initialize ();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		// SetCollider needs m_Parent, which Setting assigns before this runs.
		SetDir ();
		SetCollider ();
	}

	/// <summary>
	/// 初期の向き設定
	/// </summary>
	private void SetDir()
	{
		switch(m_MoveType)
		{
		case eKindMoveType.LeftRight:
			m_Dir = eKindDir.Left;
			break;
		case eKindMoveType.RightLeft:
			m_Dir = eKindDir.Right;
			break;
		case eKindMoveType.UpDown:
			m_Dir = eKindDir.Up;
			break;
		case eKindMoveType.DownUp:
			m_Dir = eKindDir.Down;
			break;
		case eKindMoveType.NearFar:
			m_Dir = eKindDir.Near;
			break;
		case eKindMoveType.FarNear:
			m_Dir = eKindDir.Far;
			break;
		// Stay and End leave m_Dir at its default, None, and Move does nothing for them.
		default:
			break;
		}
	}

	private void SetCollider()
	{
		BoxCollider bc = gameObject.AddComponent<BoxCollider> ();
		bc.isTrigger = false;
		bc.center = new Vector3 (0, 0, 0);
		// The collider is a cube with edge m_Size centred on the piece, so a size of 1.5 gives a
		// 1.5 × 1.5 × 1.5 box.
		bc.size = new Vector3 (m_Size, m_Size, m_Size);

		CheckHit checkhit = gameObject.AddComponent<CheckHit> ();
		checkhit.parent = m_Parent.gameObject;

		Rigidbody rb = gameObject.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.drag = 0;
		rb.angularDrag = 0;
		rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
		// FreezeAll stops physics from moving or rotating the piece, so its position changes only
		// through Move.
		rb.constraints = RigidbodyConstraints.FreezeAll;
	}

	/// <summary>
	/// 動き
	/// </summary>
	private void Move()
	{
		switch(m_MoveType)
		{
		case eKindMoveType.LeftRight:
		case eKindMoveType.RightLeft:
			// Any direction other than Left counts as right. Example with limits -2 and 0:
			// starting Left, it steps left while x > -2, on the first frame at or below -2 it only
			// flips to Right, then steps right until x reaches 0. A piece can pass a limit by up
			// to one step.
			if(m_Dir == eKindDir.Left)
			{
				if(transform.position.x > m_MinPos.x)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Left, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Right;
				}
			}
			else
			{
				if(transform.position.x < m_MaxPos.x)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Right, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Left;
				}
			}
			break;
		case eKindMoveType.UpDown:
		case eKindMoveType.DownUp:
			// UpDown and NearFar both bounce on the z limits and differ only in the move kind
			// passed on.
			if(m_Dir == eKindDir.Down)
			{
				if(transform.position.z > m_MinPos.z)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Down, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Up;
				}
			}
			else
			{
				if(transform.position.z < m_MaxPos.z)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Up, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Down;
				}
			}
			break;
		case eKindMoveType.NearFar:
		case eKindMoveType.FarNear:
			if(m_Dir == eKindDir.Near)
			{
				if(transform.position.z > m_MinPos.z)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Near, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Far;
				}
			}
			else
			{
				if(transform.position.z < m_MaxPos.z)
				{
					UnitMoveController.Move(UnitMoveController.e_KindMove.Far, transform, m_Speed);
				}
				else
				{
					m_Dir = eKindDir.Near;
				}
			}
			break;
		default:
			break;
		}
	}
}
