/*
 * Init shows the cost text and the current SP. OnClickSkip sends the skip request with the stage
 * and SP amount. On success, OnSkip closes the setting dialog and this dialog, then opens the
 * single battle result dialog with the request's rewards, experience and follow counts. Dialog
 * codes and the partner list pass between screens through SceneManager transfer data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルスキップの確認ダイアログ（出撃設定ダイアログのスキップボタンから）
/// Shows the stage's SP cost. Skip sends singleBattle/frontLineSkip and shows its rewards in the single battle's result
/// dialog, which opens the stage's setting dialog again; a shortage of SP is offered a recovery by the request itself.
/// </summary>
public class FrontLineBattleSkipDialog : SubDialog
{
	[SerializeField] private UILabel m_lblNeedSp;		// 消費SP
	[SerializeField] private UILabel m_lblCurrentSp;	// 所持SP

	private int m_nNeedSp;
	private FrontLineAreaData m_AreaData;
	private NewtworkAPI_FrontLineBattleSkip m_SkipApi = new NewtworkAPI_FrontLineBattleSkip();

	public override void Init(stDialogEntity param)
	{
		base.Init(param);
		Hashtable exParam = param.exParam as Hashtable;
		// The value sent with the request comes from needSp, while the label shows the separately
		// passed needSpText.
		m_nNeedSp = (int)exParam["needSp"];
		m_AreaData = exParam["areaData"] as FrontLineAreaData;
		m_lblNeedSp.text = exParam["needSpText"] as string;
		// Shows the current SP once on open; the same method is also handed to the skip request as
		// a callback.
		UpdateSp(null);
	}

	// SPの回復後
	private void UpdateSp(NetworkAPI_Base api_base)
	{
		m_lblCurrentSp.text = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().SpPt.ToString();
	}

	public void OnClickSkip()
	{
		OokamiSoundManager.PlaySeOk();
		// SP不足でショップへ向かうとき、このダイアログを閉じる
		SingletonMonoBehaviour<SceneManager>.Instance.SetTransferData("skipDialogCode", code);
		// The last argument runs this method again, which records the dialog code anew and resends
		// the request with the same stage and SP.
		m_SkipApi.Run(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId, m_AreaData.MstQuestId, m_nNeedSp, OnSkip, UpdateSp, (api_base) => OnClickSkip());
	}

	public void OnClickClose()
	{
		OokamiSoundManager.PlaySeCancel();
		OnClick(0);
	}

	// スキップの結果：出撃設定も閉じて結果ダイアログへ
	private void OnSkip(NetworkAPI_Base api_base)
	{
		// On an error the dialog stays open and nothing is closed.
		if (api_base.IsError())
		{
			return;
		}
		SceneManager scene = SingletonMonoBehaviour<SceneManager>.Instance;
		scene.GetTransferData("skipDialogCode", true);
		scene.GetTransferData("dialogCode", true);
		// The setting dialog's code is read from transfer data, and that dialog is closed before
		// this one.
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup((int)scene.GetTransferData("SettingDialogCode", true));
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);

		// 一緒に出撃するはずだったパートナーをフォローできる
		scene.SetTransferData("ResultPartnerData", scene.GetTransferData("ListData", true) as List<UserSearchData>);
		// The result dialog gets the rewards, experience, rank-up message and follow counts from
		// the finished request, and its callback only returns true.
		Hashtable exParam = new Hashtable();
		exParam["RewardList"] = m_SkipApi.GetRewardList();
		exParam["callback"] = (DialogCallback)((index) => true);
		exParam["areaData"] = m_AreaData;
		exParam["followNum"] = m_SkipApi.GetFollowCount();
		exParam["followNumMax"] = m_SkipApi.GetFollowCountMax();
		exParam["rankUpMessage"] = m_SkipApi.GetRankUpMessage();
		exParam["exp"] = m_SkipApi.GetExp();
		exParam["expNow"] = m_SkipApi.GetExpNow();
		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopup(MenuManager.eDialogType.SingleBattleResult, exParam);
	}
}
