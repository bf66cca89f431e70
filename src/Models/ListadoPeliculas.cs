/*
 * Shape of a paged movie list: current page, total results and pages, and that page's Pelicula
 * items.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace Modie.Models {
	public class ListadoPeliculas {
		public int page { get; set; }
		public int total_results { get; set; }
		public int total_pages { get; set; }
		public List<Pelicula> results { get; set; }
	}
}
