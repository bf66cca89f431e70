/*
 * Builds the Xamarin.Forms app: each constructor loads XAML, wraps the main menu page in a styled
 * navigation stack and makes it the root page, and App Center services start on launch.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Modie
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            var navigationPage = new NavigationPage(new MenuPrincipalPage())
            {
                BackgroundColor = Color.Aqua,
                BarBackgroundColor = Color.Beige
            };

            MainPage = navigationPage;
        }

        /// <summary>
        /// Differs by a dark bar with white text and by storing dbLocation in the shared static
        /// field.
        /// </summary>
        public App(string dbLocation)
        {
            InitializeComponent();

            var navigationPage = new NavigationPage(new MenuPrincipalPage())
            {
                BackgroundColor = Color.Aqua,
                BarBackgroundColor = Color.Black,
                BarTextColor = Color.White
            };
            MainPage = navigationPage;

            DbLocation = dbLocation;
        }

        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        /// <summary>
        /// Stays empty unless the string-taking constructor ran.
        /// </summary>
        public static string DbLocation = string.Empty;

        protected override void OnStart()
        {
            // Starts Analytics and Crashes with per-platform keys.
            AppCenter.Start("ios=<ios-app-secret>;android=<android-app-secret>;", typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
