/*
 * Loads the page's XAML layout, then makes grdLBL taller than the screen.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modie
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowToPage : ContentPage
	{
		public HowToPage ()
		{
			InitializeComponent();
            // Runs after InitializeComponent, which assigns grdLBL; a screen height of 800 gives
            // 960.
            grdLBL.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 1.2;
        }
	}
}
