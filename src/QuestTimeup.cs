/*
 * Runs the quest time-up effect. StartTimeUpEffect plays the time-up sound, shows the effect
 * parent, stops quest speed and disables unit spectrums, then arms two flags. On the next Update,
 * the effect prefab is instantiated once under that parent and EndEffect is started. After 3.5
 * seconds, EndEffect stops the BGM in a raid boss battle, or otherwise hands control back through
 * QuestMain.EndTimeUpEffect. CloseEffect destroys the spawned instance and hides this object.
 */
using UnityEngine;
using System.Collections;

public class QuestTimeup : MonoBehaviour
{
    // ----------------------------------------
    #region SerializeField
    [SerializeField]
    private GameObject m_Background = null;
    [SerializeField]
    private GameObject m_EffectA = null;
    private GameObject m_EffectAInstance = null;

    [SerializeField]
    private Transform m_EffectParent = null;
    #endregion
    // ----------------------------------------
    #region PrivateValues
    private bool m_EffectAFlag = false;
    private bool m_IsEffectA = false;
    private float m_CntEffectA = 0.0f;
    #endregion
    // ----------------------------------------
    #region PublicMethod
    public void StartTimeUpEffect()
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.Quest_questtimeup, 0.0f, 0.0f);
        m_EffectParent.gameObject.SetActive(true);
        SingletonMonoBehaviour<QuestMain>.Instance.ChangeSpeed(QuestConstants.eKindSpeed.Stop);
        SingletonMonoBehaviour<UnitManager>.Instance.DisableSpectrums();
        m_CntEffectA = 0.0f;
        m_EffectAFlag = true;
        // Clearing m_IsEffectA lets Update spawn a fresh instance even if an earlier call already
        // spawned one.
        m_IsEffectA = false;
        if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
        {
            SingletonMonoBehaviour<QuestEnvironment>.Instance.Disable2DCamera();//2Dカメラオフ
            // Raid battles also start the total-damage result display, passing the score's attack
            // damage and QuestMain.EndLoseEffect as its callback.
            SingletonMonoBehaviour<QuestMain>.Instance.m_QuestResultTotalDamage.StartResultTotalDamage(SingletonMonoBehaviour<QuestMain>.Instance.QuestScoreDataClass.attack_damage, SingletonMonoBehaviour<QuestMain>.Instance.EndLoseEffect, 0.5f);
        }
    }
    #endregion
    // ----------------------------------------
    #region Quest
    void Update()
    {

        if (m_EffectAFlag == true)
        {
            // This guard makes the instantiation and the coroutine start happen only on the first
            // frame after StartTimeUpEffect.
            if (m_IsEffectA == false)
            {
                m_IsEffectA = true;
                m_EffectAInstance = Instantiate(m_EffectA) as GameObject;

                m_EffectAInstance.transform.parent = m_EffectParent;
                m_EffectAInstance.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
                // The local position is set last, so the effect ends up at the parent's origin.
                m_EffectAInstance.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                m_EffectAInstance.transform.localScale = Vector3.one;
                m_EffectAInstance.layer = LayerMask.NameToLayer("Convert3DCamera");
                QuestUtil.ChangeLayer(m_EffectAInstance.transform, "Convert3DCamera");
                StartCoroutine(EndEffect());
            }
            m_CntEffectA += TimeManager.deltaTime;
        }
    }

    private void StartZoom()
    {

    }

    private IEnumerator EndEffect()
    {
        yield return new WaitForSeconds(3.5f);

        // レイドの場合はクエに戻らない
        if (SingletonMonoBehaviour<QuestMain>.Instance.isRaidBossBattle)
        {
            OokamiSoundManager.StopBGM(0.5f);
            // The raid flow ends here, and the result display started in StartTimeUpEffect carries
            // on in place of EndTimeUpEffect.
            yield break;
        }

        SingletonMonoBehaviour<QuestMain>.Instance.EndTimeUpEffect();
    }

    public void CloseEffect()
    {
        Destroy(m_EffectAInstance);
        // Deactivating this object also halts Update and any EndEffect coroutine still waiting.
        gameObject.SetActive(false);
    }
    #endregion
}
