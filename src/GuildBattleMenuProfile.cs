/*
 * Shows a profile panel with an icon and up to six text rows, for either a player or a guild. Show
 * sets the content, activates the object and flags it as shown. Update then fades the panel alpha
 * toward 1, or toward 0 after Close, and deactivates the object once it is fully transparent.
 */
using UnityEngine;

public class GuildBattleMenuProfile : MonoBehaviour
{
	[SerializeField]
	private UISprite		m_Icon;

	[SerializeField]
	UILabel[]		m_lblLabels = new UILabel[(int)eLabelKind.Num];

	[SerializeField]
	private UIPanel			m_uiPanel;

	/// <summary>
	/// Target of the fade, set by Show and cleared by Close.
	/// </summary>
	bool                m_isShow = false;

	private enum eLabelKind
	{
		Name,
		GuildName,
		Job,
		Hp,
		Atk,
		Def,

		Num,
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Alpha moves 10 per second, so a full fade in or out takes about 0.1 seconds.
		float fAlpha = TimeManager.deltaTime * 10.0f;
		if (m_isShow)
		{
			fAlpha = m_uiPanel.alpha + fAlpha;
			if (fAlpha > 1.0f)
			{
				fAlpha = 1.0f;
			}
		}
		else
		{
			fAlpha = m_uiPanel.alpha - fAlpha;
			if (fAlpha < 0.0f)
			{
				fAlpha = 0.0f;
			}
		}
		m_uiPanel.alpha = fAlpha;

		// Deactivating at zero alpha also stops Update until Show reactivates the object.
		gameObject.SetActive(fAlpha > 0.0f);
	}

	private void SetText(eLabelKind eKind, string text)
	{
		m_lblLabels[(int)eKind].text = text;
		// An empty text hides its row, which the guild overload uses to drop the Job and Def rows.
		m_lblLabels[(int)eKind].gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	public void Show(UIAtlas atlas, string sprite_name, string name, string guild_name, string job_name, int hp, int atk, int def)
	{
		m_isShow = true;
		m_Icon.atlas = atlas;
		m_Icon.spriteName = sprite_name;

		SetText(eLabelKind.Name, "名前：" + name);
		SetText(eLabelKind.GuildName, "ギルド：" + guild_name);
		SetText(eLabelKind.Job, "ジョブ：" + job_name);
		SetText(eLabelKind.Hp, "HP：" + hp);
		SetText(eLabelKind.Atk, "攻撃：" + atk);
		SetText(eLabelKind.Def, "防御：" + def);

		gameObject.SetActive(true);
	}

	public void Show(UIAtlas atlas, string sprite_name, Guild guild)
	{
		m_isShow = true;
		m_Icon.atlas = atlas;
		m_Icon.spriteName = sprite_name;

		SetText(eLabelKind.Name, "名前：" + guild.m_strGuildName);
		SetText(eLabelKind.GuildName, "POINT：" + guild.m_nBattlePoint);
		SetText(eLabelKind.Job, string.Empty);
		SetText(eLabelKind.Hp, "HP:" + guild.m_nHp);
		SetText(eLabelKind.Atk, "Def:"+ guild.m_nDef);
		SetText(eLabelKind.Def, string.Empty);

		gameObject.SetActive(true);
	}
	public void Close()
	{
		// Close only clears the flag. The fade and deactivation happen later in Update.
		m_isShow = false;
		OokamiSoundManager.PlaySeCancel();
	}

	public void OnClick()
	{
		Close();
	}
}
