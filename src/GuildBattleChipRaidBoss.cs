/*
 * Marks a raid boss on a map tile without drawing its chip sprite. SetParameter stores the tile
 * and user id, hides the sprite, shows a cross symbol for a dead unit and sets the marker.
 * OnRenderObject keeps the chain tile's render queue m_PlusRenderQueue above the sprite's draw
 * call.
 */
using UnityEngine;

public class GuildBattleChipRaidBoss : GuildBattleChip
{
    [SerializeField]
    private UISprite m_sprSymbolBatu;

    public override void ResetParameter()
    {
        base.ResetParameter();
    }

    void OnRenderObject()
    {
        // The draw call exists only once the sprite has been drawn, so the chain tile is not
        // updated before that.
        if (HaveChainTileObject() && m_Sprite.drawCall != null)
        {
            int finalRender = m_Sprite.drawCall.finalRenderQueue + m_PlusRenderQueue;
            m_objChainTile.SetRenderQueue(finalRender);
        }
    }

    public override void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
    {
        m_nMapChipId = unit.m_nThipNo;

        m_lUsrUserId = unit.m_nUsrUserId;

        //ターゲットチップは非表示
        m_Sprite.enabled = true;
        // The sprite always ends up disabled.
        m_Sprite.enabled = false;

        m_sprSymbolBatu.gameObject.SetActive(unit.IsDeath());

        //マーカー表示
        m_sprTargetMarker.enabled = (unit.IsInterferenceMarker() || unit.IsAttackMarker());
        if (unit.IsInterferenceMarker())
            m_sprTargetMarker.spriteName = "guildbattle_icon_blocktarget01"; //妨害マーカー
        else
            m_sprTargetMarker.spriteName = "guildbattle_icon_attacktarget01"; //攻略マーカー
    }
}
