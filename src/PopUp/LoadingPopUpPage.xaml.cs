/*
 * Code-behind for a loading popup page whose constructor just loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

namespace Modie.PopUp {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class LoadingPopUpPage : PopupPage {
        public LoadingPopUpPage () {
            InitializeComponent ();
        }
    }
}
