/*
 * Declares an empty class that has no fields, methods or behaviour.
 */
using UnityEngine;

public class GuildBattleRaidBossData
{
}
