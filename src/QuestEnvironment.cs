/*
 * Gives the quest scene one shared place for its cameras, UI parent transforms, atlas and stage
 * light, which are assigned in the inspector and reached through the singleton. ConvertToScreenPos
 * projects a 3D unit's position through the unit camera's viewport into the world of the overlay
 * camera, so overlay objects can be placed over units. FadeLight dims or restores the light with a
 * coroutine, and the Enable/Disable pairs switch the cameras and the damage number layer.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// クエストシーンの環境：カメラ、ライト、UIの親、3D座標から2D画面座標への変換
/// </summary>
public class QuestEnvironment : SingletonMonoBehaviour<QuestEnvironment>
{
	// ライトを暗くした時の明るさの割合と、フェードにかける時間
	private const float FADE_LIGHT_RATE = 0.3f;
	private const float FADE_LIGHT_TIME = 0.3f;

	[SerializeField]
	private Camera m_Camera3D;				// ユニットを写すカメラ
	[SerializeField]
	private Camera m_CameraStage;			// ステージを写すカメラ
	[SerializeField]
	private Camera m_Camera2D;				// UI用カメラ
	[SerializeField]
	private Camera m_Camera2D3D;			// 3D上に重ねるUI（ゲージ等）用カメラ
	[SerializeField]
	private Transform m_Camera2D3Dposition;	// 2D3Dカメラの位置
	[SerializeField]
	private Transform m_Root;
	[SerializeField]
	private Transform m_Parent2D;
	[SerializeField]
	private Transform m_Parent2D3D;
	[SerializeField]
	private Transform m_Parent2D3DEffect;
	[SerializeField]
	private Transform m_ParentDamage;
	[SerializeField]
	private Transform m_ParentEffect;
	[SerializeField]
	private UIAtlas m_Atlas;
	[SerializeField]
	private Light m_Light;

	/// <summary>
	/// The value -1 means the original intensity has not been recorded yet; the first FadeLight
	/// call stores it.
	/// </summary>
	private float m_LightIntensity = -1f;	// 元の明るさ（初回のフェードで記録）

	public Camera Camera3D { get { return m_Camera3D; } }
	public Camera CameraStage { get { return m_CameraStage; } }
	public Camera Camera2D { get { return m_Camera2D; } }
	public Transform Camera2D3Dposition { get { return m_Camera2D3Dposition; } }
	public Transform Root { get { return m_Root; } }
	public Transform Parent2D { get { return m_Parent2D; } }
	public Transform Parent2D3D { get { return m_Parent2D3D; } }
	public Transform Parent2D3DEffect { get { return m_Parent2D3DEffect; } }
	public Transform ParentDamage { get { return m_ParentDamage; } }
	public Transform ParentEffect { get { return m_ParentEffect; } }
	public UIAtlas Atlas { get { return m_Atlas; } }

	/// <summary>カメラの初期姿勢（UtilFocalLengthが設定）</summary>
	public Vector3 InitCameraPos { get; set; }
	public Vector3 InitCameraAngle { get; set; }
	public Vector3 InitCameraScale { get; set; }

	/// <summary>
	/// 3D上のownerの位置に、2D3D上のtargetを置く. target moves under Parent2D3D, offset is added in
	/// its local units, and resetScale sets its local scale to one.
	/// </summary>
	public void ConvertToScreenPos(Transform owner, Transform target, bool resetScale, Vector3 offset)
	{
		Vector3 viewport = m_Camera3D.WorldToViewportPoint(owner.position);
		Vector3 world = m_Camera2D3D.ViewportToWorldPoint(viewport);
		// The parent is set before the position so that the localPosition read on the next lines
		// is relative to Parent2D3D.
		target.parent = m_Parent2D3D;
		target.position = world;
		Vector3 local = target.localPosition;
		// x and y get the offset added, but z is replaced by offset.z instead of keeping the
		// projected depth.
		target.localPosition = new Vector3(local.x + offset.x, local.y + offset.y, offset.z);
		if (resetScale)
		{
			target.localScale = Vector3.one;
		}
	}

	/// <summary>ステージのライトを暗く（false）／元に（true）する</summary>
	public void FadeLight(bool isOn)
	{
		if (m_LightIntensity < 0f)
		{
			m_LightIntensity = m_Light.intensity;
		}
		// This stops a fade that is still running, so two coroutines do not fight over the
		// intensity. It also stops any other coroutine on this component.
		StopAllCoroutines();
		// Dimming is always measured from the recorded original, so dimming twice from 1.0 gives
		// 0.3 both times, not 0.09.
		StartCoroutine(FadeLightProc(isOn ? m_LightIntensity : m_LightIntensity * FADE_LIGHT_RATE));
	}

	private IEnumerator FadeLightProc(float to)
	{
		// Because it starts from the current intensity, a reversed fade continues from wherever
		// the previous one stopped.
		float from = m_Light.intensity;
		float time = 0f;
		while (time < FADE_LIGHT_TIME)
		{
			time += Time.deltaTime;
			m_Light.intensity = Mathf.Lerp(from, to, time / FADE_LIGHT_TIME);
			yield return null;
		}
		m_Light.intensity = to;
	}

	public void Enable2DCamera()
	{
		m_Camera2D.enabled = true;
	}

	public void Disable2DCamera()
	{
		m_Camera2D.enabled = false;
	}

	public void Enable2D3DCamera()
	{
		m_Camera2D3D.enabled = true;
	}

	public void Disable2D3DCamera()
	{
		m_Camera2D3D.enabled = false;
	}

	/// <summary>ダメージ数字の表示</summary>
	public void EnableDamage()
	{
		m_ParentDamage.gameObject.SetActive(true);
	}

	public void DisableDamage()
	{
		m_ParentDamage.gameObject.SetActive(false);
	}
}
