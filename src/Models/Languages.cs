/*
 * Languages pairs an ISO 639-1 language code with its display name.
 */
namespace Modie.Models {
	public class Languages {
		public string iso_639_1 { get; set; }
		public string name { get; set; }
	}
}
