/*
 * Declares census data handling: listing and importing census headers, listing field names,
 * mapping census areas onto origins, and producing reports, contours, CSV text and a map data
 * source. MapCensusAreaToOrigin is asynchronous and returns the same dictionary type, keyed by
 * nullable origin id, that GenerateReport takes. A caller can therefore map the census areas first
 * and then pass the result straight into the report.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.Controls.Notification;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.Demographic;
using Core.Contract.Spitfire.ObservableObjects;
using ThinkGeo.Core;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface ICensusService
    {
        IList<CensusHeaderContract> GetAll();

        /// <summary>
        /// Import takes all of its parameters in one object and returns an import result. A
        /// progress message and cancellation are both optional.
        /// </summary>
        ImportDemographicResult Import(ImportDemographicParams importDemographicParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        void Update(SpitfirerHeaderInformation spitfirerHeaderInformation);

        IEnumerable<CensusFieldInfo> GetAllCensusFieldNames(int selectedCensusHeaderId);

        void GenerateReport(Dictionary<int?, CensusOriginContract> originWithCensusInfo, DemographicReportArgs demographicReportArgs, CancellationToken cancellationToken = default(CancellationToken));

        Task<Dictionary<int?, CensusOriginContract>> MapCensusAreaToOrigin(IList<CensusFieldInfo> selectedFields, int originHeaderId, int ignoreValue, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// CreateContour returns lists of ThinkGeo points grouped under int keys.
        /// </summary>
        Dictionary<int, List<PointShape>> CreateContour(CensusCreateContourArgs censusCreateContourArgs, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Both CSV methods return their text in a StringBuilder and take their inputs as a single
        /// arguments object.
        /// </summary>
        StringBuilder CencusToOriginAsCSV(CencusToOriginAsCSVArgs cencusToOriginAsCSVArgs, CancellationToken cancellationToken = default(CancellationToken));

        StringBuilder ContourPointsByDestinationAsCSV(ContourPointsByDestinationAsCSVArgs contourPointsByDestinationAsCSVArgs, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The project projection is passed separately from the header, together with the id for
        /// the new layer.
        /// </summary>
        IDataSource GetDataSource(CensusHeaderContract censusHeaderContract, string layerId, int projectProjection);
    }
}
