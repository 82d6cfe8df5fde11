/*
 * Builds the head display settings for a unit GameObject. It reads the unit's master record,
 * follows that record's head_id to a second record that names the head model, and stores the
 * scale, the offset and the names. The constructor is the only entry point: SetInfo fills the
 * fields, and m_enable is set only after it returns. A missing object, component or record, or a
 * zero head_id, leaves m_enable false.
 */
using System;
using UnityEngine;


// ================================================================
/*!
    @brief  赴FHÈÝ

 */
// ================================================================
public class UnitHeadData
{
    /// <summary>
    /// False unless every lookup succeeded, so callers should check it before reading the other
    /// fields.
    /// </summary>
    public bool     m_enable;
    public float    m_scale;
    public Vector3  m_position;

    public string       m_modelName;
    public string       m_textureName;

    // -------------------------------------------
    /*! @brief  RXg

     */
    public UnitHeadData(GameObject obj)
    {
        if (obj == null) { return; }

        UnitBase unit = obj.GetComponent<UnitBase>();
        if (unit == null)     { return; }

        // Wall, Guard, Dangan and OtherUnit read the unit master; Enemy and BossEnemy read the
        // enemy master; any other standing leaves m_enable false.
        if (unit.MyStanding == UnitData.eKindStanding.Wall
        ||  unit.MyStanding == UnitData.eKindStanding.Guard
        ||  unit.MyStanding == UnitData.eKindStanding.Dangan
        ||  unit.MyStanding == UnitData.eKindStanding.OtherUnit)
        {
            MasterUnit.MasterUnitData unitMst = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(unit.UnitData.Data.UnitId.ToString());
            if (unitMst == null) { return; }
            if (unitMst.head_id == 0) { return; }

            // headf[QÀêâVWïÌÌID ÉÈÁÄ¢éÔÌË
            MasterUnit.MasterUnitData headUnitMst = MasterBase<MasterUnit, MasterUnit.MasterUnitData>.Get(unitMst.head_id.ToString());
            if (headUnitMst == null) { return; }

            // The texture comes from this unit's own id, while the model comes from the head
            // record.
            SetInfo(unitMst.mst_id
            ,       unitMst.head_size
            ,       unitMst.head_position
            ,       headUnitMst.unit_model_id
            );

            m_enable = true;
        }
        else if (unit.MyStanding == UnitData.eKindStanding.Enemy 
             ||  unit.MyStanding == UnitData.eKindStanding.BossEnemy)
        {
            UnitEnemy enemy = obj.GetComponent<UnitEnemy>();
            if (enemy == null) { return; }

            // The key is taken from the UnitEnemy component's data, not from UnitBase.
            MasterEnemy.MasterEnemyData enemyMst = MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Get(enemy.EnemyData.Data.UnitId.ToString());
            if (enemyMst == null) { return; }
            if (enemyMst.head_id == 0) { return; }

            // headf[QÀêâVWïÌÌID ÉÈÁÄ¢éÔÌË
            MasterEnemy.MasterEnemyData headEnemyMst = MasterBase<MasterEnemy, MasterEnemy.MasterEnemyData>.Get(enemyMst.head_id.ToString());
            if (headEnemyMst == null) { return; }

            SetInfo(enemyMst.mst_enemy_id
            ,       enemyMst.head_size
            ,       enemyMst.head_position
            ,       headEnemyMst.enemy_model_name
            );

            m_enable = true;
        }
    }

    // -------------------------------------------
    /*! @brief  îñðZbg

     */
    private void SetInfo(int id, int scale, string posStr, string modeName)
    {
        m_textureName   = id.ToString();
        m_modelName     = modeName;
        // The size is a percentage, so 150 becomes 1.5; a zero size leaves m_scale at 0.
        if (scale != 0) { m_scale = scale / 100.0f; }

        if(posStr == null)            { m_position = new Vector3(0.0f, 0.0f, 0.0f); return; }
        if(posStr == string.Empty)    { m_position = new Vector3(0.0f, 0.0f, 0.0f); return; }

        // For example, "0.5,1.2,0" gives (0.5, 1.2, 0), and any parts after the third are ignored.
        var strs = posStr.Split(',');
        if (strs.Length < 3)   { m_position = new Vector3(0.0f, 0.0f, 0.0f); return; }

        float resultX = 0.0f;
        float resultY = 0.0f;
        float resultZ = 0.0f;
        // A part that fails to parse gives 0 on that axis, because TryParse writes 0 on failure.
        float.TryParse(strs[0], out resultX);
        float.TryParse(strs[1], out resultY);
        float.TryParse(strs[2], out resultZ);
        m_position = new Vector3(resultX, resultY, resultZ);
    }

}
