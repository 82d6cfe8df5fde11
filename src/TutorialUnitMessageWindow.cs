/*
 * Shows a tutorial panel with a unit picture and shadow, the unit's name and a message, and
 * destroys itself after a set number of taps. Init stores the tap limit, hides the arrow, looks up
 * the name, places and loads the picture, then hands the message to the typewriter effect. When
 * the effect reports its end through the callback hooked in Start, or a caller forces it with
 * EndTypeEffect, OnTextEnd shows the arrow, stops the effect and writes the full message. Each
 * AddTap counts toward the limit.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルのユニット表示+メッセージを表示する
/// </summary>
public class TutorialUnitMessageWindow : MonoBehaviour 
{
    private const float	m_AnimDuration		= 0.2f;

	/// <summary>ユニット表示のルート</summary>
    [SerializeField] private GameObject			m_rootUnit		= null;
	/// <summary>名前表示のルート</summary>
    [SerializeField] private GameObject			m_rootName		= null;
	/// <summary>メッセージ表示のルート</summary>
    [SerializeField] private GameObject			m_rootMessage	= null;
	/// <summary>ユニットのテクスチャ表示</summary>
    [SerializeField] private UITexture			m_TexPicture	= null;
	/// <summary>ユニットのテクスチャ表示（影）</summary>
    [SerializeField] private UITexture			m_TexPictureShadow = null;
	/// <summary>名前表示</summary>
    [SerializeField] private UILabel			m_lblName		= null;
	/// <summary>メッセージ表示</summary>
    [SerializeField] private UILabel			m_lblMessage	= null;
	/// <summary>流れる時の矢印</summary>
	[SerializeField] private UISprite			m_sprArrow		= null;
	[SerializeField] private ScenarioTypewritterEffect	m_typeEffect	= null;
	/// <summary>メッセージをタイプライター式にするか</summary>
	public bool									m_isTypewrite	= false;

	private enum eFontSize
	{
		S	= 1,
		M,
		L,
		XL,
	}
	
	#region メンバー変数
	/// <summary>
	/// Holds the full message from Init until OnTextEnd copies it into the label and clears it.
	/// </summary>
	private string              m_strMessage            = string.Empty;
    #endregion メンバー変数

	/// <summary>
	/// Tap count at which AddTap destroys the window; Init sets it, and the default is 1.
	/// </summary>
	private int m_DestroyTapCount = 0;
	/// <summary>
	/// Taps counted so far; Init does not reset it, so taps made before a later Init still count.
	/// </summary>
	private int m_tapCount = 0;

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		// Hooks the effect's end notification so OnTextEnd runs when reading finishes.
		m_typeEffect.OnReadingEnd = OnTextEnd;
	}

    private void Update()
    {
        // Makes the shadow follow the picture every frame, so code that moves only m_TexPicture
        // still moves the shadow with it.
        if (m_TexPicture.transform.GetPos() != m_TexPictureShadow.transform.GetPos())
        {
            m_TexPictureShadow.transform.SetPos(m_TexPicture.transform.GetPos());
        }
    }

    /// <summary>
    /// 表示内容の設定
    /// </summary>
    public void Init(int mstUnitId , string message , int fontSize = 24, int unitPosX = 0, int unitPosY = 0 , int destroyCount = 1)
	{
		m_DestroyTapCount	= destroyCount;
		m_sprArrow.gameObject.SetActive(false);

		m_strMessage = message;

		// The master lookup takes the id as a string; if no entry is found, the name label is left
		// blank.
		MasterUnit.MasterUnitData data = MasterUnit.Get(mstUnitId.ToString());
		if(data != null )
		{
			m_lblName.text	= data.name;
		}
		else
		{
			m_lblName.text	= string.Empty;
		}

		// A negative id hides both the picture and the shadow.
		SetUnitTexture(mstUnitId, unitPosX, unitPosY );

		m_typeEffect.StartReadingText(message , fontSize , 0 , m_lblMessage.transform.GetPos() , m_isTypewrite);
	}

	void LoadcallbackPictureTips(List<ResourceObj> objs)
	{

	}

	private void SetPictureTips(int index)
	{

	}

	/// <summary>
	/// セリフ表示完了
	/// </summary>
	private void OnTextEnd()
	{
		m_sprArrow.gameObject.SetActive(true);
        m_typeEffect.enabled = false;
		// Writes the stored message in full, so a reading that was cut short still shows all of
		// the text.
		m_lblMessage.text = m_strMessage;
		m_strMessage = string.Empty;
	}

	/// <summary>
	/// フォントサイズの取得
	/// </summary>
	/// <param name="size"></param>
	/// <returns></returns>
	int GetFontSize(eFontSize size)
	{
		switch(size)
		{
		// For example, M returns 30; a value outside the enum falls through to 24.
		case eFontSize.S:		return 24;
		case eFontSize.M:		return 30;
		case eFontSize.L:		return 38;
		case eFontSize.XL:		return 46;
		}

		return 24;
	}

	int GetLineSpacing(eFontSize size)
	{
		switch(size)
		{
		case eFontSize.S:		
		case eFontSize.M:		
		case eFontSize.L:		return 20;
		case eFontSize.XL:		return 40;
		}

		return 24;
	}

	/// <summary>
	/// フォントの位置
	/// </summary>
	/// <param name="size"></param>
	/// <returns></returns>
	Vector3 GetLabelPos( eFontSize size , string str)
	{
		switch(size)
		{
		case eFontSize.S:		
		case eFontSize.M:		
		case eFontSize.L:		
			return new Vector3( 3.0f , 158.0f , 0f );

		case eFontSize.XL:
			// For XL, a string whose GetLengthZenkau is over 12 is placed at y 132, and any
			// shorter one at y 95.
			return new Vector3( 3.0f , str.GetLengthZenkau() > 12 ? 132.0f : 95.0f , 0f );
		}

		return new Vector3( 3.0f , 158.0f , 0f );
	}

    #region ユニット
    /// <summary>
    /// ユニットのテクスチャセット
    /// </summary>
    /// <param name="id"></param>
    private void SetUnitTexture( int id , int posX = 0 , int posY = 0 )
    {
        if (id < 0)
        {
            m_TexPicture.gameObject.SetActive(false);
            m_TexPictureShadow.gameObject.SetActive(false);
            return;
        }

        m_TexPicture.gameObject.SetActive(true);
        m_TexPictureShadow.gameObject.SetActive(true);

        // The texture may arrive later through the callback, and then the picture and shadow get
        // the same texture.
        MenuManager.Instance.GetUnitDetailTexture(id, (tex) =>
            {
                m_TexPicture.mainTexture = tex;
                m_TexPictureShadow.mainTexture = tex;
            });
        // Both positions are set at once, without waiting for the texture to load.
        m_TexPicture.transform.SetPos(new Vector3(posX, posY, 0f));
        m_TexPictureShadow.transform.SetPos(new Vector3(posX, posY, 0f));
    }
    #endregion ユニット

	/// <summary>
	/// テキストアニメーションの開始
	/// </summary>
	public void StartTypewrite()
	{
		m_typeEffect.StartTypewrite();
	}

	/// <summary>
	/// テキスト表示エフェクトの取得
	/// </summary>
	/// <returns></returns>
	public ScenarioTypewritterEffect GetTypeEffect()
	{
		return m_typeEffect;
	}

	/// <summary>
	/// テキスト表示エフェクトが中止された場合
	/// </summary>
	public void EndTypeEffect()
	{
		OnTextEnd();
	}

	/// <summary>
	/// とりあえずおしたことにする
	/// </summary>
	public void AddTap()
	{
		++m_tapCount;
		// With destroyCount 2, the first tap makes the count 1 and the window stays; the second
		// tap destroys it. A limit of 0 or less destroys on the first tap.
		if( m_DestroyTapCount <= m_tapCount )
		{
			Destroy(this.gameObject);
		}
	}
}
