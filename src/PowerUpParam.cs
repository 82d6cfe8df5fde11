using UnityEngine;

/// <summary>
/// Carries the result of one power-up from the request to the detail panels, with the unit both
/// before and after it.
/// </summary>
public class PowerUpParam {
    public int success_rank;
    public int user_coin;
    public int user_princess_coin;
    public int base_user_unit_id;
    /// <summary>
    /// 今回強化で増える経験値
    /// </summary>
    public int add_exp;
    /// <summary>
    /// 強化前
    /// </summary>
    public UserUnitListData before;
    /// <summary>
    /// 強化後
    /// </summary>
    public UserUnitListData after;

    /// <summary>
    /// Stat gain for each level gained in this power-up, kept per stat so the panels can show the
    /// increase.
    /// </summary>
    public float each_level_up_hp;

    public float each_level_up_atk;

    public float each_level_up_def;

    public float each_level_up_cure;

    /// <summary>
    /// 0:何もしていない 1:MAXになった 2:MAXを超えた
    /// </summary>
    public int is_max_level;
}
