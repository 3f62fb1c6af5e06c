// Stand-in for Google Mobile Ads' small types (GoogleMobileAds.Api: AdRequest and its Builder,
// AdSize, AdPosition, Reward, AdFailedToLoadEventArgs): a plain stand-in written for this project.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        /// <summary>Full screen width; Width is 0 here, as the size is only known on a device.</summary>
        public static readonly AdSize SmartBanner = new AdSize(0, 50, true);

        readonly bool isSmartBanner;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        AdSize(int width, int height, bool isSmartBanner) : this(width, height)
        {
            this.isSmartBanner = isSmartBanner;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public bool IsSmartBanner
        {
            get { return isSmartBanner; }
        }
    }

    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6,
    }

    /// <summary>What a rewarded video grants (AdsHost.RewardType and RewardAmount).</summary>
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
