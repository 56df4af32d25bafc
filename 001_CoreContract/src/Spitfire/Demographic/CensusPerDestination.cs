/*
 * Holds one census field's values per destination as a list of destination-id and value pairs,
 * which the constructor starts empty rather than null.
 */
using System.Collections.Generic;

namespace Core.Contract.Spitfire.Demographic
{
    public class CensusPerDestination
    {
        public string CensusName { get; set; }
        public IList<KeyValuePair<int, double>> DestinationValues { get; set; }
        public string FieldName { get; set; }

        public CensusPerDestination()
        {
            DestinationValues = new List<KeyValuePair<int, double>>();
        }
    }
}
