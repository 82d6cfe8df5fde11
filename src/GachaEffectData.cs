/*
 * Builds a gacha draw animation scene from the draw data shared through GachaManager.
 * InitGachaData reads GachaManager.m_GachaData and GachaManager.GachaEffSwordData. From them it
 * sets an Animator bool for single or multiple draws, hides the cut-in and reverse animators,
 * colours one food-unit object per drawn unit, and shows at most one object in each sword, door,
 * floor, wall, door-side light and magic-square array by matching its index to a chosen value. The
 * sword-change check, cut-in check and cut-in coroutine read the same shared data and change what
 * InitGachaData set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class GachaEffectData : MonoBehaviour
{
    [SerializeField]
    GameObject m_GachaSword;
	[SerializeField]
    GameObject[] m_FoodUnit = new GameObject[0];
	[SerializeField]
    Material[] m_RarityMaterial = new Material[0];
  	[SerializeField]
    GameObject[] m_GachaSwordObj = new GameObject[0];
  	[SerializeField]
    GameObject[] m_Door1Obj = new GameObject[0];
  	[SerializeField]
    GameObject[] m_Door2Obj = new GameObject[0];
  	[SerializeField]
    GameObject[] m_FloorObj = new GameObject[0];
  	[SerializeField]
    GameObject[] m_WallObj = new GameObject[0];
  	[SerializeField]
    GameObject[] m_DoorSideBrightObj = new GameObject[0];

  	[SerializeField]
  	Animator m_mainAnim = null;
  	[SerializeField]
  	Animator m_cutinAnim = null;
  	[SerializeField]
  	Animator m_reverseAnim = null;
  
   	[SerializeField]
    GameObject[] m_MagicSquareRareEff = new GameObject[0];
  
  	enum eCutInType{
      Nomal = 0,
      CutIn,
    }
  
  	public enum eGachaSwordType{
      Nomal = 0,
      Gold,
      Premium,
      Event
    }
  	
    enum eSwordType{
      Nomal = 0,
      ChangeSword
    }
  
    /// <summary>
    /// Reference taken from GachaManager.m_GachaData when InitGachaData runs.
    /// </summary>
    GachaManager.GachaData m_gachaData;

    int m_animId;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

  	public void InitGachaData()
    {
      m_animId = Animator.StringToHash("isCountN");
      
      m_gachaData = GachaManager.m_GachaData;
      
      // A count of 0 or 1 sets the bool false; 2 or more sets it true.
      if(m_gachaData.m_userUnitData.Count <=1)
      {
       m_mainAnim.SetBool(m_animId,false); 
      }
      else
      {
      m_mainAnim.SetBool(m_animId,true);
      }
      
      m_cutinAnim.gameObject.SetActive(false);
      m_reverseAnim.gameObject.SetActive(false);
      
      var spriteID = 0;
      
      // Each entry overwrites spriteID, so only the last entry iterated decides the sword.
      if(GachaManager.GachaEffSwordData != null)
      {
        foreach(var result in GachaManager.GachaEffSwordData)
        {
          switch((OokamiConst.eCurrencyCd)result.Key)
          {
            case OokamiConst.eCurrencyCd.PreTicket:
            case OokamiConst.eCurrencyCd.Item:
              // For tickets and items the value is read as an item code; unlisted codes fall back
              // to the Event sword.
              switch((OokamiConst.eUseItemCd)result.Value)
              {
                case OokamiConst.eUseItemCd.GachaTicket:
                  spriteID = (int)eGachaSwordType.Nomal;
                  break;
                case OokamiConst.eUseItemCd.GoldGachaTicket:
                  spriteID = (int)eGachaSwordType.Gold;
                  break;
                case OokamiConst.eUseItemCd.PremiumGachaTicket:
                  spriteID = (int)eGachaSwordType.Premium;
                  break;
                case OokamiConst.eUseItemCd.EventGachaTicket:
                case OokamiConst.eUseItemCd.TutorialGachaTicket:
                  spriteID = (int)eGachaSwordType.Event;
                  break;
                default:
                  spriteID = (int)eGachaSwordType.Event;
                  break;
              }
              break;

            case OokamiConst.eCurrencyCd.Moon:
              spriteID = (int)eGachaSwordType.Gold;
              break;

            case OokamiConst.eCurrencyCd.Orb:
            case OokamiConst.eCurrencyCd.PrincessCoin:
              spriteID = (int)eGachaSwordType.Gold;
              break;

            case OokamiConst.eCurrencyCd.Coin:
              spriteID = (int)eGachaSwordType.Nomal;
              break;

            default:
              spriteID = (int)eGachaSwordType.Event;
              break;
          }
          
        }
      }
      else
      {
        // With no currency data the Event sword is shown.
        spriteID = (int)eGachaSwordType.Event;
      }
      
      // If spriteID is not a valid index, every sword object ends up hidden.
      for(int i=0; i<m_GachaSwordObj.Length;i++)
      {
        if(i == spriteID)
          m_GachaSwordObj[i].SetActive(true);
        else
          m_GachaSwordObj[i].SetActive(false);
      }
      
      // Example: a unit of rarity 4 gets m_RarityMaterial[2]. A count above ten or above
      // m_FoodUnit's length would index past the array.
      for(int i=0;i<m_gachaData.m_userUnitData.Count;i++)
      {
        m_FoodUnit[i].gameObject.SetActive(true);
        switch(m_gachaData.m_userUnitData[i].Rarity)
        {
          case 1:
          case 2:
             m_FoodUnit[i].renderer.material = m_RarityMaterial[0];
             break;

          case 3:
             m_FoodUnit[i].renderer.material = m_RarityMaterial[1];
             break;

          case 4:
             m_FoodUnit[i].renderer.material = m_RarityMaterial[2];
             break;

          case 5:
             m_FoodUnit[i].renderer.material = m_RarityMaterial[3];
             break;

          default:
             m_FoodUnit[i].renderer.material = m_RarityMaterial[0];
             break;
        }
      }
      
      // Hides the unused slots up to ten; with one drawn unit, slots 1 to 9 are hidden.
      for(int i=m_gachaData.m_userUnitData.Count; i<10;i++)
      {
        m_FoodUnit[i].gameObject.SetActive(false);
      }


      for(int i=0;i<m_Door1Obj.Length;i++)
      {
        if(i == m_gachaData.m_doorColore)
        {
          m_Door1Obj[i].SetActive(true);
        }
        else
        {
          m_Door1Obj[i].SetActive(false);
        }
      }

      for(int i=0;i<m_Door2Obj.Length;i++)
      {
        // The matching floor is also switched on here, which needs m_FloorObj to hold that index;
        // the floor loop that follows sets every floor again.
        if(i == m_gachaData.m_doorColore)
        {
          m_Door2Obj[i].SetActive(true);
          m_FloorObj[i].SetActive(true);
        }
        else
        {
          m_Door2Obj[i].SetActive(false);
        }
      }

      for(int i=0;i<m_FloorObj.Length;i++)
      {
        if(i == m_gachaData.m_doorColore)
        {
          m_FloorObj[i].SetActive(true);
        }
        else
        {
          m_FloorObj[i].SetActive(false);
        }
      }
      
      for(int i=0;i<m_WallObj.Length;i++)
      {
        if(i == m_gachaData.m_doorColore)
        {
          m_WallObj[i].SetActive(true);
        }
        else
        {
          m_WallObj[i].SetActive(false);
        }
      }

      for(int i=0;i<m_DoorSideBrightObj.Length;i++)
      {
        if(i == m_gachaData.m_doorColore)
        {
          m_DoorSideBrightObj[i].SetActive(true);
        }
        else
        {
          m_DoorSideBrightObj[i].SetActive(false);
        }
      }

      for(int i=0;i<m_MagicSquareRareEff.Length;i++)
      {
        // Uses m_magicColore rather than the door colour.
        if(i == m_gachaData.m_magicColore)
        {
          m_MagicSquareRareEff[i].SetActive(true);
        }
        else
        {
          m_MagicSquareRareEff[i].SetActive(false);
        }
      }
    } 

   void ChangeSwordCheck()
   {
      // For a top rarity of 5 with sword type 1, forces index 2 (Premium) and overrides the sword
      // InitGachaData chose.
      if(GachaManager.m_GachaData.m_maxRarity==5 && GachaManager.m_GachaData.m_swordType == 1)
      {
        for(int i=0;i<m_GachaSwordObj.Length;i++)
        {
          if(i == 2)
            m_GachaSwordObj[i].SetActive(true);
          else
            m_GachaSwordObj[i].SetActive(false);
        } 
      }
   }

   void CutInCheck()
   {
      // The cut-in animator, hidden by InitGachaData, is shown again only for a top rarity of 5
      // with cut-in type 1.
      if(GachaManager.m_GachaData.m_maxRarity==5 && GachaManager.m_GachaData.m_cutInType == 1)
      {
        m_cutinAnim.gameObject.SetActive(true);
      }
   }

   IEnumerator SetCutIn()
   {
     // Zeroing speed freezes the main animation while the cut-in plays; after two seconds of
     // scaled time it resumes at normal speed. This only pauses if run as a coroutine.
     m_mainAnim.speed = 0;
     m_cutinAnim.gameObject.SetActive(true);
     yield return new WaitForSeconds(2f);
     m_mainAnim.speed = 1;
   }
}
