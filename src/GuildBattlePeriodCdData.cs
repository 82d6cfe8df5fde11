/*
 * A MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class GuildBattlePeriodCdData : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
