/*
 * Plain data carrier for the rank-up dialog, passed as exParam. The constructor copies its seven
 * values in parameter order, and RankUpDialog reads only rank.
 */
using UnityEngine;

/// <summary>
/// ランクアップダイアログ用
/// </summary>
public class RankDataSub
{
    public int ap;
    public int knights;
    public int slayer;
    public int slayerMax;
    public int corps;
    public int corpsMax;
    public int rank;

    public RankDataSub(int ap, int knights, int slayer, int slayerMax, int corps, int corpsMax, int rank)
    {
        this.ap = ap;
        this.knights = knights;
        this.slayer = slayer;
        this.slayerMax = slayerMax;
        this.corps = corps;
        this.corpsMax = corpsMax;
        this.rank = rank;
    }
}
