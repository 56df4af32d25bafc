using System.Collections.Generic;

using System.Data.Entity;
using System.Data.Entity.Spatial;
using Core.Common.Extensions;
using Microsoft.SqlServer.Types;
using GARLELIO.Services.Data.Contract;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>
    /// One origin-destination journey of a calculation run, keyed by its header plus a per-header
    /// ResultId.
    /// </summary>
    public class Result : IDataTableModel
    {
        public Result()
        {
            // Starts empty so breakdowns can be added to a new result without a null check.
            JourneyBreakDowns = new List<JourneyBreakDowns>();
        }

        public int ResultHeaderId { get; set; }

        public int ResultId { get; set; }

        /// <summary>
        /// Stop or Road Node Id Provided. It can reference to PTStop or DRTRoad Node Id.
        /// </summary>
        public int? OriginHeaderId { get; set; }
        /// <summary>
        /// Origin and destination are each a header id plus an id, so the same pair shape can point
        /// at either stop or road node data.
        /// </summary>
        public int? OriginId { get; set; }

        /// <summary>
        /// Stop or Road Node Id Provided. It can reference to PTStop or DRTRoad Node Id.
        /// </summary>
        public int? DestinationHeaderId { get; set; }
        public int? DestinationId { get; set; }

        /// <summary>
        /// All measures are nullable, so a pair with no accessible journey can still be stored.
        /// </summary>
        public double? TotalJourneyWaitingTime { get; set; }
        public double? TotalJourneyDistance { get; set; }
        public double? TotalJourneyTime { get; set; }
        public int? BestVisitTime { get; set; }
        public bool? IsDirectWalk { get; set; }
        public int? NumberOfInterchanges { get; set; }
        public double? TotalWaitingTime { get; set; }
        public double? TotalWalkingTime { get; set; }

        /// <summary>
        /// This attribute is added to debug the system, it represents a Geometry of the Origin and Destination which can be turned into LineString
        /// </summary>
        public DbGeometry Location { get; set; }
        /// <summary>
        /// Built on every read from LocationString, which the database computes, so it reflects the
        /// row as last loaded, not an unsaved Location change.
        /// </summary>
        public SqlGeometry LocationGeometry => LocationString.ToSqlGeometry();

        /// <summary>
        /// X Coordinate of the Origin
        /// </summary>
        public double? OriginXCoord { get; set; }

        /// <summary>
        /// Y Coordinate of the Origin
        /// </summary>
        public double? OriginYCoord { get; set; }

        /// <summary>
        /// This attribute is added to contain LineString represented in WKT
        /// </summary>
        public string LocationString { get; set; }

        /// <summary>
        /// Virtual so Entity Framework can lazy-load the breakdowns and the owning header.
        /// </summary>
        public virtual ICollection<JourneyBreakDowns> JourneyBreakDowns { get; set; }
        public virtual ResultHeader ResultHeader { get; set; }
    }
}
