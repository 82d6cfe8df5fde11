/// <summary>
/// マスターデータを持たない報酬（月、リング、コインなど）
/// </summary>
public class PresentItemEtc : BaseItem
{
	public PresentItemEtc(int present_cd, long present_id)
	{
		// The long id is narrowed to int and serves both as this item's master id and as the
		// argument of the icon sprite name format below.
		mst_id = (int)present_id;
		switch ((OokamiConst.ePresentCd)present_cd)
		{
			case OokamiConst.ePresentCd.Moon:
				name = TextGetter.Get("Currency_Moon");
				break;
			case OokamiConst.ePresentCd.Orb:
				name = TextGetter.Get("Currency_Orb");
				break;
			case OokamiConst.ePresentCd.Coin:
				name = TextGetter.Get("Currency_Coin");
				break;
			case OokamiConst.ePresentCd.PrincessCoin:
				name = TextGetter.Get("Currency_PrincessCoin");
				break;
			// Codes other than the four currencies get an empty name, but the sprite name is still
			// built from the id.
			default:
				name = string.Empty;
				break;
		}
		sprite_name = string.Format(TextGetter.Get("Format_ItemIconSpriteName"), mst_id);
	}
}
