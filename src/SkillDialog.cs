using UnityEngine;

/// <summary>
/// スキルダイアログのコンポーネント
/// </summary>
public class SkillDialog : MonoBehaviour
{
	/// <summary>
	/// スキル名ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SkillName;

	/// <summary>
	/// スキル説明ラベル
	/// </summary>
	[SerializeField]
	private UILabel m_SkillDesc;

	/// <summary>
	/// 背景画像
	/// </summary>
	[SerializeField]
	public UITexture m_Texture;

	/// <summary>
	/// 表示経過時間
	/// </summary>
	public float m_validTimeNow;

	/// <summary>
	/// ダイアログ表示時間
	/// </summary>
	public float m_validTime;

	/// <summary>
	/// 削除フラグ
	/// </summary>
	public bool m_IsDelete;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// スキルの説明ダイアログ表示
	/// </summary>
	public void SetSkillDialog (string name ,string desc ,float validTime ) {
		if(m_SkillName != null) {
			m_SkillName.text = name;
		}
		if(m_SkillDesc != null) {
			m_SkillDesc.text = desc;
		}
		m_validTimeNow = 0;
		// The manager adds Time.deltaTime to m_validTimeNow each unpaused frame and starts the
		// fade once it reaches this value, so validTime is in seconds.
		m_validTime = validTime;
	}

	/// <summary>
	/// ダイアログのフェードアウト
	/// </summary>
	public void FadeoutDialog(float fadeoutTime = 1f) {
		// The tween drives OnUpdateFadeOut with alpha from 1 to 0 and then calls OnCompleteFadeOut
		// on this same object, so both handlers must stay public and keep these names.
		iTween.ValueTo(gameObject , iTween.Hash(
			"from",		1f
			,"to",		0f
			,"time",	fadeoutTime
			,"oncompletetarget",	gameObject
			,"onupdate",			"OnUpdateFadeOut"
			,"oncomplete",			"OnCompleteFadeOut"
			));
	}

	/// <summary>
	/// ダイアログのフェードアウト
	/// </summary>
	public void OnUpdateFadeOut(float alpha) {
		// Only the background texture fades; the name and description labels keep their alpha
		// until the object is destroyed.
		Color color = m_Texture.color;
		color.a = alpha;
		m_Texture.color = color;
	}

	/// <summary>
	/// ダイアログのフェードアウト終了
	/// </summary>
	public void OnCompleteFadeOut() {
		// Destroying the object makes references to it compare equal to null, which the manager's
		// coroutines wait for before repositioning.
		Destroy(gameObject);
	}
}
