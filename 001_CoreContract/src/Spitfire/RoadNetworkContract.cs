/*
 * Describes a road network by its extent text and a list of feature contracts, raising a change
 * notification when either property is replaced and stamping the creation time on construction.
 */
namespace Core.Contract.Spitfire
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Road Network (hosts a set of features)
    /// </summary>
    [Serializable]
    public class RoadNetworkContract : BaseSpitfireDatabaseContractObject
    {
        /// <summary>
        /// Extent is kept as a string and compared ordinally; no geometry is parsed from it here.
        /// </summary>
        private string extent;

        private List<RoadNetworkFeatureContract> roadNetworkFeatures;

        public string Extent
        {
            get
            {
                return this.extent;
            }

            set
            {
                if (string.Equals(this.extent, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                this.extent = value;
                this.OnPropertyChanged("Extent");
            }
        }

        public List<RoadNetworkFeatureContract> RoadNetworkFeatures
        {
            get
            {
                return this.roadNetworkFeatures;
            }

            set
            {
                // The list is compared by reference, so assigning the same instance after adding
                // or removing features raises nothing, and changes made inside the list are never
                // announced by this setter.
                if (object.Equals(this.RoadNetworkFeatures, value))
                {
                    return;
                }

                this.roadNetworkFeatures = value;
                this.OnPropertyChanged("RoadNetworkFeatures");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoadNetworkContract" /> class.
        /// </summary>
        public RoadNetworkContract()
        {
            // CreatedOn takes the local clock time, not UTC, at the moment the object is
            // constructed.
            this.CreatedOn = DateTime.Now;
        }
    }
}
