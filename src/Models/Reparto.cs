/*
 * Reparto groups a movie id with its cast and crew lists.
 */
using System.Collections.Generic;

namespace Modie.Models {
	public class Reparto {
		public int id { get; set; }
		public List<Cast> cast { get; set; }
		public List<Crew> crew { get; set; }
	}
}
