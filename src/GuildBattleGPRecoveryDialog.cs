/*
 * Dialog for GP recovery, where the player either recovers GP or picks a way to earn it. Each
 * choice plays the OK sound and passes its eResult, cast to int, to OnClick. Close plays the
 * cancel sound and closes the popup by its code.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// GP回復ダイアログ：回復するか、GPを得る方法（応援・クエスト・ガーデン）を選ぶ
/// 選んだ eResult を btnFunc に渡す
/// </summary>
public class GuildBattleGPRecoveryDialog : SubDialog
{
	public enum eResult
	{
		Recovery,		// GP回復
		Inspiration,	// 部活メンバーの応援
		Quest,			// クエストへ
		Garden,			// ガーデンへ
	}

	[SerializeField] private UIButton m_btnRecovery;

	public override void Init(BaseDialog.stDialogEntity param)
	{
		base.Init(param);
		// 回復済みなら回復は選べない
		Hashtable exParam = param.exParam as Hashtable;
		// exParam must be a Hashtable with a bool under "isGpCure". A missing key gives null, and
		// unboxing null throws.
		m_btnRecovery.isEnabled = (bool)exParam["isGpCure"];
	}

	public void OnClickRecovery()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)eResult.Recovery);
	}

	public void OnClickInspiration()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)eResult.Inspiration);
	}

	public void OnClickQuest()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)eResult.Quest);
	}

	public void OnClickGarden()
	{
		OokamiSoundManager.PlaySeOk();
		OnClick((int)eResult.Garden);
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		MenuManager.Instance.ClosePopup(code);
	}
}
