/*
 * Holds two parameter sets. ImportWizardParams is a mutable set of import wizard settings that
 * callers fill through its constructor or its setters. LoadPTNetworkRoutesParams is fixed at
 * construction and selects which routes of a network to load by day, time window, vehicle types,
 * optional extent, stop frequency and DRT service ids. Neither type checks its inputs.
 */
using Core.Common.Enumerations;

namespace Core.Contract.Params
{
    public class ImportWizardParams
    {
        /// <summary>
        /// Leaves every property at its default (null strings, zero projections, default enum
        /// values) for callers that fill the properties one by one.
        /// </summary>
        public ImportWizardParams() { }
        public ImportWizardParams(string filePath, ImportType importType, int internalProjection, int externalProjection, string windowTitle)
        {
            FilePath = filePath;
            ImportType = importType;
            InternalProjection = internalProjection;
            ExternalProjection = externalProjection;
            WindowTitle = windowTitle;
        }
        public string FilePath { get; set; }
        public ImportType ImportType { get; set; }
        public int InternalProjection { get; set; }
        public int ExternalProjection { get; set; }
        public string WindowTitle { get; set; }

        /// <summary>
        /// The five-argument constructor does not set this, so it keeps the enum's default until it
        /// is assigned.
        /// </summary>
        public PTNetworkImportMode SelectedImportType { get; set; }
    }
    public class LoadPTNetworkRoutesParams
    {
        public LoadPTNetworkRoutesParams(int ptNetworkId, System.DayOfWeek day, int departureTime, int arrivalTime, System.Collections.Generic.IEnumerable<Basemap.IO.Contract.CIF.Lite.VehicleType> vehicleTypes, int clusterAccrucayValue, bool applyExtend, Microsoft.SqlServer.Types.SqlGeometry extent, bool hasStopFrequency, uint stopFrequencyPerHour, System.Collections.Generic.IEnumerable<int> drtServiceIds)
        {
            this.PTNetworkId = ptNetworkId;
            this.Day = day;
            this.DepartureTime = departureTime;
            this.ArrivalTime = arrivalTime;
            this.VehicleTypes = vehicleTypes;
            this.ClusterAccrucayValue = clusterAccrucayValue;
            this.ApplyExtent = applyExtend;
            // When applyExtend is false, Extent is null even if a geometry was passed, so
            // ApplyExtent and Extent always agree.
            this.Extent = applyExtend ? extent : null;
            this.HasStopFrequency = hasStopFrequency;
            this.StopFrequencyPerHour = stopFrequencyPerHour;
            this.DRTServiceIds = drtServiceIds;
        }

        /// <summary>
        /// The setters are private, so values are fixed once the object is built, and the two
        /// sequences keep the references that were passed in.
        /// </summary>
        public int PTNetworkId { get; private set; }
        public int ClusterAccrucayValue { get; private set; }
        public int DepartureTime { get; private set; }
        public int ArrivalTime { get; private set; }
        public System.DayOfWeek Day { get; private set; }
        public System.Collections.Generic.IEnumerable<Basemap.IO.Contract.CIF.Lite.VehicleType> VehicleTypes { get; private set; }
        public bool ApplyExtent { get; private set; }
        public Microsoft.SqlServer.Types.SqlGeometry Extent { get; private set; }
        public bool HasStopFrequency { get; private set; }
        public uint StopFrequencyPerHour { get; private set; }
        public System.Collections.Generic.IEnumerable<int> DRTServiceIds { get; private set; }
    }
}
