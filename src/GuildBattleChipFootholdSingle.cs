/*
 * Fills a single-castle foothold chip from a GuildBattleUnitInfo with the same gauge, attribute,
 * bar layout, death and marker logic as the multi-foothold chip, but its foothold sprite is
 * serialized and given a new image for each unit. SetParameter moves that sprite onto the
 * downloaded atlas and names it from the unit's object id. OnRenderObject then ties a chain tile's
 * render queue to that sprite's draw call. OnUpdate does nothing, so a chain tile is not moved to
 * follow this chip.
 */
using UnityEngine;

public class GuildBattleChipFootholdSingle : GuildBattleChip
{
    [SerializeField]
    private UISprite m_sprSymbolDokuro = null;

    [SerializeField]
    private UISprite m_sprAttribute = null;

    [SerializeField]
    private UISprite m_sprBackground = null;

    [SerializeField]
    private UISprite m_sprForeground = null;

    [SerializeField]
    private UISprite m_sprFoothold;

    // フレーム毎の更新
    public override void OnUpdate()
    {
    }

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
        // Skipped until NGUI has assigned a draw call to the foothold sprite.
        if (HaveChainTileObject() && m_sprFoothold.drawCall != null)
        {
            int renderQue = m_sprFoothold.drawCall.finalRenderQueue + m_PlusRenderQueue;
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
        //_sprFootholdをセットし直さなければならない
        m_sprFoothold.atlas = GuildBattleManager.Instance.GetGuildBattleDownloadAtlas();
        // The atlas is replaced before the name is set, so the name resolves against the
        // downloaded atlas; an object id of 3 gives the castle image prefix followed by "3".
        int id = (int)unit.m_lObjectId;
        m_sprFoothold.spriteName = GuildBattleManager.Instance.GetBattleCastleSingleImgName() + id.ToString();

        m_sprGaugeForeground.color = (Color)GuildDataManager.GetGaugeColor(unit, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
        m_nGuildId = unit.m_nTrnGuildId;

        // 親チップID
        m_nMapChipId = unit.m_nThipNo;

        // ユーザーID
        m_lUsrUserId = unit.m_nUsrUserId;

        // HPゲージ設定
        float per = unit.m_nMaxHp > 0 ? ((float)unit.m_nHp / unit.m_nMaxHp) : 0f;
        // The ratio falls back to 0 when max HP is 0, and 45 of 90 HP shows a half bar.
        m_uiHpGauge.value = per;

        //notextureになるので
        m_Sprite.enabled = true;
        m_Sprite.enabled = false;

        // 属性アイコンチェック
        if (unit.m_eUnitType == OokamiConst.eUnitType.NotShow ||
            (int)unit.m_eUnitType < 90 ||
            unit.m_eMoveUnitType == OokamiConst.eUnitType.NotShow)
        {
            // A unit type below 90, or NotShow in either type field, hides the attribute icon.
            m_sprAttribute.gameObject.SetActive(false);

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

        // HPバーの座標変更
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.IsFootholdHpBarPos(unit))
        {
            // The manager decides for each unit whether the bar sits high (61) or low (9).
            m_Sprite.GetParts("ProgressBar").SetOffsetY(61f);
        }
        else
        {
            m_Sprite.GetParts("ProgressBar").SetOffsetY(9f);
        }
        // HPバー更新
        m_Sprite.Rebuilding();

        // ドクロアイコンの表示/非表示
        m_sprSymbolDokuro.gameObject.SetActive(unit.IsDeath());

        // 攻撃or妨害マークチェック
        m_sprTargetMarker.enabled = (unit.IsInterferenceMarker() || (unit.IsAttackMarker() == true));
        // Interference takes precedence over attack when both flags hold.
        m_sprTargetMarker.spriteName = unit.IsInterferenceMarker() ?
            "guildbattle_icon_blocktarget01" : "guildbattle_icon_attacktarget01";

        // 増援数アイコン
        this.UpdateSymolSupport(reinforcement_num, isMyReinforcement);


    }
}
