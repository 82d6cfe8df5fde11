/*
 * Holds one battle unit's display data and wraps a shared GuildBattleUnitList for its live stats.
 * It also keeps copies of the previous cell, HP, bit status and object id, so each update can be
 * compared with the last one. Init must be called before any getter that reads m_BattleUnit. Each
 * OnParse shifts the current values into the previous ones, lets the unit parse new data, and then
 * derives damage, death, spawn and deviate effect flags. OnReset runs the same pass with no data.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleUnitInfo
{
    public GuildBattleUnitInfo(UIAtlas atlas_common, UIAtlas atlas, string spriteName, string strName)
    {
        m_uiAtlasCommon = atlas_common;
        m_uiAtlas = atlas;
        m_strSpriteName = spriteName;
        m_strUserName = strName;

        m_uiSubAtlas = null;
        m_strSubSpriteName = string.Empty;
    }

    //召喚してきた演出
    public bool m_IsSpawnEffect { get; private set; }
    //倒れた演出
    public bool m_IsDeathEffect { get; private set; }

    //更新されたかどうか
    public bool m_isUpdate { get; private set; }
    //表示更新が必要かどうか
    public bool m_isUpdateDisp { get; private set; }

    //増援がそれた演出
    public bool m_isReinforcementDeviateEffect
    {
        // True when the unit was on a cell and was a reinforcement last time but is not one now,
        // and it belongs to my guild or is dead.
        get
        {
            return (m_nPrevThipNo >= 0 &&
                !IsReinforcement() &&
                Util.IsBit(m_uPrevBitStatus, (uint)GuildBattleConst.eBitStatus.Reinforcement) == true &&
                (GuildBattleManager.Instance.GetMyGuildId() == m_nTrnGuildId || IsDeath()));
        }
    }
    //障害演出
    public bool m_isBlockDeviateEffect
    {
        get
        {
            // True when the unit was on a cell and the interference bit was set before but the
            // unit is no longer interfering.
            bool isNext = true;
            return (m_nPrevThipNo >= 0 &&
                !IsInterference() &&
                Util.IsBit(m_uPrevBitStatus, (uint)GuildBattleConst.eBitStatus.Interference) == isNext);
        }
    }

    //援護かどうか
    private bool m_isHelp { get { return m_BattleUnit.IsHelp(); } }


    //ユニット情報
    public int m_nNo { get; private set; }
    public int m_nPrevHp { get; private set; }
    public int m_nDamage { get; private set; }
    public int m_nPrevThipNo { get; private set; }
    public int m_nDeathThipNo { get; private set; }
    public int m_nLeaderUnitId { get; private set; }
    public uint m_uPrevBitStatus { get; private set; }
    public uint m_uBitStatus { get { return m_BattleUnit.m_uBitStatus; } }
    public string m_strSpriteName { get; private set; }
    public string m_strUserName { get; private set; }
    public UIAtlas m_uiAtlas { get; private set; }
    public UIAtlas m_uiAtlasCommon { get; private set; }
    public string m_strSubSpriteName { get; private set; }
    public UIAtlas m_uiSubAtlas { get; private set; }
    

    //戦闘ユニット情報
    public GuildBattleUnitList m_BattleUnit { get; private set; }
    public OokamiConst.eUnitType m_eUnitType { get { return m_BattleUnit.m_eUnitType; } }
    public OokamiConst.eUnitType m_eMoveUnitType { get { return m_BattleUnit.m_eMoveUnitType; } }
    public int m_nHp { get { return m_BattleUnit.m_nHp; } }
    public int m_nAtk { get { return m_BattleUnit.m_nAtk; } }
    public int m_nDef { get { return m_BattleUnit.m_nDef; } }
    public int m_nMaxHp { get { return m_BattleUnit.m_nMaxHp; } }

    public int m_nThipNo { get { return m_BattleUnit.m_nThipNo; } }
    public int m_nObjectCd { get { return m_BattleUnit.m_nObjectCd; } }
    public int m_nAtkPlus { get { return m_BattleUnit.m_nAtkPlus; } }
    public int m_nDefPlus { get { return m_BattleUnit.m_nDefPlus; } }
    public long m_nTrnGuildId { get { return m_BattleUnit.m_nTrnGuildId; } }
    public long m_nUsrUserId { get { return m_BattleUnit.m_nUsrUserId; } }
    public long m_lObjectId { get { return m_BattleUnit.m_lObjectId; } }
    public long m_lPrevObjectId { get; private set; }

    /// <summary>
    /// Public fields, not set anywhere in this class.
    /// </summary>
    public int[] m_aEffectAbnormalStatusCd;

    //効果範囲CD
    public int m_nEffectRangeCd;
    //効果対象ステータス項目
    public uint m_uEffectTargetStatus;

    //配置情報
    public GuildBattleChip m_Chip { get; private set; }

    //オリジナルデータ
    public Dictionary<string, object> m_dicData { get; private set; }

    public void Init(GuildBattleUnitList unit)
    {
        m_nPrevHp = unit.m_nHp;
        m_nPrevThipNo = unit.m_nThipNo;
        m_uPrevBitStatus = unit.m_uBitStatus;
        m_BattleUnit = unit;

        m_lPrevObjectId = unit.m_lObjectId;
    }

    public void OnReset()
    {
        this.OnParse(null);
    }

    public void OnRefreshEnd()
    {
        m_isUpdateDisp = false;
    }

    //セル設定
    public void SetChip(GuildBattleChip chip)
    {
        m_Chip = chip;
    }

    //メイン画像設定
    public void SetMainImage(UIAtlas atlas, string mainImage)
    {
        m_uiAtlas = atlas;
        m_strSpriteName = mainImage;
    }

    //サブ画像設定
    public void SetSubImage(UIAtlas atlas, string subImage)
    {
        m_uiSubAtlas = atlas;
        m_strSubSpriteName = subImage;
    }

    public void SetPrevThipNo(int thipNo)
    {
        m_nPrevThipNo = thipNo;
    }

    /// <summary>
    /// The previous values must be captured before m_BattleUnit.OnParse, or the difference and
    /// effect flags would compare the new state with itself. A null dic keeps the unit's data and
    /// clears only m_isUpdate; m_isUpdateDisp stays set until OnRefreshEnd.
    /// </summary>
    public void OnParse(Dictionary<string, object> dic)
    {
        m_nPrevThipNo = m_nThipNo;
        m_lPrevObjectId = m_lObjectId;
        m_uPrevBitStatus = m_uBitStatus;
        if (dic != null)
        {
            m_isUpdate = true;
            m_isUpdateDisp = true;
            m_dicData = dic;
            m_BattleUnit.OnParse(dic);
        }
        else
        {
            m_isUpdate = false;
        }

        //前回との差分を取る
        m_nDamage = m_nHp - m_nPrevHp;
        m_nPrevHp = m_nHp;

        m_IsDeathEffect = false;
        if (IsDeath())
        {
            // The death effect fires once per death and records the cell in m_nDeathThipNo; it can
            // only fire after an alive parse has reset that field to -1, because it starts at 0.
            if (m_nPrevThipNo >= 0 && m_nDeathThipNo == -1)
            {
                m_IsDeathEffect = true;
                m_nDeathThipNo = m_nPrevThipNo;
            }
        }
        else
        {
            m_nDeathThipNo = -1;
        }

        // A spawn is a move from a negative cell number to a non-negative one.
        m_IsSpawnEffect = (m_nThipNo >= 0 && m_nPrevThipNo < 0);

        if (this.IsGimmick())
        {
            // Gimmick names come from master data keyed by the object id as a string; the existing
            // name is kept when no entry is found.
            var data = MasterBase<MasterFrontLineObject, MasterFrontLineObject.ObjectData>.Get(m_lObjectId.ToString());
            if (data != null)
            {
                m_strUserName = data.object_name;
            }
        }
    }

    //通し番号
    public void SetNo(int no)
    {
        m_nNo = no;
    }

    //大隊長ID
    public void SetLeaderUnitId(int leader_unit_id)
    {
        m_nLeaderUnitId = leader_unit_id;
    }

    /// <summary>
    /// Regular units use the unit's own atlas; all other units use the common atlas.
    /// </summary>
    public UIAtlas GetAtlas()
    {
        //レギュラー・決戦戦の場合は通常アトラス
        if (IsRegular())
            return m_uiAtlas;

        return m_uiAtlasCommon;
    }
    public string GetSpriteName()
    {
        return m_strSpriteName;
    }

    //大隊ユニットかどうか
    public bool IsCorps()
    {
        return m_nObjectCd == 3;
    }
    //拠点ユニットかどうか
    public bool IsFoothold()
    {
        return m_nObjectCd == 1;
    }

    public bool IsGimmickFort()
    {
        return m_nObjectCd == 5;
    }

    public bool IsGimmickCorps()
    {
        return m_nObjectCd == 6;
    }

    public bool IsGimmickEtc()
    {
        return m_nObjectCd == 7;
    }

    public bool IsGimmick()
    {
        // Object codes 5 to 7 inclusive, the same codes checked separately by the three gimmick
        // methods above.
        return
            5 <= m_nObjectCd &&
            m_nObjectCd <= 7;
    }

    //望み通りの状態か判定する
    public bool IsRegular()
    {
        return m_BattleUnit.IsRegular();
    }

    //支援かどうか
    public bool IsSupport()
    {
        return m_BattleUnit.IsSupport();
    }

    //増援かどうか
    public bool IsReinforcement()
    {
        return m_BattleUnit.IsReinforcement();
    }

    //障害かどうか
    public bool IsInterference()
    {
        return m_BattleUnit.IsInterference();
    }

    //ギミックデータ時の判定
    public bool IsGimmickStatus()
    {
        return m_BattleUnit.IsGimmickStatus();
    }

    //増援可能マーカー有効かどうか
    public bool IsVisibleMarker()
    {
        // The marker and range checks return false for battle code 11, except IsAreInterference,
        // which always forwards to the unit.
        if (GuildBattleManager.Instance.GetBattleCd() == 11)
            return false;

        return m_BattleUnit.IsVisibleMarker();
    }

    //移動範囲攻撃可能かどうか
    public bool IsAttackMarker()
    {
        if (GuildBattleManager.Instance.GetBattleCd() == 11)
            return false;

        return m_BattleUnit.IsAttackMarker();
    }

    //障害可能マーカー有効かどうか
    public bool IsInterferenceMarker()
    {
        if (GuildBattleManager.Instance.GetBattleCd() == 11)
            return false;

        return m_BattleUnit.IsInterferenceMarker();
    }

    //増援範囲かどうか
    public bool IsAreReinforcement()
    {
        if (GuildBattleManager.Instance.GetBattleCd() == 11)
            return false;

        return m_BattleUnit.IsAreReinforcement();
    }

    //障害範囲かどうか
    public bool IsAreInterference()
    {
        return m_BattleUnit.IsAreInterference();
    }

    //倒れてるかどうか
    public bool IsDeath()
    {
        return m_nHp <= 0;
    }

    //援護かどうか
    public bool IsHelp()
    {
        return m_isHelp;
    }

    //HPの割合取得
    public float GetHpRate()
    {
        return m_BattleUnit.GetHpRate();
    }

    //配備設定されているか
    public bool IsInterValSet()
    {
        return m_BattleUnit.IsIntervalSet();
    }
}
