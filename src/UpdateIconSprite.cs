using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class UpdateIconSprite : MonoBehaviour
{
	[SerializeField]
	private UISprite			m_sprite		= null;
	[SerializeField]
	private UpdateIconLabelManager m_mgr	= null;


	int							index;
	ArrayList					spriteNames		= null;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		enabled		= true;

		if( m_sprite == null ){

			m_sprite	= GetComponent<UISprite>();
		}
		
		if( m_mgr == null ){

			m_mgr 		= SingletonMonoBehaviour<UpdateIconLabelManager>.Instance;
			
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Until SetSpriteNames supplies a non-empty list, the icon keeps its current image and
		// alpha.
		if( spriteNames == null || spriteNames.Count == 0 )
			return;

		Color	color		= m_sprite.color;
		// Alpha and frame come from one call, keeping every icon on the same manager in step.
		color.a				= m_mgr.ResultValue(out index);
		m_sprite.color		= color;

		ChangeIndex(index);
	}

	/// <summary>
	/// Changes the index.
	/// </summary>
	/// <param name="index">Index.</param>
	void ChangeIndex( int index )
	{
		// Modulo wraps the manager's frame number into the list, so one shared counter drives
		// lists of any length; e.g. index 7 with 3 names shows name 1. A negative index would go
		// out of range.
		string		iconName		= spriteNames[ index % spriteNames.Count ].ToString();
		m_sprite.spriteName			= iconName;
	}

	/// <summary>
	/// Sets the sprite names.
	/// </summary>
	/// <param name="list">List.</param>
	public void SetSpriteNames( ArrayList list ){
		// The list is kept by reference, so later edits by the caller change what cycles.
		spriteNames	= list;
	}

	/// <summary>
	/// Sets the name of the sprite.
	/// </summary>
	/// <param name="name">Name.</param>
	public void SetSpriteName( string name )
	{
		m_sprite.spriteName	= name;
	}

	/// <summary>
	/// Gets the sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	public UISprite GetSprite(){
		return m_sprite;
	}
}
