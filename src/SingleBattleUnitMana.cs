/*
 * Shows mana as a row of icons, lighting one per point held, up to the smaller of the icon count
 * and GuildBattleManager's max mana. Refresh compares each icon with its previous state. Newly lit
 * icons play a restore effect on their parent when animation is on, and a parent on the "UI" layer
 * is moved to "GBButtonEffect". One sound plays if any icon lit. The button handler sends a mana
 * request unless a mission is active.
 */
using UnityEngine;


public class SingleBattleUnitMana : MonoBehaviour 
{
    [SerializeField] private UISprite[] m_sprManaIcons;
    private bool m_isAnim = true;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        Init();
    }
    
    // Update is called once per frame
    void Update()
    {
    }



    public void Init()
    {
    }

    public void Refresh(int nowManaPoint)
    {
        GuildBattleEffectManager battleEffect = GuildBattleEffectManager.Instance;
        bool isCure = false;
        
        int numMana = GetManaIconNum();
        int cureManaput = nowManaPoint;
        for (int i = 0; i < numMana; ++i)
        {
            UISprite manaSpr = m_sprManaIcons[i];
            bool isFirstEnabled = manaSpr.enabled;
            // Example: 3 points with 5 icons lights icons 0 to 2 and turns off 3 and 4.
            manaSpr.enabled = (i < cureManaput);
            if (!isFirstEnabled && manaSpr.enabled && m_isAnim)
            {
                isCure = true;
                battleEffect.PlayManaCure(manaSpr.transform.parent.gameObject);

			    if (manaSpr.transform.parent.gameObject.layer == LayerMask.NameToLayer("UI"))
			    {
				    SetLayer(manaSpr.transform.parent.gameObject, LayerMask.NameToLayer("GBButtonEffect"));
			    }
            }
        }
        if (isCure)
        {
            OokamiSoundManager.PlaySeOneShot(eSeId.GuildBattle_GB_Mana_Get);
        }
    }


    /// <summary>
    /// Icons beyond this count are left as they are by Refresh.
    /// </summary>
    private int GetManaIconNum() { return Mathf.Min(m_sprManaIcons.Length, GuildBattleManager.Instance.GetMaxMana()); }

    /// <summary>
    /// ガイルド用魔晶石を使用するボタン
    /// </summary>
    public void OnClickGuildManaGet()
    {
        if (GuildBattleManager.Instance.GetBattleMissionInfo().m_isMission)
        {
            return;
        }
        OokamiSoundManager.PlaySeOk();
        GuildBattleManager.Instance.OnSendMessage(GuildBattleManager.eMessage.OnClickGuilManaGet);
    }

    public void SetPlayAnim(bool isAnim)
    {
        m_isAnim = isAnim;
    }

	
	public void SetLayer(GameObject gameObject, int layerNo)
	{
		if (gameObject == null)
		{
			return;
		}
		gameObject.layer = layerNo;
		foreach (Transform childTransform in gameObject.transform)
		{
			SetLayer(childTransform.gameObject, layerNo);
		}
	}
}
