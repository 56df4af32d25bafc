/*
 * A census contract extended with a list of origin contracts, created empty so the list is never
 * null after construction.
 */
using System.Collections.Generic;

namespace Core.Contract.Spitfire.Demographic
{
    public class CensusAreaContract : CensusContract
    {
        public CensusAreaContract()
        {
            Origins = new List<CensusOriginContract>();
        }

        #region Properties

        public List<CensusOriginContract> Origins { get; set; }

        #endregion
    }
}
