/*
 * Sets up a display-only unit. It stores the given data and plays its weapon-based animation at a
 * scale given in percent. It then removes its hit area, hit checker and box collider so it takes
 * no part in hit checks, and leaves the unit parked and inactive.
 */
using UnityEngine;

public class UnitNubobo : UnitBase {
    protected UnitData m_NuboboData;

    public void InitNubobo(UnitData data, Vector3 nuboboScale) {
        m_UnitData = data;
        // Both fields end up holding the same data object, and it is assigned before InitParam is
        // called.
        m_NuboboData = m_UnitData;
        InitParam();

        ChangeAnimation(ChildObj, UnitData.eKindAnimation.None, m_NuboboData.Data.WeaponCd, UnitData.eKindAnimation.None, false);
        ChildObj.transform.position = Vector3.zero;
        // Scale arrives in percent: a component of 100 gives a scale of 1.0, and 50 gives 0.5.
        ChildObj.transform.SetScaleX( nuboboScale.x / 100.0f );
        ChildObj.transform.SetScaleY( nuboboScale.y / 100.0f );
        ChildObj.transform.SetScaleZ( nuboboScale.z / 100.0f );
        ChildObj.transform.rotation = Quaternion.Euler( 90.0f, -180.0f, 0.0f );

        //計算対象から外す
        Transform hit_obj = gameObject.transform.Find( "hitArea" );
        if( hit_obj != null )
        {
            Destroy( hit_obj.gameObject );
        }
        
        Transform model_obj = gameObject.transform.Find( "model" );
        if( model_obj != null )
        {
            CheckHit checkHitCmp = model_obj.GetComponent<CheckHit>();
            if( checkHitCmp != null )
            {
                Destroy( checkHitCmp );
            }

            BoxCollider boxCollider = model_obj.GetComponent<BoxCollider>();
            if( boxCollider != null )
            {
                Destroy( boxCollider );
            }
        }

        //ヌーボーは初期化時は見えない位置に
        transform.position = new Vector3( 0.0f, 3.0f, -10.0f );
        gameObject.SetActive(false);
    }
}
