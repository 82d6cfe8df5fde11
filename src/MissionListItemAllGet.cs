/*
 * Grid row with a single button that claims every reward at once. It carries no data: Init only
 * activates the object and GetParameter returns null, while a click plays the OK sound and passes
 * the row to tapFunc.
 */
using UnityEngine;

public class MissionListItemAllGet : BaseGridItem
{
	[SerializeField] public UILabel m_lblAllGet;

	//------------------------------------------------------------------------------------------
	// Mono
	//------------------------------------------------------------------------------------------

	public override void Init( int index, object param, bool reinit = false )
	{
		this.gameObject.SetActive(true);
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

	public override object GetParameter()
	{
		return null;
	}

	//------------------------------------------------------------------------------------------
	// メソッド
	//------------------------------------------------------------------------------------------
	
	public void OnClickButton()
	{
		OokamiSoundManager.PlaySeOk();

		if(tapFunc != null)
		{
			tapFunc(this);
		}
	}

	public void SetButtonLabel()
	{
		string tmpStr = "一括";
		// The label text comes from the Message_AllGetGift text entry, replacing the starting
		// value.
		tmpStr = TextGetter.Get("Message_AllGetGift");
		m_lblAllGet.text = tmpStr;
	}
}
