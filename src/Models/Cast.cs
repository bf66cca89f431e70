namespace Modie.Models {
	/// <summary>
	/// One cast member of a film, shown by ActoresView.
	/// </summary>
	public class Cast {
		public string name { get; set; }
		public string profile_path { get; set; }
	}
}
