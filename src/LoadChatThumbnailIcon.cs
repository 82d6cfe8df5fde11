/*
 * Adds a chat poster number badge and a coloured frame to a loaded icon. SetUnitNo stores the chat
 * entry and font, and the frame is built when the base class supplies the atlas through
 * SetIconAtlas. The badge sprite and label are created once and then reused. The stored entry is
 * cleared after each use, so SetUnitNo has to be called again before every atlas set, or the badge
 * is hidden.
 */
using UnityEngine;

public class LoadChatThumbnailIcon : LoadIcon
{
	private GuildMenuChatGridItemParts.ChatData m_ChatData = null;

	private UILabel m_lblNo = null;
	private UISprite m_sprNoBg = null;
	private Font m_Font = null;

	void Start()
	{
	}

	public void SetUnitNo(GuildMenuChatGridItemParts.ChatData data, Font font)
	{
		m_ChatData = data;
		m_Font = font;
	}

	protected override void SetIconAtlas(UIAtlas atlas)
	{
		base.SetIconAtlas(atlas);

		SetupFrame();
	}

	// 入力者番号を表示&非表示する.
	private void SetUnitNoDisp(bool isDisp)
	{
		if (m_lblNo != null)
		{
			m_lblNo.gameObject.SetActive(isDisp);
		}
		if (m_sprNoBg != null)
		{
			m_sprNoBg.gameObject.SetActive(isDisp);
		}
	}

	private void SetupFrame()
	{
		GameObject createObject;
		long targetGuildId;
		GuildActivityChatList chatData;
		long myGuildId;

		// フレームの作成・表示非表示処理.
		if (m_ChatData == null)
		{
			// 入力者番号を削除する.
			SetUnitNoDisp(false);
			return;
		}
		else
		{
			// 入力者番号を表示させる.
			SetUnitNoDisp(true);
		}

		// フレーム部分生成&切り替え.
		m_IconFrame.enabled = true;
		m_IconFrame.atlas = m_ChatData.m_atlasGuildBattle;
		// The badge objects are built only on the first call that has chat data. The font is
		// applied only here, so a font passed to later SetUnitNo calls is not used.
		if (m_sprNoBg == null)
		{
			{
				// 生成.
				createObject = new GameObject();
				createObject.transform.AttachParent(m_IconSprite.gameObject);
				createObject.transform.SetPosY(-10.0f);
				m_sprNoBg = createObject.AddComponent<UISprite>();
				m_sprNoBg.atlas = m_IconFrame.atlas;
				m_sprNoBg.depth = m_IconFrame.depth + 1;
				m_sprNoBg.height = 24;
				m_sprNoBg.width = 24;
			}

			{
				// 生成
				createObject = new GameObject();
				createObject.transform.AttachParent(m_sprNoBg.gameObject);
				createObject.transform.SetPosY(-1.0f);
				m_lblNo = createObject.AddComponent<UILabel>();
				m_lblNo.depth = m_sprNoBg.depth + 1;
				m_lblNo.trueTypeFont = m_Font;
				m_lblNo.fontSize = 14;
				m_lblNo.overflowMethod = UILabel.Overflow.ResizeHeight;
				m_Font = null;
			}

			// The frame is made 3 units larger than the icon sprite's width in both directions.
			// For example, a 64 wide icon gets a 67 by 67 frame.
			m_IconFrame.height = (m_IconSprite.width + 3);
			m_IconFrame.width = (m_IconSprite.width + 3);
			m_IconFrame.transform.SetPos(-1.0f, 2.0f, 0.0f);
		}

		targetGuildId = GuildDataManager.GetGuildId();

		// On screen numbers 5000 and 5001, the guild battle manager's guild id replaces the one
		// from GuildDataManager.
		if((SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == 5000 ||
			SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == 5001))
		{
			targetGuildId = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId();
		}

		chatData = m_ChatData.m_ChatList;
		myGuildId = targetGuildId;

		// 数字の情報を変更する.
		m_lblNo.text = m_ChatData.m_nNo > 0 ? m_ChatData.m_nNo.ToString() : "-";
		m_lblNo.color = GuildDataManager.GetNumberColor(myGuildId, chatData.m_UsrUserId, targetGuildId);
		m_sprNoBg.spriteName = GuildDataManager.GetNumberSpriteName(chatData.m_UsrUserId);
		// The badge sits at x 11 for the local user's own messages and at -51 for everyone else's.
		m_sprNoBg.transform.SetPosX(chatData.m_UsrUserId == GuildDataManager.GetUsrUserId() ? 11 : -51);

		// フレームの情報を変更する.
		m_IconFrame.spriteName = "guildbattle_frame_forwardmark01";
		m_IconFrame.color = GuildDataManager.GetUnitLineColor(myGuildId, chatData.m_UsrUserId, targetGuildId);

		// 情報を削除する.
		m_ChatData = null;
	}
}
