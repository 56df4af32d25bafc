/*
 * Holds one restriction row on a road feature, keyed by network, feature and restriction id, where
 * the first two columns also form the foreign key back to its RoadNetworkFeature.
 */
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    public class RoadNetworkFeatureRestriction : IDataTableModel
    {
		public int RoadNetworkId { get; set; }
		public int RoadFeatureId { get; set; }
		public int RoadFeatureRestrictionId { get; set; }
		public int? Instruction { get; set; }
		public int? EffectedHead { get; set; }
		public string SecondLinkId { get; set; }
		public int? SecondLinkEffectedHead { get; set; }
		public virtual RoadNetworkFeature RoadNetworkFeature { get; set; }
	}
}
