/*
 * Main menu page that hides its navigation bar and back button and turns frames, labels and images
 * into tap targets. Each target's recognizer either pushes a new page onto the navigation stack
 * (regular test, how-to, movies) or shows an info popup through the popup service.
 */
using System;
using Modie.PopUp;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Modie
{
	public partial class MenuPrincipalPage : ContentPage
	{
		public MenuPrincipalPage()
		{
			InitializeComponent();

            // With the back button and navigation bar hidden, this page offers only its own tap
            // targets for moving on.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

			// One recognizer is shared by three views, so the frame, its label and equis all act
			// as the same target, and each tap builds a fresh TestNormalPage.
			TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += async (sender, e) =>
            {
                await Navigation.PushAsync(new Modie.TestNormalPage());
            };
            frmRegularTest.GestureRecognizers.Add(tapGesture);
            lblRegularTest.GestureRecognizers.Add(tapGesture);
			equis.GestureRecognizers.Add(tapGesture);

            TapGestureRecognizer tapGestureMyMovies = new TapGestureRecognizer();
            tapGestureMyMovies.Tapped += async (sender, e) =>
            {
                await DisplayAlert("Modie", "COMING SOON", "OK");
            };
            
			TapGestureRecognizer tapGestureHow = new TapGestureRecognizer();
            tapGestureHow.Tapped += async (sender, e) =>
            {
                await Navigation.PushAsync(new Modie.HowToPage());
            };
            lblHow.GestureRecognizers.Add(tapGestureHow);
            frmHow.GestureRecognizers.Add(tapGestureHow);

            // This recognizer pushes MisMovies, and the my-movies frame and label use it.
            TapGestureRecognizer tapGestureProfile = new TapGestureRecognizer();
            tapGestureProfile.Tapped += async (sender, e) =>
            {
                await Navigation.PushAsync(new Modie.MisMovies());
            };
            frmMyMovies.GestureRecognizers.Add(tapGestureProfile);
            lblMyMovies.GestureRecognizers.Add(tapGestureProfile);

            TapGestureRecognizer tapGestureInFo = new TapGestureRecognizer();
            tapGestureInFo.Tapped += async (sender, e) =>
            {
                // The popup goes on the popup service's own stack rather than Navigation; true
                // animates it.
                await PopupNavigation.Instance.PushAsync(new InfoPopUpPage(), true);
            };
            imgInfo.GestureRecognizers.Add(tapGestureInFo);
		}

		/// <summary>
		/// This override only calls the base, so nothing is refreshed when the page reappears.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}
	}
}
