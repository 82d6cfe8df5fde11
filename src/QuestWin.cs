/*
 * Plays the quest-win sequence. StartWinEffect slows the quest, hides the spectrums, both 2D
 * cameras and the bullet parent, then starts a coroutine that scales the background up. When that
 * tween ends, EndFadeIn places the cameras, hides the bosses and moves the characters to the
 * centre. Update runs the rest from flags: fading the background out, zooming the cameras and
 * spawning one win effect. The end of the zoom leads to QuestMain.EndWinEffect two seconds later.
 * ShowRaidBattleWinEffect spawns the raid effect and its sound apart from that flow.
 */
using System.Collections;
using UnityEngine;

public class QuestWin : MonoBehaviour
{
	// BackGround
	[SerializeField]
	private GameObject m_Background;

	// Effect
	[SerializeField]
	private GameObject m_EffectA;
	[SerializeField]
	private GameObject m_EffectARaid;
	/// <summary>
	/// Set once an effect is spawned, so Update creates at most one instance of each prefab per
	/// component.
	/// </summary>
	private bool m_IsEffectA;
	private bool m_IsEffectARaid;

	// Effect parent
	[SerializeField]
	private Transform m_EffectParent;

	// Frag.
	private bool m_FadeInFlag = false;
	private bool m_FadeOutFlag = false;
	private bool m_EffectAFlag = false;
	private bool m_ZoomFlag = false;
	private bool m_EffectARaidFlag;

	// Count
	private float m_CntWhiteFadeIn = 0f;
	private float m_CntWhiteFadeOut = 0f;
	private float m_CntEffectA = 0f;
	private float m_ZoomIn = 0f;
	private float m_CntEffectARaid = 0f;

	/// <summary>
	/// Entry point of the sequence; the counters are reset here, but the flags are set only later
	/// by the coroutine and Update.
	/// </summary>
	public void StartWinEffect()
	{
		OokamiSoundManager.StopBGM(0.5f);	// BGMを止める
		SoundManager.PitchChange(1f);	// BGM times 1.0f

		// 遅くする
		SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Slow);
		SingletonMonoBehaviour<UnitManager>.Instance.DisableSpectrums();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2DCamera();
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2D3DCamera();
		SingletonMonoBehaviour<UnitManager>.Instance.DanganManagerClass.ParentDangan.gameObject.SetActive(false);

		m_CntWhiteFadeIn = 0f;
		m_CntWhiteFadeOut = 0f;
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle) {
			m_CntEffectARaid = 0f;
		} else {
			m_CntEffectA = 0f;
		}
		m_ZoomIn = 0f;

		// enable白くなる
		StartCoroutine( StartFadeIn() );
	}

	/// <summary>
	/// The 0.1 s wait delays both the scale tween and the Update timer; m_FadeInFlag starts the
	/// 1-second count at the same moment as the 0.5 s tween.
	/// </summary>
	private IEnumerator StartFadeIn()
	{
		yield return new WaitForSeconds(0.1f);

		m_FadeInFlag = true;
		iTween.ScaleTo( m_Background, iTween.Hash("x",750f, "y", 1500f, "delay",0, "time",0.5f, "oncomplete","EndFadeIn", "oncompletetarget",gameObject, "easeType","easeInOutQuad" ) );
	}

	/// <summary>
	/// Runs as the iTween oncomplete callback, about 0.5 s into the fade-in and so before Update
	/// starts the zoom at 1 s.
	/// </summary>
	private void EndFadeIn()
	{
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Clear_01_Se, 0f, 0f);

		// 座標fixする
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.localPosition = new Vector3(0f, -26f, -10f);
		// Both cameras get the same pose so that StartZoom moves them from a shared start point.
		SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.transform.eulerAngles = new Vector3(-70f, 0f, 0f);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.localPosition = new Vector3(0f, -26f, -10f);
		SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.transform.eulerAngles = new Vector3(-70f, 0f, 0f);

		// ボスを消す
		if(SingletonMonoBehaviour<QuestMain>.Instance.FlagBoss)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.SetActive(false);
		}
		// レアボスを消す
		if(SingletonMonoBehaviour<QuestMain>.Instance.FlagRareBoss)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.RareBossEnemy.gameObject.SetActive(false);
		}
		// NuboboBをけす
		if(SingletonMonoBehaviour<NuboboManager>.Instance.m_IsNubobo)
		{
			SingletonMonoBehaviour<NuboboManager>.Instance.m_Nubobo.gameObject.SetActive(false);
		}
		// BigQuestのボスを消す
		if(SingletonMonoBehaviour<QuestMain>.Instance.isBigBossQuest)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.SetActive(false);
		}
		// レイドクエストのレイドボスを消す
		if(SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
		{
			SingletonMonoBehaviour<UnitManager>.Instance.EnemyManagerClass.BossEnemy.gameObject.SetActive(false);
		}

		// キャラクターを中央に移動
		SingletonMonoBehaviour<UnitManager>.Instance.ChangePosEndEffect();
	}

	/// <summary>
	/// Returns true while the fade should go on and false once alpha is 10 or less. The alpha is a
	/// 0–255 byte; at deltaTime 0.016 it drops by 4.8, so 255 becomes 250 after truncation. From
	/// full alpha this takes about 0.8 s.
	/// </summary>
	private bool FadeOut()
	{
		bool ret = true;

		UISprite widget = m_Background.GetComponent<UISprite> ();
		Color32 c = widget.color;
		float val = c.a - TimeManager.deltaTime * 300f;
		// Clamping before the byte cast keeps a negative value from being cast into a byte.
		c.a = (byte)Mathf.Max(0f, val);

		if(c.a <= 10) {
			ret = false;
		}

		Color value = c;

		widget.color = value;

		return ret;
	}

	void Update()
	{
		if(m_FadeInFlag)
		{
			// Counts from the moment StartFadeIn sets the flag; passing 1 s starts the fade-out,
			// the zoom and the win effect together and clears the flag, so this runs once.
			m_CntWhiteFadeIn += TimeManager.deltaTime;
			if(m_CntWhiteFadeIn > 1f)
			{
				m_FadeOutFlag = true;	// フェードアウト開始
				m_ZoomFlag = true;	// ズーム開始
				StartZoom();
				if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle) {
					m_EffectARaidFlag = true;	// エフェクトAスタート
				} else {
					m_EffectAFlag = true;	// エフェクトAスタート
				}
				m_FadeInFlag = false;
			}
		}
		if(m_FadeOutFlag)
		{
			bool ret = FadeOut();
			m_CntWhiteFadeOut += TimeManager.deltaTime;
			if(!ret)
			{
				m_FadeOutFlag = false;
			}
		}
		// The raid check is read from QuestMain every frame and picks which prefab and counter to
		// use.
		if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle) {
			if(m_EffectARaidFlag)
			{
				if(!m_IsEffectARaid)
				{
					m_IsEffectARaid = true;
					GameObject effect = (GameObject)Instantiate(m_EffectARaid);
					// The layer is set on the root and then on its children through ChangeLayer,
					// so the whole effect draws on the Convert3DCamera layer.
					effect.layer = LayerMask.NameToLayer("Convert3DCamera");
					QuestUtil.ChangeLayer(effect.transform, "Convert3DCamera");
					effect.transform.parent = m_EffectParent;
					effect.transform.position = new Vector3(0f,0f,0f);
					effect.transform.localPosition = new Vector3(0f,0f,0f);
					effect.transform.localScale = Vector3.one;
				}

				m_CntEffectARaid += TimeManager.deltaTime;
			}
		} else {
			if(m_EffectAFlag)
			{
				if(!m_IsEffectA)
				{
					m_IsEffectA = true;
					GameObject effect = (GameObject)Instantiate(m_EffectA);
					effect.layer = LayerMask.NameToLayer("Convert3DCamera");
					QuestUtil.ChangeLayer(effect.transform, "Convert3DCamera");
					effect.transform.parent = m_EffectParent;
					effect.transform.position = new Vector3(0f,0f,0f);
					effect.transform.localPosition = new Vector3(0f,0f,0f);
					effect.transform.localScale = Vector3.one;
				}

				m_CntEffectA += TimeManager.deltaTime;
			}
		}
		if(m_ZoomFlag)
		{
			m_ZoomIn += TimeManager.deltaTime;
		}
	}

	/// <summary>
	/// Moves both cameras to the same target over 2 s; only the Camera3D tween carries the EndZoom
	/// callback, so the sequence advances once.
	/// </summary>
	private void StartZoom()
	{
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.Camera3D.gameObject, iTween.Hash("x",0f, "y", -20.5f, "z",-7.5f, "delay",0, "time",2f, "oncomplete","EndZoom", "oncompletetarget",gameObject, "easeType","easeInOutQuad" ));
		iTween.MoveTo(SingletonMonoBehaviour<QuestEnvironment>.Instance.CameraStage.gameObject, iTween.Hash("x",0f, "y", -20.5f, "z",-7.5f, "delay",0, "time",2f, "easeType","easeInOutQuad" ));
	}

	private void EndZoom()
	{
		StartCoroutine(WaitSE());
	}

	/// <summary>
	/// Holds the final view for 2 s after the zoom before handing control back to QuestMain.
	/// </summary>
	private IEnumerator WaitSE()
	{
		yield return new WaitForSeconds(2f);
		SingletonMonoBehaviour<QuestMain>.Instance.EndWinEffect();
	}

	public void ShowRaidBattleWinEffect() {
		GameObject effect = (GameObject)Instantiate(m_EffectARaid);
		effect.layer = LayerMask.NameToLayer("Convert3DCamera");
		QuestUtil.ChangeLayer(effect.transform, "Convert3DCamera");
		effect.transform.parent = m_EffectParent;
		effect.transform.position = new Vector3(0f,0f,0f);
		effect.transform.localPosition = new Vector3(0f,0f,0f);
		effect.transform.localScale = Vector3.one;
		OokamiSoundManager.PlaySeOneShot(eSeId.Quest_Clear_01_Se, 0f, 0f);
	}
}
