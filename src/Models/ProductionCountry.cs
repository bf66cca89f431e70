/*
 * ProductionCountry pairs an ISO 3166-1 country code with its name.
 */
namespace Modie.Models {
	public class ProductionCountry {
		public string iso_3166_1 { get; set; }
		public string name { get; set; }
	}
}
