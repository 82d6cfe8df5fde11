/*
 * Loads enemy skill master records from a JSON array into a table keyed by skill id. onParse
 * deserializes the text with MiniJSON, builds one MasterEnemySkillData per element, and adds it to
 * the inherited m_Dic. makeFullPath places the file name under the master data directory. The data
 * constructor reads each field through DataGetter, gives optional cancel-related keys default
 * values, and converts stored milliseconds and centimeters into seconds and Unity units.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MasterEnemySkill : MasterBase<MasterEnemySkill, MasterEnemySkill.MasterEnemySkillData>
{
    public class MasterEnemySkillData
    {
        /// <summary>
        /// onParse uses this id, turned into a decimal string, as the record's key in m_Dic.
        /// </summary>
        public int mst_enemy_skill_id;
        public int enemy_skill_cd;
        public int exec_condition_cd;
        public int exec_condition;
        public float skill_base_time;
        public int onetime_flag;
        public int enemy_cancel_cd;
        public int enemy_cancel_effect;
        public string enemy_cancel_lane;            // 取消可能位置
        public string enemy_cancel_elements;        // 取消可能属性
        // 取消時の予兆に再生するエフェクト名
        public string enemy_cancel_skill_effect;
        // 取消成功時に再生するエフェクト名
        public string enemy_cance_success_effect;
        /// <summary>
        /// 取消予兆用 エフェクト表示位置 (キャラ足元からのオフセット)
        /// </summary>
        public Vector3 enemy_cancel_effect_pos;
        public string enemy_skill_name;
        public string enemy_skill_desc;
        public string unit_cds;
        public string unit_breed_cds;
        public string unit_sex_cds;
        public string unit_shot_cds;
        public string asset_name;
        public int asset_time;
        /// <summary>
        /// 専用予兆が必要なもののみ登録してください
        /// </summary>
        public string start_asset_name;

        public bool isWeak_skill;

        /// <summary>
        /// Applied only when a skill is cancelable (enemy_cancel_cd nonzero) but gives no warning
        /// effect name.
        /// </summary>
        private const string DEFAULT_CANCEL_SKILL_EFFECT_NAME
            = "target_weakness_blue";

        private const string DEFAULT_CANCEL_SUCCESS_EFFECT_NAME
            = "target_weakness_blue_destroy";

        /// <summary>
        /// Required keys are read directly, while optional keys are checked with ContainsKey first.
        /// enemy_cancel_cd must be read before the two effect names, because their defaults depend
        /// on it being nonzero.
        /// </summary>
        public MasterEnemySkillData(Dictionary<string, object> dic)
        {
            mst_enemy_skill_id = DataGetter.GetDictData<int>(dic, "mst_enemy_skill_id");
            enemy_skill_name = DataGetter.GetDictData<string>(dic, "enemy_skill_name");
            enemy_skill_desc = DataGetter.GetDictData<string>(dic, "enemy_skill_desc");
            enemy_skill_cd = DataGetter.GetDictData<int>(dic, "enemy_skill_cd");
            exec_condition_cd = DataGetter.GetDictData<int>(dic, "exec_condition_cd");
            exec_condition = DataGetter.GetDictData<int>(dic, "exec_condition");
            if (dic.ContainsKey("enemy_cancel_cd"))
            {
                enemy_cancel_cd = DataGetter.GetDictData<int>(dic, "enemy_cancel_cd");
            }
            else
            {
                enemy_cancel_cd = 0;
            }
            if (dic.ContainsKey("enemy_cancel_effect"))
            {
                enemy_cancel_effect = DataGetter.GetDictData<int>(dic, "enemy_cancel_effect");
            }
            else
            {
                enemy_cancel_effect = 0;
            }

            if (dic.ContainsKey("enemy_cancel_lane"))
            {
                enemy_cancel_lane = DataGetter.GetDictData<string>(dic, "enemy_cancel_lane");
            }
            else
            {
                enemy_cancel_lane = string.Empty;
            }

            if (dic.ContainsKey("enemy_cancel_elements"))
            {
                enemy_cancel_elements = DataGetter.GetDictData<string>(dic, "enemy_cancel_elements");
            }
            else
            {
                enemy_cancel_elements = string.Empty;
            }

            // There is no else branch, so the field stays null when the key is absent; the block
            // below may then replace it.
            if (dic.ContainsKey("enemy_cancel_skill_effect"))
            {
                enemy_cancel_skill_effect = DataGetter.GetDictData<string>(dic, "enemy_cancel_skill_effect");
            }

            // For a non-cancelable skill, a missing or empty effect name is kept as it is, either
            // null or empty.
            if (enemy_cancel_cd != 0)
            {
                if (enemy_cancel_skill_effect == string.Empty ||
                    enemy_cancel_skill_effect == null)
                {
                    enemy_cancel_skill_effect = DEFAULT_CANCEL_SKILL_EFFECT_NAME;
                }
            }

            if (dic.ContainsKey("enemy_cance_success_effect"))
            {
                enemy_cance_success_effect = DataGetter.GetDictData<string>(dic, "enemy_cance_success_effect");
            }

            if (enemy_cancel_cd != 0)
            {
                if (enemy_cance_success_effect == string.Empty ||
                    enemy_cance_success_effect == null)
                {
                    enemy_cance_success_effect = DEFAULT_CANCEL_SUCCESS_EFFECT_NAME;
                }
            }

            // キャラ足もとから何センチずれるか
            int cancelEffectX = 0;
            // Each axis defaults to 0 when its key is absent, so a record with no offset keys
            // gives Vector3.zero.
            if (dic.ContainsKey("enemy_cancel_effect_pos_x"))
            {
                cancelEffectX = DataGetter.GetDictData<int>(dic, "enemy_cancel_effect_pos_x");
            }
            int cancelEffectY = 0;
            if (dic.ContainsKey("enemy_cancel_effect_pos_y"))
            {
                cancelEffectY = DataGetter.GetDictData<int>(dic, "enemy_cancel_effect_pos_y");
            }
            int cancelEffectZ = 0;
            if (dic.ContainsKey("enemy_cancel_effect_pos_z"))
            {
                cancelEffectZ = DataGetter.GetDictData<int>(dic, "enemy_cancel_effect_pos_z");
            }
            // Each axis is divided by 100 with float division. For example, x=50, y=0, z=-25 gives
            // (0.5, 0, -0.25).
            enemy_cancel_effect_pos = new Vector3(
                cancelEffectX / 100.0f,
                cancelEffectY / 100.0f,
                cancelEffectZ / 100.0f);

            unit_cds = DataGetter.GetDictData<string>(dic, "unit_cds");
            unit_breed_cds = DataGetter.GetDictData<string>(dic, "unit_breed_cds");
            unit_sex_cds = DataGetter.GetDictData<string>(dic, "unit_sex_cds");
            unit_shot_cds = DataGetter.GetDictData<string>(dic, "unit_shot_cds");
            // The stored value is in milliseconds, and dividing by 1000.0f keeps the fraction, so
            // 1500 becomes 1.5 seconds.
            skill_base_time = DataGetter.GetDictData<int>(dic, "skill_base_time") / 1000.0f;
            onetime_flag = DataGetter.GetDictData<int>(dic, "onetime_flag");
            // The data keys are spelled "aseet_name" and "aseet_time", which differ from the field
            // names.
            asset_name = DataGetter.GetDictData<string>(dic, "aseet_name");
            // This uses integer division, so the fraction is dropped: 2500 becomes 2 and 999
            // becomes 0.
            asset_time = DataGetter.GetDictData<int>(dic, "aseet_time") / 1000;

            if (dic.ContainsKey("weak_skill_flag"))
            {
                // Only a value of exactly 1 marks the skill as weak; 0, 2 or any other value
                // yields false.
                isWeak_skill = DataGetter.GetDictData<int>(dic, "weak_skill_flag") == 1;
            }
            else
            {
                isWeak_skill = false;
            }

            if (dic.ContainsKey("start_asset_name"))
            {
                start_asset_name = DataGetter.GetDictData<string>(dic, "start_asset_name");
            }
            else
            {
                // An absent key gives an empty string, never null, so callers can test for
                // emptiness alone.
                start_asset_name = string.Empty;
            }
        }

        /// <summary>
        /// スキルが取消可能かどうか
        /// </summary>
        public bool IsCancelSkill()
        {
            // This is the same test the constructor uses to decide whether to fill in the default
            // cancel effect names.
            return enemy_cancel_cd != 0;
        }

    }

    public MasterEnemySkill()
    {

    }

    protected override string makeFullPath(string fileName)
    {
        // The file name is appended directly, with no separator added here.
        return OokamiPathMaker.GetMasterDataPath() + fileName;
    }

    protected override bool onParse(string json)
    {
        List<object> list = Json.Deserialize(json) as List<object>;

        // Each element is read as a JSON object, and records are added in array order.
        for (int i = 0; i < list.Count; ++i)
        {
            Dictionary<string, object> data_Dic = list[i] as Dictionary<string, object>;
            MasterEnemySkillData masterData = new MasterEnemySkillData(data_Dic);

            // Two records with the same mst_enemy_skill_id produce the same key string.
            m_Dic.Add(masterData.mst_enemy_skill_id.ToString(), masterData);
        }
        return true;
    }
}
