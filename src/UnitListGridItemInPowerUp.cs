/*
 * Grid item for choosing power-up material units. Init expects a Hashtable whose "param" entry is
 * the listed unit and whose "unit" entry is the base unit. It passes the listed unit to the base
 * item, then shows a heart sprite chosen from the base unit's affinity with it.
 */
using UnityEngine;

/// <summary>
/// Unitリスト:１Ｕｎｉｔ(パワーアップ材料選択用)
/// </summary>
public class UnitListGridItemInPowerUp : UnitListGridItem
{
    // ***********************************************
    // Properties
    // ***********************************************
    /// <summary>
    /// 相性ハートスプライト
    /// </summary>
    [SerializeField]
    private UISprite m_likeIcon = null;

    /// <summary>
    /// ベースUnit
    /// </summary>
    private UserUnitListData m_baseUnit = null;

    // ***********************************************
    // public methods
    // ***********************************************

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="index">AtversUpdateIndex</param>
    /// <param name="param">UserUnitListData</param>
    /// <param name="reinit">reinit</param>
    public override void Init(int index, object param, bool reinit = false)
    {
        // Hide the heart first so a reused item never keeps an earlier heart; it stays hidden on
        // every early return.
        SetLikeIconEnabled(false);

        System.Collections.Hashtable ht = param as System.Collections.Hashtable;
        if (ht == null)
        {
            // A non-Hashtable param leaves the item as it was, apart from the hidden heart.
            return;
        }

        m_param = ht["param"] as UserUnitListData;
        if (m_param == null)
        {
            InitDefault();
            return;
        }

        // A missing "unit" key gives null, so the heart stays hidden; a value of another type
        // throws.
        m_baseUnit = (UserUnitListData)ht["unit"];

        base.Init(index, m_param, reinit);

        SetLikeIcon();
    }

    // ***********************************************
    // private methods
    // ***********************************************

    /// <summary>
    /// 相性ハートセット
    /// </summary>
    private void SetLikeIcon()
    {
        if (m_baseUnit != null && m_likeIcon != null)
        {
            UserUnitListData.eLike eLikeStat = m_baseUnit.GetLikeUnit(m_param);
            // The integer value of the affinity enum is appended to the prefix; a value of 2 gives
            // "unit_other_faceput02".
            m_likeIcon.spriteName = "unit_other_faceput0" + (int)eLikeStat;
            SetLikeIconEnabled(true);
        }
    }

    /// <summary>
    /// 相性ハート有効／無効設定
    /// </summary>
    /// <param name="isEnabled">有効／無効</param>
    private void SetLikeIconEnabled(bool isEnabled)
    {
        if (m_likeIcon != null)
        {
            m_likeIcon.gameObject.SetActive(isEnabled);
        }
    }
}
