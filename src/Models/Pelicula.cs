using System.Collections.Generic;

namespace Modie.Models {
	/// <summary>
	/// One film of a top-rated results page; property names match the JSON keys.
	/// </summary>
	public class Pelicula {
		public int id { get; set; }
		public string title { get; set; }
		public string poster_path { get; set; }
		public string original_language { get; set; }
		public List<int> genre_ids { get; set; }
	}
}
