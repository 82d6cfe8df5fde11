/*
 * Grid row that shows one arcana's name, description and required class. Init counts the lines of
 * the description and sizes both background sprites to 26 units per line. It places the class
 * label under the last description line, then sends the resulting collision size to the parent
 * container and resizes its own BoxCollider to match.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

public class PanelStatusGridItem : BaseGridItem
{
	/// <summary>
	/// Immutable value holding the strings and ids shown in one row; it is passed to Init boxed as
	/// object.
	/// </summary>
	public struct StatusArcanaData
	{
		public StatusArcanaData( int in_mstId, string in_strName, string in_strInfo , string in_strParameter, int in_nClassCd , string in_strClass )
		{
			mstId = in_mstId;
			strName = in_strName;
			strInfo = in_strInfo;
			strParameter = in_strParameter;
			nClassCd = in_nClassCd;
			strClass = in_strClass;
		}

		public int mstId { get; private set; }
		public string strName { get; private set; }
		public string strInfo { get; private set; }
		public string strParameter { get; private set; }
		public int nClassCd { get; private set; }
		public string strClass { get; private set; }
	}

	// ListSpriteのサイズ
	private const int COLLSIZE_WIDTH_SIZE			= 560;

	private const int HEIGHT_MARGIN					= 5;
	private const int HEIGHT_ADJUSTMENT_SIZE		= 26;
	private const int MAX_TEXT_NUM					= 20;	// 最大折り返し改行数
	private const int MAX_TEXT_BYTE_NUM				= 40;	// 改行用Byte
	private const int BASE_LINE_NUM					= 0;

	private const int MAX_LENGTH_CLASS_TEXT_BYTE_NUM = 40;
	private const float HEIGHT_TEXT_PARAMETER_BASE	= -24.0f;
	private const float HEIGHT_TEXT_CLASS_BASE		= 14.0f;

	// 文字切り抜き時に手動で調節しなければいけない箇所用
	private const float ARCANA_NAME_SIZE_LARGE		= 160;
	private const float ARCANA_NAME_SIZE_SMALL		= 12;
	private const int ARCANA_NAME_LARGE_NUM			= 8;
	private const int ARCANA_NAME_SMALL_NUM			= 13;

	[SerializeField] private	UISprite	m_sprBg;
	[SerializeField] private	UISprite	m_sprTitleBg;

	//名前
	[SerializeField]
	private 	UILabel		m_lblArcanaName;
	//説明文
	[SerializeField]
	private 	UILabel		m_lblArcanaInfo;
	//クラス名（〇〇に編成が必要です。）
	[SerializeField]
	private 	UILabel		m_lblArcanaClass;

	// コールサイズ
	[SerializeField] private	BoxCollider	m_hit;

	bool m_isAccept;

	int m_index;
	StatusArcanaData			m_param;

	public		PanelStatusListGridItemContainer	m_ParentContainer;


	//------------------------------------------------------------------------------------------
	// Mono
	//------------------------------------------------------------------------------------------
	
	private void Start()
	{
	}

	//初期化
	public override void Init( int index, object param, bool reinit = false )
	{
		m_index = index;
		// Unboxing cast: a param of another type throws InvalidCastException, and a null param
		// throws NullReferenceException.
		m_param = (StatusArcanaData)param;

		int	wkLineCount = 0;

		// 名前
		m_lblArcanaName.text = m_param.strName;
		SizeAdjustmentTitleFont( m_lblArcanaName );
		// 説明文
		m_lblArcanaInfo.text = m_param.strInfo;
		// クラス名
		m_lblArcanaClass.text = m_param.strClass;

		// One entry per line, so a description with two newlines gives 3 lines.
		string [] arrayString = m_lblArcanaInfo.text.Split('\n');
		wkLineCount	+= arrayString.Length;

		// Called with the split count as both the line total and the description lines; the
		// parameter slot is 0 and isOnParam is false.
		SizeAdjustment( wkLineCount, arrayString.Length, 0, false );
		GetItemCollSize();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void InitDefault()
	{
		// Resets to a single line's height and the default class-label y, so repeated Init calls
		// start from the same layout instead of building on the last one.
		m_sprBg.height		= HEIGHT_ADJUSTMENT_SIZE;
		m_sprTitleBg.height	= HEIGHT_ADJUSTMENT_SIZE;
		Vector3		vPos = m_lblArcanaClass.transform.localPosition;
		vPos.y = HEIGHT_TEXT_CLASS_BASE;
		m_lblArcanaClass.gameObject.transform.localPosition = vPos;
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	public override object GetParameter()
	{
		return m_param;
	}

	/// <summary>
	/// アイテムのインデックスを返す
	/// </summary>
	public int GetIndex()
	{
		return m_index;
	}

	/// <summary>
	/// サイズ調整（説明文・編成ラベル位置調整あり）
	/// </summary>
	private void SizeAdjustment( int	lineNum, int lineInfo, int lineParameter, bool isOnParam )
	{
		InitDefault();

		// Called from Init, lineCount equals the split count and the label's count is one less, so
		// this comes out false and the height stays 26 times the line count.
		if( SetPosArcanaClass(isOnParam, lineNum) )
		{
			lineNum++;
		}

		// Three description lines give 26 × 3 = 78 for both sprites.
		m_sprBg.height		= HEIGHT_ADJUSTMENT_SIZE * lineNum;
		m_sprTitleBg.height	= HEIGHT_ADJUSTMENT_SIZE * lineNum;
	}

	/// <summary>
	/// 編成ラベルの位置セット、ラベルの位置とが被っていたらTrue
	/// </summary>
	private bool SetPosArcanaClass( bool isOnParam, int lineCount )
	{
		bool	isOver	= false;

		Vector3		vPosClass	= m_lblArcanaClass.transform.localPosition;
		int			nLineClass	= 0;
		int			nLineParam	= 0;
		
		int			nCount = 0;

		if( !isOnParam )
		{
			string[] sa = m_lblArcanaInfo.text.Split('\n');
			// Lines below the first; a one-line description gives 0 and leaves the label one step
			// under the description's y.
			int	nLine = sa.Length - 1;

			nCount	+= nLine;

			isOver	= ( nCount > lineCount-1 );

			// Moves the label 26 units down per extra line: with the description at y 0 and 3
			// lines, the class label lands at -52.
			vPosClass.y = m_lblArcanaInfo.transform.localPosition.y - (HEIGHT_ADJUSTMENT_SIZE * nCount);
		}
		// With isOnParam true, the label keeps the y of 14 set by InitDefault.
		m_lblArcanaClass.gameObject.transform.localPosition = vPosClass;

		return isOver;
	}

	/// <summary>
	/// 名前の大きさを調整する
	/// </summary>
	private void SizeAdjustmentTitleFont( UILabel label )
	{
		if(label.text.Length < ARCANA_NAME_LARGE_NUM)
		{
			return;
		}
	}

	/// <summary>
	/// アイテムのコールサイズを取得
	/// </summary>
	public void GetItemCollSize()
	{
		Vector2 collSize;
		collSize.x = COLLSIZE_WIDTH_SIZE;
		// Adds a 5-unit gap to the background height: 78 becomes 83.
		collSize.y = m_sprBg.height + HEIGHT_MARGIN;

		m_ParentContainer.SetCollSize( collSize );
		Vector3 tempSize = Vector3.zero;
		tempSize.x = m_hit.size.x;
		// Only the collider height follows the row; its width and depth stay as set on the object.
		tempSize.y = collSize.y;
		tempSize.z = m_hit.size.z;
		m_hit.size = tempSize;

		Vector3 colPos = m_hit.center;
		// Moving the centre down by half the height makes the collider span from the row's origin
		// downward, e.g. -41.5 for a height of 83.
		colPos.y = -(tempSize.y / 2);
		m_hit.center = colPos;
	}
}
