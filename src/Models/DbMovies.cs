using SQLite;

namespace Modie.Models {
	/// <summary>
	/// A film saved to the user's list. idRegistro is the row's own key, so the same film may be
	/// saved twice; id is the film's id for the web requests.
	/// </summary>
	public class DbMovies {
		[PrimaryKey, AutoIncrement]
		public int idRegistro { get; set; }
		public int id { get; set; }
		public string title { get; set; }
		public string poster_path { get; set; }
		public double vote_average { get; set; }
		public double titlesize { get; set; }
		public double votesize { get; set; }
	}
}
