/*
 * Shows the guild battle result text. For the three win results, Init sets one sprite name on both
 * sprites; for a loss or a draw it leaves them unchanged.
 */
using UnityEngine;

public class GuildMenuResultEffect : EffectController
{
	public enum eBattleResultCd{
		WinCrushing = 0,
		WinPoint,
		WinBye,
		LosePoint,
		Draw
	}

	#region serializedField

	[SerializeField]
	private UISprite sprWinResult;
	//文字の枠?
	[SerializeField]
	private UISprite sprWinResultAdd;

	#endregion

	// 初期化
	public override void Init(object param){

		// param must be a boxed int, so 1 becomes WinPoint; values outside 0 to 4 match no case
		// and change nothing.
		eBattleResultCd battleResult = (eBattleResultCd)(int)param;
		string ResultSpriteName = string.Empty;
		switch (battleResult) {
		case eBattleResultCd.WinCrushing:
			ResultSpriteName = "gb_result_text_win_collapse_castle";

			sprWinResult.atlas = sprWinResult.atlas;
			sprWinResult.spriteName = ResultSpriteName;
			sprWinResult.MakePixelPerfect();

			// The second sprite takes the first sprite's atlas so both draw the same image, and
			// MakePixelPerfect sizes each to the sprite's native pixels.
			sprWinResultAdd.atlas = sprWinResult.atlas;
			sprWinResultAdd.spriteName = ResultSpriteName;
			sprWinResultAdd.MakePixelPerfect();
			break;
		case eBattleResultCd.WinPoint:
			ResultSpriteName = "gb_result_text_win_point";
			
			sprWinResult.atlas = sprWinResult.atlas;
			sprWinResult.spriteName = ResultSpriteName;
			sprWinResult.MakePixelPerfect();
			
			sprWinResultAdd.atlas = sprWinResult.atlas;
			sprWinResultAdd.spriteName = ResultSpriteName;
			sprWinResultAdd.MakePixelPerfect();
			break;
		case eBattleResultCd.WinBye:
			ResultSpriteName = "gb_result_text_win_bye";
			
			sprWinResult.atlas = sprWinResult.atlas;
			sprWinResult.spriteName = ResultSpriteName;
			sprWinResult.MakePixelPerfect();
			
			sprWinResultAdd.atlas = sprWinResult.atlas;
			sprWinResultAdd.spriteName = ResultSpriteName;
			sprWinResultAdd.MakePixelPerfect();
			break;
		// Loss and draw set no sprite, so whatever the sprites already show stays.
		case eBattleResultCd.LosePoint:
			break;
		case eBattleResultCd.Draw:
			break;
		}

	}

}
