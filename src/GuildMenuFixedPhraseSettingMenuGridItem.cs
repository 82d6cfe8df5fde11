/*
 * A single row of the fixed phrase list that shows a phrase's id and text and hands taps on its
 * setting button to the owning menu through tapFunc. Init copies both values from an InitData.
 * GetParameter returns the id, and GetMessage and SetMessage read and write the label, which is
 * the only place the text is kept.
 */
using UnityEngine;

/// <summary>
/// [Ookami] 定型文設定メニュー
/// </summary>
public class GuildMenuFixedPhraseSettingMenuGridItem : BaseGridItem
{
	# region シリアライズフィールド
    /// <summary> 定型文テキスト </summary>
    [SerializeField]
    UILabel m_lblPhraseText = null;
    /// <summary> 定型文の番号 </summary>
    [SerializeField]
    UILabel m_lblNo = null;
	# endregion

    /// <summary> id </summary>
	int m_Id;

    public class InitData
	{
		//id
		public int m_Id {get;private set;}
		public string m_PhraseText { get; private set; }
		
        public InitData(int id, string originalText)
        {
			m_Id				= id;
			m_PhraseText		= originalText;
        }
    }

	#region BaseGridItem
	void Start()
	{
	}

	public override void Init(int index, object param, bool reinit = true)
	{
        // The cast throws if param is not an InitData.
        InitData session = (InitData)param;
		//値渡し
        m_Id = session.m_Id;

        m_lblPhraseText.text = session.m_PhraseText;
        m_lblNo.text = session.m_Id.ToString();
	}

	public override void InitDefault()
	{
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	public void OnTapSettingBtn()
	{
        // With no tapFunc set, the tap does nothing and plays no sound.
        if (tapFunc != null)
		{
			OokamiSoundManager.PlaySeOk();

			//親を通して動作処理
            tapFunc(this);
		}
	}
    #endregion

    public override object GetParameter()
    {
        return m_Id;
    }

	public string GetMessage()
	{
		return m_lblPhraseText.text;
	}

	public void SetMessage(string text)
	{
		m_lblPhraseText.text = text;
	}
}
