/*
 * Moves an effect in a straight line from a start world position toward a target chip over 0.3
 * seconds, then stops it. Init unboxes the InitData, places the transform at the start and resets
 * the elapsed time. Each OnUpdate re-reads the target position, so a moving target is followed.
 * GetTargetPos keeps the last known target position in m_vTmpWorldPos, which is initially the
 * start.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GuildBattleEffectAttackTailController : EffectController
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]public struct InitData
	{
		public InitData(int inDamage, Vector3 inStartWorldPos, GuildBattleChip inChip)
		{
			damage		 = inDamage;
			startWorldPos= inStartWorldPos;
			chip		 = inChip;
		}

		public int		 	damage		 { get; private set; }
		public Vector3		startWorldPos{ get; private set; }
		public GuildBattleChip chip		 { get; private set; }
	}

	private float	m_fLife;

    private Vector3 m_vStartWorldPos;
	private Vector3 m_vTmpWorldPos;

	private GuildBattleChip m_TargetChip;

    public override void Init(object param)
    {
		var initData = (GuildBattleEffectAttackTailController.InitData)param;

		transform.SetWorldPos(initData.startWorldPos);

        m_vStartWorldPos	= initData.startWorldPos;

		m_TargetChip		= initData.chip;
		m_vTmpWorldPos		= initData.startWorldPos;
		m_fLife				= 0.0f;
    }

    protected override void OnUpdate()
    {
		m_fLife += Time.deltaTime;
		// Once 0.3 s has passed, the effect stops without a final position update.
		if( m_fLife >= 0.3f )
		{
			m_fLife = 0.3f;
			Stop();
			return;
		}

        Vector3 vTargetPos = GetTargetPos();

        // For example, start (0,0), target (100,0) and life 0.15 give fPercent 0.5 and fMaxMove
        // 50, so the effect sits at (50,0).
        Vector3 vDir		= (vTargetPos - m_vStartWorldPos).normalized;
		float   fPercent	= m_fLife / 0.3f;
		float   fMaxMove	= Vector3.Distance(m_vStartWorldPos,vTargetPos) * fPercent;

        vDir.x = vDir.x * fMaxMove + m_vStartWorldPos.x;
        vDir.y = vDir.y * fMaxMove + m_vStartWorldPos.y;

		transform.SetWorldPos(vDir);
    }
    //!< ターゲットの中心座標取得
    private Vector3 GetTargetPos()
    {
        var unitInfo = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetUnitInfo(m_TargetChip.GetUsrUserId());
		int iMaxCell = GuildBattleManager.GetMapCellNum();

		// If the unit's cell number is outside the map, the cached position from the previous
		// frame is returned unchanged.
		if(0 <= unitInfo.m_nThipNo
		&&     unitInfo.m_nThipNo < iMaxCell)
		{
        	m_TargetChip.GetIconWorldPos(out m_vTmpWorldPos);
		}
        return m_vTmpWorldPos;
    }
}
