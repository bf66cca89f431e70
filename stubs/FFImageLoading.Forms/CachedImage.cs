// Stand-in for FFImageLoading.Forms' CachedImage (the library is not served here): a plain
// Xamarin.Forms Image, without the caching.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
