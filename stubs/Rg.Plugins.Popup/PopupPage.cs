// Stand-in for Rg.Plugins.Popup's PopupPage (the library is not served here): a page shown
// over the current one, kept on PopupNavigation's stack.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Whether a tap beside the popup closes it.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}
