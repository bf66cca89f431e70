/*
 * Defines a fixed, in-memory table of fourteen GIF entries, each scored across eleven genre
 * fields, plus a matching GeneroGanador shape. ObjetoGif and GeneroGanador share the same eleven
 * int genre properties. GeneroGanador differs only in holding an int id where ObjetoGif holds a
 * gif file name. The table lives in a static field, so every reader in the process sees the same
 * list instance.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace Modie.Models {
    /// <summary>
    /// One GIF option: the gif file to show, a display name, and one int score per genre.
    /// </summary>
    public class ObjetoGif {
		public string gifsource { get; set; }
        public string name { get; set; }

        /// <summary>
        /// Across the shown entries every genre score lies between 1 and 10, for example Bala has
        /// accion 10 and comedy 4.
        /// </summary>
        public int accion { get; set; }
        public int adventure { get; set; }
        public int comedy { get; set; }
        public int crime { get; set; }
        public int drama { get; set; }
        public int fantasy { get; set; }
        public int horror { get; set; }
        public int mystery { get; set; }
        public int romance { get; set; }
        public int sci { get; set; }
        public int thriller { get; set; }
    }

    /// <summary>
    /// Static holder for the shared GIF table; it has no constructor logic beyond the field
    /// initializer.
    /// </summary>
    public static class ListaGifs {
		
		/// <summary>
		/// The list is built once when ListaGifs is first touched and is a public mutable field, so
		/// any Add, Remove or reassignment affects all later readers. Entries run gif1.gif to
		/// gif14.gif in order, so index i holds gif(i+1).gif.
		/// </summary>
		public static List<ObjetoGif> listaObjetoGif = new List<ObjetoGif> () {
			new ObjetoGif() { gifsource = "gif1.gif", name="Camara", accion=6, adventure=7, comedy=7, crime=8, drama=9, fantasy=3, horror=4, mystery=5, romance=4, sci=2, thriller=5 },
			new ObjetoGif() { gifsource = "gif2.gif", name="Reloj", accion=5, adventure=4, comedy=5, crime=7, drama=8, fantasy=2, horror=6, mystery=6, romance=6, sci=3, thriller=8 },
			new ObjetoGif() { gifsource = "gif3.gif", name="Vela", accion=3, adventure=4, comedy=2, crime=6, drama=7, fantasy=7, horror=8, mystery=8, romance=5, sci=6, thriller=9 },
			new ObjetoGif() { gifsource = "gif4.gif", name="Equalizador", accion=8, adventure=4, comedy=9, crime=3, drama=4, fantasy=7, horror=5, mystery=4, romance=6, sci=7, thriller=4 },
			new ObjetoGif() { gifsource = "gif5.gif", name="Disco", accion=3, adventure=5, comedy=5, crime=6, drama=6, fantasy=6, horror=5, mystery=7, romance=7, sci=6, thriller=6 },
			new ObjetoGif() { gifsource = "gif6.gif", name="Cafe", accion=3, adventure=3, comedy=4, crime=6, drama=9, fantasy=3, horror=8, mystery=9, romance=8, sci=2, thriller=6 },
			new ObjetoGif() { gifsource = "gif7.gif", name="Bannana", accion=7, adventure=8, comedy=10, crime=2, drama=5, fantasy=8, horror=3, mystery=3, romance=5, sci=7, thriller=3 },
			new ObjetoGif() { gifsource = "gif8.gif", name="Bala", accion=10, adventure=9, comedy=4, crime=8, drama=4, fantasy=6, horror=5, mystery=5, romance=4, sci=6, thriller=4 },
			new ObjetoGif() { gifsource = "gif9.gif", name="Llanta", accion=8, adventure=8, comedy=4, crime=7, drama=6, fantasy=4, horror=6, mystery=7, romance=3, sci=5, thriller=7 },
			new ObjetoGif() { gifsource = "gif10.gif", name="Lupa", accion=6, adventure=7, comedy=1, crime=8, drama=6, fantasy=3, horror=8, mystery=9, romance=4, sci=5, thriller=8 },
			new ObjetoGif() { gifsource = "gif11.gif", name="Carta", accion=4, adventure=5, comedy=9, crime=3, drama=8, fantasy=6, horror=4, mystery=4, romance=10, sci=4, thriller=3 },
			new ObjetoGif() { gifsource = "gif12.gif", name="Hipno", accion=5, adventure=5, comedy=5, crime=3, drama=5, fantasy=10, horror=7, mystery=7, romance=5, sci=10, thriller=8 },
			new ObjetoGif() { gifsource = "gif13.gif", name="Ventana", accion=5, adventure=4, comedy=1, crime=9, drama=7, fantasy=6, horror=9, mystery=8, romance=4, sci=5, thriller=7 },
			new ObjetoGif() { gifsource = "gif14.gif", name="Bola", accion=7, adventure=5, comedy=10, crime=4, drama=4, fantasy=8, horror=3, mystery=3, romance=7, sci=8, thriller=3 },
		};
	}

	/// <summary>
	/// Same eleven genre int properties as ObjetoGif, with an id instead of a gifsource, so values
	/// can be copied field by field between the two.
	/// </summary>
	public class GeneroGanador {
		public int id { get; set; }
		public string name { get; set; }

		public int accion { get; set; }
		public int adventure { get; set; }
		public int comedy { get; set; }
		public int crime { get; set; }
		public int drama { get; set; }
		public int fantasy { get; set; }
		public int horror { get; set; }
		public int mystery { get; set; }
		public int romance { get; set; }
		public int sci { get; set; }
		public int thriller { get; set; }
	}
}
