/*
 * Builds and animates a rotating stage. Init creates the ground and object models from
 * QuestResourceManager under m_ParentStage and puts them on the StageCamera layer. It then
 * collects their children sorted by name and gathers the "magma (Instance)" materials for texture
 * scrolling. While m_FlagRotate is on, Update turns the stage about X at a rate scaled by the
 * quest speed mode and the stage speed. Every 45 degrees, one ground/object pair turns 135 degrees
 * and the active index moves on through 0, 1, 2. Release stops the motion and destroys the
 * segments.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    // Grounds
    private List<GameObject> m_Grounds;

    // Objects
    private List<GameObject> m_Objects;

    // BackGround
    [SerializeField]
    private MeshRenderer m_Background;


    // Animation
    [SerializeField]
    private List<Material> m_AnimMatStage;
    [SerializeField]
    private List<Material> m_AnimMatObj;

    [SerializeField]
    private Transform m_ParentStage;

    // Stage
    private int m_ActiveNum;

    /// <summary>
    /// Degrees turned since the last segment turn; it counts down toward -45.
    /// </summary>
    private float m_Rotate;
    private float m_AnimScrollX;
    private float m_AnimScrollY;

    private bool m_FlagRotate = true;

    /// <summary>
    /// The asset name parameters are not read; the models and texture come from
    /// QuestResourceManager with index 0 and an empty name.
    /// </summary>
    public void Init(string stageAsset, string objAsset, string bgAsset)
    {
        transform.eulerAngles = new Vector3(0f, 0f, 0f);

        m_Grounds = new List<GameObject>();
        m_Objects = new List<GameObject>();

        // Starts at one frame-free step of the rate rather than zero. With speed param 1 and stage
        // speed 1 it starts at -0.75.
        m_Rotate = -0.75f * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode) * SingletonMonoBehaviour<QuestMain>.Instance.m_StageSpeed;
        m_AnimScrollX = 0f;
        m_AnimScrollY = 0f;

        // 資源からモデルとってくる。
        GameObject stageObj = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.StageModel, 0, string.Empty);
        GameObject stageObjObj = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetInstanceObj(QuestResourceManager.eKindQuestResource.StageObjModel, 0, string.Empty);

        stageObj.name = "stage";
        stageObj.transform.parent = m_ParentStage;
        stageObj.transform.localPosition = Vector3.zero;
        stageObj.layer = LayerMask.NameToLayer("StageCamera");
        QuestUtil.ChangeLayer(stageObj.transform, "StageCamera");

        stageObjObj.name = "stageobj";
        stageObjObj.transform.parent = m_ParentStage;
        stageObjObj.transform.localPosition = Vector3.zero;
        stageObjObj.layer = LayerMask.NameToLayer("StageCamera");
        QuestUtil.ChangeLayer(stageObjObj.transform, "StageCamera");

        m_Background.material.mainTexture = SingletonMonoBehaviour<QuestResourceManager>.Instance.GetTexture(QuestResourceManager.eKindQuestResource.StageBgTex, 0, string.Empty);

        for (int a = 0; a < stageObj.transform.childCount; a++)
        {
            GameObject chidlObj = stageObj.transform.GetChild(a).gameObject;
            m_Grounds.Add(chidlObj);
        }
        for (int a = 0; a < stageObjObj.transform.childCount; a++)
        {
            GameObject chidlObj = stageObjObj.transform.GetChild(a).gameObject;
            m_Objects.Add(chidlObj);
            // Each object child gets a UtilCombineMesh and StartCombineSkinMesh is called on it
            // before sorting.
            UtilCombineMesh dynamicBatch = chidlObj.gameObject.AddComponent<UtilCombineMesh>();
            dynamicBatch.StartCombineSkinMesh();

        }

        // Sorting by name fixes the order in which ScrollStage turns the segments, whatever order
        // the hierarchy returned.
        m_Grounds.Sort((GameObject a, GameObject b) => { return (a.name.CompareTo(b.name)); });
        m_Objects.Sort((GameObject a, GameObject b) => { return (a.name.CompareTo(b.name)); });

        m_ParentStage.eulerAngles = new Vector3(-15f, 0f, 0f);
        SingletonMonoBehaviour<QuestMain>.Instance.ParentStage.localPosition = new Vector3(0f, 0f, 50f);

        InitAnimationMaterial();

    }

    /// <summary>
    /// Reading .materials gives per-renderer instances whose names end in " (Instance)", which is
    /// why that suffix is matched. Ground children are checked only at the first level and only for
    /// MeshRenderer. Objects are searched recursively by GetMatObj for SkinnedMeshRenderer.
    /// </summary>
    public void InitAnimationMaterial()
    {
        m_AnimMatStage = new List<Material>();

        foreach (GameObject stageObj in m_Grounds)
        {
            MeshRenderer meshRenderer = stageObj.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                Material[] stateMat = meshRenderer.materials;
                foreach (Material m in stateMat)
                {
                    if (m.name == "magma (Instance)")
                    {
                        m_AnimMatStage.Add(m);
                    }
                }
            }
        }

        m_AnimMatObj = new List<Material>();

        foreach (GameObject obj in m_Objects)
        {
            GetMatObj(obj.transform, "magma (Instance)");
        }
    }

    void Update()
    {
        if (m_FlagRotate)
        {
            ScrollStage();
            AnimMat();
        }
    }

    /// <summary>
    /// ScrollStage and transform.Rotate use the same per-frame amount, so m_Rotate tracks the real
    /// turn. With both speed factors at 1 and deltaTime 0.02, each frame adds -0.015 degrees, so a
    /// segment turns about every 3000 frames.
    /// </summary>
    private void ScrollStage()
    {
        m_Rotate += -0.75f * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode) * SingletonMonoBehaviour<QuestMain>.Instance.m_StageSpeed;

        if (m_Rotate <= -45f)
        {
            // Grounds turn about their local Z and objects about their local X, each by 135
            // degrees.
            m_Grounds[m_ActiveNum].transform.Rotate(0f, 0f, 135f);
            m_Objects[m_ActiveNum].transform.Rotate(135f, 0f, 0f);
            // The index wraps after 2, so both lists must hold at least three children.
            if (m_ActiveNum < 2)
            {
                m_ActiveNum++;
            }
            else
            {
                m_ActiveNum = 0;
            }
            // Reset to zero rather than adding 45, so any overshoot past -45 is dropped.
            m_Rotate = 0f;
        }

        transform.Rotate(-0.75f * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode) * SingletonMonoBehaviour<QuestMain>.Instance.m_StageSpeed, 0f, 0f);
    }

    /// <summary>
    /// The scroll uses only the speed-mode factor, not m_StageSpeed. Stage materials scroll in X
    /// and object materials in Y, and the offsets grow without bound.
    /// </summary>
    private void AnimMat()
    {
        m_AnimScrollX += -0.15f * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
        m_AnimScrollY += 0.2f * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);

        foreach (Material mat in m_AnimMatStage)
        {
            mat.SetTextureOffset("_MainTex", new Vector2(m_AnimScrollX, 0f));
        }

        foreach (Material mat in m_AnimMatObj)
        {
            mat.SetTextureOffset("_MainTex", new Vector2(0f, m_AnimScrollY));
        }
    }

    public void ChangeRotateFlag(bool flag)
    {
        m_FlagRotate = flag;
    }

    /// <summary>
    /// Depth-first walk over all descendants of tr, adding every matching material on
    /// SkinnedMeshRenderers to m_AnimMatObj; materials are appended, not cleared.
    /// </summary>
    public void GetMatObj(Transform tr, string name)
    {
        foreach (Transform chtr in tr)
        {
            SkinnedMeshRenderer meshRenderer = chtr.GetComponent<SkinnedMeshRenderer>();
            if (meshRenderer != null)
            {
                Material[] stateMat = meshRenderer.materials;
                foreach (Material m in stateMat)
                {
                    if (m.name == name)
                    {
                        m_AnimMatObj.Add(m);
                    }
                }
            }
            GetMatObj(chtr, name);
        }
    }

    /// <summary>
    /// 背景のカラー変更
    /// </summary>
    public void ChangeColorBackGround(Color color)
    {
        m_Background.material.color = color;
    }

    /// <summary>
    /// Stops Update first, then destroys every segment in reverse order. The lists still hold the
    /// destroyed references afterwards.
    /// </summary>
    public void Release()
    {
        m_FlagRotate = false;
        for (int i = m_Grounds.Count - 1; i >= 0; i--)
        {
            Destroy(m_Grounds[i]);
        }
        for (int i = m_Objects.Count - 1; i >= 0; i--)
        {
            Destroy(m_Objects[i]);
        }

        // Release Texture
        m_Background.material.mainTexture = null;
    }

    public List<GameObject> Grounds
    {
        get
        {
            return m_Grounds;
        }
        set
        {
            m_Grounds = value;
        }
    }

    public List<GameObject> Objects
    {
        get
        {
            return m_Objects;
        }
        set
        {
            m_Objects = value;
        }
    }
}
