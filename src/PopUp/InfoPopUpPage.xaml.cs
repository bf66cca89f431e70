/*
 * Code-behind for a popup built on Rg.Plugins.Popup's PopupPage; the constructor only loads the
 * page's compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;

using Rg.Plugins.Popup.Pages;
using System.Net.Http;
using Newtonsoft.Json;
using Modie.Models;
using FFImageLoading.Forms;

namespace Modie.PopUp {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoPopUpPage : PopupPage {
		public InfoPopUpPage () {
			InitializeComponent ();
		}
	}
}
