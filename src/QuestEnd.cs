/*
 * Runs after a quest's battle ends: Start lays an invisible full-screen sprite under the 2D parent
 * and asks MenuManager for a screen fade, whose callback ReleaseResource frees quest, sound and
 * voice resources and then moves the current QuestMenu to the scene set by SetNextScene.
 * SetNextScene must be called before the fade completes, or the enum's default value is used.
 */
using UnityEngine;


/// <summary>バトル終了時 画面フェードアウト完了後に呼ばれるクラス.リソースリリース後解放,次のシーン移行を行う</summary>
public class QuestEnd : MonoBehaviour {

	UISprite m_SpriteBG;
	private SceneManager.eScreenState m_NextScreen;

	/// <summary>次に移行するシーンを設定</summary>
	/// <param name="screen">Screen.</param>
	public void SetNextScene (SceneManager.eScreenState screen)
	{
		m_NextScreen = screen;
	}

	/// <summary>メニュー開始処理の終端で呼ばれる </summary>
	void Start () {

		// ClearMenu のリソース解放後 null ReferenceException を抑制
		// 参照 : #N3810 #3607
		// ようは課題はリソースが動的に作成されている点のため
		// ゆっくり時間をかけて全てのリソース解放処理が可能ならば
		// このスクリプトは削除しても問題なし
		
		//全体の透明UIを作成(リソースリリースと共に非同期で暗くなるため)
		var obj = new GameObject();
		// The sprite is 2000 by 2000 with alpha 0, so it covers the 2D area without being seen
		// while resources are released.
		obj.transform.parent = SingletonMonoBehaviour<QuestEnvironment>.Instance.Parent2D;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		m_SpriteBG = obj.AddComponent<UISprite>();
		m_SpriteBG.atlas = SingletonMonoBehaviour<QuestEnvironment>.Instance.Atlas;
		m_SpriteBG.spriteName = "commonGauge";
		m_SpriteBG.SetDimensions(2000,2000);
		m_SpriteBG.alpha = 0.0f;

		//画面フェードアウト
		SingletonMonoBehaviour<MenuManager>.Instance.ControlScreenFadeView(true, true, ReleaseResource);
	}

	/// <summary>クエスト終了時のリソースリリース処理、呼ばれた後に次のシーンへ移行</summary>
	public void ReleaseResource () {
		SingletonMonoBehaviour<QuestResourceManager>.Instance.Release();

		OokamiSoundManager.ReleaseResource(eSoundGroup.Quest);
		OokamiSoundManager.AllRemoveSe();
		// ボイスリリース処理
		SingletonMonoBehaviour<UnitManager>.Instance.ReleaseUnitVoice();
        VoiceManager.ReleaseResource("questCommonVoice");
        VoiceManager.AllRemoveVoice();

		//バトルのBGMのロード解除
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_Quest_Battle_01_Bgm)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_Quest_Battle_01_Bgm);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_Quest_Battle_Event_01_Bgm)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_Quest_Battle_Event_01_Bgm);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_Quest_Battle_Guerrilla_01_Bgm);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_Quest_Boss_Battle_Bgm)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_Quest_Boss_Battle_Bgm);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_015_q_battle_nubobo)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_bgm_015_q_battle_nubobo);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_bgm_016_q_battle_reddragon);
		}
		if(OokamiSoundManager.IsLoadCompleateBgm(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo)){
			OokamiSoundManager.ReleaseResourceBgm(eBgmId.Bgm_bgm_018_q_battle_weakenemy_nubobo);
		}
		
		//不要なキャッシュ削除
		Resources.UnloadUnusedAssets();
		
		// The current menu is cast to QuestMenu; any other menu type throws InvalidCastException
		// here.
		BaseMenu menu = SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentMenu();
		((QuestMenu)menu).MoveScene(m_NextScreen);
	}
}
