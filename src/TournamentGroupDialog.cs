using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// League change dialog of the tournament table: one button per group, the player's own group
/// marked. A tap passes the group id to the callback and closes. exParam is a Hashtable: "params"
/// (List of Param), "callback" (System.Action of int) and "maxHeight" (the list is clipped to it).
/// </summary>
public class TournamentGroupDialog : ButtonListDialog
{
	public class Param
	{
		public int groupId { get; private set; }
		public string groupName { get; private set; }
		public bool isMyGuild { get; private set; }

		public Param(int group_id, string group_name, bool is_my_guild)
		{
			groupId = group_id;
			groupName = group_name;
			isMyGuild = is_my_guild;
		}
	}

	[SerializeField] private UISprite m_sprMyGuild = null;		// 自ギルドのリーグ
	[SerializeField] private UIPanel m_panelButtons = null;		// 一覧のクリップ

	public override void Init(stDialogEntity param)
	{
		Hashtable exParam = param.exParam as Hashtable;
		List<Param> groups = exParam["params"] as List<Param>;
		System.Action<int> callback = exParam["callback"] as System.Action<int>;
		int maxHeight = (int)exParam["maxHeight"];

		lbTitle.text = param.title;
		lbMessage.text = param.message;

		m_sprMyGuild.gameObject.SetActive(false);
		float posY = 0f;
		for (int i = 0; i < groups.Count; i++)
		{
			int groupId = groups[i].groupId;
			UIButton button = AddButton(groups[i].groupName, posY, delegate { OnSelectGroup(groupId, callback); });
			if (groups[i].isMyGuild)
			{
				m_sprMyGuild.transform.AttachParent(button.gameObject);
				m_sprMyGuild.gameObject.SetActive(true);
			}
			posY -= BUTTON_SPACE_Y;
		}

		Vector4 clip = m_panelButtons.baseClipRegion;
		clip.w = Mathf.Min(-posY, maxHeight);
		m_panelButtons.baseClipRegion = clip;
	}

	private void OnSelectGroup(int groupId, System.Action<int> callback)
	{
		OokamiSoundManager.PlaySeOk();
		if (callback != null)
		{
			callback(groupId);
		}
		SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup(code);
	}
}
