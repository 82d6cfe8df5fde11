/*
 * Fills a fort map chip from a GuildBattleUnitInfo, using the same gauge colour, HP ratio,
 * attribute icon layout and marker logic as the foothold chips. Unlike them, it has no per-frame
 * update and no vertical bar adjustment. It hides the HP gauge object once the gauge has been
 * filled, and it shows a cross icon instead of a skull for a dead unit. OnRenderObject ties any
 * chain tile's render queue to the fort sprite's draw call.
 */
using UnityEngine;

public class GuildBattleChipFort : GuildBattleChip
{
    [SerializeField]
    private UISprite m_sprSymbolBatu = null;

    [SerializeField]
    private UISprite m_sprAttribute = null;

    [SerializeField]
    private UISprite m_sprBackground = null;

    [SerializeField]
    private UISprite m_sprForeground = null;

    [SerializeField]
    private UISprite m_sprFort;

    /// <summary>
    /// パラメーターの初期化
    /// </summary>
    public override void ResetParameter()
    {
        base.ResetParameter();
    }

    /// <summary>
    /// 描画計算終了通知
    /// </summary>
    private void OnRenderObject()
    {
        if (HaveChainTileObject() && m_sprFort.drawCall != null)
        {
            int renderQue = m_sprFort.drawCall.finalRenderQueue + m_PlusRenderQueue;
            m_objChainTile.SetRenderQueue(renderQue);
        }
    }

    /// <summary>
    /// チップの各種パラメーターの設定
    /// </summary>
    /// <param name="icon_size">描画サイズ/param>
    /// <param name="unit">ユニット情報</param>
    /// <param name="isMoveCheck">行動可能かどうか.</param>
    public override void SetParameter(int reinforcement_num, bool isMyReinforcement, int icon_size, GuildBattleUnitInfo unit, bool isMoveCheck = true)
    {
        m_sprGaugeForeground.color = (Color)GuildDataManager.GetGaugeColor(unit, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
        m_nGuildId = unit.m_nTrnGuildId;

        // 親チップID
        m_nMapChipId = unit.m_nThipNo;

        // ユーザーID
        m_lUsrUserId = unit.m_nUsrUserId;

        // HPゲージ設定
        float per = unit.m_nMaxHp > 0 ? ((float)unit.m_nHp / unit.m_nMaxHp) : 0f;
        // The value is still computed, although the gauge object is deactivated further down.
        m_uiHpGauge.value = per;

        //notextureになるので
        m_Sprite.enabled = true;
        m_Sprite.enabled = false;

        // 属性アイコンチェック
        if (unit.m_eUnitType == OokamiConst.eUnitType.NotShow ||
            (int)unit.m_eUnitType < 90 ||
            unit.m_eMoveUnitType == OokamiConst.eUnitType.NotShow)
        {
            m_sprAttribute.gameObject.SetActive(false);

            // With the attribute icon hidden, the bar sits at -30 with widths 60 and 53; with it
            // shown, the bar sits at -19 with widths 50 and 43, which leaves room for the icon.
            m_Sprite.GetParts("ProgressBar").SetOffsetX(-30f);
            m_sprBackground.width = 60;
            m_sprForeground.width = 53;
        }
        else
        {
            m_sprAttribute.gameObject.SetActive(true);
            m_sprAttribute.spriteName = GuildDataManager.GetAttributeSpriteName(unit.m_eUnitType);

            m_Sprite.GetParts("ProgressBar").SetOffsetX(-19f);
            m_sprBackground.width = 50;
            m_sprForeground.width = 43;
        }
        // HPバー更新
        m_Sprite.Rebuilding();

        // Deactivated after Rebuilding, so the fort chip shows no HP gauge whatever the ratio
        // above.
        m_uiHpGauge.gameObject.SetActive(false);

        // バツアイコンの表示/非表示
        m_sprSymbolBatu.gameObject.SetActive(unit.IsDeath());

        // 攻撃or妨害マークチェック
        m_sprTargetMarker.enabled = (unit.IsInterferenceMarker() || (unit.IsAttackMarker() == true));
        // Interference wins over attack when both flags hold, and the name is assigned even if the
        // marker stays disabled.
        m_sprTargetMarker.spriteName = unit.IsInterferenceMarker() ? 
            "guildbattle_icon_blocktarget01" : "guildbattle_icon_attacktarget01";


        // 増援数アイコン
        this.UpdateSymolSupport(reinforcement_num, isMyReinforcement);

    }
}
