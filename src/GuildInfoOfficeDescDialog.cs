/*
 * Fills a static help popup with a title and, for each of six guild-office topics, a heading and a
 * body text from localized keys. The guild-creation text also gets a caution with the required
 * rank.
 */
using UnityEngine;

public class GuildInfoOfficeDescDialog : SubDialog
{
	private enum eDescKind {
		RecommendedGuild = 0,
		GuildSearch,
		CreateGuild,
		ScoutWaitEntry,
		ScoutByGuildList,
		SolictingGuildList,

		Num
	};

	[SerializeField]
	private UILabel[] m_lblTitles;

	[SerializeField]
	private UILabel[] m_lblDescTexts = new UILabel[(int)eDescKind.Num];
	
	[SerializeField]
	private DecorationUI m_Window;

	[SerializeField]
	private UILabel m_lblTitle;

	public override void Init(stDialogEntity param)
	{
		SetLabel();
	}

	/// <summary>閉じるボタン</summary>
	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}

	/// <summary>ラベルの初期化</summary>
	private void SetLabel()
	{
		m_lblTitle.text = TextGetter.Get("Guild_Menu_InfoOffice_Popup_Title");

		for (int iCntNum = 0; iCntNum < (int)eDescKind.Num; ++iCntNum) {
			// Keys are built by appending the index 0 to 5, so both arrays need six labels in
			// eDescKind order.
			m_lblTitles[iCntNum].text = TextGetter.Get("Guild_Menu_InfoOffice_Popup_Desc_Title" + iCntNum);
			m_lblDescTexts[iCntNum].text = TextGetter.Get("Guild_Menu_InfoOffice_Popup_Desc_Text" + iCntNum);
		}

		// The caution is formatted with the rank from GuildDataManager and appended after a line
		// break.
		m_lblDescTexts[(int)eDescKind.CreateGuild].text += "\n" +  string.Format( TextGetter.Get("Guild_Menu_InfoOffice_Popup_Desc_text2_Caution"), GuildDataManager.GetCreateValidRank() );
	}

	public override void SetSize(Vector2 size) { }
}
