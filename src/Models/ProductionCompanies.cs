/*
 * ProductionCompanies holds a company's id, logo path, name and origin country code.
 */
namespace Modie.Models {
	public class ProductionCompanies  {
		public int id { get; set; }
		public string logo_path { get; set; }
		public string name { get; set; }
		public string origin_country { get; set; }
	}
}
