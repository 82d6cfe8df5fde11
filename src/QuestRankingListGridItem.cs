/*
 * Fills one row of a quest ranking grid from the QuestRankingData given to Init and passes taps on
 * the row to callbacks kept by the base grid item. Init compares the row's user id with the
 * current player's id from PlayerManager, which decides both the highlight background and whether
 * a friend mark shows. It then sets the labels and picks the crown and friend-status sprites.
 * Finally it hooks the TapController so a tap reaches OnTapItem.
 */
using UnityEngine;

public class QuestRankingListGridItem : BaseGridItem
{
	[SerializeField]
	private UILabel m_userName;

	[SerializeField]
	private UILabel m_userRank;

	[SerializeField]
	private UILabel m_userAchivement;

	[SerializeField]
	private UILabel m_score;

	[SerializeField]
	private LoadIcon m_unit;

	[SerializeField]
	private UILabel m_rank;

	[SerializeField]
	private UISprite m_ranksprite;

	[SerializeField]
	private UISprite m_corpsSprite;

	[SerializeField]
	private UISprite m_background;

	[SerializeField]
	private UISprite m_line;

	[SerializeField]
	private TapController m_TapCtrl;

	public QuestRankingData m_data;

	[SerializeField]
	public UISprite m_sprFriendStatus;

	private const string CONST_TEX_NAME_FRIEND = "common_other_usermark13";

	private const string CONST_TEX_NAME_FOLLOW = "common_other_usermark11";

	private const string CONST_TEX_NAME_FOLLOWER = "common_other_usermark12";

	[SerializeField]
	private UISprite m_clearSpr;

	public UISprite clearSpr
	{
		get
		{
			return this.m_clearSpr;
		}
		set
		{
			this.m_clearSpr = value;
		}
	}

	public override void Init(int index, object param, bool reinit = false)
	{
		// The param must be a QuestRankingData, because m_data is read right after this line with
		// no check.
		this.m_data = (param as QuestRankingData);
		// The background only shows on the current player's own row.
		bool active = this.m_data.userId == SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId;
		((Component)this.m_background).gameObject.SetActive(active);
		OokamiUtil.SetLabelS(this.m_userName, this.m_data.userName, new Color32(255, 177, 63, 255));
		OokamiUtil.SetLabelM(this.m_score, this.m_data.scoreString);
		OokamiUtil.SetLabelS(this.m_rank, this.m_data.rank.ToString(), UtilColor.Orange);
		// Looks up the achievement name in the master table by its id string and shows "-" when
		// there is no entry for it.
		OokamiUtil.SetLabelS(this.m_userAchivement, (MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get(this.m_data.mst_achievement_id.ToString()) == null) ? "-" : MasterBase<MasterAchievement, MasterAchievement.AchievementData>.Get(this.m_data.mst_achievement_id.ToString()).name);
		OokamiUtil.SetLabelS(this.m_userRank, this.m_data.user_lv.ToString());
		// The grade code is padded to two digits, so grade 5 gives "guild_other_rankicon05".
		this.m_corpsSprite.spriteName = "guild_other_rankicon" + this.m_data.grade_cd.ToString("00");
		// Negative ranks and ranks above 3 hide the crown, and ranks 1 to 3 get gold, silver and
		// bronze.
		if (this.m_data.rank < 0 || this.m_data.rank > 3)
		{
			((Component)this.m_ranksprite).gameObject.SetActive(false);
		}
		else
		{
			string text = string.Empty;
			switch (this.m_data.rank)
			{
			case 1:
				text = "questresult_other_clowngold01";
				break;
			case 2:
				text = "questresult_other_clownsilver01";
				break;
			case 3:
				text = "questresult_other_clownbrown01";
				break;
			}
			this.m_ranksprite.spriteName = text;
			((Component)this.m_ranksprite).gameObject.SetActive(true);
		}
		this.m_unit.SetIconSprite(1, (long)this.m_data.leader_unit_id, 0);
		string spriteName = string.Empty;
		((Component)this.m_sprFriendStatus).gameObject.SetActive(false);
		switch (this.m_data.m_friendType)
		{
		case 1:
			spriteName = "common_other_usermark13";
			((Component)this.m_sprFriendStatus).gameObject.SetActive(true);
			break;
		case 2:
			spriteName = "common_other_usermark11";
			((Component)this.m_sprFriendStatus).gameObject.SetActive(true);
			break;
		case 3:
			spriteName = "common_other_usermark12";
			((Component)this.m_sprFriendStatus).gameObject.SetActive(true);
			break;
		}
		this.m_sprFriendStatus.spriteName = spriteName;
		// This overrides the switch above, so the player's own row never shows a friend mark.
		if (SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UserId == this.m_data.userId)
		{
			((Component)this.m_sprFriendStatus).gameObject.SetActive(false);
		}
		// A tap on the TapController goes through CallbackTapIcon to OnTapItem.
		this.m_TapCtrl.SetCallback(delegate(object obj)
		{
			this.CallbackTapIcon(obj);
		}, null);
	}

	private void CallbackTapIcon(object obj)
	{
		this.OnTapItem();
	}

	public override void InitDefault()
	{
	}

	public override void OnTapItem()
	{
		// The OK sound plays even when no tapFunc is set.
		OokamiSoundManager.PlaySeOk(0f);
		if (this.tapFunc != null)
		{
			this.tapFunc(this);
		}
	}

	public override void OnLongTapItem()
	{
		OokamiSoundManager.PlaySeTap(0f);
		if (this.longTapFunc != null)
		{
			this.longTapFunc(this);
		}
	}

	public override object GetParameter()
	{
		return this.m_data;
	}

	public void SetLineActive(bool isActive)
	{
		((Component)this.m_line).gameObject.SetActive(isActive);
	}
}
