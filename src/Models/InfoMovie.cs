using System;

namespace Modie.Models {
	/// <summary>
	/// The details of one film; property names match the JSON keys.
	/// </summary>
	public class InfoMovie {
		public int id { get; set; }
		public string original_title { get; set; }
		public string poster_path { get; set; }
		public double vote_average { get; set; }
		public DateTime release_date { get; set; }
		public int runtime { get; set; }
		public string overview { get; set; }
	}
}
