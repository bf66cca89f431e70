/*
 * Shows the movies stored in the local SQLite database as a list, or a "no items" label when there
 * are none, and opens a detail page for the chosen movie. Each time the page appears, it shows a
 * loading popup, reads every DbMovies row, switches visibility between list and label, then closes
 * the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Modie.Models;
using Modie.PopUp;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modie
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisMovies : ContentPage
    {
        List<DbMovies> lstMovies = new List<DbMovies>();
        public MisMovies()
        {
            InitializeComponent();
            Title = "My Movies";
            // Scales the label with screen height; at a height of 800 the font size is 28.
            lblNoItems.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //loading pop up
            await PopupNavigation.Instance.PushAsync(new LoadingPopUpPage());

            using (SQLiteConnection conn = new SQLiteConnection(App.DbLocation))
            {

                // Creates the table if it is missing, so the first read cannot fail on an absent
                // table.
                conn.CreateTable<DbMovies>();
                // Reloaded on every appearance, so the list matches the database each time the
                // page returns to view.
                lstMovies = conn.Table<DbMovies>().ToList();
            }

            if (lstMovies.Count > 0)
            {
                lstViewMisMovies.ItemsSource = lstMovies;
                lstViewMisMovies.IsVisible = true;
                lblNoItems.IsVisible = false;
            }
            else
            {
                lstViewMisMovies.IsVisible = false;
                lblNoItems.IsVisible = true;
            }
            // Closes the loading popup pushed at the start of this method.
            await PopupNavigation.Instance.PopAsync();
        }

        void lstViewMisMovies_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            DbMovies item = lstViewMisMovies.SelectedItem as DbMovies;
            // SelectedItem can be null when the selection is cleared; only a real item opens the
            // detail page.
            if (item != null)
            {
                Navigation.PushAsync(new MisMoviesDetail(item));
            }
        }
    }
}
