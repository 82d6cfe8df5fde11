/*
 * Forwards tap and long tap to UnitStatusItem only when GetParameter returns data.
 */
using UnityEngine;

/// <summary>
/// シングルバトル結果の派遣ユニット表示（タップで部隊詳細、長押しでフォロー）
/// 空き枠はユーザーがいないので通知しない
/// </summary>
public class UnitStatusResultFollowItem : UnitStatusItem
{
	protected override void OnTap()
	{
		if (GetParameter() != null) base.OnTap();
	}

	protected override void OnLongTap()
	{
		if (GetParameter() != null) base.OnLongTap();
	}
}
