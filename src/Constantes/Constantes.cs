/*
 * Holds app-wide static settings that any code can read or reassign: a wait time, paired colour
 * shades, a top-movies count, the API base address and a shared film list.
 */
using Modie.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Modie.Constantes
{
    public class Constantes
    {
        public Constantes()
        {
        }
        
        public static int TiempoDeEspera = 20000;
        /// <summary>
        /// Colours come in light/dark pairs of the same hue, each built once from its hex code.
        /// </summary>
        public static Color RojoClaro = Color.FromHex("#ff6961");
        public static Color RojoObscuro = Color.FromHex("#e85b53");
        public static Color VerdeClaro = Color.FromHex("#71c09a");
        public static Color VerdeObscuro = Color.FromHex("#63b38d");
        public static Color AzulClaro = Color.FromHex("#54c4c3");
        public static Color AzulObscuro = Color.FromHex("#47adaa");
        public static int TopMovies = 100;
        /// <summary>
        /// Base address of the film web API; every request to it is built from this.
        /// </summary>
        public static string UrlApi = "https://api.themoviedb.org/3/";
        /// <summary>
        /// Static and mutable, so all callers share one list; observers are notified of every
        /// change.
        /// </summary>
        public static ObservableCollection<Pelicula> lstPelis = new ObservableCollection<Pelicula>();
    }
}
