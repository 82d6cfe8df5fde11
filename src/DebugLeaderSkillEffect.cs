/*
 * Debug viewer for leader skill effects. It loads the leaderSkill master data, lets the user pick
 * an asset name from a popup list, and on Play loads that asset bundle and instantiates its main
 * prefab at the origin. A dedicated camera renders only layer 16 on top of other cameras. Each new
 * effect replaces the previous one, and m_isPlaying blocks overlapping loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugLeaderSkillEffect : MonoBehaviour 
{
	[SerializeField]UILabel m_lblSelectButton = null;

	bool m_isPlaying = false;
    int m_nSelectIdx = 0;

	GameObject m_Camera = null;

	GameObject m_objSkillEffect = null;
    ResourceObj m_SkillResource = null;

	MasterLeaderSkill.MasterLeaderSkillData[] m_Datas = null;

	// Use this for initialization
	void Start () 
	{
		OnInit();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnDestroy()
	{
		Release();
		// The camera is a separate GameObject made in OnInit, so it has to be destroyed on its
		// own.
		Destroy(m_Camera);
	}

	void Release()
	{
		// Frees the current effect instance and its resource. It is called before each new
		// resource is stored and again on destroy.
		if(m_objSkillEffect != null){
			Destroy(m_objSkillEffect);
			m_objSkillEffect = null;
		}

		if(m_SkillResource != null){
			m_SkillResource.Release();
			m_SkillResource = null;
		}
	}

	void OnInit()
	{
		m_Camera = new GameObject();
		m_Camera.name = "debug_leader_skill_camera";
		Camera cam = m_Camera.AddComponent<Camera>();
		cam.rect = new Rect(0,0,1,1);
		cam.backgroundColor = Color.blue;
		cam.transform.SetPosZ(-10);
        // Renders only layer 16, and clearing depth alone lays the effect over whatever earlier
        // cameras drew.
        cam.cullingMask = (1 << 16);
		cam.clearFlags = CameraClearFlags.Depth;

        // MasterDataの設定
        MasterBase<MasterLeaderSkill, MasterLeaderSkill.MasterLeaderSkillData>.Create("leaderSkill", false);

        m_Datas = MasterLeaderSkill.ToArray();

        // OnSelect indexes m_Datas, so at least one leader skill entry has to exist.
        OnSelect(0);
	}

	public void OnSelectSkill()
	{
        List<string> list = new List<string>();
        for (int i = 0; i < m_Datas.Length; ++i)
        {
            list.Add(m_Datas[i].aseet_name);
        }

		SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
			"スキルアセット", string.Empty, list.ToArray(),
			delegate ( int idx, string result ) {
			// The popup's chosen index becomes the current selection and button label.
			OnSelect( idx );
			return true;
		}, m_nSelectIdx, -1, false);
	}

	IEnumerator OnPlay()
	{
		m_isPlaying = true;
		var data = m_Datas[m_nSelectIdx];

		// Cleared inside the load callback. The loop below polls it once per frame, which keeps
		// m_isPlaying true until loading finishes.
		bool isWait = true;
		// アセットバンドルのロード
        var requests = new List<ResourceRequestData>();
        ResourceModel.SetResourceRequest(ref requests, (int)ResourceManager.eSubGroupId.QuestSkillEffect, 100, data.aseet_name);

        ResourceModel.Load(requests,
			delegate (List<ResourceObj> res_list) 
			{
				isWait = false;

                ResourceObj _resource = res_list[0];
                // On a load error the failed resource is released, and the effect already on
                // screen stays.
                if (_resource.IsError())
                {
                    _resource.Release();
                    return;
                }
                
                // The old effect and resource are released only after a good load, just before the
                // new resource takes their place.
                Release();
                m_SkillResource = _resource;

				AssetBundle bundle = m_SkillResource.GetAssetBundle(0);
				// バンドルからプレハブを取り出しする
				GameObject effect = (GameObject)bundle.mainAsset;

				// 取り出したプレハブを実体化する
                m_objSkillEffect = Instantiate(effect) as GameObject;
				// 座標０にしちゃう
				m_objSkillEffect.transform.SetPos(Vector3.zero);
				m_objSkillEffect.transform.SetScale(Vector3.one);
				// The prefab is laid flat at unit scale by a 90-degree turn around X.
				m_objSkillEffect.transform.SetRotX(90);
			}
		);

		while(isWait){
			yield return null;
		}
		m_isPlaying = false;
	}

	public void OnClickClose()
	{
		Destroy(this.gameObject);
	}

	void OnSelect(int idx)
	{
		var data = m_Datas[idx];

		m_lblSelectButton.text = data.aseet_name;
		m_nSelectIdx = idx;
	}

	public void OnClickPlay()
	{
		// Ignores Play while an earlier load is still pending.
		if(!m_isPlaying){
			StartCoroutine(OnPlay());
		}
	}
}
