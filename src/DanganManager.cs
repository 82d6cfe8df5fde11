/*
 * Builds and runs the quest's roster of bullet units. SetData turns either a resumed save or the
 * API party into a list of DataDangan, and InitUnits then spawns the horse at index 0 followed by
 * one UnitDangan per entry, so SetData must run first. Later calls fan out across that roster to
 * resume units, change animation speed or task, filter living units, and show or clear the charge
 * and speed skill displays. Update ends a timed speed-down by itself. The inspector prefabs are
 * chosen by bullet code, colour type and charge state to spawn short-lived hit, vanish, death and
 * max effects, and Release destroys each unit's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The horse is stored in the same List&lt;UnitDangan&gt; as the bullet units, so UnitHorse must be
/// usable as a UnitDangan. Every loop below visits the horse as well, unless it filters on MyNumber
/// or MyStanding.
/// </summary>
public class DanganManager : UnitManagerBase {

    /// <summary>
    /// Parent transform under which InitUnits creates the horse and every bullet unit; it is also
    /// exposed through ParentDangan.
    /// </summary>
    [SerializeField]
    Transform m_ParentDangan;
    /// <summary>
    /// DanganItem effect sets, four colour variants per kind, each returning a SMALL, HALF or MAX
    /// prefab through GetItem. GetEffect reads the HitGain, HitBomb, HitBurst, HitCare and HitEvent
    /// sets, and GetEffect2 reads the VanishBomb, VanishBurst and VanishCare sets. The Flame sets
    /// (Gain, Homing, Penetoreito, Trident, Shotgun, Burst, Care) are reached only through the
    /// read-only properties further down.
    /// </summary>
    [SerializeField]
    DanganItem m_DanganFlameGainEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameGainEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameGainEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameGainEffectObjY;
    [SerializeField]
    DanganItem m_DanganHitGainEffectObjB;
    [SerializeField]
    DanganItem m_DanganHitGainEffectObjR;
    [SerializeField]
    DanganItem m_DanganHitGainEffectObjG;
    [SerializeField]
    DanganItem m_DanganHitGainEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlameHomingEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameHomingEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameHomingEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameHomingEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlamePenetoreitoEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlamePenetoreitoEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlamePenetoreitoEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlamePenetoreitoEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlameTridentEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameTridentEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameTridentEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameTridentEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlameShotgunEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameShotgunEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameShotgunEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameShotgunEffectObjY;
    [SerializeField]
    DanganItem m_DanganVanishBombEffectObjB;
    [SerializeField]
    DanganItem m_DanganVanishBombEffectObjR;
    [SerializeField]
    DanganItem m_DanganVanishBombEffectObjG;
    [SerializeField]
    DanganItem m_DanganVanishBombEffectObjY;
    [SerializeField]
    DanganItem m_DanganHitBombEffectObjB;
    [SerializeField]
    DanganItem m_DanganHitBombEffectObjR;
    [SerializeField]
    DanganItem m_DanganHitBombEffectObjG;
    [SerializeField]
    DanganItem m_DanganHitBombEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlameBurstEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameBurstEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameBurstEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameBurstEffectObjY;
    [SerializeField]
    DanganItem m_DanganVanishBurstEffectObjB;
    [SerializeField]
    DanganItem m_DanganVanishBurstEffectObjR;
    [SerializeField]
    DanganItem m_DanganVanishBurstEffectObjG;
    [SerializeField]
    DanganItem m_DanganVanishBurstEffectObjY;
    [SerializeField]
    DanganItem m_DanganHitBurstEffectObjB;
    [SerializeField]
    DanganItem m_DanganHitBurstEffectObjR;
    [SerializeField]
    DanganItem m_DanganHitBurstEffectObjG;
    [SerializeField]
    DanganItem m_DanganHitBurstEffectObjY;
    [SerializeField]
    DanganItem m_DanganFlameCareEffectObjB;
    [SerializeField]
    DanganItem m_DanganFlameCareEffectObjR;
    [SerializeField]
    DanganItem m_DanganFlameCareEffectObjG;
    [SerializeField]
    DanganItem m_DanganFlameCareEffectObjY;
    [SerializeField]
    DanganItem m_DanganVanishCareEffectObjB;
    [SerializeField]
    DanganItem m_DanganVanishCareEffectObjR;
    [SerializeField]
    DanganItem m_DanganVanishCareEffectObjG;
    [SerializeField]
    DanganItem m_DanganVanishCareEffectObjY;
    [SerializeField]
    DanganItem m_DanganHitCareEffectObjB;
    [SerializeField]
    DanganItem m_DanganHitCareEffectObjR;
    [SerializeField]
    DanganItem m_DanganHitCareEffectObjG;
    [SerializeField]
    DanganItem m_DanganHitCareEffectObjY;
    [SerializeField]
    DanganItem m_DanganHitEventEffectObjB;
    [SerializeField]
    DanganItem m_DanganHitEventEffectObjR;
    [SerializeField]
    DanganItem m_DanganHitEventEffectObjG;
    [SerializeField]
    DanganItem m_DanganHitEventEffectObjY;
    /// <summary>
    /// Event sets whose getters further down, DanganEffectObjEventR and the others, return these
    /// fields under names without the Max suffix.
    /// </summary>
    [SerializeField]
    DanganItem m_DanganEffectObjEventRMax;
    [SerializeField]
    DanganItem m_DanganEffectObjEventBMax;
    [SerializeField]
    DanganItem m_DanganEffectObjEventYMax;
    [SerializeField]
    DanganItem m_DanganEffectObjEventGMax;
    [SerializeField]
    GameObject m_DanganEffectObjR;
    [SerializeField]
    GameObject m_DanganEffectObjB;
    [SerializeField]
    GameObject m_DanganEffectObjY;
    [SerializeField]
    GameObject m_DanganEffectObjG;
    [SerializeField]
    GameObject m_DanganEffectObjRHalf;
    [SerializeField]
    GameObject m_DanganEffectObjBHalf;
    [SerializeField]
    GameObject m_DanganEffectObjYHalf;
    [SerializeField]
    GameObject m_DanganEffectObjGHalf;
    [SerializeField]
    GameObject m_DanganEffectObjRMax;
    [SerializeField]
    GameObject m_DanganEffectObjBMax;
    [SerializeField]
    GameObject m_DanganEffectObjYMax;
    [SerializeField]
    GameObject m_DanganEffectObjGMax;
    [SerializeField]
    GameObject m_DanganHitEffectObjR;
    /// <summary>
    /// Death effects spawned by CreateDeadEffect, one per colour type, each left in place for one
    /// second.
    /// </summary>
    [SerializeField]
    GameObject m_DanganDeadEffectObjR;
    [SerializeField]
    GameObject m_DanganDeadEffectObjB;
    [SerializeField]
    GameObject m_DanganDeadEffectObjY;
    [SerializeField]
    GameObject m_DanganDeadEffectObjG;
    /// <summary>
    /// Max effects spawned by CreateMaxEffect, which attaches them to the target for two seconds.
    /// </summary>
    [SerializeField]
    GameObject m_DanganMaxEffectObjR;
    [SerializeField]
    GameObject m_DanganMaxEffectObjB;
    [SerializeField]
    GameObject m_DanganMaxEffectObjY;
    [SerializeField]
    GameObject m_DanganMaxEffectObjG;

    /// <summary>
    /// Charge effect prefabs in normal, Half and Max sizes for each colour. This class never
    /// instantiates them; it only exposes them through getters, so the caller decides when and
    /// where to spawn them.
    /// </summary>
    [SerializeField]
    GameObject m_DanganChargeEffectObjR;
    [SerializeField]
    GameObject m_DanganChargeEffectObjB;
    [SerializeField]
    GameObject m_DanganChargeEffectObjY;
    [SerializeField]
    GameObject m_DanganChargeEffectObjG;
    [SerializeField]
    GameObject m_DanganChargeEffectObjRHalf;
    [SerializeField]
    GameObject m_DanganChargenEffectObjBHalf;
    [SerializeField]
    GameObject m_DanganChargeEffectObjYHalf;
    [SerializeField]
    GameObject m_DanganChargeEffectObjGHalf;
    [SerializeField]
    GameObject m_DanganChargeEffectObjRMax;
    [SerializeField]
    GameObject m_DanganChargeEffectObjBMax;
    [SerializeField]
    GameObject m_DanganChargeEffectObjYMax;
    [SerializeField]
    GameObject m_DanganChargeEffectObjGMax;

    /// <summary>
    /// The soul object and status icon prefabs are handed out through DanganSoulObj and StatusIcon.
    /// </summary>
    [SerializeField]
    GameObject m_DanganSoulObj;
    [SerializeField]
    GameObject m_StatusIcon;

    /// <summary>
    /// Roster filled by InitUnits. Index 0 holds the horse, followed by one bullet unit per
    /// DanganDataList entry in list order.
    /// </summary>
    List<UnitDangan> m_Dangans;
    //体力表示データ用
    List<UnitSpectrum> m_Spectrums;
    /// <summary>
    /// The horse is kept separately as well, so ChangeAnimSpeed can reach its two child models
    /// ChildObjA and ChildObjB directly.
    /// </summary>
    UnitHorse m_Horse;
    
    //API情報をunit情報に変えたもの.
    List<DataDangan>  m_DanganDataList;
    //ブリキング
    bool m_FlagSpeedDownHorse;
    /// <summary>
    /// Percentage that ReflectionSpeedSkill(false) applies to each unit's scroll speed; 70 leaves
    /// 70 percent of the current speed.
    /// </summary>
    float m_SpeedDownParam;
    /// <summary>
    /// Remaining speed-down duration. Update reduces it through QuestUtil.MinusCountFrame while the
    /// speed-down flag is set, and the effect ends once it reaches zero or below.
    /// </summary>
    float m_SpeedDownTime;
    //チャージアップ
    bool m_FlagChargeUpDangan;
    /// <summary>
    /// The charge-up amount and duration are stored here and exposed through properties. Unlike the
    /// speed-down timer, Update does not count ChargeUpTime down.
    /// </summary>
    float m_ChargeUpParam;
    float m_ChargeUpTime;

    /// <summary>
    /// Prefabs copied by CreateCargo and CreateHorse.
    /// </summary>
    [SerializeField]
    GameObject m_CargoModel;
    [SerializeField]
    GameObject m_HorseModel;

    /// <summary>
    /// Shield prefab exposed through ShieldDangan.
    /// </summary>
    [SerializeField]
    GameObject m_ShieldDangan;

    /// <summary>
    /// Per-frame check for expiry of the speed-down skill. FlagSpeedDownHorse, SpeedDownParam and
    /// SpeedDownTime are set from outside through the properties; this method only handles the end
    /// of the effect.
    /// </summary>
    private void Update()
    {
        if (m_FlagSpeedDownHorse)
        {
            // The size of each step comes from QuestUtil.MinusCountFrame, so the real duration
            // depends on that helper as well as on the stored value.
            m_SpeedDownTime = QuestUtil.MinusCountFrame(m_SpeedDownTime);
            // Testing <= rather than == means a timer that steps past zero, or that starts at zero
            // or below, still ends on the next frame.
            if (m_SpeedDownTime <= 0)
            {
                // Clearing the flag first makes the restore below run once; on later frames the
                // outer check is already false.
                m_FlagSpeedDownHorse = false;
                // Passing true resets every unit to ScrollSpeedBase and clears the status display
                // of the entry with MyNumber 0.
                ReflectionSpeedSkill(true);
            }
        }
    }
    /// <summary>
    /// ユニットの初期処理
    /// </summary>
    public void InitUnits()
    {
        // Precondition: SetData must already have filled m_DanganDataList, otherwise the foreach
        // below throws on a null list. Both lists are recreated here, so a second call starts a
        // fresh roster without destroying the units of the old one; Release does that.
        m_Dangans = new List<UnitDangan>();
        m_Spectrums = new List<UnitSpectrum>();
        //作成
        GameObject aObj = UnitFactory.CreateHorse(m_ParentDangan);
        DataDangan aData = new DataDangan();
        aData.setTestParamHouse();
        m_Horse = aObj.AddComponent<UnitHorse>();
        m_Horse.SetParam(aData);
        m_Horse.MyManager = this;
        // A save-resumed battle restores the horse from save slot 0, and then only if the save
        // list has at least one entry. A fresh battle initialises it with slot number 0.
        if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave)
        {
            if (SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganSaveParam.Count > 0)
            {
                m_Horse.InitSaveDangan(SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganSaveParam[0]);
            }
        }
        else
        {
            
            m_Horse.InitDangan(0);
        }
        m_Horse.SetChild();
        SingletonMonoBehaviour<AnimationDataManager>.Instance.SetUnitAnimation(aObj, "0");

        // Adding the horse before the loop places it at index 0 of m_Dangans, ahead of every
        // bullet unit.
        m_Dangans.Add(m_Horse);
        // i is the slot number handed to each bullet unit. It starts at 1 because 0 went to the
        // horse. In a fresh battle it counts created units, not party slots: a party of [A, null,
        // C] gives the data list [A, C], so A receives InitDangan(1) and C receives InitDangan(2).
        int i = 1;
        foreach (DataDangan aParam in m_DanganDataList)
        {
            // Each unit is built from its DataDangan's model name, texture name and animation
            // number and parented to m_ParentDangan. The created object must carry a UnitDangan
            // component, because the lines below use the GetComponent result without a check.
            GameObject aObjd = UnitFactory.CreateUnit(UnitData.
                eKindStanding.Dangan,
                aParam.Data.ModelName,
                aParam.Data.TexName,
                0,
                aParam.AnimationNo,
                m_ParentDangan);
            UnitDangan aDangan = aObjd.GetComponent<UnitDangan>();
            aDangan.MyManager = this;
            aDangan.SetParam(aParam);
            if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave)
            {
                // In a save-resumed battle, saved index i must line up with this unit; slot 0 of
                // the save list belongs to the horse, so bullet units start at 1. SetData skips
                // saved entries whose unitId is 0, so the same entries are skipped here to keep
                // each unit on its own saved state.
                while (SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganInitParam[i].unitId == 0)
                {
                    i++;
                }
                // Worked example: with a save list of [stock, unit 5, 0, unit 7], the first unit
                // restores from slot 1. i then becomes 2, the loop skips slot 2 because its unitId
                // is 0, and the second unit restores from slot 3.
                aDangan.InitSaveDangan(SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganSaveParam[i]);
            }
            else
            {
                aDangan.InitDangan(i);
            }
            m_Dangans.Add(aDangan);
            // i advances after each unit, so the next search starts past the slot just used.
            i++;
        }
    }
    /// <summary>
    /// データを生成
    /// </summary>
    public void SetData()
    {

        // Builds m_DanganDataList from one of two sources and must run before InitUnits. aNum is
        // the number of slots to scan, not the number of units that will be kept.
        int aNum;
        if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave == true)
        {
            //Stock分減らす必要ある
            aNum = SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganInitParam.Count-1;
        }
        else
        {
            // A fresh battle scans every slot of the party's bullet array, empty ones included.
            aNum = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetBulletUnitArray().Length;
        }
        // The list is replaced on every call, so calling again does not append duplicates.
        m_DanganDataList = new List<DataDangan>();
        // i runs from 1 to aNum inclusive. Save data is indexed directly by i because slot 0 holds
        // the stock; the API bullet array is indexed by i - 1. Example: a save list of 4 entries
        // gives aNum 3 and reads slots 1, 2 and 3, while a 3-slot party array gives aNum 3 and
        // reads slots 0, 1 and 2.
        for (int i = 1; i <= aNum; i++)
        {
            if (SingletonMonoBehaviour<QuestMain>.Instance.FlagSave == true)
            {
                //0にStockがはいっているから、DanganStatus基準の場合は+1する必要あり
                if (SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganInitParam[i].unitId != 0)
                {
                    // Save entries with unitId 0 produce no data. InitUnits skips the same
                    // entries, so each created unit is matched to the right saved state.
                    DataDangan aData = new DataDangan();
                    aData.SetSaveParam(SingletonMonoBehaviour<QuestMain>.Instance.Save.DanganInitParam[i]);
                    m_DanganDataList.Add(aData);
                }
            }
            else
            {
                // Null party slots are skipped, so the data list holds only filled slots, in slot
                // order.
                if (SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetBulletUnitArray()[i - 1] != null)
                {
                    DataDangan aData = new DataDangan();
                    aData.setParam(SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_party.GetBulletUnitArray()[i - 1]);
                    m_DanganDataList.Add(aData);
                }
            }
        }
    }

    /// <summary>
    /// パラメータをセットする
    /// </summary>
    public void SetParamsContinue()
    {
        // Calls Continue on every entry in roster order, the horse included. InitUnits must have
        // run first.
        foreach (UnitDangan aDangan in m_Dangans)
        {

            aDangan.Continue();
        }
    }
    /// <summary>
    /// アビリティ反映
    /// </summary>
    public void ReflectionAbility()
    {
    }

    /// <summary>
    /// アニメーションスピードを変更する
    /// </summary>
    /// <param name="speed"></param>
    public void ChangeAnimSpeed(QuestConstants.eKindSpeed speed)
    {
        // The speed value comes from QuestMain.GetSpeedParam. An entry standing as Dangan has it
        // applied to every clip on its own ChildObj. Any other entry updates m_Horse's ChildObjA
        // and ChildObjB, whichever entry triggered it.
        foreach (UnitDangan aDangan in m_Dangans)
        {
            if (aDangan.MyStanding == UnitData.eKindStanding.Dangan)
            {
                // Iterating a legacy Animation component yields one AnimationState per clip, so
                // every clip on the child receives the same speed.
                foreach (AnimationState aState in aDangan.ChildObj.animation)
                {
                    aState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);

                }
            }
            else
            {
                foreach (AnimationState aState in m_Horse.ChildObjA.animation)
                {
                    aState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);

                }
                foreach (AnimationState aState in m_Horse.ChildObjB.animation)
                {
                    aState.speed = SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(speed);

                }
           }

        }
    }
    /// <summary>
    /// 弾丸タスクの変更
    /// </summary>
    public void ChangeTask(UnitBase.e_KindTask task)
    {
        foreach (UnitDangan aDangan in m_Dangans)
        {
            aDangan.ChangeTask(UnitBase.e_KindTask.EndInit, false);
        }
    }
    /// <summary>
    /// ユニットクラスリストを取る
    /// </summary>
    /// <returns></returns>
    public List<UnitDangan> GetDanganClass(bool livesFlag = false)
    {
        // A new list is returned on each call, so callers may add or remove entries without
        // changing m_Dangans; the unit objects themselves are shared. With livesFlag true, units
        // whose Task is Down or DownAnim are left out, so a unit still playing its down animation
        // already counts as gone. Order always follows m_Dangans.
        List<UnitDangan> aList = new List<UnitDangan>();
        if (livesFlag)
        {
            for (int i = 0; i < m_Dangans.Count; i++)
            {
                if (m_Dangans[i].Task != UnitBase.e_KindTask.Down && m_Dangans[i].Task != UnitBase.e_KindTask.DownAnim)
                {
                    aList.Add(m_Dangans[i]);
                }
            }
        }
        else
        {
            // Without the flag every entry is copied, the horse included.
            for (int i = 0; i < m_Dangans.Count; i++)
            {
                aList.Add(m_Dangans[i]);
            }
        }
        return aList;
    }
    /// <summary>
    /// dangan or soul effect
    /// </summary>
    public void CreateHitEffect(int bulletCd, UnitBase.e_KindChargeState chargeState, int type, UnitBase target, Vector3 pos)
    {
        // GetEffect returns a new instance, and this method takes charge of it: the effect is
        // placed on the target's position, named, and given a three-second lifetime.
        GameObject aObj = GetEffect(bulletCd, chargeState, type);
        aObj.transform.localScale = Vector3.one;
        aObj.transform.position = target.transform.position;
        aObj.transform.SetPosZ(0);
        aObj.name = "hitEffect";
        // Destroy with a delay schedules the removal, so no further call is needed to clean up the
        // effect.
        Destroy(aObj, 3.0f);
    }
    /// <summary>
    /// overwrap effect
    /// </summary>
    public void CreateHitEffect2(int bulletCd, UnitBase.e_KindChargeState chargeState, int type, UnitBase target, Vector3 pos)
    {
        // Only bullet codes 7 to 10 have a second effect. For any other code GetEffect2 returns
        // null and nothing is spawned.
        GameObject aObj = GetEffect2(bulletCd, chargeState, type);
        if (aObj == null)
        {
            return;
        }
        aObj.transform.localScale = Vector3.one;
        // Unlike CreateHitEffect, this effect is placed at the given pos rather than at the
        // target.
        aObj.transform.position = pos;
        aObj.transform.SetPosZ(0);
        aObj.name = "hitEffect2";
        Destroy(aObj, 3.0f);
    }
    /// <summary>
    /// Soul(死んだ時の)
    /// </summary>
    /// <param name="type"></param>
    /// <param name="target"></param>
    public void CreateDeadEffect(int type, UnitBase target)
    {
        // Colour types map as 1 to the R prefab, 2 to B, 3 to G and 4 to Y, the same order
        // GetEffect uses. Any other type spawns nothing. The effect is not parented, so it stays
        // where the target was and lasts one second.
        switch (type)
        {
            case 1:
                // aObj is declared in case 1 and reused by the later cases, because all sections
                // of a switch share one scope.
                GameObject aObj = (GameObject)Instantiate(m_DanganDeadEffectObjR);
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "deadEffect";
                Destroy(aObj, 1.0f);
                break;
            case 2:
                aObj = (GameObject)Instantiate(m_DanganDeadEffectObjB);
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "deadEffect";
                Destroy(aObj, 1.0f);
                break;
            case 3:
                aObj = (GameObject)Instantiate(m_DanganDeadEffectObjG);
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "deadEffect";
                Destroy(aObj, 1.0f);
                break;
            case 4:
                aObj = (GameObject)Instantiate(m_DanganDeadEffectObjY);
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "deadEffect";
                Destroy(aObj, 1.0f);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// MAXEffect
    /// </summary>
    public void CreateMaxEffect(int type, UnitBase target)
    {
        // Uses the same type mapping as CreateDeadEffect, and any other type spawns nothing. The
        // instance is attached to the target before it is placed, so it moves with the target and
        // goes away with it if the target's object is destroyed first. Otherwise it removes itself
        // after two seconds.
        switch (type)
        {
            case 1:
                GameObject aObj = (GameObject)Instantiate(m_DanganMaxEffectObjR);
                aObj.transform.parent = target.transform;
                // localScale is set after parenting, so a scale of one is relative to the target's
                // scale, not in world terms.
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "MaxEffect";
                Destroy(aObj, 2.0f);
                break;
            case 2:
                aObj = (GameObject)Instantiate(m_DanganMaxEffectObjB);
                aObj.transform.parent = target.transform;
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "MaxEffect";
                Destroy(aObj, 2.0f);
                break;
            case 3:
                aObj = (GameObject)Instantiate(m_DanganMaxEffectObjG);
                aObj.transform.parent = target.transform;
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "MaxEffect";
                Destroy(aObj, 2.0f);
                break;
            case 4:
                aObj = (GameObject)Instantiate(m_DanganMaxEffectObjY);
                aObj.transform.parent = target.transform;
                aObj.transform.localScale = Vector3.one;
                aObj.transform.position = target.transform.position;
                aObj.name = "MaxEffect";
                Destroy(aObj, 2.0f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// スキルを反映させる
    /// Charge上げ
    /// </summary>
    /// <param name="flagEnd"></param>
    public void ReflectionChargeSkill(bool flagEnd)
    {
        // When starting (flagEnd false), entries are skipped if MyNumber is 0 or if GetChargeMax
        // equals their base DanganCharge. The others show a status whose second argument is true
        // when the current max is below the base and false when it is above. Example: with a base
        // of 100, a max of 80 gives DrawStatus(true, true), 120 gives DrawStatus(true, false), and
        // 100 draws nothing.
        if (!flagEnd)
        {
            foreach (UnitDangan aDangan in m_Dangans)
            {
                if (aDangan.MyNumber != 0 && aDangan.GetChargeMax() != aDangan.UnitData.Data.DanganCharge)
                {
                    bool aFlag = (aDangan.GetChargeMax() >= aDangan.UnitData.Data.DanganCharge ? false : true);
                    aDangan.DrawStatus(true, aFlag);
                }
            }
        }
        else
        {
            // Ending clears the display on every entry, including those that were skipped when the
            // skill started.
            foreach (UnitDangan aDangan in m_Dangans)
            {
                aDangan.DrawStatus(false, true);
            }
        }
    }
    /// <summary>
    /// スキルを反映させる
    /// ブリンキング
    /// </summary>
    /// <param name="flagEnd"></param>
    public void ReflectionSpeedSkill(bool flagEnd)
    {
        // Starting scales each entry's current ScrollSpeed by m_SpeedDownParam percent, so 70
        // turns 10 into 7. Because the factor applies to the current value, two starts without an
        // end compound: 10 becomes 7, then 4.9. Ending resets to ScrollSpeedBase in either case.
        // Only the entry with MyNumber 0 draws the status icon.
        if (!flagEnd)
        {
            foreach (UnitDangan aDangan in m_Dangans)
            {
                // m_SpeedDownParam is a float, so the division is done in floating point and 70 /
                // 100 gives 0.7, not 0.
                aDangan.ScrollSpeed = aDangan.ScrollSpeed * (m_SpeedDownParam / 100);
                if (aDangan.MyNumber == 0)
                {
                    aDangan.DrawStatus(true, true);

                }
            }
        }
        else
        {
            foreach (UnitDangan aDangan in m_Dangans)
            {
                // Resetting to ScrollSpeedBase rather than dividing back removes any number of
                // compounded reductions in one step.
                aDangan.ScrollSpeed = aDangan.ScrollSpeedBase;
                if (aDangan.MyNumber == 0)
                {
                    aDangan.DrawStatus(false, true);

                }
            }
        }
    }

    /// <summary>
    /// GetEffect
    /// </summary>
    /// <param name="bulletCd"></param>
    /// <param name="chargeState"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public GameObject  GetEffect(int bulletCd , UnitBase.e_KindChargeState chargeState, int type)
    {
        // Picks a DanganItem in two stages, then instantiates one size of it. In a point quest the
        // event set for the colour type is used, whatever the bullet code. Otherwise codes 1 to 6
        // use the Gain set, 7 the Bomb set, 8 Burst and 9 to 10 Care. Any other code falls back to
        // the R Gain item without looking at type. Within a set, a type outside 1 to 4 falls back
        // to Y.
        DanganItem aEffectObj = null;
        GameObject aEffect = null;
        if (SingletonMonoBehaviour<QuestMain>.Instance.isPointQuest)
        {
            switch (type)
            {
                case 1:
                    aEffectObj = m_DanganHitEventEffectObjR;
                    break;
                case 2:
                    aEffectObj = m_DanganHitEventEffectObjB;
                    break;
                case 3:
                    aEffectObj = m_DanganHitEventEffectObjG;
                    break;
                case 4:
                    aEffectObj = m_DanganHitEventEffectObjY;
                    break;
                default:
                    aEffectObj = m_DanganHitEventEffectObjY;
                    break;
            }
        }
        else
        {
            switch (bulletCd)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    switch (type)
                    {
                        case 1:
                            aEffectObj = m_DanganHitGainEffectObjR;
                            break;
                        case 2:
                            aEffectObj = m_DanganHitGainEffectObjB;
                            break;
                        case 3:
                            aEffectObj = m_DanganHitGainEffectObjG;
                            break;
                        case 4:
                            aEffectObj = m_DanganHitGainEffectObjY;
                            break;
                        default:
                            aEffectObj = m_DanganHitGainEffectObjY;
                            break;

                    }
                    break;
                case 7:
                    switch (type)
                    {
                        case 1:
                            aEffectObj = m_DanganHitBombEffectObjR;
                            break;
                        case 2:
                            aEffectObj = m_DanganHitBombEffectObjB;
                            break;
                        case 3:
                            aEffectObj = m_DanganHitBombEffectObjG;
                            break;
                        case 4:
                            aEffectObj = m_DanganHitBombEffectObjY;
                            break;
                        default:
                            aEffectObj = m_DanganHitBombEffectObjY;
                            break;

                    }
                    break;
                case 8:
                    switch (type)
                    {
                        case 1:
                            aEffectObj = m_DanganHitBurstEffectObjR;
                            break;
                        case 2:
                            aEffectObj = m_DanganHitBurstEffectObjB;
                            break;
                        case 3:
                            aEffectObj = m_DanganHitBurstEffectObjG;
                            break;
                        case 4:
                            aEffectObj = m_DanganHitBurstEffectObjY;
                            break;
                        default:
                            aEffectObj = m_DanganHitBurstEffectObjY;
                            break;

                    }
                    break;
                case 9:
                case 10:
                    switch (type)
                    {
                        case 1:
                            aEffectObj = m_DanganHitCareEffectObjR;
                            break;
                        case 2:
                            aEffectObj = m_DanganHitCareEffectObjB;
                            break;
                        case 3:
                            aEffectObj = m_DanganHitCareEffectObjG;
                            break;
                        case 4:
                            aEffectObj = m_DanganHitCareEffectObjY;
                            break;
                        default:
                            aEffectObj = m_DanganHitCareEffectObjY;
                            break;
                    }
                    break;
                default:
                    aEffectObj = m_DanganHitGainEffectObjR;
                    break;
            }
        }
        // The charge state picks the size: Low gives SMALL, Half gives HALF, Max gives MAX, and
        // any other state gives SMALL. The result is a new instance the caller must destroy.
        // Example: bulletCd 8, Max and type 2 outside a point quest yield the MAX prefab of
        // m_DanganHitBurstEffectObjB.
        switch (chargeState)
        {
            case UnitBase.e_KindChargeState.Low:
                aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.SMALL));
                break;
            case UnitBase.e_KindChargeState.Half:
                aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.HALF));
                break;
            case UnitBase.e_KindChargeState.Max:
                aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.MAX));
                break;
            default:
                aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.SMALL));
                break;
        }
        
        
        return aEffect;
    }
    /// <summary>
    /// GetEffectNext
    /// </summary>
    /// <param name="bulletCd"></param>
    /// <param name="chargeState"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public GameObject GetEffect2(int bulletCd, UnitBase.e_KindChargeState chargeState, int type)
    {
        // Only bullet codes 7, 8, 9 and 10 map to the Vanish sets (Bomb, Burst, Care). Codes 1 to
        // 6 and any other code leave aEffectObj null, so no instance is made and null is returned.
        // There is no point-quest branch here, unlike GetEffect. A type outside 1 to 4 falls back
        // to Y.
        DanganItem aEffectObj = null;
        GameObject aEffect = null;
        switch (bulletCd)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
                aEffectObj = null;
                break;
            case 7:
                switch (type)
                {
                    case 1:
                        aEffectObj = m_DanganVanishBombEffectObjR;
                        break;
                    case 2:
                        aEffectObj = m_DanganVanishBombEffectObjB;
                        break;
                    case 3:
                        aEffectObj = m_DanganVanishBombEffectObjG;
                        break;
                    case 4:
                        aEffectObj = m_DanganVanishBombEffectObjY;
                        break;
                    default:
                        aEffectObj = m_DanganVanishBombEffectObjY;
                        break;

                }
                break;
            case 8:
                switch (type)
                {
                    case 1:
                        aEffectObj = m_DanganVanishBurstEffectObjR;
                        break;
                    case 2:
                        aEffectObj = m_DanganVanishBurstEffectObjB;
                        break;
                    case 3:
                        aEffectObj = m_DanganVanishBurstEffectObjG;
                        break;
                    case 4:
                        aEffectObj = m_DanganVanishBurstEffectObjY;
                        break;
                    default:
                        aEffectObj = m_DanganVanishBurstEffectObjY;
                        break;

                }
                break;
            case 9:
            case 10:
                switch (type)
                {
                    case 1:
                        aEffectObj = m_DanganVanishCareEffectObjR;
                        break;
                    case 2:
                        aEffectObj = m_DanganVanishCareEffectObjB;
                        break;
                    case 3:
                        aEffectObj = m_DanganVanishCareEffectObjG;
                        break;
                    case 4:
                        aEffectObj = m_DanganVanishCareEffectObjY;
                        break;
                    default:
                        aEffectObj = m_DanganVanishCareEffectObjY;
                        break;
                }
                break;
            default:
                aEffectObj = null;
                break;
        }
        // This null check produces the null return that CreateHitEffect2 treats as no effect. The
        // size choice that follows matches GetEffect.
        if (aEffectObj != null)
        {
            switch (chargeState)
            {
                case UnitBase.e_KindChargeState.Low:
                    aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.SMALL));
                    break;
                case UnitBase.e_KindChargeState.Half:
                    aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.HALF));
                    break;
                case UnitBase.e_KindChargeState.Max:
                    aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.MAX));
                    break;
                default:
                    aEffect = (GameObject)Instantiate(aEffectObj.GetItem(DanganItem.DanganSize.SMALL));
                    break;
            }
        }
        
        return aEffect;
    }

    /// <summary>
    /// Modelの取得（カーゴ）
    /// </summary>
    /// <returns></returns>
    public GameObject CreateCargo()
    {
        // Each call makes a new copy of the cargo prefab, which the caller then has to destroy.
        GameObject aObj = (GameObject)Instantiate(m_CargoModel);
        return aObj;
    }

    /// <summary>
    /// Modelの取得（馬）
    /// </summary>
    /// <returns></returns>
    public GameObject CreateHorse()
    {
        // Each call makes a new copy of the horse model prefab, which the caller then has to
        // destroy.
        GameObject aObj = (GameObject)Instantiate(m_HorseModel);
        return aObj;
    }
    /// <summary>
    /// 解放
    /// </summary>
    public void Release()
    {
        // Destroys each roster entry's GameObject, from last to first; Unity carries out the
        // destruction at the end of the frame. The list itself is not cleared, so m_Dangans keeps
        // the same count of references to destroyed objects until InitUnits builds a new list.
        for (int i = m_Dangans.Count - 1; i >= 0; i--)
        {
            Destroy(m_Dangans[i].gameObject);
        }
    }

    /// <summary>
    /// Read-only access to the parent transform used for every spawned unit.
    /// </summary>
    public Transform ParentDangan
    {
        get
        {
            return m_ParentDangan;
        }
    }
    /// <summary>
    /// Returns the live roster, not a copy as GetDanganClass does. The setter replaces it
    /// wholesale, and every loop in this class then works on the new list.
    /// </summary>
    public List<UnitDangan> Dangans
    {
        get
        {
            return m_Dangans;
        }
        set
        {
            m_Dangans = value;
        }
    }
    /// <summary>
    /// Setting this after SetData and before InitUnits replaces the built data and changes which
    /// units InitUnits spawns.
    /// </summary>
    public List<DataDangan> DanganDataList
    {
        get
        {
            return m_DanganDataList;
        }
        set
        {
            m_DanganDataList = value;
        }
    }
    /// <summary>
    /// InitUnits recreates this list empty, and nothing in this class adds to it, so its contents
    /// come from callers.
    /// </summary>
    public List<UnitSpectrum> Spectrums
    {
        get
        {
            return m_Spectrums;
        }
        set
        {
            m_Spectrums = value;
        }
    }
    public GameObject DanganSoulObj
    {
        get
        {
            return m_DanganSoulObj;
        }
    }
    /// <summary>
    /// Read-only getters for the twelve charge prefabs, four colours in three sizes.
    /// </summary>
    public GameObject DanganChargeEffectObjR
    {
        get
        {
            return m_DanganChargeEffectObjR;
        }
    }
    public GameObject DanganChargeEffectObjB
    {
        get
        {
            return m_DanganChargeEffectObjB;
        }
    }
    public GameObject DanganChargeEffectObjY
    {
        get
        {
            return m_DanganChargeEffectObjY;
        }
    }
    public GameObject DanganChargeEffectObjG
    {
        get
        {
            return m_DanganChargeEffectObjG;
        }
    }
    public GameObject DanganChargeEffectObjRHalf
    {
        get
        {
            return m_DanganChargeEffectObjRHalf;
        }
    }
    public GameObject DanganChargeEffectObjBHalf
    {
        get
        {
            return m_DanganChargenEffectObjBHalf;
        }
    }
    public GameObject DanganChargeEffectObjYHalf
    {
        get
        {
            return m_DanganChargeEffectObjYHalf;
        }
    }
    public GameObject DanganChargeEffectObjGHalf
    {
        get
        {
            return m_DanganChargeEffectObjGHalf;
        }
    }
    public GameObject DanganChargeEffectObjRMax
    {
        get
        {
            return m_DanganChargeEffectObjRMax;
        }
    }
    public GameObject DanganChargeEffectObjBMax
    {
        get
        {
            return m_DanganChargeEffectObjBMax;
        }
    }
    public GameObject DanganChargeEffectObjYMax
    {
        get
        {
            return m_DanganChargeEffectObjYMax;
        }
    }
    public GameObject DanganChargeEffectObjGMax
    {
        get
        {
            return m_DanganChargeEffectObjGMax;
        }
    }
    /// <summary>
    /// Setting this true with a positive SpeedDownTime starts the countdown in Update. Setting it
    /// false stops the countdown without restoring speeds, because within this class only Update's
    /// expiry path calls ReflectionSpeedSkill(true).
    /// </summary>
    public bool FlagSpeedDownHorse
    {
        get
        {
            return m_FlagSpeedDownHorse;
        }
        set
        {
            m_FlagSpeedDownHorse = value;
        }
    }
    /// <summary>
    /// Read as a percentage at the moment ReflectionSpeedSkill(false) runs; changing it afterwards
    /// does not alter speeds that are already scaled.
    /// </summary>
    public float SpeedDownParam
    {
        get
        {
            return m_SpeedDownParam;
        }
        set
        {
            m_SpeedDownParam = value;
        }
    }

    /// <summary>
    /// Can be changed while the countdown runs, to extend or shorten it; Update works from the new
    /// value on its next frame.
    /// </summary>
    public float SpeedDownTime
    {
        get
        {
            return m_SpeedDownTime;
        }
        set
        {
            m_SpeedDownTime = value;
        }
    }
    /// <summary>
    /// Plain storage for the charge-up state; this class keeps no timer for it.
    /// </summary>
    public bool FlagChargeUpDangan
    {
        get
        {
            return m_FlagChargeUpDangan;
        }
        set
        {
            m_FlagChargeUpDangan = value;
        }
    }
    public float ChargeUpParam
    {
        get
        {
            return m_ChargeUpParam;
        }
        set
        {
            m_ChargeUpParam = value;
        }
    }
    public float ChargeUpTime
    {
        get
        {
            return m_ChargeUpTime;
        }
        set
        {
            m_ChargeUpTime = value;
        }
    }
    public GameObject StatusIcon
    {
        get
        {
            return m_StatusIcon;
        }
    }
    /// <summary>
    /// Read-only access to the DanganItem effect sets. The Flame sets are reachable only through
    /// these getters, since no method in this class reads them.
    /// </summary>
    public DanganItem DanganFlameGainEffectObjB
    {
        get
        {
            return m_DanganFlameGainEffectObjB;
        }
    }
    public DanganItem DanganFlameGainEffectObjR
    {
        get
        {
            return m_DanganFlameGainEffectObjR;
        }
    }
    public DanganItem DanganFlameGainEffectObjG
    {
        get
        {
            return m_DanganFlameGainEffectObjG;
        }
    }
    public DanganItem DanganFlameGainEffectObjY
    {
        get
        {
            return m_DanganFlameGainEffectObjY;
        }
    }

    public DanganItem DanganHitGainEffectObjB
    {
        get
        {
            return m_DanganHitGainEffectObjB;
        }
    }
    public DanganItem DanganHitGainEffectObjR
    {
        get
        {
            return m_DanganHitGainEffectObjR;
        }
    }
    public DanganItem DanganHitGainEffectObjG
    {
        get
        {
            return m_DanganHitGainEffectObjG;
        }
    }
    public DanganItem DanganHitGainEffectObjY
    {
        get
        {
            return m_DanganHitGainEffectObjY;
        }
    }
    public DanganItem DanganFlameHomingEffectObjB
    {
        get
        {
            return m_DanganFlameHomingEffectObjB;
        }
    }
    public DanganItem DanganFlameHomingEffectObjR
    {
        get
        {
            return m_DanganFlameHomingEffectObjR;
        }
    }
    public DanganItem DanganFlameHomingEffectObjG
    {
        get
        {
            return m_DanganFlameHomingEffectObjG;
        }
    }
    public DanganItem DanganFlameHomingEffectObjY
    {
        get
        {
            return m_DanganFlameHomingEffectObjY;
        }
    }
    public DanganItem DanganFlamePenetoreitoEffectObjB
    {
        get
        {
            return m_DanganFlamePenetoreitoEffectObjB;
        }
    }
    public DanganItem DanganFlamePenetoreitoEffectObjR
    {
        get
        {
            return m_DanganFlamePenetoreitoEffectObjR;
        }
    }
    public DanganItem DanganFlamePenetoreitoEffectObjG
    {
        get
        {
            return m_DanganFlamePenetoreitoEffectObjG;
        }
    }
    public DanganItem DanganFlamePenetoreitoEffectObjY
    {
        get
        {
            return m_DanganFlamePenetoreitoEffectObjY;
        }
    }
    public DanganItem DanganFlameTridentEffectObjB
    {
        get
        {
            return m_DanganFlameTridentEffectObjB;
        }
    }
    public DanganItem DanganFlameTridentEffectObjR
    {
        get
        {
            return m_DanganFlameTridentEffectObjR;
        }
    }
    public DanganItem DanganFlameTridentEffectObjG
    {
        get
        {
            return m_DanganFlameTridentEffectObjG;
        }
    }
    public DanganItem DanganFlameTridentEffectObjY
    {
        get
        {
            return m_DanganFlameTridentEffectObjY;
        }
    }
    public DanganItem DanganFlameShotgunEffectObjB
    {
        get
        {
            return m_DanganFlameShotgunEffectObjB;
        }
    }
    public DanganItem DanganFlameShotgunEffectObjR
    {
        get
        {
            return m_DanganFlameShotgunEffectObjR;
        }
    }
    public DanganItem DanganFlameShotgunEffectObjG
    {
        get
        {
            return m_DanganFlameShotgunEffectObjG;
        }
    }
    public DanganItem DanganFlameShotgunEffectObjY
    {
        get
        {
            return m_DanganFlameShotgunEffectObjY;
        }
    }
    public DanganItem DanganVanishBombEffectObjB
    {
        get
        {
            return m_DanganVanishBombEffectObjB;
        }
    }
    public DanganItem DanganVanishBombEffectObjR
    {
        get
        {
            return m_DanganVanishBombEffectObjR;
        }
    }
    public DanganItem DanganVanishBombEffectObjG
    {
        get
        {
            return m_DanganVanishBombEffectObjG;
        }
    }
    public DanganItem DanganVanishBombEffectObjY
    {
        get
        {
            return m_DanganVanishBombEffectObjY;
        }
    }
    public DanganItem DanganHitBombEffectObjB
    {
        get
        {
            return m_DanganHitBombEffectObjB;
        }
    }
    public DanganItem DanganHitBombEffectObjR
    {
        get
        {
            return m_DanganHitBombEffectObjR;
        }
    }
    public DanganItem DanganHitBombEffectObjG
    {
        get
        {
            return m_DanganHitBombEffectObjG;
        }
    }
    public DanganItem DanganHitBombEffectObjY
    {
        get
        {
            return m_DanganHitBombEffectObjY;
        }
    }
    public DanganItem DanganFlameBurstEffectObjB
    {
        get
        {
            return m_DanganFlameBurstEffectObjB;
        }
    }
    public DanganItem DanganFlameBurstEffectObjR
    {
        get
        {
            return m_DanganFlameBurstEffectObjR;
        }
    }
    public DanganItem DanganFlameBurstEffectObjG
    {
        get
        {
            return m_DanganFlameBurstEffectObjG;
        }
    }
    public DanganItem DanganFlameBurstEffectObjY
    {
        get
        {
            return m_DanganFlameBurstEffectObjY;
        }
    }
    public DanganItem DanganVanishBurstEffectObjB
    {
        get
        {
            return m_DanganVanishBurstEffectObjB;
        }
    }
    public DanganItem DanganVanishBurstEffectObjR
    {
        get
        {
            return m_DanganVanishBurstEffectObjR;
        }
    }
    public DanganItem DanganVanishBurstEffectObjG
    {
        get
        {
            return m_DanganVanishBurstEffectObjG;
        }
    }
    public DanganItem DanganVanishBurstEffectObjY
    {
        get
        {
            return m_DanganVanishBurstEffectObjY;
        }
    }
    public DanganItem DanganHitBurstEffectObjB
    {
        get
        {
            return m_DanganHitBurstEffectObjB;
        }
    }
    public DanganItem DanganHitBurstEffectObjR
    {
        get
        {
            return m_DanganHitBurstEffectObjR;
        }
    }
    public DanganItem DanganHitBurstEffectObjG
    {
        get
        {
            return m_DanganHitBurstEffectObjG;
        }
    }
    public DanganItem DanganHitBurstEffectObjY
    {
        get
        {
            return m_DanganHitBurstEffectObjY;
        }
    }
    public DanganItem DanganFlameCareEffectObjB
    {
        get
        {
            return m_DanganFlameCareEffectObjB;
        }
    }
    public DanganItem DanganFlameCareEffectObjR
    {
        get
        {
            return m_DanganFlameCareEffectObjR;
        }
    }
    public DanganItem DanganFlameCareEffectObjG
    {
        get
        {
            return m_DanganFlameCareEffectObjG;
        }
    }
    public DanganItem DanganFlameCareEffectObjY
    {
        get
        {
            return m_DanganFlameCareEffectObjY;
        }
    }
    public DanganItem DanganVanishCareEffectObjB
    {
        get
        {
            return m_DanganVanishCareEffectObjB;
        }
    }
    public DanganItem DanganVanishCareEffectObjR
    {
        get
        {
            return m_DanganVanishCareEffectObjR;
        }
    }
    public DanganItem DanganVanishCareEffectObjG
    {
        get
        {
            return m_DanganVanishCareEffectObjG;
        }
    }
    public DanganItem DanganVanishCareEffectObjY
    {
        get
        {
            return m_DanganVanishCareEffectObjY;
        }
    }
    public DanganItem DanganHitCareEffectObjB
    {
        get
        {
            return m_DanganHitCareEffectObjB;
        }
    }
    public DanganItem DanganHitCareEffectObjR
    {
        get
        {
            return m_DanganHitCareEffectObjR;
        }
    }
    public DanganItem DanganHitCareEffectObjG
    {
        get
        {
            return m_DanganHitCareEffectObjG;
        }
    }
    public DanganItem DanganHitCareEffectObjY
    {
        get
        {
            return m_DanganHitCareEffectObjY;
        }
    }
    public DanganItem DanganHitEventEffectObjB
    {
        get
        {
            return m_DanganHitEventEffectObjB;
        }
    }
    public DanganItem DanganHitEventEffectObjR
    {
        get
        {
            return m_DanganHitEventEffectObjR;
        }
    }
    public DanganItem DanganHitEventEffectObjG
    {
        get
        {
            return m_DanganHitEventEffectObjG;
        }
    }
    public DanganItem DanganHitEventEffectObjY
    {
        get
        {
            return m_DanganHitEventEffectObjY;
        }
    }
    /// <summary>
    /// These four getters return the event fields that carry the Max suffix, under names without
    /// it.
    /// </summary>
    public DanganItem DanganEffectObjEventR
    {
        get
        {
            return m_DanganEffectObjEventRMax;
        }
    }
    public DanganItem DanganEffectObjEventB
    {
        get
        {
            return m_DanganEffectObjEventBMax;
        }
    }
    public DanganItem DanganEffectObjEventY
    {
        get
        {
            return m_DanganEffectObjEventYMax;
        }
    }
    public DanganItem DanganEffectObjEventG
    {
        get
        {
            return m_DanganEffectObjEventGMax;
        }
    }

    /// <summary>
    /// Read-only access to the shield prefab; this class does not instantiate it.
    /// </summary>
    public GameObject ShieldDangan
    {
        get
        {
            return m_ShieldDangan;
        }
    }
}
