/*
 * Declares a single-method contract for displaying an interstitial advertisement, with nothing
 * returned.
 */
namespace Modie
{
    public interface AdInterstitial
    {
        void ShowAd();
    }
}
