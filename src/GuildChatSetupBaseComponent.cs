/*
 * Default chat setup: SetupCoroutine waits one frame and GetCenterItems returns null. Subclasses
 * override GetCenterItems to build their list pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildChatSetupBaseComponent : MonoBehaviour
{
	#region 初期化
	public virtual IEnumerator SetupCoroutine()
	{
		yield return null;
	}

	public virtual List<ICenterItem.stCenterItem> GetCenterItems( int parentDepth , ICenterItem prefab , System.Action<uint> callback )
	{
		return null;
	}
	#endregion
}
