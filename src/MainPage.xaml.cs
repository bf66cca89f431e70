/*
 * Shows one randomly drawn movie at a time from a list passed in by the caller, fetching its
 * details and top-billed cast from the movie API and sizing the layout in proportion to the screen
 * height. Tapping Yes stores the shown movie in the local SQLite database and returns to the root
 * page; tapping No drops it from the list, draws another and fetches again. ObtenerInfoMovie shows
 * a loading popup, fills the labels and the fields that Yes saves, then starts ObtenerCast, which
 * removes the popup once the cast is shown; each error path removes it too. The tap handlers and
 * both requests share the list, the current movie's fields and the rejection counter.
 */
namespace Modie
{
    using SQLite;
    using System;
    using System.ComponentModel;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using Rg.Plugins.Popup.Services;
    using Modie.Models;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Modie.PopUp;
    using Newtonsoft.Json;
    using Modie.Services;
    using Xamarin.Forms;
    using Modie.Constantes;

    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Counts the No taps on this page; once it reaches 5 the second answer grid replaces the
        /// first, and declining a new test in the New Test handler resets it to 0.
        /// </summary>
        private int c;
        /// <summary>
        /// Id of the movie on screen. It is drawn at random from listPeliculas, then overwritten
        /// with the id returned by the details request.
        /// </summary>
        private int idMovie;
        private string nameMovie;
        private string pathMovie;
        /// <summary>
        /// Only the details request fills this rating, so it keeps its default of 0 until the first
        /// successful response.
        /// </summary>
        private double voteAvarage;
        /// <summary>
        /// Candidate movies. The constructor replaces this initial empty collection with the
        /// caller's list, so removals in the No handler act on that list object.
        /// </summary>
        private ObservableCollection<Pelicula> listPeliculas = new ObservableCollection<Pelicula>();
        /// <summary>
        /// Holds at most ten cast members for the current movie and is bound to clvCast as its
        /// ItemsSource.
        /// </summary>
        private ObservableCollection<Cast> lstReparto = new ObservableCollection<Cast>();

        public MainPage(ObservableCollection<Pelicula> lstMovie)
        {
            this.InitializeComponent();
            this.listPeliculas = lstMovie;
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            this.clvCast.ItemsLayout = LinearItemsLayout.Horizontal;
            // Each size is a fixed fraction of the screen height. For example, on a height of 800
            // the image row gets 660 and the title font gets 56.
            this.RowIMAGEN.Height = Convert.ToDouble(App.ScreenHeight) * 0.825;
            this.RowINFO.Height = Convert.ToDouble(App.ScreenHeight) * 0.55;
            this.ROWINFO1.Height = Convert.ToDouble(App.ScreenHeight) * 0.075;
            this.ROWINFO2.Height = Convert.ToDouble(App.ScreenHeight) * 0.235;
            this.ROWINFO3.Height = Convert.ToDouble(App.ScreenHeight) * 0.24;
            this.lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.07;
            this.lblRaiting.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            this.lblAno.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            this.lblHora.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            this.lblDescripcion.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.025;
            this.lblBack.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.035;
            this.imgNo.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 0.045;
            this.imgSi.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 0.045;
            this.imgNo2.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 0.045;
            this.imgSi2.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 0.045;
            this.imgNew.HeightRequest = Convert.ToDouble(App.ScreenHeight) * 0.045;
            // Each button has a pair of frames, one with a light and one with a dark shade. The
            // tap handlers swap the two colours as visual feedback.
            this.frmNoC.BackgroundColor = Constantes.Constantes.RojoClaro;
            this.frmNoO.BackgroundColor = Constantes.Constantes.RojoObscuro;
            this.frmSiC.BackgroundColor = Constantes.Constantes.VerdeClaro;
            this.frmSiO.BackgroundColor = Constantes.Constantes.VerdeObscuro;
            this.frmNoC2.BackgroundColor = Constantes.Constantes.RojoClaro;
            this.frmNoO2.BackgroundColor = Constantes.Constantes.RojoObscuro;
            this.frmSiC2.BackgroundColor = Constantes.Constantes.VerdeClaro;
            this.frmSiO2.BackgroundColor = Constantes.Constantes.VerdeObscuro;
            this.frmNewC.BackgroundColor = Constantes.Constantes.AzulClaro;
            this.frmNewO.BackgroundColor = Constantes.Constantes.AzulObscuro;

            // One recognizer serves both Yes buttons, GrdSi and GrdSi2, so both copies behave the
            // same whichever answer grid is visible.
            TapGestureRecognizer siGoodM = new TapGestureRecognizer();
            siGoodM.Tapped +=
                async (s, e) =>
                {
                    this.frmSiC.BackgroundColor = Constantes.Constantes.VerdeObscuro;
                    this.frmSiO.BackgroundColor = Constantes.Constantes.VerdeClaro;
                    // Aquí guardaremos la pelicula
                    DbMovies pelicula = new DbMovies
                    {
                        id = this.idMovie,
                        title = this.nameMovie,
                        poster_path = this.pathMovie,
                        vote_average = this.voteAvarage,
                        titlesize= lblTitulo.FontSize / 2,
                        votesize= lblRaiting.FontSize
                    };
                    // CreateTable makes the table if it is missing, so inserting works on the
                    // first save. The saved title size is half the current title font size.
                    using (SQLiteConnection conn = new SQLiteConnection(App.DbLocation, true))
                    {
                        conn.CreateTable<DbMovies>();
                        conn.Insert(pelicula);
                    }
                    // The second Yes pair is swapped as well, so both copies of the button show
                    // the pressed state before the alert appears.
                    this.frmSiC2.BackgroundColor = Constantes.Constantes.VerdeObscuro;
                    this.frmSiO2.BackgroundColor = Constantes.Constantes.VerdeClaro;
                    await DisplayAlert("Modie", "Congrats, \"" + this.lblTitulo.Text + "\" will be added to your list", "OK");
                    await this.Navigation.PopToRootAsync();
                };

            this.GrdSi.GestureRecognizers.Add(siGoodM); // Boton Si
            this.GrdSi2.GestureRecognizers.Add(siGoodM); // Boton Si

            TapGestureRecognizer noBadM = new TapGestureRecognizer();
            noBadM.Tapped +=
                async (s, e) =>
                {
                    // Both No pairs are swapped here. ObtenerCast restores them only after the
                    // next movie's cast has loaded.
                    this.frmNoO.BackgroundColor = Constantes.Constantes.RojoClaro;
                    this.frmNoC.BackgroundColor = Constantes.Constantes.RojoObscuro;
                    this.frmNoO2.BackgroundColor = Constantes.Constantes.RojoClaro;
                    this.frmNoC2.BackgroundColor = Constantes.Constantes.RojoObscuro;
                    // Eliminar el id de la lista de Peliculas
                    // Removing the rejected movie keeps it from being drawn again while this page
                    // lives; a quiz taken again on the same quiz page adds pages 26 to 50 to the
                    // list once more, so it may hold the movie twice.
                    foreach (Pelicula p in this.listPeliculas.Where(r => r.id == this.idMovie).ToList())
                        this.listPeliculas.Remove(p);
                    // Next(Count) only yields indices 0 to Count-1, so with no movie left the
                    // user is sent back to the test instead.
                    if (this.listPeliculas.Count == 0)
                    {
                        await DisplayAlert("Modie", "There are no more movies to show, please take the test again.", "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                        return;
                    }
                    // Only idMovie is chosen here. The name, poster path and rating are set from
                    // the details response, so a failed request leaves those fields from the
                    // previous movie.
                    var rnd = new Random();
                    int rndMovie = rnd.Next(this.listPeliculas.Count);
                    this.idMovie = this.listPeliculas[rndMovie].id;
                    // For example, c goes from 0 to 5 after the fifth No, and from then on
                    // GrdRespuestaDos, with its New Test button, is shown instead of
                    // GrdRespuestaUno.
                    this.c = this.c + 1;
                    if (this.c >= 5)
                    {
                        this.GrdRespuestaDos.IsVisible = true;
                        this.GrdRespuestaUno.IsVisible = false;
                    }
                    
                    // The cast list is cleared before the request, because ObtenerCast only adds
                    // to the shared collection.
                    this.lstReparto.Clear();
                    this.ObtenerInfoMovie(this.idMovie.ToString());
                };

            this.GrdNo.GestureRecognizers.Add(noBadM); // Boton No
            this.GrdNo2.GestureRecognizers.Add(noBadM); // Boton No

            // Yes pops back one page so the test can be taken again. No keeps this page, resets
            // the rejection counter and shows the first answer grid again.
            TapGestureRecognizer newTest = new TapGestureRecognizer();
            newTest.Tapped +=
                async (s, e) =>
                {
                    this.frmNewO.BackgroundColor = Constantes.Constantes.AzulClaro;
                    this.frmNewC.BackgroundColor = Constantes.Constantes.AzulObscuro;

                    if (await DisplayAlert("Modie", "Would you like to take the test again?", "Yes", "No"))
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        // With c back at 0, five more No taps are needed before the second grid
                        // returns.
                        this.c = 0;
                        this.GrdRespuestaUno.IsVisible = true;
                        this.GrdRespuestaDos.IsVisible = false;
                    }
                    // The blue pair is restored on both branches, after the dialog closes.
                    this.frmNewC.BackgroundColor = Constantes.Constantes.AzulClaro;
                    this.frmNewO.BackgroundColor = Constantes.Constantes.AzulObscuro;
                };
            this.GrdNew.GestureRecognizers.Add(newTest); // Boton New Test

            // The same recognizer is attached to both the back label and its frame, so either one
            // returns to the root page.
            TapGestureRecognizer back = new TapGestureRecognizer();
            back.Tapped +=
                async (s, e) =>
                {
                    await this.Navigation.PopToRootAsync();
                };
            this.lblBack.GestureRecognizers.Add(back);
            this.frmBack.GestureRecognizers.Add(back);
        }

        /// <summary>
        /// On iOS the status bar is switched to a dark style through a dependency service. The page
        /// then needs at least one movie in listPeliculas, because Next(Count) returns an index
        /// from 0 to Count-1.
        /// </summary>
        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
            }
            // Each time the page appears it draws a new movie, so coming back to this page shows a
            // different random pick.
            var rnd = new Random();
            int rndMovie = rnd.Next(this.listPeliculas.Count);
            this.idMovie = this.listPeliculas[rndMovie].id;
            this.nameMovie = this.listPeliculas[rndMovie].title;
            this.pathMovie = this.listPeliculas[rndMovie].poster_path;
            // Obtener IdMovie y mostrar info
            this.ObtenerInfoMovie(this.idMovie.ToString());
            base.OnAppearing();
        }

        // ------------------------------------
        // Peticion para obtener la Info
        public async void ObtenerInfoMovie(string id)
        {
            // This popup stays open across both requests. ObtenerCast or one of the catch blocks
            // removes it, so each path pushes and pops it once.
            await PopupNavigation.PushAsync(new LoadingPopUpPage());
            try
            {
                string url = String.Format($"{Constantes.Constantes.UrlApi}movie/{id}?api_key=YOUR_TMDB_API_KEY&language=en-US\n");
                // The timeout comes from TiempoDeEspera in milliseconds. When it expires,
                // HttpClient throws TaskCanceledException, which leads to the connection message
                // below.
                HttpClient client = new HttpClient{ Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera) };
                HttpResponseMessage response = await client.GetAsync(url);
                // A non-success status such as 404 shows the generic alert and closes the popup
                // without touching the labels.
                if (response.IsSuccessStatusCode)
                {
                    string content = await response.Content.ReadAsStringAsync();
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings {
                        NullValueHandling = NullValueHandling.Ignore,
                    };
                    // NullValueHandling.Ignore skips JSON nulls, so those members keep their
                    // default values instead of failing to assign.
                    InfoMovie movie = JsonConvert.DeserializeObject<InfoMovie>(content, jsonSerializerSettings);
                    this.lblTitulo.Text = movie.original_title;
                    // poster_path is appended to the fixed w500 image base, so the API's path is
                    // used exactly as it is returned.
                    string path = $"https://image.tmdb.org/t/p/w500" + movie.poster_path;
                    this.imgPoster.Source = path;
                    this.lblRaiting.Text = movie.vote_average.ToString();
                    // Only the year is shown. For example, a release date of the fifth of May 1999
                    // displays as 1999.
                    this.lblAno.Text = movie.release_date.Year.ToString();
                    this.lblHora.Text = movie.runtime.ToString() + " min.";
                    this.lblDescripcion.Text = movie.overview;
                    // Asignar valores siguientes iteracion
                    this.idMovie = movie.id;
                    this.nameMovie = this.lblTitulo.Text;
                    this.pathMovie = movie.poster_path;
                    this.voteAvarage = movie.vote_average;

                    // Titles longer than 34 characters get a smaller font. For example, on a
                    // height of 800 that is 40 instead of 56.
                    if (lblTitulo.Text.Length > 34)
                    {
                        lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.05;
                    }
                    else
                    {
                        lblTitulo.FontSize = Convert.ToDouble(App.ScreenHeight) * 0.07;
                    }
                    // The cast request starts without being awaited, and the popup is left open
                    // for ObtenerCast to close.
                    this.ObtenerCast(id);
                }
                else
                {
                    await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);

                }
            }
            catch (HttpRequestException)
            {
                // Every catch block shows its own message and then closes the loading popup pushed
                // above. A catch here means no cast request was made.
                await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (JsonSerializationException)
            {
                await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (TaskCanceledException)
            {
                await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
                await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
        }

        // ------------------------------------
        // Peticion para obtener el Cast
        public async void ObtenerCast(string id)
        {
            // Runs after a successful details request, with the loading popup still open.
            try
            {
                // The credits request uses the same id string as the details request that started
                // it.
                string url = String.Format($"{Constantes.Constantes.UrlApi}movie/{id}/credits?api_key=YOUR_TMDB_API_KEY");
                HttpClient client = new HttpClient{ Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera) };
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {

                    string content = await response.Content.ReadAsStringAsync();
                    JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings {
                        NullValueHandling = NullValueHandling.Ignore,
                    };
                    // reparto.cast is read directly; if the response has no cast list, the error
                    // goes to the general Exception handler.
                    Reparto reparto = JsonConvert.DeserializeObject<Reparto>(content, jsonSerializerSettings);
                    List<Cast> c = reparto.cast;
                    // Adds up to ten entries, indices 0 to 9. A cast of 4 adds all 4, and an empty
                    // cast adds none.
                    for (var i = 0; i <= 9 && i < c.Count; i++)
                    {
                        this.lstReparto.Add(c[i]);
                    }
                    // The template and source are set again on every load. Because the source is
                    // the same collection each time, the view follows its Clear and Add calls.
                    this.clvCast.ItemTemplate = new DataTemplate(typeof(ActoresView));
                    this.clvCast.ItemsSource = this.lstReparto;
                    // Puts the No frames back to their resting colours, undoing the swap made by
                    // the No tap once the new movie is fully shown.
                    this.frmNoC.BackgroundColor = Constantes.Constantes.RojoClaro;
                    this.frmNoO.BackgroundColor = Constantes.Constantes.RojoObscuro;
                    this.frmNoC2.BackgroundColor = Constantes.Constantes.RojoClaro;
                    this.frmNoO2.BackgroundColor = Constantes.Constantes.RojoObscuro;
                    // Closes the loading popup pushed by ObtenerInfoMovie, which ends the loading
                    // sequence on success.
                    await PopupNavigation.PopAsync(true);
                }
                else
                {
                    // A failed credits request leaves the new movie's details on screen without a
                    // cast, and still closes the popup.
                    await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                }
            }
            catch (HttpRequestException)
            {
                await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (JsonSerializationException)
            {
                await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (TaskCanceledException)
            {
                await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
            catch (Exception)
            {
                await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                await PopupNavigation.PopAsync(true);
            }
        }
    }
}
