/*
 * Holds the outcome of a demographic import: the census header id it produced and per-feature
 * error messages keyed by string.
 */
using System.Collections.Generic;

namespace Core.Contract.Params
{
	public class ImportDemographicResult
	{
		public int CensusHeaderId { get; set; }
		public Dictionary<string, string> ImportFeatureExceptions { get; set; }

		public ImportDemographicResult()
		{
			// The map starts empty, so callers can add entries without a null check.
			ImportFeatureExceptions = new Dictionary<string, string>();
		}
	}
}
