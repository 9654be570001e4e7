/*
 * Targeting gender; AdRequest stores it nullable, so unset differs from Unknown.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
