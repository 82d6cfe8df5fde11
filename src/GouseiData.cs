/*
 * Sets up the unit synthesis or evolution effect. Init reads the main item from
 * EffectManager.mainMatData and picks its icon type and resource by exact runtime type. It then
 * either loads a texture (when isEnhancement is set) or sets the main icons directly. Next it
 * fills material slots from the plan's needs and from subMatDataList, hides the unused slots, and
 * shows the one result pattern chosen by EffectManager.probability. A loaded resource is held in
 * m_resObj until the next Init or until destruction. StopSe and PlayResulteSE handle the sound at
 * the end.
 */
using UnityEngine;
using System.Collections.Generic;

// ユニット合成演出
public class GouseiData : MonoBehaviour 
{
	/// <summary>
	/// These icons show the main item when isEnhancement is false.
	/// </summary>
	[SerializeField]
	private LoadIcon[] m_MainIcon = new LoadIcon[] { };

	// インゲームからドロッププレゼントを紹介する
	[SerializeField]
	private UITexture[] m_MainIcon2 = new UITexture[] { };


	/// <summary>
	/// Material slots. The plan's needs and the sub-material list are both written from index 0,
	/// and icnt counts the slots used.
	/// </summary>
	[SerializeField]
	private LoadIcon[] m_Icon = new LoadIcon[]  { };

	/// <summary>
	/// Result objects indexed by EffectManager.probability - 1.
	/// </summary>
	[SerializeField]
	private GameObject[] m_ResPattern; //演出結果のオブジェクト

	//SEハンドル
	private HANDLE seHandle;

	//進化か否か
	public bool isEnhancement = false;

	//リソースオブジェ
	private ResourceObj m_resObj;
	/// <summary>ローカル参照リソースを解放</summary>
	private void ResourceRelease()
	{

		if (m_resObj != null)
		{
			// The reference is cleared after release, so calling this again does nothing.
			m_resObj.Release();
			m_resObj = null;
		}

	}
	/// <summary>ローカル参照リソース解放のオーバーライド</summary>
	private void OnDestroy()
	{

		ResourceRelease();
	}




	public void Init()
	{
		// Any texture from a previous Init is released before a new load can replace it.
		ResourceRelease();

		//BGMをストップ
		OokamiSoundManager.StopBGM(0);

		//SE再生
		seHandle = OokamiSoundManager.PlaySe(eSeId.MyPage_Unit_Garden_Direct, 0, 0, false);


		object baseParam = SingletonMonoBehaviour<EffectManager>.Instance.mainMatData;

		// With these defaults (slotCd -1, rarity 0), the plain icon overload is chosen unless the
		// main item is UserCoreData.
		int iconType = 0;
		int resourceId = 0;
		string atlasName = string.Empty;
		string spriteName = string.Empty;
		int icnt = 0;
		int slotCd = -1;
		int rarity = 0;
		// Types are compared exactly, so subclasses match no branch. mainMatData must be non-null,
		// since GetType on null throws.
		if (baseParam.GetType() == typeof( UserUnitListData ) )
		{
			
			UserUnitListData data = (UserUnitListData)baseParam;
			iconType = 1;
			resourceId = data.UnitId;
			atlasName = data.MasterData.atlas_name;
			spriteName = data.MasterData.sprite_name;
		}
		else if(baseParam.GetType() == typeof(UserCreatePlanData) )
		{
			UserCreatePlanData data = (UserCreatePlanData)baseParam;
			iconType = data.m_Mastar.create_type;
			resourceId = data.m_Mastar.create_id;
			atlasName = data.m_Mastar.atlas_name;
			spriteName = data.m_Mastar.sprite_name;
			//必要素材も出す
			for(int i=0;i<data.m_Mastar.needMaterial.Count;i++ )
			{
				// m_Icon needs at least as many slots as the plan has required materials.
				m_Icon[i].gameObject.SetActive(true);
				m_Icon[i].SetIconSprite(3,data.m_Mastar.needMaterial[i].mst_id,0);
				icnt++;
			}

		}
		else if (baseParam.GetType() == typeof(UserCoreData))
		{
			//コア進化
			UserCoreData data = (UserCoreData)baseParam;
			iconType = 16;
			resourceId = data.MasterData.resource_id;
			atlasName = data.MasterData.atlas_name;
			spriteName = data.GetIconSpriteName();
			// A core's slot code is normally 0 or more, which sends the icons below to the
			// core-frame path.
			slotCd = data.SlotCd;
			rarity = data.MasterData.rarity;
		}

		//インゲームからドロッププレゼントを取得した場合の進化
		if(isEnhancement)
		{
			// The resource name is "unit_" followed by the id; an id of 123 gives "unit_123".
			string resName = "unit_" + resourceId.ToString();
			List<ResourceRequestData> resourceList = new List<ResourceRequestData>();
			ResourceDetail.SetResourceRequest( ref resourceList, iconType, (uint)resourceId, resName, 0 );
			//リソースマネージャーにロード処理を依頼
			ResourceDetail.Load( resourceList, ( List<ResourceObj> resList ) =>
			{
				// An empty result leaves the textures unchanged and m_resObj null.
				if( resList.Count == 0 )
				{
					return;
				}

				m_resObj = resList[0];

				for(int i = 0;i < m_MainIcon2.Length; i++)
				{
					// Every texture gets the first loaded asset. The as-cast gives null if that
					// asset is not a Texture2D.
					m_MainIcon2[i].mainTexture = m_resObj.GetRes(0) as Texture2D;
				}

				
			});
		}
		else
		{
			//通常進化
			for (int i = 0; i < m_MainIcon.Length; i++)
			{
				// Only an item with slotCd and rarity both 0 or more uses the atlas and sprite
				// overload plus the core frame.
				if (rarity >= 0 && slotCd >= 0)
				{
					m_MainIcon[i].SetIconSprite( iconType, (uint)resourceId, atlasName, spriteName, 0 ,0 ) ;
					m_MainIcon[i].ChangeCoreFrame( slotCd, rarity );
				}
				else
				{
					m_MainIcon[i].SetIconSprite( iconType, (long)(uint)resourceId, 0 );
				}
				
			}
		}

		//複数のアイテムの派生を作る場合はここで設定
		List<object> dataList = SingletonMonoBehaviour<EffectManager>.Instance.subMatDataList;
		if (dataList != null)
		{
			for (int i = 0; i < dataList.Count; i++)
			{
				//ユニット合成
				if (dataList[i].GetType() == typeof(UserUnitListData))
				{
					UserUnitListData data = (UserUnitListData)dataList[i];
					m_Icon[i].SetIconSprite( 1, (long)data.UnitId, 0 );

				}
				//食事
				else if (dataList[i].GetType() == typeof(UserFoodData))
				{
					UserFoodData data = (UserFoodData)dataList[i];
					m_Icon[i].SetIconSprite( 2, (long)data.MstFoodId, 0 );
				}
				//進化素材
				else if(dataList[i].GetType() == typeof(UserMaterialData))
				{
					UserMaterialData data = (UserMaterialData)dataList[i];
					m_Icon[i].SetIconSprite( 3, (long)data.m_Mastar.mst_id, 0 );
				}
				//魔方陣進化
				else
				{
					// Any type not matched above is cast to UserItemData, and that cast throws for
					// any other type.
					UserItemData data = (UserItemData)dataList[i];
					m_Icon[i].SetIconSprite( 4, (long)data.m_ItemId, 0 );
				}
				m_Icon[i].gameObject.SetActive(true);
				icnt++;
			}
		}
		
		// Slots from icnt upward are hidden. For example, two materials leave m_Icon[0] and
		// m_Icon[1] visible.
		for (int i = icnt; i < m_Icon.Length; i++)
		{
			m_Icon[i].gameObject.SetActive(false);
		}

		//合成結果
		if(SingletonMonoBehaviour<EffectManager>.Instance.probability > 0)
		{
			for(int i = 0; i < m_ResPattern.Length; i++)
			{
				// probability is 1-based: a value of 2 shows only m_ResPattern[1]. A value above
				// the array length hides every pattern.
				if( i == SingletonMonoBehaviour<EffectManager>.Instance.probability -1)
				{
					m_ResPattern[i].SetActive(true);
				}
				else
				{
					m_ResPattern[i].SetActive(false);
				}
				
			}
		}
		else
		{
			for(int i = 0; i < m_ResPattern.Length; i++)
			{
				m_ResPattern[i].SetActive(false);
			}
		}
	}
	
	/// <summary>SEを止める</summary>
	public void StopSe()
	{
		//SEハンドルを止める
		if (seHandle != HANDLE.NULL)
		{
			OokamiSoundManager.StopSe(seHandle, 0.5f, true);
			seHandle = HANDLE.NULL;
		}

		// The page BGM is started only when it is not already playing, so a running track is not
		// restarted.
		if (OokamiSoundManager.GetNowPlayBgmId() != eBgmId.Bgm_MyPage_Bgm )
		{
			OokamiSoundManager.PlayBGM(eBgmId.Bgm_MyPage_Bgm, 0, 0);
		}
	}

	

	/// <summary>リザルト時のSE</summary>
	public void PlayResulteSE()
	{
		//結果
		if(SingletonMonoBehaviour<EffectManager>.Instance.probability > 0)
		{
			switch(SingletonMonoBehaviour<EffectManager>.Instance.probability)
			{
			case 1:
				//孵化成功１
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Garden_Powerup_Success_01, 0, 0);
				break;
			case 2:
				//孵化成功２
			case 3:
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Garden_Powerup_Success_02, 0, 0);
				break;
			}
		}
	}
}
