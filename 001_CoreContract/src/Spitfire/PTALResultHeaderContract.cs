/*
 * Result header for grid-mode PTAL results, adding grid size and per-vehicle-type distance
 * catchments and time margins.
 */
using System;
using System.Collections.Generic;
using Basemap.IO.Contract.CIF.Lite;
using Core.Common.Enumerations;
using Core.Contract.Interfaces.Spitfire;
using GARLELIO.Services.Data.Entities;
using VehicleType = Basemap.IO.Contract.CIF.Lite.VehicleType;

namespace Core.Contract.Spitfire
{
    [Serializable]
    public class PTALResultHeaderContract : ResultHeaderContract
    {
        public int GridSize { get; set; }

        /// <summary>
        /// The new modifier hides the base Results. Code holding a ResultHeaderContract sees the
        /// base's empty list, while this one stays null until set.
        /// </summary>
        public new IEnumerable<PTALResults> Results { get; set; }

        /// <summary>
        /// Dictionary of  ModeType, VehicleDistance
        /// </summary>
        public Dictionary<VehicleType, int> VehicleDistanceCatchment { get; set; }

        /// <summary>
        /// Dictionary of ModeType, VehicleMargin
        /// </summary>
        public Dictionary<VehicleType, double> VehicleTimeReliability { get; set; }

        public PTALResultHeaderContract()
        {
            // The base constructor already set these two; they are overwritten with fresh values,
            // and the mode is fixed to Grid.
            CreatedOn = DateTime.Now;
            Guid = Guid.NewGuid();
            CalculationMode = CalculationMode.Grid;
        }
    }
}
