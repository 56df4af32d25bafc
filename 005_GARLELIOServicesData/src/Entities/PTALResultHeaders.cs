/*
 * Entity describing one accessibility run: the PT network, road network and origin set it uses, a
 * time window and working day, walking and vehicle settings, and a grid size. Its PTALResults rows
 * hold one TotalAccessibilityIndex per origin, keyed under PTALResultHeaderId.
 */
using System;
using System.Collections.Generic;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Contract.Entities;

namespace GARLELIO.Services.Data.Entities
{
    /// <summary>
    /// Class for the new Section PTALResultHeaders
    /// </summary>
    public class PTALResultHeaders : IDataTableModel, IHeaderedEntity
    {
        #region Columns

        /// <summary>
        /// Starts as Importing with no results, the same initial state as the other header
        /// entities.
        /// </summary>
        public PTALResultHeaders()
        {
            Status = RowStatus.Importing;
            PTALResults = new List<PTALResults>();
        }
        public int PTALResultHeaderId { get; set; }

        public int PTNetworkId { get; set; }

        public int RoadNetworkId { get; set; }

        public int OriginHeaderId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public TimeSpan BeginTime { get; set; }

        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// WorkingDay and WorkingDayEnum are separate properties, and nothing in this class keeps
        /// them in step.
        /// </summary>
        public int WorkingDay { get; set; }
        public DayOfWeek WorkingDayEnum { get; set; }

        /// <summary>
        /// Both vehicle settings are free text of up to 200 characters, as set in
        /// PTALResultHeadersConfiguration.
        /// </summary>
        public string VehicleDistanceCatchment { get; set; }

        public string VehicleTimeReliability { get; set; }

        public double WalkSpeedWhenNotOnNetwork { get; set; }

        public double WalkVarianceWhenNotOnNetwork { get; set; }

        public string Extent { get; set; }

        public int GridSize { get; set; }

        public DateTime CreatedOn { get; set; }
        public RowStatus Status { get; set; }

        #endregion

        #region New Section Properties

        public virtual OriginHeader OriginHeader { get; set; }

        public virtual PTNetwork PTNetwork { get; set; }

        public virtual RoadNetwork RoadNetwork { get; set; }

        public virtual ICollection<PTALResults> PTALResults { get; set; }

        #endregion
    }
}
