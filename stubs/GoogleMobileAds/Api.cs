// Stand-in for the mobile ad service's Api types used by the client interfaces in src/GoogleMobileAds.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class AdSize
	{
		public readonly int Width;
		public readonly int Height;

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
