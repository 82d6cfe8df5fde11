// Stand-in for the Noah ad SDK (NoahUnity.Noah): its offer wall and banner. The SDK asks its ad server whether an
// offer is running; there is no ad server here, so after Connect no offer is running (GetOfferFlag is false). The
// offer wall and the banner are native views over the game: the stand-in keeps whether each is shown.
using System;
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum BannerSize { BANNER_320x100 }

		static Noah s_Instance;

		public static Noah Instance { get { return s_Instance ?? ( s_Instance = new Noah() ); } }

		bool m_OfferFlag;

		public bool isConnected { get; private set; }
		public bool isOfferShown { get; private set; }
		public bool isBannerShown { get; private set; }

		/// <summary>Whether an offer is running, as the ad server said at the last Connect.</summary>
		public bool GetOfferFlag() { return m_OfferFlag; }

		/// <summary>Width and height of a banner, read from the size's name (BANNER_WxH).</summary>
		public Vector2 GetBannerSize( BannerSize size )
		{
			string[] wh = size.ToString().Substring( "BANNER_".Length ).Split( 'x' );
			return new Vector2( float.Parse( wh[0] ), float.Parse( wh[1] ) );
		}

		/// <summary>Connects to the ad server and reads whether an offer runs; no server answers here.</summary>
		public void Connect()
		{
			isConnected = true;
			m_OfferFlag = false;
			Debug.Log( "Noah: connect (no ad server, no offer)" );
		}

		public void Pause()
		{
			isConnected = false;
		}

		public void Offer()
		{
			isOfferShown = true;
			Debug.Log( "Noah: offer wall shown" );
		}

		public void CloseBanner()
		{
			isBannerShown = false;
		}
	}
}
