/*
 * A menu button grid item that also shows a badge. Init copies the id and label text from InitData
 * and fills the badge, and a tap plays the OK sound and hands the item to tapFunc, with
 * GetParameter returning the stored id.
 */
using System;
using UnityEngine;

public class OtherMenuGridItem : BaseGridItem
{
	public class InitData
	{
		public InitData(int id, string buttonText, string badgeText)
		{
			m_Id = id;
			m_ButtonText = buttonText;
			m_BadgeText = badgeText;
		}

		public int m_Id { get; private set; }
		public string m_ButtonText { get; private set; }
		public string m_BadgeText { get; private set; }
	}

	[SerializeField]
	private UILabel		m_lblButton;

	[SerializeField]
	private IconBadge	m_IconBadge;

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
		OtherMenuGridItem.InitData data = (OtherMenuGridItem.InitData)param;

		m_Id = data.m_Id;
		m_lblButton.text = data.m_ButtonText;

		m_IconBadge.SetText(data.m_BadgeText);
		// A null or empty badge text hides the badge, though SetText still receives that value
		// first.
		m_IconBadge.SetDispEnable(!string.IsNullOrEmpty(data.m_BadgeText));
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
		if (tapFunc != null)
		{
			OokamiSoundManager.PlaySeOk();
			tapFunc(this);
		}
	}

	/// <summary>
	/// TappedFuncスタック用データを取得
	/// </summary>
	public override System.Object GetParameter()
	{
		return m_Id;
	}

}
