/*
 * Loads and holds the textures for a raid boss discovery effect and manages its sounds. Init
 * releases any held resources and reads the raid boss id from EffectManager's mainMatData, which
 * must be a QuestResultData. It then starts three independent loads (body, glow and text), and
 * each load applies the first texture of its first result to its renderers when its callback runs.
 * PlaySe and PlaySeSecond start the discovery sounds. StopSe stops the tracked sound, clears
 * sounds and restores the my-page BGM. Held resources are released again on the next Init and on
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscoveryBossData : MonoBehaviour
{
    [SerializeField]
    Renderer[] m_BossRenderer;

    [SerializeField]
    Renderer m_BossGlowRenderer;

    [SerializeField]
    Renderer[] m_BossText;

    /// <summary> SE再生ハンドル </summary>
    private HANDLE seHandle;

    private ResourceObj m_resObj = null;

    private ResourceObj m_resGlowObj = null;

    private ResourceObj m_resTextObj = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        ResourceRelease();

        // BGMをStopしているけど、大元のRaidBossOpenCutSceneで
        // 演出開始時にとめているのでここではいります
        OokamiSoundManager.StopBGM(0f);

        object mainYarn = SingletonMonoBehaviour<EffectManager>.Instance.mainMatData;

        int raidBossID = 0;

        // If mainMatData is not a QuestResultData, this cast throws InvalidCastException; a null
        // value casts to null, and the next line then throws.
        QuestResultData q = (QuestResultData)mainYarn;
        raidBossID = q.m_raidBossId;

        List<ResourceRequestData> reqList = new List<ResourceRequestData>();
        // Example: id 12 gives "raid_boss_12". The glow and text requests below follow the same
        // pattern, each with its own prefix.
        string bossStr = "raid_boss_" + raidBossID.ToString();
        {
            reqList.Add(ResourceDetail.MakeRaidBossRequestData((uint)raidBossID, bossStr));
            ResourceDetail.Load(reqList, delegate(List<ResourceObj> resList)
            {
                // An empty result leaves m_resObj null and the renderers untouched.
                if (resList.Count == 0)
                {
                    return;
                }

                // Keeping the result lets ResourceRelease free it on the next Init or on destroy.
                m_resObj = resList[0];
                for (int i = 0; i < m_BossRenderer.Length; i++)
                {
                    // Every body renderer gets the same texture; "as" yields null if the resource
                    // is not a Texture2D.
                    m_BossRenderer[i].material.mainTexture = m_resObj.GetRes(0) as Texture2D;
                }
            });
        }

        List<ResourceRequestData> reqGlowList = new List<ResourceRequestData>();
        string bossGlowStr = "raid_boss_glow_" + raidBossID.ToString();
        {
            reqGlowList.Add(ResourceDetail.MakeRaidBossGlowRequestData((uint)raidBossID, bossGlowStr));
            ResourceDetail.Load(reqGlowList, delegate(List<ResourceObj> resList)
            {
                if (resList.Count == 0)
                {
                    return;
                }

                m_resGlowObj = resList[0];
                m_BossGlowRenderer.material.mainTexture = m_resGlowObj.GetRes(0) as Texture2D;
            });
        }

        List<ResourceRequestData> reqTextList = new List<ResourceRequestData>();
        string bossTextStr = "raid_boss_text_" + raidBossID.ToString();
        {
            reqTextList.Add(ResourceDetail.MakeRaidBossTextRequestData((uint)raidBossID, bossTextStr));
            ResourceDetail.Load(reqTextList, delegate(List<ResourceObj> resList)
            {
                if (resList.Count == 0)
                {
                    return;
                }

                m_resTextObj = resList[0];
                for (int i = 0; i < m_BossText.Length; i++)
                {
                    m_BossText[i].material.mainTexture = m_resTextObj.GetRes(0) as Texture2D;
                }
            });
        }
    }
    /// <summary>
	/// 発見時演出専用開始時に呼ばれるSE
	/// </summary>
	public void PlaySe()
    {
        OokamiSoundManager.StopBGM(0f);
        // The handle is kept so StopSe can stop this specific sound with a fade.
        seHandle = OokamiSoundManager.PlaySe(eSeId.MyPage_raidDiscovery, 0f, 0f, false);
    }

    public void PlaySeSecond()
    {
        // No handle is kept for this one-shot sound.
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_raidDiscovery_Last, 0, 0f);
    }
    /// <summary>
	/// 演出終了時のSE停止
	/// </summary>
	public void StopSe()
    {
        // こちらで再生しているサウンドをとめる
        if ((uint)seHandle != HANDLE.NULL)
        {
            // After the fade-out stop, the handle is reset, so a repeated StopSe call skips this
            // step.
            OokamiSoundManager.StopSe(seHandle, 0.5f, true);
            seHandle = (HANDLE)HANDLE.NULL;
        }

        // かけてある音をとめる
        OokamiSoundManager.AllRemoveSe();

        // 他にかけているSEがなかったら、BGMをかけなおす
        if (OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm)
        {
            // BGM is started only when the my-page BGM is not already the current one, which
            // avoids restarting it.
            OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm, 0f, 0f);
        }
    }


    //==================================================
    //								private関数
    //==================================================
    /// <summary>
    /// リソースの解放.
    /// </summary>
    private void ResourceRelease()
    {
        // Each slot is released and then nulled, so repeated calls (Init followed later by
        // OnDestroy) release each resource once.
        if (m_resObj != null)
        {
            m_resObj.Release();
            m_resObj = null;
        }

        if (m_resGlowObj != null)
        {
            m_resGlowObj.Release();
            m_resGlowObj = null;
        }

        if (m_resTextObj != null)
        {
            m_resTextObj.Release();
            m_resTextObj = null;
        }
    }

    //===========================================
    // MonoBehaviour
    //===========================================
    void OnDestroy()
    {
        ResourceRelease();
    }
}
