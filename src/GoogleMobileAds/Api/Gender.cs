namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Indicates a user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Indicates a user's gender is unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates a user is male.
        /// </summary>
        Male,

        /// <summary>
        /// Indicates a user is female.
        /// </summary>
        Female
    }
}
