/*
 * A grid item for a plain list of buttons: Init casts its parameter to InitData, keeps the id and
 * shows the button text. A click plays the OK sound and hands the item to tapFunc, whose handler
 * can read the id back through GetParameter.
 */
using System;
using UnityEngine;

public class OtherEtcMenuGridItem : BaseGridItem
{
	public class InitData
	{
		public InitData(int id, string buttonText)
		{
			m_Id = id;
			m_ButtonText = buttonText;
		}

		public int m_Id { get; private set; }
		public string m_ButtonText { get; private set; }
	}

	[SerializeField]
	private UILabel		m_lblButton;

	private int	m_Id;

	// Use this for initialization
	private void Start()
	{

	}

	/// <summary>
	/// グリッド生成時に１つ毎のアイテムを生成する
	/// </summary>
	public override void Init(int index, object param, bool reinit = true)
	{
		// A param of another type makes this cast throw, and a null param fails on the next line.
		OtherEtcMenuGridItem.InitData data = (OtherEtcMenuGridItem.InitData)param;

		m_Id = data.m_Id;
		m_lblButton.text = data.m_ButtonText;
	}

	/// <summary>
	/// リスト作成呼び出し前のアイテムを作成(初回のみ)
	/// </summary>
	public override void InitDefault()
	{

	}

	/// <summary>
	/// 長タップしたとき
	/// </summary>
	public override void OnLongTapItem()
	{
	}

	/// <summary>
	/// タップしたとき
	/// </summary>
	public override void OnTapItem()
	{
		base.OnTapItem();
	}

	/// <summary>
	/// TappedFuncスタック用データを取得
	/// </summary>
	public override System.Object GetParameter()
	{
		return m_Id;
	}

	public void OnClickGridItem()
	{
		// With no tapFunc registered, a click does nothing at all, not even the sound.
		if (tapFunc != null)
		{
			OokamiSoundManager.PlaySeOk();
			tapFunc(this);
		}
	}
}
