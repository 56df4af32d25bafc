/*
 * Declares access to result headers and their report data, on top of IHeaderedService. Readers
 * cover plain and PTAL headers, paged report rows, contour results and lookups by origin or
 * destination header. Insert, Update, UpdatePTAL, DeletePTAL and CompareResults change stored
 * data, and the two long-running members accept an optional busy message and cancellation token.
 * Several readers take an ignoreValue, so results equal to a marker value can be treated apart.
 */
using Core.Contract.Controls.Notification;
using Core.Contract.Publishing;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;

using PointMap.Geometry;

using Spitfire.Contract;

using System;
using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IResultHeaderService : IHeaderedService
    {
        IEnumerable<ResultHeaderContract> GetAll();

        IEnumerable<PTALResultHeaderContract> GetAllPTAL();

        /// <summary>
        /// Paging uses a start and a size; GetResultReportCount gives the total for the same
        /// resultHeaderId, so a caller can work out the number of pages, for example 95 rows with
        /// size 20 makes 5 pages.
        /// </summary>
        List<ResultReportItem> GetResultReportByPage(int resultHeaderId, int start, int size);

        IEnumerable<BaseVisualReportItem> GetPTALResultForContour(int resultHeaderId, int originHeaderId);

        int GetResultReportCount(int resultHeaderId);

        /// <summary>
        /// Takes a usage count dictionary with int keys and int values, the header, the origin
        /// points, and insertResults as a flag; it returns an int.
        /// </summary>
        int Insert(IDictionary<int, int> numberOfUsagesOfServices, ResultHeaderContract headerContract,
            IEnumerable<BasemapPoint> origins, bool insertResults, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        void Update(SpitfirerHeaderInformation spitfirerHeaderInformation);

        void UpdatePTAL(SpitfirerHeaderInformation spitfirerHeaderInformation);

        /// <summary>
        /// The string id is the only input, and the result maps string keys to string values.
        /// </summary>
        Dictionary<string, string> GetOtherInfoes(string id);

        /// <summary>
        /// The parameter name oridinHeaderId stands as declared; it is passed with a result header
        /// and an ignoreValue.
        /// </summary>
        IEnumerable<int> GetNonAccessibleOrigins(int oridinHeaderId, int resultHeaderId, int ignoreValue);

        /// <summary>
        /// Reduces a sequence of double pairs to one pair, given the accessibility, calculation
        /// type and mode and an ignoreValue. CalculationMode is qualified with the
        /// Common.Enumerations namespace here.
        /// </summary>
        Tuple<double, double> GetMinMaxValidValue(IEnumerable<Tuple<double, double>> results,
            AccessibilityType accessibilityType, CalculationType calculationType,
            Common.Enumerations.CalculationMode calculationMode, double ignoreValue);

        bool IsDistanceResult(int resultHeaderId);

        ResultReport GetResultReportHeader(int resultHeaderId);

        /// <summary>
        /// These two take a header id and return strings rather than a bool, despite the Any
        /// prefix.
        /// </summary>
        IEnumerable<string> AnyResultByOriginId(int originHeaderId);

        IEnumerable<string> AnyResultByDestinationId(int destinationHeaderId);

        bool HasMoreThanXDestinations(int headerId, int countOfDestinations);

        void CompareResults(ResultComparisonArgs resultComparisonArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// The first overload takes one origin and a time. The second takes a list of destination
        /// ids, a flag for destination info and a required cancellation token.
        /// </summary>
        IEnumerable<BasicResult> GetBasicResultForContour(int resultHeaderId, int originId, double time);
        IEnumerable<BasicResult> GetBasicResultForContour(int resultHeaderId, List<int> destinationIds, bool withDestinationInfo, CancellationToken cancellationToken);

        /// <summary>
        /// Takes a page of origins, from startOriginId with size, and flags for distance results
        /// and accessible-only output; ignoreValue is passed as well.
        /// </summary>
        IList<ResultReportItem> GetXClosestDestinationResultReport(int headerId, int count,
            int startOriginId, int size, bool isDistanceResults, bool returnAccessibleResultsOnly, int ignoreValue);

        int GetMaximumOriginId(int resultHeaderId);

        Dictionary<string, string> GetPTALOtherInfoes(PTALResultHeaderContract ptalResultHeaderContract);

        void DeletePTAL(int headerId);

        IEnumerable<ResultReportContract> GetResultReportContracts(int resultHeaderId);
    }
}
