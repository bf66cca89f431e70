/*
 * A view whose only state is a banner size chosen from Sizes.
 */
using Xamarin.Forms;

namespace Modie
{
    public class AdControlView : View
    {
        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }

        /// <summary>
        /// Defaults to Standardbanner, the enum's zero value, until set.
        /// </summary>
        public Sizes Size { get; set; }
    }
}
