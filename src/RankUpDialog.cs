/*
 * Rank-up notice that shows the new rank, a recovery line, the message text and a closing message,
 * and grows its layout to fit the message. Init takes a RankDataSub from exParam and the message
 * from param.message. It derives a line count from the message label's height and shifts the
 * layouts by that count. GetString and SetString are helpers for building a multi-line message
 * from typed values.
 */
using UnityEngine;

public class RankUpDialog : SubDialog
{
	public enum eType {
		Ap,
		Knights,
		Slayer,
		SlayerMax,
		Corps,
		CorpsMax,
	}
    [SerializeField]
	private GameObject	m_title;
	[SerializeField]
	private UILabel		m_recover;
	[SerializeField]
	private UILabel		m_ap;
	[SerializeField]
	private UILabel		m_rank;
	[SerializeField]
	private UILabel		m_message;

	public override void SetAnchor( eTextAnchor anchor )
	{
		base.SetAnchor( anchor );
		
		if( lbMessage == null ) {
			return;
		}
		
		switch( anchor ) {
		case eTextAnchor.Left:
			lbMessage.alignment =  NGUIText.Alignment.Left;
			break;
		case eTextAnchor.Center:
			lbMessage.alignment =  NGUIText.Alignment.Center;
			break;
		case eTextAnchor.Right:
			lbMessage.alignment =  NGUIText.Alignment.Right;
			break;
		default:
			lbMessage.alignment =  NGUIText.Alignment.Center;
			break;
		}
	}
	
    public override void Init( BaseDialog.stDialogEntity param  ) {
		RankDataSub	rankDate = param.exParam as RankDataSub;

		string	str;
		int		count;

		//■あなたのランクがXになりました。
		str 		= NGUIColorFormatUtil.ChangeColorToString( rankDate.rank.ToString(),UtilColor.OrangeFont );
		OokamiUtil.SetLabelL(m_rank, string.Format(TextGetter.Get("Message_RankUpRank"),str));
		
		OokamiUtil.SetLabelSForDialog(m_recover, TextGetter.Get("Message_RankUpRecover"), UtilColor.Green);
		
		str			= string.Empty;
		count		= 0;
		
		
		OokamiUtil.SetLabelSForDialog(m_ap, (string)param.message);
		SetString2((string)param.message, ref str, ref count);
		// Each counted line moves the top parts up 15, moves the bottom parts down 15 and grows
		// the window by 25. For example, a count of 3 moves them 45 and adds 75 to the height.
		topLayout.transform.AddPosY( 15 * count );
		bottomLayout.transform.AddPosY( -15 * count );
		window.height						    += 25 * count;
		m_message.transform.AddPosY( -15 * count );
		m_recover.transform.AddPosY( 15 * count );
		m_rank.transform.AddPosY( 15 * count );
		m_ap.spacingY = 15;
		
		OokamiUtil.SetLabelSForDialog(m_message, TextGetter.Get("Message_RankUpMessage"));
		this.callback = param.btnFunc;
    }


	public string GetString (eType type, int val)
	{
		if (val <= 0) {
			return string.Empty;
		}

		// The enum name is appended to the key. For example, eType.Ap with 5 reads the
		// Message_RankUpAp format and fills in 5, while values of 0 or less give an empty string.
		string str = string.Format (TextGetter.Get ("Message_RankUp" + type), val);

		return str;
	}
	public void SetString (string val, ref string result, ref int count)
	{
		// Skips null or empty values. The first value becomes result and later ones are appended
		// after a newline, so a then b gives a, newline, b with a count of 2.
		if (val == null || val == "") {
			return;
		}
		
		if (result == null || result == "") {
			result = val.ToString();
		} else {
			result = result + "\n" + val;
		}
		count++;
	}
	
    //Y値を調整しないと文字数固定で上から順に入ってしまう
	public void SetString2 (string msg, ref string result, ref int count)
	{
		// Integer division by 22 of the message label's height, read after Init has put the
		// message on that label. For example, a height of 66 gives 3 and anything under 22 gives
		// 0. result is replaced, not appended to.
		count 			= m_ap.height / 22;
	    result			= msg;
	}

	public void OnClickCenter(){
		OokamiSoundManager.PlaySeOk();
		OnClick(1);
	}

	/// <summary>
	/// Empty override: size requests are ignored and the dialog keeps the size Init gives it.
	/// </summary>
	public override void SetSize( Vector2 size ) { }
}
