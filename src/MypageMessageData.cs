/*
 * Builds a my-page message from a server dictionary: two transition targets and two button labels
 * in fixed two-slot arrays, plus optional image names, present and slot codes and a button layout
 * type. The constructor fills everything at once, and callers then read slots 0 and 1 through the
 * two getters.
 */
using System.Collections.Generic;

public class MypageMessageData
{
	//======================================================================
	// Define.

	// ボタンを表示する数.
	const int				CONST_BTN_COUNT		= 2;

	public enum eMypageBtnType
	{
	OldType = 0,
	OneBtn,
	TwoBtn,
	OneBtnBatu,
	TwoBtnBatu,
	}

    //======================================================================
    // Variable.

    // 遷移先情報.
    private ApplicationLayerObject[]	AppObj			= new ApplicationLayerObject[ CONST_BTN_COUNT ];

	// ボタン.
	private string[]		BtnLabel		= new string[ CONST_BTN_COUNT ];

	/////////////////////////////////////////////////////////////////////

	public string BannerImg { get; set; }
	public int PresentCd { get; set; }
	public int SlotCd { get; set; }
	public long PresentId { get; set; }
	public string GifImg { get; set; }
	public string SubImg { get; set; }
	public eMypageBtnType BtnType { get; set; }

	//======================================================================
	// Function.

	/// <summary>
	/// マイページのメッセージデータ作成.
	/// </summary>
	public MypageMessageData(Dictionary<string, object> data)
	{
		AppObj[0] = new ApplicationLayerObject(data);
		AppObj[1] = new ApplicationLayerObject(data, false);

		// Defaults come from TextGetter first and are replaced below only when the dictionary has
		// its own label key.
		BtnLabel[0] = TextGetter.Get("submit");
		BtnLabel[1] = TextGetter.Get("Dialog_DefaultBtn_Center");
		if (data.ContainsKey("btn_label"))
		{
			BtnLabel[0] = DataGetter.GetDictData<string>(data, "btn_label");
		}
		if (data.ContainsKey("btn_label2"))
		{
			BtnLabel[1] = DataGetter.GetDictData<string>(data, "btn_label2");
		}

		if (data.ContainsKey("banner_img"))
		{ 
			BannerImg = DataGetter.GetDictData<string>(data, "banner_img");
		}
		else
		{
			BannerImg = string.Empty;
		}
		
		if (data.ContainsKey("present_cd"))
		{
			PresentCd = DataGetter.GetDictDataIntZ(data, "present_cd");
		}
		else
		{
			// -1 marks a missing present code; PresentId and SlotCd have no such default and stay
			// 0 when absent.
			PresentCd = -1;
		}
		
		if (data.ContainsKey("present_id"))
		{
			PresentId = DataGetter.GetDictDataIntZ(data, "present_id");
		}
		
		if (data.ContainsKey("slot_cd"))
		{
			SlotCd = DataGetter.GetDictDataIntZ(data, "slot_cd");
		}

		if (data.ContainsKey("gif_img"))
		{
			GifImg = DataGetter.GetDictData<string>(data, "gif_img");
		}
		else
		{
			GifImg = string.Empty;
		}

		if (data.ContainsKey("sub_img"))
		{
			SubImg = DataGetter.GetDictData<string>(data, "sub_img");
		}
		else
		{
			SubImg = string.Empty;
		}
		if (data.ContainsKey("button_type"))
		{
			// The integer is cast without a range check, so a value such as 7 becomes an enum
			// value with no named member.
			BtnType = (eMypageBtnType)DataGetter.GetDictDataIntZ (data, "button_type");
		}
		else
		{
			BtnType = eMypageBtnType.OldType;
		}

	}
    
	/// <summary>
	/// 遷移先情報
	/// </summary>
	public ApplicationLayerObject GetApplicationLayerObject(int num)
	{
		// A num outside 0 to 1 throws IndexOutOfRangeException.
		return AppObj[num];
	}

	/// <summary>
	/// ボタン.
	/// </summary>
	public string GetBtnLabel(int num)
	{
		return BtnLabel[num];
	}
}
