namespace Modie.Models {
	/// <summary>
	/// One crew member of a film; nothing reads its fields.
	/// </summary>
	public class Crew {
	}
}
