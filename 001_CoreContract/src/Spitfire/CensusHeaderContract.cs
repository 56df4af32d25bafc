/*
 * Represents one stored census as a header that owns a list of census contracts plus a text
 * extent. The parameterless constructor starts with an empty list. Both setters notify through the
 * base class, and only when the new value differs from the old one.
 */
using System;
using System.Collections.Generic;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// a census header contract which represents the census instance from database
    /// </summary>
    /// <remarks>
    /// a census header contract has many census contracts, defined by a census file name
    /// </remarks>
    [Serializable]
    public class CensusHeaderContract : BaseSpitfireDatabaseContractObject
    {
        private IList<CensusContract> _censusContracts;
        private string _extent;

        /// <summary>
        /// Initializes a new instance of the <see cref="CensusHeaderContract"/> class.
        /// </summary>
        public CensusHeaderContract()
        {
            // The list is assigned through the property, so the setter's equality check and
            // notification run even here, before any handler could be attached.
            CensusContracts = new List<CensusContract>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CensusHeaderContract"/> class.
        /// </summary>
        /// <param name="headerName">The censusHeaderName.</param>
        /// <param name="headerDescription">The censusHeaderDescription.</param>
        public CensusHeaderContract(string headerName, string headerDescription)
        {
            // Name and Description are base-class properties, so these assignments notify through
            // the base setters.
            Name = headerName;
            Description = headerDescription;
        }

        /// <summary>
        /// gets or sets the census instance data contract.
        /// </summary>
        /// <value>
        /// The census instance.
        /// </value>
        public IList<CensusContract> CensusContracts
        {
            get { return _censusContracts; }
            set
            {
                // The comparison is by reference. A new list with the same contracts counts as a
                // change, and items added to the current list raise no notification here.
                if (Equals(CensusContracts, value))
                {
                    return;
                }

                _censusContracts = value;
                OnPropertyChanged("CensusContracts");
            }
        }

        /// <summary>
        /// Gets or sets the extent.
        /// </summary>
        public string Extent
        {
            get { return _extent; }
            set
            {
                // Ordinal comparison makes a change of letter case alone count as a change.
                // Assigning null over null counts as equal and raises nothing.
                if (String.Equals(_extent, value, StringComparison.Ordinal)) return;
                _extent = value;
                OnPropertyChanged("Extent");
            }
        }
    }
}
