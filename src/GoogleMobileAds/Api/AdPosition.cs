namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position of the banner ad on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Represents the top position of the banner ad.
        /// </summary>
        Top,

        /// <summary>
        /// Represents the bottom position of the banner ad.
        /// </summary>
        Bottom
    }
}
