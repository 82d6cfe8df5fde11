/*
 * Reads one user banner from a dictionary: image path, link URL and a start and end time, with a
 * callback slot for presses set by the caller.
 */
using System.Collections.Generic;

public class UserBannerData : Sortable<UserBannerData>
{
	public string m_ImgPath { get; private set; }
	public string m_BannerURL { get; private set; }
	public System.DateTime m_BannerStartData { get; private set; }
	public System.DateTime m_BannerEndData { get; private set; }
	
	private System.Action m_OnPressBanner;
	
	public UserBannerData( Dictionary<string, object> dict )
	{
		m_BannerURL = DataGetter.GetDictData<string>( dict, "banner_link_url" );
		string banner_start_date = DataGetter.GetDictData<string>( dict, "banner_start_date" );
		// DateTime.Parse throws on a null or unparseable string, so both date keys must hold valid
		// dates.
		m_BannerStartData = System.DateTime.Parse(banner_start_date);
		string banner_end_date = DataGetter.GetDictData<string>( dict, "banner_end_date" );
		m_BannerEndData = System.DateTime.Parse(banner_end_date);
		m_ImgPath = DataGetter.GetDictData<string>( dict, "banner_image_path" );
	}

	public System.Action OnPressBanner
	{
		get
		{
			return m_OnPressBanner;
		}
		set
		{
			m_OnPressBanner = value;
		}
	}

	/// <summary>
	/// Returns 0 for every pair, ignoring result and data.
	/// </summary>
	public override int Sort(int result, UserBannerData data)
	{
		return 0;
	}
}
