/*
 * Dialog showing a title and a center button that closes the popup. The nested structs describe
 * ranking rows with rank, score and name, held in a jagged array.
 */
using UnityEngine;

/// <summary>
/// イベントランキングダイアログ
/// </summary>
public class QuestRankingDialog : SubDialog {

	public struct stRankItem {
		public int		rank;
		public int		score;
		public string	name;
	}
	public struct stRanking {
		public stRankItem[][] ranking;
	}
	// Use this for initialization
	public override void Init( BaseDialog.stDialogEntity param ) {
        OokamiUtil.SetLabelM( lbTitle, param.title );
        OokamiUtil.SetLabelM( lbCenter, TextGetter.Get("Dialog_DefaultBtn_Center") );
    }

	public void OnClickCenter()
	{
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( code );
	}
}
