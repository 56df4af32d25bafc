/*
 * Builds comparison results from two stored result sets and saves them under a new header, and
 * also inserts, renames and links ordinary result headers. An origin–destination comparison loads
 * both sets, can reduce them to the closest destination, and pairs rows with JoinResults. It then
 * copies the first set's header as the new one, works out its valid range, and saves that header.
 * Only after that does it bulk-insert the joined rows in chunks while updating the busy message.
 * The PTAL comparison follows the same path through the PTAL database service. Insert saves a
 * header first, then its service usages and optional results, and marks the header Created or
 * Cancelled.
 */
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.ObservableObjects;
using Core.Themes.Controls.Notification;
using PointMap.Geometry;
using Spitfire.Contract;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using AutoMapper;
using GARLELIO.Services.Data;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using Basemap.IO.Core.Extensions;
using PTALResultHeaders = GARLELIO.Services.Data.Entities.PTALResultHeaders;
using Result = GARLELIO.Services.Data.Entities.Result;
using Spitfire.Engine;
using Core.Common;

namespace Core.Service.Spitfire
{
    public partial class ResultHeaderService : HeaderedBaseService, Contract.Interfaces.Spitfire.IResultHeaderService
    {
        /// <summary>
        /// Runs on one context; cancellation is checked between each load, filter and chunk, so a
        /// cancel stops before the next database step. The header row is saved before any result
        /// rows, so a cancel during chunking leaves a header with a partial set of results.
        /// </summary>
        private void CompareODResults(ResultComparisonArgs args, IBusyMessage busyMessage,
            CancellationToken cancellationToken)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var results1 = db.Results.AsNoTracking().Where(x => x.ResultHeaderId == args.SelectedResult1.HeaderId).ToList();
                cancellationToken.ThrowIfCancellationRequested();
                var results2 = db.Results.AsNoTracking().Where(x => x.ResultHeaderId == args.SelectedResult2.HeaderId).ToList();
                cancellationToken.ThrowIfCancellationRequested();
                // Holds the negation of IsDistanceResult for the first header. It is passed to the
                // closest-destination filter and to JoinResults as isTimeBase, where true makes
                // the join compare TotalJourneyTime and set distance to ignoreValue.
                var isDistanceResult = !IsDistanceResult(args.SelectedResult1.HeaderId);
                if (args.ReturnClosestDestinationOnly)
                {
                    results1 = FilterResultByClosetDestination(results1, isDistanceResult);
                    cancellationToken.ThrowIfCancellationRequested();
                    results2 = FilterResultByClosetDestination(results2, isDistanceResult);
                    cancellationToken.ThrowIfCancellationRequested();
                }
                // First throws when the first selected header id has no row, so a comparison
                // cannot start from a missing source header.
                var oldResultHeader =
                    db.ResultHeaders.AsNoTracking().First(o => o.ResultHeaderId == args.SelectedResult1.HeaderId);
                cancellationToken.ThrowIfCancellationRequested();
                // Uses the source header's IgnoreValue and falls back to 10000000 when it is null.
                // The same value fills any field JoinResults cannot compare.
                var ignoreValue = oldResultHeader?.IgnoreValue ?? 10000000;
                var resultsComparison = JoinResults(results1, results2, ignoreValue, args.ComparisonMode, isDistanceResult, args.ReturnClosestDestinationOnly, cancellationToken);
                // Copies the first source header; setting ResultHeaderId to 0 makes the Add below
                // insert a new row instead of clashing with the source key. ResultHeaderId1 and
                // ResultHeaderId2 record which two headers were compared.
                var resultHeaderEntity = Mapper.Map<ResultHeader>(oldResultHeader);
                resultHeaderEntity.ResultHeaderId = 0;
                resultHeaderEntity.ResultHeaderId1 = args.SelectedResult1.HeaderId;
                resultHeaderEntity.ResultHeaderId2 = args.SelectedResult2.HeaderId;
                resultHeaderEntity.Name = args.Name;
                resultHeaderEntity.Description = GetDescription(args);
                // Pairs time and distance for every joined row to feed the valid-range
                // calculation. .Value requires both to be set on each row.
                var mapResults = resultsComparison.Select(r => new Tuple<double, double>(r.TotalJourneyTime.Value, r.TotalJourneyDistance.Value)).ToList();
                // The header's type and mode strings are parsed case-insensitively into enums, and
                // Enum.Parse throws if a stored string matches no member.
                var validRange = GetMinMaxValidValue(mapResults, (AccessibilityType)Enum.Parse(typeof(AccessibilityType), resultHeaderEntity.AccessibilityType, true),
                    (CalculationType)Enum.Parse(typeof(CalculationType), resultHeaderEntity.CalculationType, true), (CalculationMode)Enum.Parse(typeof(CalculationMode), resultHeaderEntity.CalculationMode, true),
                    ignoreValue);
                resultHeaderEntity.MinValidValue = validRange.Item1;
                resultHeaderEntity.MaxValidValue = validRange.Item2;

                // Saving here generates the new ResultHeaderId that every inserted result row
                // below is attached to.
                db.ResultHeaders.Add(resultHeaderEntity);
                db.SaveChanges();
                var count = resultsComparison.Count();
                var chunkSize = SettingsService.GetBulkCopyChunkSize();
                // One pass more than the full chunks: 2500 rows with a chunk size of 1000 give 3
                // passes of 1000, 1000 and 500. With exactly 2000 rows, the third pass takes an
                // empty batch.
                var chunks = count / chunkSize + 1;
                var currentCount = 0;
                // Ordering by the ResultId that JoinResults numbered from 1 gives Skip and Take a
                // stable order. The sorted query is re-run on each pass.
                var enumerable = resultsComparison.OrderBy(x => x.ResultId);
                for (var i = 1; i <= chunks; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    var toBeInsertedList = enumerable.Skip(currentCount).Take(chunkSize).Select(x => x);
                    _resultService.InsertRange(toBeInsertedList, resultHeaderEntity.ResultHeaderId, false, busyMessage, cancellationToken);
                    // currentCount is reported before it advances, so the message shows the offset
                    // where the batch just inserted began.
                    busyMessage?.ChangeNotificationMessage($"{currentCount} of {count} records compared.");
                    currentCount += chunkSize;
                }
            }
        }

        /// <summary>
        /// Unlike the origin–destination path, the new PTAL header is stored before the results are
        /// loaded, because the joined rows need its id.
        /// </summary>
        private void ComparePTALResults(ResultComparisonArgs args, IBusyMessage busyMessage,
            CancellationToken cancellationToken)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var oldPtalHeader = db.PTALResultHeaders.AsNoTracking().First(o => o.PTALResultHeaderId == args.SelectedResult1.HeaderId);
                cancellationToken.ThrowIfCancellationRequested();
                var newPtalHeader = Mapper.Map<PTALResultHeaders>(oldPtalHeader);
                newPtalHeader.PTALResultHeaderId = 0;
                newPtalHeader.Name = args.Name;
                newPtalHeader.Description = GetDescription(args);

                // The id returned for the new header is stamped on every joined row by
                // JoinPTALResults.
                var newPtalResultHeaderId = _ptalDatabaseService.AddOrUpdateHeader(newPtalHeader);
                cancellationToken.ThrowIfCancellationRequested();
                var results1 = db.PTALResults.AsNoTracking().Where(x => x.PTALResultHeaderId == args.SelectedResult1.HeaderId).ToList();
                var results2 = db.PTALResults.AsNoTracking().Where(x => x.PTALResultHeaderId == args.SelectedResult2.HeaderId).ToList();
                cancellationToken.ThrowIfCancellationRequested();
                var joinResult = JoinPTALResults(results1, results2, newPtalResultHeaderId, args.ComparisonMode).OrderBy(x => x.OriginId).ToList(); cancellationToken.ThrowIfCancellationRequested();
                // Subtraction can give negative accessibility indexes; the user is warned, but the
                // rows are still inserted.
                if (joinResult.Any(r => r.TotalAccessibilityIndex < 0))
                {
                    NotificationHelper.NotifyWarning(NegativePTALMessage, "Negative PTAL");
                }
                var count = joinResult.Count;
                var chunkSize = SettingsService.GetBulkCopyChunkSize();
                var chunks = count / chunkSize + 1;
                var currentCount = 0;
                for (var i = 1; i <= chunks; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // ToList materialises each batch before it is handed to InsertResult. The
                    // chunk count follows the same count / chunkSize + 1 rule as above.
                    var toBeInsertedList = joinResult.Skip(currentCount).Take(chunkSize).Select(x => x).ToList();
                    _ptalDatabaseService.InsertResult(toBeInsertedList, cancellationToken);
                    busyMessage?.ChangeNotificationMessage($"{currentCount} of {count} records compared.");
                    currentCount += chunkSize;
                }
            }
        }
        /// <summary>
        /// Returns the new header id, or -1 when the contract cannot be mapped to an entity;
        /// nothing is written in that case.
        /// </summary>
        public int Insert(IDictionary<int, int> numberOfUsagesOfServices, ResultHeaderContract headerContract, IEnumerable<BasemapPoint> origins, bool insertResults, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var resultHeader = MapToEntityObject(headerContract);
                if (resultHeader == null)
                {
                    return -1;
                }

                db.ResultHeaders.Add(resultHeader);
                // The header is saved first so its generated id can be copied back into
                // headerContract. InsertServiceUsages and the result insert read that id from the
                // contract.
                db.SaveChanges();
                headerContract.HeaderId = resultHeader.ResultHeaderId;
                try
                {
                    InsertServiceUsages(numberOfUsagesOfServices, headerContract, cancellationToken);
                    if (insertResults)
                    {
                        _resultService.InsertResultsAddMissing(headerContract.Results.ToList(), origins, headerContract, busyMessage,
                            cancellationToken);
                    }
                    SetStatus(RowStatus.Created, resultHeader.ResultHeaderId);
                }
                catch (OperationCanceledException)
                {
                    SetStatus(RowStatus.Cancelled, resultHeader.ResultHeaderId);
                    throw;
                }
                return resultHeader.ResultHeaderId;
            }
        }

        /// <summary>
        /// Each dictionary entry maps a trip header id (key) to its usage frequency (value) and
        /// becomes one ServiceUsages row under header.HeaderId. HeaderId must already be set.
        /// </summary>
        public void InsertServiceUsages(IDictionary<int, int> numberOfUsagesOfServices, ResultHeaderContract header, CancellationToken cancellationToken = default)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                foreach (var nousOfServices in numberOfUsagesOfServices.WithCancellation(cancellationToken))
                {
                    db.ServiceUsages.Add(new ServiceUsages
                    {
                        ResultHeaderId = header.HeaderId,
                        TripHeaderId = nousOfServices.Key,
                        Frequency = nousOfServices.Value
                    });
                }

                // All rows are saved in one SaveChanges after the loop; an empty dictionary saves
                // nothing.
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Renames a result header: the string Id is converted to an int key, and only Name and
        /// Description are changed.
        /// </summary>
        public void Update(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var id = Convert.ToInt32(spitfirerHeaderInformation.Id);
                var result = db.ResultHeaders.Find(id);
                result.Name = spitfirerHeaderInformation.Name;
                result.Description = spitfirerHeaderInformation.Description;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Same as Update, but it targets the PTAL header table.
        /// </summary>
        public void UpdatePTAL(SpitfirerHeaderInformation spitfirerHeaderInformation)
        {
            using (var db = DbContextFactory.CreateContextBasedonActiveProject())
            {
                var id = Convert.ToInt32(spitfirerHeaderInformation.Id);
                var result = db.PTALResultHeaders.Find(id);
                result.Name = spitfirerHeaderInformation.Name;
                result.Description = spitfirerHeaderInformation.Description;

                db.SaveChanges();
            }
        }

        /// <summary>
        /// Pairs rows from two result sets by origin, or by destination and origin, and combines
        /// each pair with Compare. Rows are then numbered 1..n through ResultId. The larger list is
        /// placed first, and equal counts keep results1 first. In subtraction mode with swapped
        /// lists, reverse is passed to Compare so it knows the operands arrived in the other order.
        /// </summary>
        public static IList<Result> JoinResults(IList<Result> results1, IList<Result> results2, int ignoreValue,
            ComparisonModes comparisonModes, bool isTimeBase, bool baseOnOriginOnly, CancellationToken cancellationToken)
        {
            // this code is inefficient but allows asymmetric comparisons
            var reverse = false;
            List<Result> results;
            List<Result> next;
            if (results1.Count >= results2.Count)
            {
                // Copies are taken so the caller's lists are not the ones concatenated and
                // grouped.
                results = new List<Result>(results1);
                next = new List<Result>(results2);
            }
            else
            {
                if (comparisonModes == ComparisonModes.Subtraction)
                {
                    reverse = true;
                }

                next = new List<Result>(results1);
                results = new List<Result>(results2);
            }

            IList<Result> combinedResult;
            if (baseOnOriginOnly)
            {
                // ToLookup keeps encounter order, so in each group p1 comes from the larger list
                // and p2 from the smaller. A group with one row is returned by Aggregate unchanged
                // and keeps its original values. A key repeated within one list makes Aggregate
                // fold the result again with the next row. OriginId must be non-null or .Value
                // throws.
                combinedResult = results.Concat(next).ToLookup(p =>  p.OriginId.Value).Select(g =>
                    g.Aggregate((p1, p2) => new Result
                                                {
                                                    DestinationHeaderId = p1.DestinationHeaderId,
                                                    OriginHeaderId = p1.OriginHeaderId,
                                                    OriginId = p1.OriginId,
                                                    LocationString = p1.LocationString,
                                                    OriginXCoord = p1.OriginXCoord,
                                                    OriginYCoord = p1.OriginYCoord,
                                                    DestinationId = p1.DestinationId,
                                                    TotalJourneyWaitingTime = ignoreValue,
                                                    TotalJourneyDistance = !isTimeBase && p1.TotalJourneyDistance.HasValue && p2.TotalJourneyDistance.HasValue
                                                        ? Compare(p1.TotalJourneyDistance.Value, p2.TotalJourneyDistance.Value, comparisonModes, ignoreValue, reverse)
                                                        : ignoreValue,
                                                    TotalJourneyTime = isTimeBase && p1.TotalJourneyTime.HasValue && p2.TotalJourneyTime.HasValue
                                                        ? Compare(p1.TotalJourneyTime.Value, p2.TotalJourneyTime.Value, comparisonModes, ignoreValue, reverse)
                                                        : ignoreValue,
                                                    IsDirectWalk = p2.IsDirectWalk == true && p1.IsDirectWalk == true && p2.IsDirectWalk == true ? true : false
                                                })).ToList();
                cancellationToken.ThrowIfCancellationRequested();
            }
            else
            {
                // Keyed on the (DestinationId, OriginId) pair; Tuple compares by value, so equal
                // id pairs from the two lists fall into one group. With isTimeBase true and times
                // 30 and 20, TotalJourneyTime becomes Compare(30, 20, …) and TotalJourneyDistance
                // becomes ignoreValue.
                combinedResult = results.Concat(next).ToLookup( p =>  new Tuple<int, int>(p.DestinationId.Value, p.OriginId.Value)).Select(g =>
                    g.Aggregate((p1, p2) => new Result
                                                {
                                                    DestinationHeaderId = p1.DestinationHeaderId,
                                                    OriginHeaderId = p1.OriginHeaderId,
                                                    OriginId = p1.OriginId,
                                                    LocationString = p1.LocationString,
                                                    OriginXCoord = p1.OriginXCoord,
                                                    OriginYCoord = p1.OriginYCoord,
                                                    DestinationId = p1.DestinationId,
                                                    TotalJourneyWaitingTime = ignoreValue,
                                                    TotalJourneyDistance = !isTimeBase && p1.TotalJourneyDistance.HasValue && p2.TotalJourneyDistance.HasValue 
                                                        ? Compare(p1.TotalJourneyDistance.Value, p2.TotalJourneyDistance.Value, comparisonModes, ignoreValue, reverse)
                                                        : ignoreValue,
                                                    TotalJourneyTime = isTimeBase && p1.TotalJourneyTime.HasValue && p2.TotalJourneyTime.HasValue
                                                        ? Compare(p1.TotalJourneyTime.Value, p2.TotalJourneyTime.Value, comparisonModes, ignoreValue, reverse)
                                                        : ignoreValue,
                                                    IsDirectWalk = p2.IsDirectWalk == true && p1.IsDirectWalk == true && p2.IsDirectWalk == true ? true : false
                                                })).ToList();
                cancellationToken.ThrowIfCancellationRequested();
            }

            var index = 0;
            // Numbering follows group order, which follows first appearance in the concatenated
            // lists. CompareODResults sorts on these ids when it chunks the insert.
            combinedResult.ForeachWithCancellation(r => r.ResultId = ++index, cancellationToken);
            return combinedResult;
        }
        /// <summary>
        /// Same size-based ordering and reverse rule as JoinResults, but the caller's lists are
        /// used directly. The sequence is lazy and is only evaluated when the caller enumerates it.
        /// </summary>
        private IEnumerable<PTALResults> JoinPTALResults(IList<PTALResults> results1, IList<PTALResults> results2, int ptalResultHeaderId, ComparisonModes comparisonModes)
        {
            // this code is inefficient but allows asymmetric comparisons
            var reverse = false;
            IList<PTALResults> results;
            IList<PTALResults> next;
            if (results1.Count >= results2.Count)
            {
                results = results1;
                next = results2;
            }
            else
            {
                if (comparisonModes == ComparisonModes.Subtraction)
                {
                    reverse = true;
                }

                next = results1;
                results = results2;
            }

            // Keyed by OriginId alone. Origins present in only one set keep their original index,
            // stored under the new header id.
            return results.Concat(next).ToLookup(p => p.OriginId).Select(g =>
                g.Aggregate((r1, r2) =>
                    new PTALResults
                    {
                        OriginId = r1.OriginId,
                        PTALResultHeaderId = ptalResultHeaderId,
                        TotalAccessibilityIndex =
                            Compare(r1.TotalAccessibilityIndex, r2.TotalAccessibilityIndex, comparisonModes,
                                Int32.MaxValue, reverse)
                    })).Select(r => new PTALResults
                    {
                        OriginId = r.OriginId,
                        PTALResultHeaderId = ptalResultHeaderId,
                        TotalAccessibilityIndex = r.TotalAccessibilityIndex
                    });
        }
    }
}
