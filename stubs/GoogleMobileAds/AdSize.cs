// Ads stand-in: the banner size that the plugin's banner client names. Nothing shows a banner.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }
}
