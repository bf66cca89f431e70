/*
 * Holds two data models: an empty General class and Generos, an id and name pair.
 */
namespace Modie.Models {
	public class General {
	}

	public class Generos {
		public int id { get; set; }
		public string name { get; set; }
	}
}
