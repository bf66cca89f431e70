/*
 * Shows the detail page for a saved movie. The constructor sizes rows and fonts as fractions of
 * the screen height, starts loading the movie, and wires the back and delete taps.
 * ObtenerInfoMovie opens a loading popup, fetches the movie details over HTTP and fills the
 * labels. It then hands off to ObtenerCast, which fills a horizontal cast list and closes the
 * popup. On each error path the popup is closed by whichever method failed, so it is popped once
 * per load. Delete removes the saved row from the local SQLite database and goes back.
 */
using Modie.Constantes;
using Modie.Models;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Modie.PopUp;

namespace Modie
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MisMoviesDetail : ContentPage
    {
        ObservableCollection<Pelicula> listPeliculas = new ObservableCollection<Pelicula>();
        /// <summary>
        /// Bound as the cast list's ItemsSource and holds at most ten cast entries.
        /// </summary>
        ObservableCollection<Cast> lstReparto = new ObservableCollection<Cast>();

        int c;
        int idMovie;
        string nameMovie;
        string pathMovie;
        decimal voteAvarage;
        /// <summary>
        /// Replaced in the constructor by the row passed in, so the delete handler removes that
        /// same row.
        /// </summary>
        DbMovies movie = new DbMovies();

        public MisMoviesDetail(DbMovies selectedMovie)
        {
            InitializeComponent();

            movie = selectedMovie;

            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            // Makes the cast list scroll sideways instead of down.
            clvCast.ItemsLayout = LinearItemsLayout.Horizontal;

            // Heights scale with the screen height; a height of 800 gives an image row of 660 and
            // an info row of 440.
            RowIMAGEN.Height = Convert.ToDouble(App.ScreenHeight) * 0.825;
            RowINFO.Height = Convert.ToDouble(App.ScreenHeight) * 0.55;

            // The three sub-row fractions add up to 0.55 (0.075 + 0.235 + 0.24), so together they
            // fill the info row.
            ROWINFO1.Height = Convert.ToDouble(App.ScreenHeight) * 0.075;
            ROWINFO2.Height = Convert.ToDouble(App.ScreenHeight) * 0.235;
            ROWINFO3.Height = Convert.ToDouble(App.ScreenHeight) * 0.24;

            // A height of 800 gives a title size of 56; ObtenerInfoMovie resets this once the real
            // title length is known.
            lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.07;
            lblRaiting.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            lblAno.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            lblHora.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            lblDescripcion.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.025;
            // Each button is drawn as two frames, and swapping their light and dark colors on tap
            // gives press feedback.
            frmDeleteC.BackgroundColor = Constantes.Constantes.RojoClaro;
            frmDeleteO.BackgroundColor = Constantes.Constantes.RojoObscuro;
            frmAtrasC.BackgroundColor = Constantes.Constantes.VerdeClaro;
            frmAtrasO.BackgroundColor = Constantes.Constantes.VerdeObscuro;
            lblAtras.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            lblDelete.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;

            // Not awaited, so the constructor returns while the request runs and the labels fill
            // in later.
            ObtenerInfoMovie(selectedMovie.id.ToString());

            TapGestureRecognizer tgr = new TapGestureRecognizer();
            tgr.Tapped += async (sender, e) =>
            {
                frmAtrasC.BackgroundColor = Constantes.Constantes.VerdeObscuro;
                frmAtrasO.BackgroundColor = Constantes.Constantes.VerdeClaro;
                await Navigation.PopAsync();
            };
            GrdSi.GestureRecognizers.Add(tgr);
            TapGestureRecognizer tgr2 = new TapGestureRecognizer();
            tgr2.Tapped += async (sender, e) =>
            {
                frmDeleteO.BackgroundColor = Constantes.Constantes.RojoClaro;
                frmDeleteC.BackgroundColor = Constantes.Constantes.RojoObscuro;
                // The title comes from the label, which is only filled after the detail request
                // succeeds.
                var answer = await DisplayAlert("Modie", "Are you sure you want to delete \"" + lblTitulo.Text + "\" from your movies?", "Yes", "No");
                if (answer)
                {
                    // The using block disposes the connection once the delete is done.
                    using (SQLiteConnection conn = new SQLiteConnection(App.DbLocation))
                    {
                        // CreateTable makes sure the table exists, so Delete does not fail on a
                        // fresh database; Delete matches the row by its primary key.
                        conn.CreateTable<DbMovies>();
                        conn.Delete(movie);
                    }
                    await Navigation.PopAsync();
                }
                else
                {
                    // On "No" the colors are restored so the button looks unpressed again.
                    frmDeleteC.BackgroundColor = Constantes.Constantes.RojoClaro;
                    frmDeleteO.BackgroundColor = Constantes.Constantes.RojoObscuro;
                }
            };
            GrdNo.GestureRecognizers.Add(tgr2);


        }
        /// <summary>
        /// Not awaitable by callers, so its own catch blocks must handle every failure; on success
        /// the popup stays open until ObtenerCast closes it.
        /// </summary>
        public async void ObtenerInfoMovie(string id)
        {
            await PopupNavigation.PushAsync(new LoadingPopUpPage(), true);

            try
            {
                string url = String.Format(Constantes.Constantes.UrlApi + "movie/{0}?api_key=YOUR_TMDB_API_KEY&language=en-US\n", id);
                HttpClient httpClient = new HttpClient();
                // When this timeout runs out, GetAsync throws TaskCanceledException, which lands
                // in the connection-error branch below.
                httpClient.Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera);
                HttpResponseMessage response = await httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();                    
                     
                    // With NullValueHandling.Ignore, null JSON values leave the matching
                    // properties at their defaults instead of setting them to null.
                    var x = JsonConvert.DeserializeObject<InfoMovie>(content, 
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    lblTitulo.Text = x.original_title;
                    // The poster path from the response is appended to the image base URL at width
                    // 500.
                    imgPoster.Source = "https://image.tmdb.org/t/p/w500" + x.poster_path;
                    lblRaiting.Text = x.vote_average.ToString();
                    lblAno.Text = x.release_date.Year.ToString();
                    lblHora.Text = x.runtime.ToString() + " min.";
                    lblDescripcion.Text = x.overview;

                    // Titles longer than 34 characters drop to 0.05 of the screen height; on an
                    // 800-tall screen that is 40 instead of 56.
                    if (lblTitulo.Text.Length > 34)
                    {
                        lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.05;
                    }
                    else
                    {
                        lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.07;
                    }

                    // Not awaited; ObtenerCast takes over responsibility for closing the loading
                    // popup.
                    ObtenerCast(id);

                }
                else
                {
                    await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                }

            }
            catch (HttpRequestException hre)
            {
                // Catch Http or network errors here.
                await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                // Each catch closes the popup after its alert, because ObtenerCast is never
                // reached on these paths.
                await PopupNavigation.PopAsync(true);
            }
            catch (JsonSerializationException j)
            {
                await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (TaskCanceledException tc)
            {
                // A timeout from the Timeout setting surfaces here instead of as an HTTP error.
                await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception e)
            {
                // Catches anything the branches above do not, such as a failure while reading
                // fields from the parsed result.
                await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
        }
        /// <summary>
        /// Loads the movie's credits, keeps the first ten cast members, binds them to the list, and
        /// closes the loading popup on every path.
        /// </summary>
        public async void ObtenerCast(string id)
        {
            try
            {
                string url = String.Format(Constantes.Constantes.UrlApi + "movie/{0}/credits?api_key=YOUR_TMDB_API_KEY", id);
                HttpClient httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera);
                HttpResponseMessage response = await httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();

                    var x = JsonConvert.DeserializeObject<Reparto>(content,
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    List<Cast> lstCast = x.cast;

                    // Both bounds cap the count: with 25 cast members it copies indices 0 through
                    // 9, and with 4 it copies all 4.
                    for (int i = 0; i <= 9 && i < lstCast.Count; i++)
                    {
                        lstReparto.Add(lstCast[i]);
                    }

                    // Each cast entry is rendered with a new ActoresView.
                    clvCast.ItemTemplate = new DataTemplate(() =>
                    {
                        ActoresView av = new ActoresView();

                        return av;
                    });
                    clvCast.ItemsSource = lstReparto;

                    // Closes the popup opened in ObtenerInfoMovie, ending the loading state on
                    // success.
                    await PopupNavigation.PopAsync(true);
                }
                else
                {
                    await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");
                    // A failed credits request still closes the popup, so the page does not stay
                    // stuck behind it.
                    await PopupNavigation.PopAsync(true);
                }

            }
            catch (HttpRequestException hre)
            {
                // Catch Http or network errors here.
                await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (JsonSerializationException j)
            {
                await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (TaskCanceledException tc)
            {
                await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception e)
            {
                await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
        }
    }
}
