/*
 * Draws an ordinary object unit as a map chip. SetParameter copies the tile, user id, HP ratio and
 * sprite from the unit info, and toggles the attribute icon along with the progress bar offset. It
 * then sets the marker and support symbol and resizes the sprite to a square. It does nothing
 * while the battle status is BattleEndCalc, and ResetParameter puts the depth baseline back at 3.
 */
using UnityEngine;

public class GuildBattleChipObject : GuildBattleChip
{
    [SerializeField]
    private UISprite m_sprAttribute;
    [SerializeField]
    private UISprite[] m_sprLayers;

    public override void OnUpdate()
    {
        //tile が存在する場合は位置情報を代入
        if ( HaveChainTileObject() )
        {
            m_objChainTile.SetPos(m_Sprite.transform.GetPos());
        }
    }

    public override void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
    {
        // During end-of-battle calculation the chip keeps whatever it showed before.
        if (GuildBattleManager.Instance.GetBattleStatusCd() == (int)GuildBattleConst.eBattleStatusCd.BattleEndCalc)
        {
            return;
        }

        m_nMapChipId = unit.m_nThipNo;
        m_lUsrUserId = unit.m_nUsrUserId;

        //HPゲージ
        float hp_value = unit.m_nMaxHp > 0 ? ((float)unit.m_nHp / (float)unit.m_nMaxHp) : 0;
        m_uiHpGauge.value = hp_value;

        //キャラチップ表示
        m_Sprite.atlas = unit.m_uiAtlas;
        m_Sprite.spriteName = unit.m_strSpriteName;
        m_Sprite.enabled = true;

        //属性表示
        if (unit.m_eUnitType != OokamiConst.eUnitType.NotShow && unit.m_eMoveUnitType != OokamiConst.eUnitType.NotShow)
        {
            m_sprAttribute.gameObject.SetActive(true);
            //ゲージ中央に移動
            m_Sprite.GetParts("ProgressBar").SetOffsetX(-19.0f);
            //属性表示
            m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(unit.m_eUnitType);
        }
        else
        {
            m_sprAttribute.gameObject.SetActive(false);
            //ゲージ位置を戻す
            m_Sprite.GetParts("ProgressBar").SetOffsetX(0.0f);
        }

        //マーカー表示
        if (unit.IsVisibleMarker())
        {
            m_sprTargetMarker.enabled = true;
            if (unit.IsInterferenceMarker())
                m_sprTargetMarker.spriteName = "guildbattle_icon_blocktarget01"; //妨害マーカー
            else
                m_sprTargetMarker.spriteName = "guildbattle_icon_attacktarget01"; //攻略マーカー
        }
        else
        {
            m_sprTargetMarker.enabled = false;
        }

        //サポートシンボル
        UpdateSymolSupport(reinforcement_num, isMyReinforcement);

        //サイズ変更
        ChangeSize(icon_size);
    }

    /// <summary>
    /// Clears the move flag and returns the sprite to its resting position.
    /// </summary>
    void CompleteScreenOutHandler()
    {
        m_isMove = false;
        m_Sprite.transform.SetPos(Vector3.zero);
    }

    /// <summary>
    /// Square icon of the given size, rebuilt right away so the new size takes effect.
    /// </summary>
    private void ChangeSize(int size)
    {
        m_Sprite.width = size;
        m_Sprite.height = size;
        m_Sprite.Rebuilding();
    }

    private void AddDepth(int value)
    {
        m_Sprite.depth += value;
        m_sprSymbolSupport.depth += value;
        m_uiHpGauge.foregroundWidget.depth += value;
        m_uiHpGauge.backgroundWidget.depth += value;
        m_sprAttribute.depth += value;
        m_lblSupportNum.depth += value;
        m_sprSymbolSupportFrame.depth += value;
        m_sprBlock.depth += value;
        m_sprTargetMarker.depth += value;
        m_lblUnitName.depth += value;
    }

    public override void ResetParameter()
    {
        base.ResetParameter();
        // Brings m_Sprite's depth to exactly 3. For example, depth 40 becomes 40 + (-40 + 3) = 3,
        // and the other widgets move by the same -37.
        AddDepth((m_Sprite.depth * (-1)) + 3);
    }
}
