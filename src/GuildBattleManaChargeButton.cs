/*
 * Shows the player's own mana and the guild's mana as rows of icons and plays a gain effect when
 * icons turn on. Refresh enables icons to match the manager's counts. OnPlayUseGuilManaEffect
 * draws a transfer from the last lit guild icon to the first unlit own icon. The charge button
 * forwards a click to GuildBattleManager unless a mission is running.
 */
using UnityEngine;

public class GuildBattleManaChargeButton : MonoBehaviour
{

    [SerializeField]
    private UIButton m_Button;
    [SerializeField]
    private UISprite[] m_sprManaIcons;
    [SerializeField]
    private UISprite[] m_sprGuilManaIcons;
    [SerializeField]
    private UILabel m_lblGetMana;


	// Use this for initialization
	void Start ()
    {
	
	}

    void Update()
    {
    }

    public void Init()
    {
        this.Refresh();

	    m_lblGetMana.text = TextGetter.Get("Guild_Battle_Mana_Get_Description");
    }

    /// <summary>
    /// Icon i is enabled when i is below the current count, so a count of 3 lights icons 0 to 2.
    /// Only an off-to-on change plays a cure effect on the icon's parent. A single sound plays
    /// however many icons lit, and guild icons are skipped in raid battles.
    /// </summary>
    public void Refresh()
    {
        var battleman = GuildBattleManager.Instance;
        var effectman = GuildBattleEffectManager.Instance;

        bool playManaEffect = false;

        // 自マナ
        int nManaPoint = battleman.GetNowManaPoint();
        int manaIconNum = this.GetManaIconNum();
        for (int i = 0; i < manaIconNum; i++)
        {
            UISprite sprite = m_sprManaIcons[i];
            bool last_enabled = sprite.enabled; 
            sprite.enabled = (i < nManaPoint);
            if (last_enabled == false && sprite.enabled == true)
            {
                playManaEffect = true;
                effectman.PlayManaCure(sprite.transform.parent.gameObject);
            }
        }

        if (GuildBattleManager.Instance.IsRaidBattle() == false)
        { //通常の場合

            // 軍マナ
            int nGuildManaPoint = (GuildBattleManager.Instance.GetGuilManaPoint());
            for (int i = 0; i < m_sprGuilManaIcons.Length; i++)
            {
                UISprite sprite = m_sprGuilManaIcons[i];
                bool last_enabled = sprite.enabled;
                sprite.enabled = (i < nGuildManaPoint);
                if (last_enabled == false && sprite.enabled == true)
                {
                    playManaEffect = true;
                    effectman.PlayGuilManaCure(sprite.transform.parent.gameObject);
                }
            }
        }

        if (playManaEffect)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Mana_Get, 0, 0);
        }
    }

	//軍マナ消費演出
	public void OnPlayUseGuilManaEffect() {
		GameObject guil = null;
		GameObject self = null;

		//軍マナは右詰、自マナは左詰
		for(int i = m_sprGuilManaIcons.Length - 1; 0 <= i; i--) {
			if (m_sprGuilManaIcons[i].enabled) {
				guil = m_sprGuilManaIcons[i].gameObject;
				break;
			}
		}

		for(int i = 0; i < this.GetManaIconNum(); i++) {
			if (!m_sprManaIcons[i].enabled) {
				self = m_sprManaIcons[i].gameObject;
				break;
			}
		}

		//消費エフェクト
		if (guil != null && self != null) {
			GuildBattleEffectManager.Instance.PlayGuildManaUse(guil, self);
		}
	}

    private int GetManaIconNum()
    {
        // Limits the own-mana icon count to both the icons present and the manager's max mana.
        return System.Math.Min(m_sprManaIcons.Length, GuildBattleManager.Instance.GetMaxMana());
    }

    public void OnClickGuildManaGet()
    {
        if (GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission == true)
            return;

        OokamiSoundManager.PlaySeOk(0);
        GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OnClickGuilManaGet, null);
    }
}
