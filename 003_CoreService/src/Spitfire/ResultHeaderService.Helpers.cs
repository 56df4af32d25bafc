/*
 * Builds report rows, reduces results to one per origin, combines two cost values under a
 * comparison mode, and classifies a result header's calculation so report columns get the right
 * headings. The classification helpers read the header's CalculationMode, AccessibilityType and
 * CalculationType strings and parse them case-insensitively into enums. InitiateResultReport and
 * the id-based IsDistanceResult open their own context from the active project and dispose it
 * before returning. GetResultReportQueryable instead composes a query on a context the caller
 * owns. SetStatus forwards to the shared header-flag routine of the base service.
 */
using AutoMapper;
using ICSharpCode.SharpZipLib.Zip;
using Core.Common.Enumerations;
using Core.Contract.Data;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Spitfire.Contract;
using Spitfire.Engine;
using Spitfire.Engine.Algorithims;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using GARLELIO.Services.Data;
using GARLELIO.Services.Data.Contract;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Contract.Entities;
using Result = GARLELIO.Services.Data.Entities.Result;
using AutoMapper.QueryableExtensions;
using Autofac.Features.Indexed;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, IResultHeaderService
    {
        #region -= private methods =-
        /// <summary>
        /// Builds one report row per stored result of the header, naming its origin and
        /// destination. It is an inner join, so a result whose origin or destination row is absent
        /// yields no report row. The query runs on the caller's context, which must stay open
        /// until it is enumerated.
        /// </summary>
        private IQueryable<ResultReportContract> GetResultReportQueryable(ITRACCDbContext context, int resultHeaderId)
        {
            // Null OriginId or OriginHeaderId is turned into 0 for the join key, so such a result
            // only pairs with an origin row whose keys are both 0.
            var query = from s1 in context.Results.AsNoTracking().Where(x => x.ResultHeaderId == resultHeaderId)
                        join s2 in context.Origins on new { A = s1.OriginId ?? 0, B = s1.OriginHeaderId ?? 0 }
                            equals new
                            {
                                A = s2.OriginId ,
                                B = s2.OriginHeaderId
                            }
                        select new
                        {
                            s2.Name,
                            s1.ResultHeaderId,
                            s1.OriginId,
                            s1.ResultId,
                            s1.DestinationId,
                            s1.OriginXCoord,
                            s1.OriginYCoord,
                            s1.TotalJourneyDistance,
                            s1.TotalJourneyTime,
                            s1.DestinationHeaderId
                        }
                        into intermediate
                        join destination in context.Destinations on new
                        {
                            // Both sides are cast to int? so the two anonymous key types have
                            // identical member types, which the join needs in order to compile and
                            // match.
                            A = (int?) intermediate.DestinationId ,
                            B = (int?) intermediate.DestinationHeaderId
                        }
                            equals new
                            {
                                A = (int?) destination.DestinationId,
                                B = (int?) destination.DestinationHeaderId
                            }
                        select new ResultReportContract
                        {
                            OriginName = intermediate.Name,
                            ResultHeaderId = intermediate.ResultHeaderId,
                            OriginId = intermediate.OriginId,
                            ResultId = intermediate.ResultId,
                            DestinationDescription = destination.Description,
                            DestinationId = intermediate.DestinationId,
                            DestinationName = destination.Name,
                            DestinationXCoord = destination.XCoord,
                            DestinationYCoord = destination.YCoord,
                            OriginXCoord = intermediate.OriginXCoord,
                            OriginYCoord = intermediate.OriginYCoord,
                            TotalJourneyDistance = intermediate.TotalJourneyDistance,
                            TotalJourneyTime = intermediate.TotalJourneyTime,
                        };

            return query;
        }

        /// <summary>
        /// For each OriginId group, keeps the single result with the lowest TotalJourneyTime
        /// (time-based) or TotalJourneyDistance (otherwise). Example: origin 5 with times 12, 8 and
        /// 15 keeps the row with 8. On a tie the earlier row in the input wins, because OrderBy is
        /// stable. The kept rows are copied into new Result objects. Each nullable field read with
        /// .Value must be set, or the copy throws InvalidOperationException.
        /// </summary>
        private static List<Result> FilterResultByClosetDestination(IEnumerable<Result> results, bool isTimeBase)
        {
            return results
                .GroupBy(x => x.OriginId)
                .SelectMany(g =>
                    g.OrderBy(result => isTimeBase ? result.TotalJourneyTime : result.TotalJourneyDistance).Take(1))
                .Select(x => new Result
                {
                    ResultHeaderId = x.ResultHeaderId,
                    ResultId = x.ResultId,
                    OriginHeaderId = x.OriginHeaderId.Value,
                    OriginId = x.OriginId.Value,
                    DestinationHeaderId = x.DestinationHeaderId.Value,
                    DestinationId = x.DestinationId.Value,
                    TotalJourneyWaitingTime = x.TotalJourneyWaitingTime,
                    TotalJourneyDistance = x.TotalJourneyDistance.Value,
                    TotalJourneyTime = x.TotalJourneyTime.Value,
                    IsDirectWalk = x.IsDirectWalk ?? false,
                    LocationString = x.LocationString,
                    OriginYCoord = x.OriginYCoord.Value,
                    OriginXCoord = x.OriginXCoord.Value
                }).ToList();
        }

        /// <summary>
        /// Produces three lines joined by Environment.NewLine. The first holds both result names
        /// with the mode in brackets, the second the current local time, and the third the
        /// closest-destination flag.
        /// </summary>
        private static string GetDescription(ResultComparisonArgs args)
        {
            return $"{args.SelectedResult1.Name} [ {args.ComparisonMode} ]  " +
                   $"{args.SelectedResult2.Name} {Environment.NewLine} {DateTime.Now} {Environment.NewLine} {args.ReturnClosestDestinationOnly}";
        }

        /// <summary>
        /// ignoreValue marks a missing cost. reverse only affects Subtract, swapping the operand
        /// order.
        /// </summary>
        private static double Compare(double value1, double value2, ComparisonModes comparisonModes, int ignoreValue,
            bool reverse)
        {
            // Add and Subtract return the marker when either input is the marker. Max and Min
            // still compare. With ignore -1, value1 -1 and value2 10, Max gives 10 and Min gives
            // -1.
            if (value1 == ignoreValue || value2 == ignoreValue)
                if (comparisonModes == ComparisonModes.Add || comparisonModes == ComparisonModes.Subtract)
                    return ignoreValue;
            double result;
            switch (comparisonModes)
            {
                case ComparisonModes.Add:
                    result = value1 + value2;
                    break;

                case ComparisonModes.Max:
                    result = value1 < value2 ? value2 : value1;
                    break;

                case ComparisonModes.Min:
                    result = value1 > value2 ? value2 : value1;
                    break;

                case ComparisonModes.Subtract:
                    // Example: value1 3, value2 10. With reverse this gives 7, without it -7.
                    result = reverse ? value2 - value1 : value1 - value2;
                    break;

                // Any mode other than the four handled returns the marker.
                default:
                    result = ignoreValue;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Loads the origin and destination header names with First, which throws if either header
        /// row is absent.
        /// </summary>
        private ResultReport InitiateResultReport(ResultHeader resultHeader)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                // Road-based is tested before distance in both headings, so a road-based header
                // gets both units and an empty ignore column.
                var isDistanceResult = IsDistanceResult(resultHeader);
                var isRoadBaseResult = IsRoadBaseResult(resultHeader);
                var resultReport = new ResultReport
                {
                    ResultHeaderName = resultHeader.Name,
                    OriginHeaderName = context.OriginHeaders.First(r => r.OriginHeaderId == resultHeader.OriginHeaderId)
                        .Name,
                    DestinationHeaderName = context.DestinationHeaders.First(r =>
                            r.DestinationHeaderId == resultHeader.DestinationHeaderId)
                        .Name,
                    CostColumnHeaderName = isRoadBaseResult ? "Distance(Meter), Time(Minute)" :
                        isDistanceResult ? "Distance(Meter)" : "Time(Minute)",
                    IgnoreColumnHeaderName = isRoadBaseResult ? string.Empty :
                        isDistanceResult ? "TotalJourneyTime" : "TotalJourneyDistance"
                };
                return resultReport;
            }
        }


        #endregion

        #region -= public methods =-

        /// <summary>
        /// First throws InvalidOperationException when no header has this id. The context is
        /// disposed only after the boolean is computed.
        /// </summary>
        public bool IsDistanceResult(int resultHeaderId)
        {
            using (var context = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var resultHeader = context.ResultHeaders.First(x => x.ResultHeaderId == resultHeaderId);
                return IsDistanceResult(resultHeader);
            }
        }

        public bool IsDistanceResult(AccessibilityType accessibilityType, CalculationType calculationType,
            CalculationMode calculationMode)
        {
            // && binds tighter than ||, so Distance mode alone is enough. Otherwise the result
            // counts as distance only for Generalized with InVehicleTime, WaitingTime or
            // WalkingTime. Example: Generalized with WaitingTime in any mode returns true.
            return calculationMode == CalculationMode.Distance || calculationType == CalculationType.Generalized
                   && (accessibilityType == AccessibilityType.InVehicleTime
                       || accessibilityType == AccessibilityType.WaitingTime
                       || accessibilityType == AccessibilityType.WalkingTime);
        }

        private bool IsDistanceResult(ResultHeader resultHeader)
        {
            // Enum.Parse ignores case here and throws ArgumentException for a name that is not in
            // the enum.
            var calculationMode = (CalculationMode) Enum.Parse(typeof(CalculationMode), resultHeader.CalculationMode, true);
            // Crow returns false before the other two strings are parsed, so for Crow headers only
            // the mode string has to be valid.
            if (calculationMode == CalculationMode.Crow) return false;
            var accessibilityType =
                (AccessibilityType) Enum.Parse(typeof(AccessibilityType), resultHeader.AccessibilityType, true);
            var calculationType = (CalculationType) Enum.Parse(typeof(CalculationType), resultHeader.CalculationType, true);
            return IsDistanceResult(accessibilityType, calculationType, calculationMode);
        }

        private bool IsRoadBaseResult(ResultHeader resultHeader)
        {
            // Any mode other than RoadBase returns false before AccessibilityType is parsed.
            var calculationMode = (CalculationMode)Enum.Parse(typeof(CalculationMode), resultHeader.CalculationMode, true);
            if (calculationMode != CalculationMode.RoadBase) return false;
            var accessibilityType =
                (AccessibilityType)Enum.Parse(typeof(AccessibilityType), resultHeader.AccessibilityType, true);
            // Within RoadBase, only these three accessibility components count. CalculationType is
            // not consulted.
            return accessibilityType == AccessibilityType.InVehicleTime
                || accessibilityType == AccessibilityType.WaitingTime
                || accessibilityType == AccessibilityType.WalkingTime;
        }

        public void SetStatus(RowStatus status, int headerId, ITRACCDbContext dbContext = null)
        {
            // The optional context is passed through unchanged, with null as the default.
            SetRecordHeaderFlag<ResultHeader>(status, headerId, dbContext);
        }

        #endregion
    }
}
