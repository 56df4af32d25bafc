/*
 * Entity class for a road network row that starts in RowStatus.Importing and exposes its features,
 * area caches and PTAL result headers as virtual navigation collections.
 */
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetwork : IDataTableModel, IHeaderedEntity
    {
        public RoadNetwork()
        {
            Status = RowStatus.Importing;
            RoadNetworkFeatures = new List<RoadNetworkFeature>();
            RoadNetworkGlobalAreaCaches = new List<RoadNetworkGlobalAreaCaches>();
        }
        public int RoadNetworkId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public string Extent { get; set; }
        public DateTime CreatedOn { get; set; }
        public RowStatus Status { get; set; }
        public virtual ICollection<RoadNetworkFeature> RoadNetworkFeatures { get; set; }
        public virtual ICollection<RoadNetworkGlobalAreaCaches> RoadNetworkGlobalAreaCaches { get; set; }
        /// <summary>
        /// Unlike the two collections above, this one is not created in the constructor, so a newly
        /// built RoadNetwork has it null until it is assigned or loaded by EF.
        /// </summary>
        public virtual ICollection<PTALResultHeaders> PTALResultHeaders { get; set; }
    }
}
