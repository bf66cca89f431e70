/*
 * Runs a five-round picture quiz that turns the GIFs a user taps into a favourite genre, then
 * opens a MainPage with films of that genre. Each round shows two different GIFs from a shared
 * list. A tap adds the tapped GIF's per-genre scores to a running tally and draws two new GIFs
 * that have not been shown or picked before. When the page appears, it resets the tally. If the
 * shared film list is empty, it loads top-rated films from pages 1 to 25 behind a loading popup
 * and sorts English-language ones into capped per-genre lists. After the fifth answer it shows an
 * interstitial ad, tops the lists up from pages 26 to 50, and pushes a MainPage with the list of
 * the highest-scoring genre.
 */
using FFImageLoading.Forms;
using Modie.Constantes;
using Modie.Models;
using Modie.PopUp;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Modie
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestNormalPage : ContentPage
    {
        /// <summary>
        /// Each of these nineteen lists collects films whose genre_ids contain the number at the
        /// end of the list's name, so lstAction28 takes films carrying 28. Both loaders fill them
        /// in the order the pages return films and stop adding once a list holds
        /// Constantes.TopMovies entries. They are not cleared when the page appears again, so a
        /// list that is already full takes no more films.
        /// </summary>
        ObservableCollection<Pelicula> lstAction28 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstAdventure12 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstAnimation16 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstComedy35 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstCrime80 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstDocumentary99 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstDrama18 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstFamily10751 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstFantasy14 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstHistory36 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstHorror27 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstMusic10402 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstMystery9648 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstRomance10749 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstSciFi878 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstTVMovie10770 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstThriller53 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstWar10752 = new ObservableCollection<Pelicula>();
        ObservableCollection<Pelicula> lstWestern37 = new ObservableCollection<Pelicula>();


        /// <summary>
        /// Running per-genre score of the GIFs picked in the current quiz, reset to zero in
        /// OnAppearing. For example, if one pick scores accion 2 and drama 1 and another scores
        /// drama 3, the tally holds accion 2 and drama 4. ObtenerGeneroGanador compares these
        /// eleven fields to choose the result list.
        /// </summary>
        GeneroGanador generoGanador = new GeneroGanador();
        /// <summary>
        /// Refers to the list in ListaGifs.listaObjetoGif, assigned in the constructor. The index
        /// fields below are positions in this list.
        /// </summary>
        List<ObjetoGif> listaGif = new List<ObjetoGif>();

        /// <summary>
        /// Platform ad service resolved in the constructor and shown once when the fifth answer is
        /// recorded.
        /// </summary>
        AdInterstitial adInterstitial;

        /// <summary>
        /// One Random instance is reused for every GIF draw on this page.
        /// </summary>
        Random generetor = new Random();
        /// <summary>
        /// Index of the GIF currently shown in Gif (gifInicialUNO) and in Gif2 (gifInicialDOS). The
        /// value -1 stands for nothing drawn yet, because Random.Next(0, n) never returns a
        /// negative number.
        /// </summary>
        int gifInicialUNO = -1;
        int gifInicialDOS = -1;

        /// <summary>
        /// Number of GIFs, set in OnAppearing and used as the exclusive upper bound of every draw,
        /// so draws fall in 0 to cantidadGIF - 1.
        /// </summary>
        int cantidadGIF;
        /// <summary>
        /// Index picked in answers one to five; -1 means that answer has not been given. Together
        /// with the two shown indices these make up the exclusion set of each new draw. A draw can
        /// therefore only finish while cantidadGIF exceeds the number of distinct excluded values.
        /// That number reaches seven in the last round, so the GIF list needs at least eight
        /// entries.
        /// </summary>
        int gifSelected1 = -1;
        int gifSelected2 = -1;
        int gifSelected3 = -1;
        int gifSelected4 = -1;
        int gifSelected5 = -1;

        /// <summary>
        /// Answers recorded so far, from 0 to 5. The switch in each tap handler uses it to pick the
        /// gifSelected slot. Reaching 5 ends the quiz, and OnAppearing sets it back to 0.
        /// </summary>
        int totaldePreguntas;

        /// <summary>
        /// Hides the navigation bar, shares the GIF list, empties the shared film list so
        /// OnAppearing loads the first batch, and wires the tap handlers for both GIFs and the
        /// custom back control.
        /// </summary>
        public TestNormalPage()
        {
            InitializeComponent();
            // With the navigation bar hidden, stkBack and lblBack serve as the page's own back
            // control, wired at the end of the constructor.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetBackButtonTitle(this, "Atrás");
            NavigationPage.SetHasNavigationBar(this, false);
            listaGif = ListaGifs.listaObjetoGif;
            // The genre lists of a new quiz page start empty, so each one fetches the first batch.
            Constantes.Constantes.lstPelis.Clear();
            adInterstitial = DependencyService.Get<AdInterstitial>();
            // Tap on the first GIF: records its index as this round's answer, adds its genre
            // scores, draws a fresh pair and counts the answer.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                // After the fifth answer a tap counts for nothing while the films load.
                if (totaldePreguntas >= 5)
                    return;
                if (totaldePreguntas <= 5)
                {
                    // Stores the tapped index in the slot for this answer, for example the third
                    // answer, with totaldePreguntas at 2, goes to gifSelected3. This makes later
                    // draws skip it.
                    switch (totaldePreguntas)
                    {
                        case 0:
                            gifSelected1 = gifInicialUNO;
                            break;
                        case 1:
                            gifSelected2 = gifInicialUNO;
                            break;
                        case 2:
                            gifSelected3 = gifInicialUNO;
                            break;
                        case 3:
                            gifSelected4 = gifInicialUNO;
                            break;
                        case 4:
                            gifSelected5 = gifInicialUNO;
                            break;
                    }

                    // The scores must be read before gifInicialUNO is replaced below, since the
                    // redraw makes it point at a different GIF.
                    generoGanador.accion = generoGanador.accion + listaGif[gifInicialUNO].accion;
                    generoGanador.adventure = generoGanador.adventure + listaGif[gifInicialUNO].adventure;
                    generoGanador.comedy = generoGanador.comedy + listaGif[gifInicialUNO].comedy;
                    generoGanador.crime = generoGanador.crime + listaGif[gifInicialUNO].crime;
                    generoGanador.drama = generoGanador.drama + listaGif[gifInicialUNO].drama;
                    generoGanador.fantasy = generoGanador.fantasy + listaGif[gifInicialUNO].fantasy;
                    generoGanador.horror = generoGanador.horror + listaGif[gifInicialUNO].horror;
                    generoGanador.mystery = generoGanador.mystery + listaGif[gifInicialUNO].mystery;
                    generoGanador.romance = generoGanador.romance + listaGif[gifInicialUNO].romance;
                    generoGanador.sci = generoGanador.sci + listaGif[gifInicialUNO].sci;
                    generoGanador.thriller = generoGanador.thriller + listaGif[gifInicialUNO].thriller;

                    // Rejection sampling: draw until the index matches neither shown GIF nor any
                    // earlier pick. For example, with gifInicialUNO 3 (just picked), gifInicialDOS
                    // 7 and gifSelected1 3, a draw of 7 is thrown away and a draw of 5 is kept.
                    int GIF;
                    do
                    {
                        GIF = generetor.Next(0, cantidadGIF);
                    } while ((gifInicialUNO == GIF) || (gifInicialDOS == GIF) || (gifSelected1 == GIF) || (gifSelected2 == GIF) || (gifSelected3 == GIF) || (gifSelected4 == GIF) || (gifSelected5 == GIF));

                    // gifInicialUNO is updated before the second draw so that the new right-hand
                    // GIF cannot equal the new left-hand one.
                    gifInicialUNO = GIF;
                    Gif.Source = listaGif[gifInicialUNO].gifsource;

                    // Second draw for Gif2, excluding the freshly drawn first GIF, the old second
                    // GIF and all picks, so the old pair is not repeated on either side.
                    int GIF2;
                    do
                    {
                        GIF2 = generetor.Next(0, cantidadGIF);
                    } while ((gifInicialUNO == GIF2) || (gifInicialDOS == GIF2) || (gifSelected1 == GIF2) || (gifSelected2 == GIF2) || (gifSelected3 == GIF2) || (gifSelected4 == GIF2) || (gifSelected5 == GIF2));
                    gifInicialDOS = GIF2;
                    Gif2.Source = listaGif[gifInicialDOS].gifsource;
                    // The answer is counted only after both new GIFs are set. The fifth count
                    // shows the ad and starts the second fetch.
                    totaldePreguntas = totaldePreguntas + 1;
                    if (totaldePreguntas == 5)
                    {
                        adInterstitial.ShowAd();
                        // ObtenerResultado2 is async void, so this call returns at its first await
                        // and the handler ends while the films load and the result page is chosen.
                        ObtenerResultado2();
                    }
                }
                else
                {
                    adInterstitial.ShowAd();
                    ObtenerResultado2();
                }

            };
            // Only the Gif image reacts to this recognizer; Gif2 gets its own handler below.
            Gif.GestureRecognizers.Add(tapGestureRecognizer);


            // Tap on the second GIF mirrors the first handler, with the roles of the two slots
            // swapped. Gif2 is redrawn first and Gif second.
            var tapGestureRecognizer2 = new TapGestureRecognizer();
            tapGestureRecognizer2.Tapped += async (sender, e) =>
            {
                if (totaldePreguntas >= 5)
                    return;
                // Both images are disabled while this handler runs and enabled again at its end. A
                // tap rejected by the guard above leaves them untouched.
                Gif2.IsEnabled = false;
                Gif.IsEnabled = false;
                if (totaldePreguntas <= 5)
                {
                    // Same slot mapping as the first handler, but records gifInicialDOS, the index
                    // shown in Gif2.
                    switch (totaldePreguntas)
                    {
                        case 0:
                            gifSelected1 = gifInicialDOS;
                            break;
                        case 1:
                            gifSelected2 = gifInicialDOS;
                            break;
                        case 2:
                            gifSelected3 = gifInicialDOS;
                            break;
                        case 3:
                            gifSelected4 = gifInicialDOS;
                            break;
                        case 4:
                            gifSelected5 = gifInicialDOS;
                            break;
                    }

                    // The scores of the GIF in Gif2 are added while gifInicialDOS still points at
                    // it.
                    generoGanador.accion = generoGanador.accion + listaGif[gifInicialDOS].accion;
                    generoGanador.adventure = generoGanador.adventure + listaGif[gifInicialDOS].adventure;
                    generoGanador.comedy = generoGanador.comedy + listaGif[gifInicialDOS].comedy;
                    generoGanador.crime = generoGanador.crime + listaGif[gifInicialDOS].crime;
                    generoGanador.drama = generoGanador.drama + listaGif[gifInicialDOS].drama;
                    generoGanador.fantasy = generoGanador.fantasy + listaGif[gifInicialDOS].fantasy;
                    generoGanador.horror = generoGanador.horror + listaGif[gifInicialDOS].horror;
                    generoGanador.mystery = generoGanador.mystery + listaGif[gifInicialDOS].mystery;
                    generoGanador.romance = generoGanador.romance + listaGif[gifInicialDOS].romance;
                    generoGanador.sci = generoGanador.sci + listaGif[gifInicialDOS].sci;
                    generoGanador.thriller = generoGanador.thriller + listaGif[gifInicialDOS].thriller;

                    // Redraws Gif2 first, excluding both shown indices and all picks, then stores
                    // it so that the Gif draw below also avoids it.
                    int GIF2;
                    do
                    {
                        GIF2 = generetor.Next(0, cantidadGIF);
                    } while ((gifInicialUNO == GIF2) || (gifInicialDOS == GIF2) || (gifSelected1 == GIF2) || (gifSelected2 == GIF2) || (gifSelected3 == GIF2) || (gifSelected4 == GIF2) || (gifSelected5 == GIF2));

                    gifInicialDOS = GIF2;
                    Gif2.Source = listaGif[gifInicialDOS].gifsource;

                    // The Gif draw excludes the new gifInicialDOS and the old gifInicialUNO, so
                    // neither side repeats the pair that was just answered.
                    int GIF;
                    do
                    {
                        GIF = generetor.Next(0, cantidadGIF);
                    } while ((gifInicialDOS == GIF) || (gifInicialUNO == GIF) || (gifSelected1 == GIF) || (gifSelected2 == GIF) || (gifSelected3 == GIF) || (gifSelected4 == GIF) || (gifSelected5 == GIF));
                    gifInicialUNO = GIF;
                    Gif.Source = listaGif[gifInicialUNO].gifsource;

                    // Counts the answer after both images are replaced, and on the fifth one hands
                    // over to the ad and the second fetch.
                    totaldePreguntas = totaldePreguntas + 1;
                    if (totaldePreguntas == 5)
                    {
                        adInterstitial.ShowAd();

                        ObtenerResultado2();
                    }
                }
                else
                {
                    adInterstitial.ShowAd();
                    ObtenerResultado2();
                }

                // Re-enabled on every path past the guard, including the fifth answer. Later taps
                // are then stopped by the guard at the top of the handler.
                Gif2.IsEnabled = true;
                Gif.IsEnabled = true;
            };
            Gif2.GestureRecognizers.Add(tapGestureRecognizer2);

            // One recognizer is shared by stkBack and lblBack, so a tap on either pops this page
            // off the navigation stack.
            var TGBack = new TapGestureRecognizer();
            TGBack.Tapped += async (sender, e) =>
            {
                await Navigation.PopAsync();
            };
            stkBack.GestureRecognizers.Add(TGBack);
            lblBack.GestureRecognizers.Add(TGBack);
        }

        /// <summary>
        /// Runs each time the page comes into view, including on return from the MainPage this page
        /// pushes. It restarts the quiz with a zeroed tally, a new starting pair and a count of 0.
        /// The film download is repeated only when the shared list is empty.
        /// </summary>
        protected override void OnAppearing()
        {
            // Every score the tap handlers add to is set back to 0, along with id and name, so a
            // new quiz does not inherit the last result.
            generoGanador.id = 0;
            generoGanador.fantasy = 0;
            generoGanador.accion = 0;
            generoGanador.adventure = 0;
            generoGanador.comedy = 0;
            generoGanador.crime = 0;
            generoGanador.drama = 0;
            generoGanador.fantasy = 0;
            generoGanador.horror = 0;
            generoGanador.mystery = 0;
            generoGanador.romance = 0;
            generoGanador.sci = 0;
            generoGanador.thriller = 0;
            generoGanador.name = "";

            // Taken here, not in the constructor, so draws use the list size at the moment the
            // page appears.
            cantidadGIF = listaGif.Count;
            // Picks two different starting indices. The do-while only ends if the list has at
            // least two GIFs.
            gifInicialUNO = generetor.Next(0, cantidadGIF);
            do
            {
                gifInicialDOS = generetor.Next(0, cantidadGIF);
            } while (gifInicialUNO == gifInicialDOS);
            Gif.Source = listaGif[gifInicialUNO].gifsource;
            Gif2.Source = listaGif[gifInicialDOS].gifsource;
            // Resets the answer counter that the tap handlers use for slot choice and the end
            // check.
            totaldePreguntas = 0;
            // Films are held in the shared Constantes.Constantes.lstPelis list, which each new quiz
            // page empties. The first batch is fetched only while that list is empty, so it is not
            // downloaded again when this page appears again.
            if (Constantes.Constantes.lstPelis.Count == 0)
                ObtenerResultado();

        }

        /// <summary>
        /// Loads top-rated films from pages 1 to 25, one request at a time, behind a loading popup.
        /// Each English-language film goes into the shared lstPelis and into every genre list whose
        /// number it carries and that still has room. Any failure shows an alert, closes the popup
        /// and the page, and stops. If all pages succeed, the popup is closed at the end.
        /// </summary>
        public async void ObtenerResultado()
        {
            // The popup stays up until the loop finishes or an error path pops it.
            await PopupNavigation.PushAsync(new LoadingPopUpPage());
            // A failure on any page ends the loop, since it closes the quiz page.
            for (int page = 1; page <= 25; page++)
            {
                try
                {
                    // The page number and region are appended after the fixed base query. For page
                    // 3 this gives the base query followed by "&page=3&region=US".
                    string uri = string.Format(new Uri(Constantes.Constantes.UrlApi + "movie/top_rated?api_key=YOUR_API_KEY&language=en-US").ToString() + "&page={0}&region=US", page.ToString());

                    // A new client is made for each page, with its timeout given in milliseconds,
                    // so a TiempoDeEspera of 15000 would allow 15 seconds. A request that runs
                    // past the timeout raises TaskCanceledException, handled below.
                    HttpClient client = new HttpClient()
                    {
                        Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera)
                    };
                    var response = await client.GetAsync(uri);
                    // A reply with a non-success status skips parsing and goes to the else branch
                    // below.
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonContent = await response.Content.ReadAsStringAsync();
                        // JSON to object

                        var settingsjson = new JsonSerializerSettings();
                        // Ignore makes JSON nulls leave a property at its default instead of
                        // setting it to null.
                        settingsjson.NullValueHandling = NullValueHandling.Ignore;

                        // The reply is read as a ListadoPeliculas, whose results list holds the
                        // films of this page.
                        var lstpelis = JsonConvert.DeserializeObject<ListadoPeliculas>(jsonContent, settingsjson);

                        foreach (var peli in lstpelis.results)
                        {
                            // Films whose original_language is not "en" are left out of both the
                            // shared list and the genre lists.
                            if (peli.original_language == "en")
                            {
                                // Added without a duplicate check, because this loader only runs
                                // while lstPelis is empty.
                                Constantes.Constantes.lstPelis.Add(peli);
                                // The genre checks are separate ifs, not else-ifs, so one film can
                                // land in several lists. For example, genre_ids [28, 12] adds it
                                // to both lstAction28 and lstAdventure12, if each still has room.
                                if (peli.genre_ids.Contains(28))
                                {
                                    // Because pages come back in page order, each list ends up
                                    // with the first TopMovies matching films. A film past the cap
                                    // stays in lstPelis but not in that genre list.
                                    if (lstAction28.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAction28.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(12))
                                {
                                    if (lstAdventure12.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAdventure12.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(16))
                                {
                                    if (lstAnimation16.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAnimation16.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(35))
                                {
                                    if (lstComedy35.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstComedy35.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(80))
                                {
                                    if (lstCrime80.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstCrime80.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(99))
                                {
                                    if (lstDocumentary99.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstDocumentary99.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(18))
                                {
                                    if (lstDrama18.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstDrama18.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10751))
                                {
                                    if (lstFamily10751.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstFamily10751.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(14))
                                {
                                    if (lstFantasy14.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstFantasy14.Add(peli);
                                    }
                                }

                                if (peli.genre_ids.Contains(36))
                                {
                                    if (lstHistory36.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstHistory36.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(27))
                                {
                                    if (lstHorror27.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstHorror27.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10402))
                                {
                                    if (lstMusic10402.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstMusic10402.Add(peli);
                                    }
                                }

                                if (peli.genre_ids.Contains(9648))
                                {
                                    if (lstMystery9648.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstMystery9648.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10749))
                                {
                                    if (lstRomance10749.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstRomance10749.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(878))
                                {
                                    if (lstSciFi878.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstSciFi878.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10770))
                                {
                                    if (lstTVMovie10770.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstTVMovie10770.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(53))
                                {
                                    if (lstThriller53.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstThriller53.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10752))
                                {
                                    if (lstWar10752.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstWar10752.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(37))
                                {
                                    if (lstWestern37.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstWestern37.Add(peli);
                                    }
                                }

                            }

                        }

                    }
                    else
                    {
                        // When the response has an error status, the user is told, the loading
                        // popup and the quiz page are closed and no more pages are requested.
                        await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");
                        await PopupNavigation.PopAsync(true);
                        await Navigation.PopAsync();
                        return;

                    }
                }
                catch (HttpRequestException hre)
                {
                    await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                    await Navigation.PopAsync();
                    return;
                }
                catch (JsonSerializationException jse)
                {
                    await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                    Console.WriteLine(jse);
                    await Navigation.PopAsync();
                    return;

                }
                catch (TaskCanceledException tce)
                {
                    await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                    await Navigation.PopAsync();
                    return;

                }
                catch (Exception e)
                {
                    await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                    await PopupNavigation.PopAsync(true);
                    await Navigation.PopAsync();
                    return;
                }

            }
            // Reached only after all 25 pages succeed. Each error path pops the popup itself
            // before returning.
            await PopupNavigation.PopAsync(true);
        }


        /// <summary>
        /// Called after the fifth answer. It fetches pages 26 to 50 without a popup, filters and
        /// sorts the films the same way as ObtenerResultado, and then picks the result. Here a
        /// failed page shows an alert and the loop goes on to the next page instead of closing the
        /// quiz. Since the genre lists keep their caps, these pages only add films to lists that
        /// pages 1 to 25 left short.
        /// </summary>
        public async void ObtenerResultado2()
        {
            for (int page = 26; page <= 50; page++)
            {
                try
                {
                    // Page 26 produces the base query followed by "&page=26&region=US".
                    string uri = string.Format(new Uri(Constantes.Constantes.UrlApi + "movie/top_rated?api_key=YOUR_API_KEY&language=en-US").ToString() + "&page={0}&region=US", page.ToString());

                    HttpClient client = new HttpClient()
                    {
                        Timeout = TimeSpan.FromMilliseconds(Constantes.Constantes.TiempoDeEspera)
                    };
                    var response = await client.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonContent = await response.Content.ReadAsStringAsync();
                        // JSON to object

                        var settingsjson = new JsonSerializerSettings();
                        settingsjson.NullValueHandling = NullValueHandling.Ignore;

                        var lstpelis = JsonConvert.DeserializeObject<ListadoPeliculas>(jsonContent, settingsjson);

                        foreach (var peli in lstpelis.results)
                        {
                            if (peli.original_language == "en")
                            {
                                // A test taken again on this page fetches these pages again.
                                if (!Constantes.Constantes.lstPelis.Any(p => p.id == peli.id))
                                    Constantes.Constantes.lstPelis.Add(peli);

                                // The genre lists have no id check. A film already in a list is
                                // kept out on a repeat run only by the cap.
                                if (peli.genre_ids.Contains(28))
                                {
                                    if (lstAction28.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAction28.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(12))
                                {
                                    if (lstAdventure12.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAdventure12.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(16))
                                {
                                    if (lstAnimation16.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstAnimation16.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(35))
                                {
                                    if (lstComedy35.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstComedy35.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(80))
                                {
                                    if (lstCrime80.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstCrime80.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(99))
                                {
                                    if (lstDocumentary99.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstDocumentary99.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(18))
                                {
                                    if (lstDrama18.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstDrama18.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10751))
                                {
                                    if (lstFamily10751.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstFamily10751.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(14))
                                {
                                    if (lstFantasy14.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstFantasy14.Add(peli);
                                    }
                                }

                                if (peli.genre_ids.Contains(36))
                                {
                                    if (lstHistory36.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstHistory36.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(27))
                                {
                                    if (lstHorror27.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstHorror27.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10402))
                                {
                                    if (lstMusic10402.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstMusic10402.Add(peli);
                                    }
                                }

                                if (peli.genre_ids.Contains(9648))
                                {
                                    if (lstMystery9648.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstMystery9648.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10749))
                                {
                                    if (lstRomance10749.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstRomance10749.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(878))
                                {
                                    if (lstSciFi878.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstSciFi878.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10770))
                                {
                                    if (lstTVMovie10770.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstTVMovie10770.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(53))
                                {
                                    if (lstThriller53.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstThriller53.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(10752))
                                {
                                    if (lstWar10752.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstWar10752.Add(peli);
                                    }
                                }
                                if (peli.genre_ids.Contains(37))
                                {
                                    if (lstWestern37.Count < Constantes.Constantes.TopMovies)
                                    {
                                        lstWestern37.Add(peli);
                                    }
                                }

                            }
                        }



                    }
                    else
                    {
                        // Unlike the first loader, the user is only alerted and the next page is
                        // still requested.
                        await DisplayAlert("Modie", "Something went wrong, please try again later.", "OK");

                    }
                }
                catch (HttpRequestException hre)
                {
                    // The handlers below alert and fall through to the next page, so up to 25
                    // alerts can appear in a row if every request fails.
                    await DisplayAlert("Modie", "Server Error. We are having some trouble, please try again later.", "OK");
                }
                catch (JsonSerializationException jse)
                {
                    await DisplayAlert("Modie", "Information Error. Something went wrong in the test, please try again later.", "OK");
                }
                catch (TaskCanceledException tce)
                {
                    await DisplayAlert("Modie", "Couldn't connect to Server. Check your internet connection and try again later.", "OK");
                }
                catch (Exception e)
                {
                    await DisplayAlert("Modie", "Unespected Error. Please try again later.", "OK");
                }

            }
            // Runs after the loop whatever happened to the pages, so the result is chosen from
            // whatever the genre lists hold at that point.
            ObtenerGeneroGanador();

        }

        /// <summary>
        /// Pushes a MainPage with the genre list whose tally is at least every other tally. The
        /// branches are tested in the order action, adventure, comedy, crime, drama, fantasy,
        /// horror, mystery, romance, sci, thriller, and the first one that holds wins, so ties go
        /// to the earlier genre. For example, accion 4 and drama 4 with the rest lower gives
        /// action, and an all-zero tally also gives action. Only these eleven genres are compared.
        /// </summary>
        public async void ObtenerGeneroGanador()
        {
            if ((generoGanador.accion >= generoGanador.adventure) && (generoGanador.accion >= generoGanador.comedy) && (generoGanador.accion >= generoGanador.crime) && (generoGanador.accion >= generoGanador.drama) && (generoGanador.accion >= generoGanador.fantasy) && (generoGanador.accion >= generoGanador.horror) && (generoGanador.accion >= generoGanador.mystery) && (generoGanador.accion >= generoGanador.romance) && (generoGanador.accion >= generoGanador.sci) && (generoGanador.accion >= generoGanador.thriller))
            {
                // MainPage is pushed on top of this page. Coming back to the quiz runs OnAppearing
                // again, which starts a new quiz.
                await Navigation.PushAsync(new MainPage(lstAction28));
            }
            else if ((generoGanador.adventure >= generoGanador.accion) && (generoGanador.adventure >= generoGanador.comedy) && (generoGanador.adventure >= generoGanador.crime) && (generoGanador.adventure >= generoGanador.drama) && (generoGanador.adventure >= generoGanador.fantasy) && (generoGanador.adventure >= generoGanador.horror) && (generoGanador.adventure >= generoGanador.mystery) && (generoGanador.adventure >= generoGanador.romance) && (generoGanador.adventure >= generoGanador.sci) && (generoGanador.adventure >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstAdventure12));
            }
            else if ((generoGanador.comedy >= generoGanador.accion) && (generoGanador.comedy >= generoGanador.adventure) && (generoGanador.comedy >= generoGanador.crime) && (generoGanador.comedy >= generoGanador.drama) && (generoGanador.comedy >= generoGanador.fantasy) && (generoGanador.comedy >= generoGanador.horror) && (generoGanador.comedy >= generoGanador.mystery) && (generoGanador.comedy >= generoGanador.romance) && (generoGanador.comedy >= generoGanador.sci) && (generoGanador.comedy >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstComedy35));
            }
            else if ((generoGanador.crime >= generoGanador.accion) && (generoGanador.crime >= generoGanador.adventure) && (generoGanador.crime >= generoGanador.comedy) && (generoGanador.crime >= generoGanador.drama) && (generoGanador.crime >= generoGanador.fantasy) && (generoGanador.crime >= generoGanador.horror) && (generoGanador.crime >= generoGanador.mystery) && (generoGanador.crime >= generoGanador.romance) && (generoGanador.crime >= generoGanador.sci) && (generoGanador.crime >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstCrime80));
            }
            else if ((generoGanador.drama >= generoGanador.accion) && (generoGanador.drama >= generoGanador.adventure) && (generoGanador.drama >= generoGanador.comedy) && (generoGanador.drama >= generoGanador.crime) && (generoGanador.drama >= generoGanador.fantasy) && (generoGanador.drama >= generoGanador.horror) && (generoGanador.drama >= generoGanador.mystery) && (generoGanador.drama >= generoGanador.romance) && (generoGanador.drama >= generoGanador.sci) && (generoGanador.drama >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstDrama18));
            }
            else if ((generoGanador.fantasy >= generoGanador.accion) && (generoGanador.fantasy >= generoGanador.adventure) && (generoGanador.fantasy >= generoGanador.comedy) && (generoGanador.fantasy >= generoGanador.crime) && (generoGanador.fantasy >= generoGanador.drama) && (generoGanador.fantasy >= generoGanador.horror) && (generoGanador.fantasy >= generoGanador.mystery) && (generoGanador.fantasy >= generoGanador.romance) && (generoGanador.fantasy >= generoGanador.sci) && (generoGanador.fantasy >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstFantasy14));
            }
            else if ((generoGanador.horror >= generoGanador.accion) && (generoGanador.horror >= generoGanador.adventure) && (generoGanador.horror >= generoGanador.comedy) && (generoGanador.horror >= generoGanador.crime) && (generoGanador.horror >= generoGanador.drama) && (generoGanador.horror >= generoGanador.fantasy) && (generoGanador.horror >= generoGanador.mystery) && (generoGanador.horror >= generoGanador.romance) && (generoGanador.horror >= generoGanador.sci) && (generoGanador.horror >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstHorror27));
            }
            else if ((generoGanador.mystery >= generoGanador.accion) && (generoGanador.mystery >= generoGanador.adventure) && (generoGanador.mystery >= generoGanador.comedy) && (generoGanador.mystery >= generoGanador.crime) && (generoGanador.mystery >= generoGanador.drama) && (generoGanador.mystery >= generoGanador.fantasy) && (generoGanador.mystery >= generoGanador.horror) && (generoGanador.mystery >= generoGanador.romance) && (generoGanador.mystery >= generoGanador.sci) && (generoGanador.mystery >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstMystery9648));
            }
            else if ((generoGanador.romance >= generoGanador.accion) && (generoGanador.romance >= generoGanador.adventure) && (generoGanador.romance >= generoGanador.comedy) && (generoGanador.romance >= generoGanador.crime) && (generoGanador.romance >= generoGanador.drama) && (generoGanador.romance >= generoGanador.fantasy) && (generoGanador.romance >= generoGanador.horror) && (generoGanador.romance >= generoGanador.mystery) && (generoGanador.romance >= generoGanador.sci) && (generoGanador.romance >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstRomance10749));
            }
            else if ((generoGanador.sci >= generoGanador.accion) && (generoGanador.sci >= generoGanador.adventure) && (generoGanador.sci >= generoGanador.comedy) && (generoGanador.sci >= generoGanador.crime) && (generoGanador.sci >= generoGanador.drama) && (generoGanador.sci >= generoGanador.fantasy) && (generoGanador.sci >= generoGanador.horror) && (generoGanador.sci >= generoGanador.mystery) && (generoGanador.sci >= generoGanador.romance) && (generoGanador.sci >= generoGanador.thriller))
            {
                await Navigation.PushAsync(new MainPage(lstSciFi878));
            }
            else if ((generoGanador.thriller >= generoGanador.accion) && (generoGanador.thriller >= generoGanador.adventure) && (generoGanador.thriller >= generoGanador.comedy) && (generoGanador.thriller >= generoGanador.crime) && (generoGanador.thriller >= generoGanador.drama) && (generoGanador.thriller >= generoGanador.fantasy) && (generoGanador.thriller >= generoGanador.horror) && (generoGanador.thriller >= generoGanador.mystery) && (generoGanador.thriller >= generoGanador.romance) && (generoGanador.thriller >= generoGanador.sci))
            {
                // Thriller wins only when it is at least every other score and none of the ten
                // genres tested before it is also at the top.
                await Navigation.PushAsync(new MainPage(lstThriller53));
            }
        }
    }
}
