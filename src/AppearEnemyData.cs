/*
 * Builds one enemy appearance record from a string-keyed dictionary, reading every value through
 * DataGetter.GetDictData in the constructor. Core stats and rewards are read directly, while
 * optional keys are first checked with ContainsKey and fall back to a default or are left unset.
 * Two values are rescaled from hundredths to floats, current HP defaults to maximum HP, and eight
 * skill slots of four integers each are filled. Every property has a private setter, so after
 * construction the record can only be read from outside the class.
 */
using System.Collections.Generic;


/// <summary>
/// A plain data holder with no behaviour beyond its constructor; the dictionary passed in is only
/// read, and no reference to it is kept.
/// </summary>
public class AppearEnemyData
{
    /// <summary>
    /// Unguarded keys are passed straight to GetDictData, so how a missing core key behaves depends
    /// on that method; guarded keys never reach it when absent. The order matters in one place:
    /// enemy_hp must be set before the enemy_hp_now fallback reads it.
    /// </summary>
    public AppearEnemyData(Dictionary<string, object> dict)
    {
        mst_apear_enemy_id = DataGetter.GetDictData<int>(dict, "mst_apear_enemy_id", false);
        mst_enemy_id = DataGetter.GetDictData<int>(dict, "mst_enemy_id", false);
        enemy_level = DataGetter.GetDictData<int>(dict, "enemy_level", false);
        enemy_hp = DataGetter.GetDictData<int>(dict, "enemy_hp", false);
        enemy_atk = DataGetter.GetDictData<int>(dict, "enemy_atk", false);
        enemy_def = DataGetter.GetDictData<int>(dict, "enemy_def", false);
        // Stored in hundredths, so a raw 150 becomes 1.5f. Dividing by 100.0f keeps the division
        // in floating point, so 150 does not truncate to 1.
        enemy_spd = (float)DataGetter.GetDictData<int>(dict, "enemy_spd", false) / 100.0f;
        enemy_aps = DataGetter.GetDictData<int>(dict, "enemy_aps", false);
        enemy_range = DataGetter.GetDictData<int>(dict, "enemy_range", false);
        enemy_atk_count = DataGetter.GetDictData<int>(dict, "enemy_atk_count", false);
        enemy_special = DataGetter.GetDictData<int>(dict, "enemy_special", false);
        // When no current HP is supplied, the enemy starts at full health, e.g. enemy_hp 500 gives
        // enemy_hp_now 500.
        if (dict.ContainsKey("enemy_hp_now"))
            enemy_hp_now = DataGetter.GetDictData<int>(dict, "enemy_hp_now", false);
        else
            enemy_hp_now = this.enemy_hp;
        // Only the exact value 1 yields true; 0, 2 or -1 all give false, as does a missing key.
        if (dict.ContainsKey("unknown_flag"))
            unknown_flag = (DataGetter.GetDictData<int>(dict, "unknown_flag", false) == 1) ? true : false;
        else unknown_flag = false;

        // The five string fields have no else branch, so an absent key leaves them null, the C#
        // default for a string property; readers must handle null.
        if (dict.ContainsKey("shock_resist_effect"))
            shock_resist_effect = DataGetter.GetDictData<string>(dict, "shock_resist_effect", false);

        if (dict.ContainsKey("weak_shot_fire_cds"))
            weak_shot_fire_cds = DataGetter.GetDictData<string>(dict, "weak_shot_fire_cds", false);

        if (dict.ContainsKey("weak_effect"))
            weak_effect = DataGetter.GetDictData<string>(dict, "weak_effect", false);

        if (dict.ContainsKey("strong_shot_fire_cds"))
            strong_shot_fire_cds = DataGetter.GetDictData<string>(dict, "strong_shot_fire_cds", false);

        if (dict.ContainsKey("strong_effect"))
            strong_effect = DataGetter.GetDictData<string>(dict, "strong_effect", false);

        // Slot one uses unsuffixed key names, and slots two to eight append the digit. Each of the
        // four values defaults to 0 on its own, so a slot can end up with an id but a zero rate if
        // only some of its keys are present.
        if (dict.ContainsKey("enemy_skill_id"))
            enemy_skill_id = DataGetter.GetDictData<int>(dict, "enemy_skill_id", false);
        else
            enemy_skill_id = 0;
        if (dict.ContainsKey("skill_effect"))
            skill_effect = DataGetter.GetDictData<int>(dict, "skill_effect", false);
        else
            skill_effect = 0;
        if (dict.ContainsKey("skill_charge"))
            skill_charge = DataGetter.GetDictData<int>(dict, "skill_charge", false);
        else
            skill_charge = 0;
        if (dict.ContainsKey("skill_rate"))
            skill_rate = DataGetter.GetDictData<int>(dict, "skill_rate", false);
        else
            skill_rate = 0;

        if (dict.ContainsKey("enemy_skill_id2"))
            enemy_skill_id2 = DataGetter.GetDictData<int>(dict, "enemy_skill_id2", false);
        else
            enemy_skill_id2 = 0;
        if (dict.ContainsKey("skill_effect2"))
            skill_effect2 = DataGetter.GetDictData<int>(dict, "skill_effect2", false);
        else
            skill_effect2 = 0;
        if (dict.ContainsKey("skill_charge2"))
            skill_charge2 = DataGetter.GetDictData<int>(dict, "skill_charge2", false);
        else
            skill_charge2 = 0;
        if (dict.ContainsKey("skill_rate2"))
            skill_rate2 = DataGetter.GetDictData<int>(dict, "skill_rate2", false);
        else
            skill_rate2 = 0;

        if (dict.ContainsKey("enemy_skill_id3"))
            enemy_skill_id3 = DataGetter.GetDictData<int>(dict, "enemy_skill_id3", false);
        else
            enemy_skill_id3 = 0;
        if (dict.ContainsKey("skill_effect3"))
            skill_effect3 = DataGetter.GetDictData<int>(dict, "skill_effect3", false);
        else
            skill_effect3 = 0;
        if (dict.ContainsKey("skill_charge3"))
            skill_charge3 = DataGetter.GetDictData<int>(dict, "skill_charge3", false);
        else
            skill_charge3 = 0;
        if (dict.ContainsKey("skill_rate3"))
            skill_rate3 = DataGetter.GetDictData<int>(dict, "skill_rate3", false);
        else
            skill_rate3 = 0;

        if (dict.ContainsKey("enemy_skill_id4"))
            enemy_skill_id4 = DataGetter.GetDictData<int>(dict, "enemy_skill_id4", false);
        else
            enemy_skill_id4 = 0;
        if (dict.ContainsKey("skill_effect4"))
            skill_effect4 = DataGetter.GetDictData<int>(dict, "skill_effect4", false);
        else
            skill_effect4 = 0;
        if (dict.ContainsKey("skill_charge4"))
            skill_charge4 = DataGetter.GetDictData<int>(dict, "skill_charge4", false);
        else
            skill_charge4 = 0;
        if (dict.ContainsKey("skill_rate4"))
            skill_rate4 = DataGetter.GetDictData<int>(dict, "skill_rate4", false);
        else
            skill_rate4 = 0;

        if (dict.ContainsKey("enemy_skill_id5"))
            enemy_skill_id5 = DataGetter.GetDictData<int>(dict, "enemy_skill_id5", false);
        else
            enemy_skill_id5 = 0;
        if (dict.ContainsKey("skill_effect5"))
            skill_effect5 = DataGetter.GetDictData<int>(dict, "skill_effect5", false);
        else
            skill_effect5 = 0;
        if (dict.ContainsKey("skill_charge5"))
            skill_charge5 = DataGetter.GetDictData<int>(dict, "skill_charge5", false);
        else
            skill_charge5 = 0;
        if (dict.ContainsKey("skill_rate5"))
            skill_rate5 = DataGetter.GetDictData<int>(dict, "skill_rate5", false);
        else
            skill_rate5 = 0;

        if (dict.ContainsKey("enemy_skill_id6"))
            enemy_skill_id6 = DataGetter.GetDictData<int>(dict, "enemy_skill_id6", false);
        else
            enemy_skill_id6 = 0;
        if (dict.ContainsKey("skill_effect6"))
            skill_effect6 = DataGetter.GetDictData<int>(dict, "skill_effect6", false);
        else
            skill_effect6 = 0;
        if (dict.ContainsKey("skill_charge6"))
            skill_charge6 = DataGetter.GetDictData<int>(dict, "skill_charge6", false);
        else
            skill_charge6 = 0;
        if (dict.ContainsKey("skill_rate6"))
            skill_rate6 = DataGetter.GetDictData<int>(dict, "skill_rate6", false);
        else
            skill_rate6 = 0;

        if (dict.ContainsKey("enemy_skill_id7"))
            enemy_skill_id7 = DataGetter.GetDictData<int>(dict, "enemy_skill_id7", false);
        else
            enemy_skill_id7 = 0;
        if (dict.ContainsKey("skill_effect7"))
            skill_effect7 = DataGetter.GetDictData<int>(dict, "skill_effect7", false);
        else
            skill_effect7 = 0;
        if (dict.ContainsKey("skill_charge7"))
            skill_charge7 = DataGetter.GetDictData<int>(dict, "skill_charge7", false);
        else
            skill_charge7 = 0;
        if (dict.ContainsKey("skill_rate7"))
            skill_rate7 = DataGetter.GetDictData<int>(dict, "skill_rate7", false);
        else
            skill_rate7 = 0;

        // Last slot read; a key such as enemy_skill_id9 in the source is ignored.
        if (dict.ContainsKey("enemy_skill_id8"))
            enemy_skill_id8 = DataGetter.GetDictData<int>(dict, "enemy_skill_id8", false);
        else
            enemy_skill_id8 = 0;
        if (dict.ContainsKey("skill_effect8"))
            skill_effect8 = DataGetter.GetDictData<int>(dict, "skill_effect8", false);
        else
            skill_effect8 = 0;
        if (dict.ContainsKey("skill_charge8"))
            skill_charge8 = DataGetter.GetDictData<int>(dict, "skill_charge8", false);
        else
            skill_charge8 = 0;
        if (dict.ContainsKey("skill_rate8"))
            skill_rate8 = DataGetter.GetDictData<int>(dict, "skill_rate8", false);
        else
            skill_rate8 = 0;

        // Score and reward values are read without a ContainsKey guard, like the core stats at the
        // top.
        enemy_score = DataGetter.GetDictData<int>(dict, "enemy_score", false);
        get_exp = DataGetter.GetDictData<int>(dict, "get_exp", false);
        get_unit_exp = DataGetter.GetDictData<int>(dict, "get_unit_exp", false);
        get_coin = DataGetter.GetDictData<int>(dict, "get_coin", false);
        get_build = DataGetter.GetDictData<int>(dict, "get_build", false);

        // Scale uses hundredths like speed, e.g. 120 becomes 1.2f. With no key it stays 0f, and
        // enemy_cd likewise stays 0, because neither has an else branch, unlike the skill and
        // ability fields.
        if (dict.ContainsKey("enemy_scale"))
            enemy_scale = (float)DataGetter.GetDictData<int>(dict, "enemy_scale", false) / 100.0f;
        if (dict.ContainsKey("enemy_cd"))
            enemy_cd = DataGetter.GetDictData<int>(dict, "enemy_cd", false);

        // Explicit 0 when the key is absent, matching the skill slots.
        if (dict.ContainsKey("enemy_ability_id"))
            enemy_ability_id = DataGetter.GetDictData<int>(dict, "enemy_ability_id", false);
        else
            enemy_ability_id = 0;
    }

    /// <summary>
    /// The constructor above is the only writer shown; everything here is a snapshot taken at
    /// construction.
    /// </summary>
    public int mst_apear_enemy_id { get; private set; }
    public int mst_enemy_id { get; private set; }
    public int enemy_level { get; private set; }
    public int enemy_hp { get; private set; }
    public int enemy_atk { get; private set; }
    public int enemy_def { get; private set; }
    /// <summary>
    /// Already converted to a float multiplier such as 1.5, not the raw hundredths.
    /// </summary>
    public float enemy_spd { get; private set; }
    public int enemy_aps { get; private set; }
    public int enemy_range { get; private set; }
    public int enemy_atk_count { get; private set; }
    public int enemy_special { get; private set; }
    /// <summary>
    /// Equals enemy_hp unless the source carried its own value; nothing in this class lowers it
    /// afterwards.
    /// </summary>
    public int enemy_hp_now { get; private set; }
    public bool unknown_flag { get; private set; }
    /// <summary>
    /// Null when the source lacked the key, as are the four string properties below.
    /// </summary>
    public string shock_resist_effect { get; private set; }
    public string weak_shot_fire_cds { get; private set; }
    public string weak_effect { get; private set; }
    public string strong_shot_fire_cds { get; private set; }
    public string strong_effect { get; private set; }

    /// <summary>
    /// Eight slots of id, effect, charge and rate, laid out identically; any field whose key was
    /// absent holds 0.
    /// </summary>
    public int enemy_skill_id { get; private set; }
    public int skill_effect { get; private set; }
    public int skill_charge { get; private set; }
    public int skill_rate { get; private set; }
    public int enemy_skill_id2 { get; private set; }
    public int skill_effect2 { get; private set; }
    public int skill_charge2 { get; private set; }
    public int skill_rate2 { get; private set; }
    public int enemy_skill_id3 { get; private set; }
    public int skill_effect3 { get; private set; }
    public int skill_charge3 { get; private set; }
    public int skill_rate3 { get; private set; }
    public int enemy_skill_id4 { get; private set; }
    public int skill_effect4 { get; private set; }
    public int skill_charge4 { get; private set; }
    public int skill_rate4 { get; private set; }
    public int enemy_skill_id5 { get; private set; }
    public int skill_effect5 { get; private set; }
    public int skill_charge5 { get; private set; }
    public int skill_rate5 { get; private set; }
    public int enemy_skill_id6 { get; private set; }
    public int skill_effect6 { get; private set; }
    public int skill_charge6 { get; private set; }
    public int skill_rate6 { get; private set; }
    public int enemy_skill_id7 { get; private set; }
    public int skill_effect7 { get; private set; }
    public int skill_charge7 { get; private set; }
    public int skill_rate7 { get; private set; }
    public int enemy_skill_id8 { get; private set; }
    public int skill_effect8 { get; private set; }
    public int skill_charge8 { get; private set; }
    public int skill_rate8 { get; private set; }

    public int enemy_score { get; private set; }
    public int get_exp { get; private set; }
    public int get_unit_exp { get; private set; }
    public int get_coin { get; private set; }
    public int get_build { get; private set; }
    /// <summary>
    /// 0 when the source had no enemy_cd key.
    /// </summary>
    public int enemy_cd { get; private set; }
    /// <summary>
    /// 0f, not 1f, when the source had no enemy_scale key.
    /// </summary>
    public float enemy_scale { get; private set; }

    /// <summary>
    /// 0 when the source had no enemy_ability_id key.
    /// </summary>
    public int enemy_ability_id { get; private set; }
}
