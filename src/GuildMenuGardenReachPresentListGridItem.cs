/*
 * Fills one row of a guild present list in one of two modes: a received support message, with a
 * get or detail button, or a guild member's wanted item, with a give button. Init picks the mode
 * by whether the message is null, then sets labels, stores the sender or member ids, and loads the
 * item icon. The getters expose those stored values to whoever handles the row's callback, which
 * OnClickReceive fires after a confirm sound.
 */
using UnityEngine;

public class GuildMenuGardenReachPresentListGridItem : BaseGridItem
{
	public class InitData
	{
		public GuildSupportMemberList m_MemberList
		{
			get;
			set;
		}

		public GuildMessageList m_MessageList
		{
			get;
			set;
		}

		public InitData()
		{
		}
	}

	[SerializeField]
	private UILabel m_lblUserName;

	[SerializeField]
	private UILabel m_lblPresentInfo;

	[SerializeField]
	private UILabel m_btnLabel;

	[SerializeField]
	private LoadIcon m_sprIcon;

	private int m_nWandCd;

	private long m_nUsrUserId;

	private long m_nUsrUserSupportMessageId;

	public GuildMenuGardenReachPresentListGridItem()
	{
	}

	public override void Init(int index, object param, bool reinit = false)
	{
		// The cast throws unless param is InitData; a non-null message always wins over the member
		// data.
		GuildMenuGardenReachPresentListGridItem.InitData initData = (GuildMenuGardenReachPresentListGridItem.InitData)param;
		GuildMessageList messageList = initData.m_MessageList;
		BaseItem itemToPresent = null;
		int presentCd = 0;
		// Reset on every Init so a reused row returns 0 from GetWantCd for message rows and for
		// wants that are not shown.
		this.m_nWandCd = 0;
		if (messageList != null)
		{
			this.m_lblUserName.text = messageList.m_strUserName;
			this.m_btnLabel.text = ((!messageList.m_bAcceptFlag) ? TextGetter.Get("Get_Btn") : TextGetter.Get("Detail_Btn"));
			this.m_nUsrUserId = messageList.m_nFromUserId;
			this.m_nUsrUserSupportMessageId = messageList.m_nUsrUserSupportMessageId;
			itemToPresent = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(messageList.m_nPresentCd, messageList.m_nPresentId);
			// Shows the item name, then × and the count, e.g. a count of 3 gives "name×3".
			this.m_lblPresentInfo.text = itemToPresent.name + "×" + messageList.m_nPresentCount;
			presentCd = messageList.m_nPresentCd;
		}
		else
		{
			GuildSupportMemberList memberList = initData.m_MemberList;
			// The master lookup is keyed by the want code's string form; a missing or hidden entry
			// falls to the placeholder text.
			MasterWantCd.Data data = MasterBase<MasterWantCd, MasterWantCd.Data>.Get(memberList.m_nWantCd.ToString());
			this.m_lblUserName.text = memberList.m_strUserName;
			this.m_nUsrUserId = memberList.m_nUsrUserId;
			this.m_btnLabel.text = TextGetter.Get("Give_Btn");
			if (data != null && data.IsDispEnabled())
			{
				itemToPresent = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(data.present_cd, data.present_id);
				this.m_lblPresentInfo.text = itemToPresent.name;
				presentCd = data.present_cd;
				this.m_nWandCd = data.want_cd;
			}
			else
			{
				this.m_lblPresentInfo.text = "未設定";
			}
		}
		// Only the placeholder branch leaves the item null, so that row gets the default icon.
		if (itemToPresent == null)
		{
			this.m_sprIcon.SetDefault();
		}
		else
		{
			this.m_sprIcon.SetIconSprite(presentCd, (uint)itemToPresent.resource_id, itemToPresent.atlas_name, itemToPresent.sprite_name, 0, 0);
		}
	}

	public override void OnLongTapItem()
	{
	}

	public override void OnTapItem()
	{
	}

	public override void InitDefault()
	{
	}

	public override object GetParameter()
	{
		return null;
	}

	public long GetUsrUserId()
	{
		return this.m_nUsrUserId;
	}

	public long GetUsrUserSupportMessageId()
	{
		return this.m_nUsrUserSupportMessageId;
	}

	public int GetWantCd()
	{
		return this.m_nWandCd;
	}

	/// <summary>
	/// Lets a caller swap the icon after Init without rebuilding the row.
	/// </summary>
	public void SetChangeIcon(int present_cd, BaseItem item)
	{
		this.m_sprIcon.SetIconSprite(present_cd, (uint)item.resource_id, item.atlas_name, item.sprite_name, 0, 0);
	}

	public void OnClickReceive()
	{
		OokamiSoundManager.PlaySeOk(0f);
		if (this.tapFunc != null)
		{
			this.tapFunc(this);
		}
	}
}
