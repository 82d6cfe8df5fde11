/*
 * Fills one story portrait slot: it hides the slot for character 0 or a null texture, or else
 * shows the texture at pixel size, mirrored when asked.
 */
using UnityEngine;

/// <summary>
/// ストーリーの立ち絵（左・右・中央の枠ひとつ）
/// </summary>
public class StoryCharacter : MonoBehaviour
{
	[SerializeField]
	private UITexture m_texture = null;

	/// <summary>
	/// 立ち絵の設定。キャラ0は空き枠なので非表示。data は行の再生時に渡され、先読み時は null
	/// </summary>
	public void Init(Texture2D tex, MasterStoryScenario.MasterStoryScenarioData data, bool isTutorial, int messageId, int charaId, bool isReverse)
	{
		if (charaId == 0 || tex == null)
		{
			m_texture.gameObject.SetActive(false);
			return;
		}

		m_texture.mainTexture = tex;
		m_texture.MakePixelPerfect();
		// 反転は横のスケールで
		Vector3 scale = m_texture.transform.localScale;
		// Abs fixes the sign from the flag itself, so repeated Init calls with the same flag never
		// toggle the mirroring back.
		scale.x = isReverse ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		m_texture.transform.localScale = scale;
		m_texture.gameObject.SetActive(true);
	}
}
