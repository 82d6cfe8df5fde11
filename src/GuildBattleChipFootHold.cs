/*
 * Fills a foothold map chip from a GuildBattleUnitInfo and keeps an attached chain tile lined up
 * with it. SetParameter asks GuildBattleManager for the foothold sprite, passing whether the
 * unit's guild is the player's guild. It then sets the gauge colour, HP ratio, attribute icon, bar
 * layout, the death and target markers, and the reinforcement icon. OnUpdate and OnRenderObject
 * read the sprite that SetParameter stored, so SetParameter has to run first whenever a chain tile
 * exists.
 */
using UnityEngine;

public class GuildBattleChipFoothold : GuildBattleChip
{
    [SerializeField]
    private UISprite m_sprSymbolDokuro = null;

    [SerializeField]
    private UISprite m_sprAttribute = null;

    [SerializeField]
    private UISprite m_sprBackground = null;

    [SerializeField]
    private UISprite m_sprForeground = null;

    /// <summary>
    /// Set only in SetParameter, not through the inspector, so it is null until that call.
    /// </summary>
    private UISprite m_sprFoothold;

    // フレーム毎の更新
    public override void OnUpdate()
    {
        // 使徒連鎖位置を変更する
        if (HaveChainTileObject())
        {
            // The tile first snaps to the foothold sprite's world position and is then nudged in
            // local space.
            m_objChainTile.SetWorldPos(m_sprFoothold.transform.GetWorldPos());

            int size = GuildBattleManager.CONST_MAP_CELL_SIZE * 2;
            int haru = size / 2;
            Vector3 pos = m_objChainTile.GetPos();
            // size/2 equals CONST_MAP_CELL_SIZE, so the shift is half a cell with integer
            // division: a cell size of 64 gives size 128, haru 64 and x += 32, and a cell size of
            // 65 also gives x += 32.
            pos.x += haru /2;
            m_objChainTile.SetPos(pos);
        }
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
        // drawCall stays null until the sprite has been batched, so the tile's queue is set only
        // once a final queue exists.
        if (HaveChainTileObject() && m_sprFoothold.drawCall != null)
        {
            // Keeps the tile m_PlusRenderQueue above the foothold's draw call; for example, queue
            // 3000 plus 2 gives 3002.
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
        // 拠点sprite
        m_sprFoothold = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetSprFoothold(
            SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() == unit.m_nTrnGuildId);
        m_sprGaugeForeground.color = (Color)GuildDataManager.GetGaugeColor(unit, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
        m_nGuildId = unit.m_nTrnGuildId;

        // 親チップID
        m_nMapChipId = unit.m_nThipNo;

        // ユーザーID
        m_lUsrUserId = unit.m_nUsrUserId;

        // HPゲージ設定
        float per = unit.m_nMaxHp > 0 ? ((float)unit.m_nHp / unit.m_nMaxHp) : 0f;
        // A unit with 30 of 120 HP gives 0.25, and a max HP of 0 gives 0 instead of dividing by
        // zero.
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

            // Without the attribute icon the bar moves further left and both bar sprites widen by
            // 10, keeping the same 7-unit gap between background and foreground.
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
        // When both flags hold, the interference sprite is used, and the name is assigned even
        // while the marker is disabled.
        m_sprTargetMarker.spriteName = unit.IsInterferenceMarker() ? 
            "guildbattle_icon_blocktarget01" : "guildbattle_icon_attacktarget01";

        // 増援数アイコン
        this.UpdateSymolSupport(reinforcement_num, isMyReinforcement);


    }
}
