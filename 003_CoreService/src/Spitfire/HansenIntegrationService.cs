/*
 * Turns route calculation results into Hansen accessibility scores and passes them on to a CSV
 * report or a map layer. CalculateHansen lazily pairs each origin–destination result with its
 * destination's weight and scores it as weight × exp(−deterrence × journey time). That sequence
 * feeds SaveCsv, which writes a header block and then one appended batch per origin. It also feeds
 * GetHansenThematicModel, which sums scores per origin into the models that SaveContourOrThematic
 * hands to the contour generator. Because CalculateHansen uses yield, each enumeration of its
 * result recomputes it unless the caller materializes it first.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Mapping;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Basemap.IO.Core.Extensions;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Contour.Services;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.Hansen;
using Humanizer;
using PointMap.Geometry;
using ThinkGeo.Core;
using RectangleShape = ThinkGeo.Core.RectangleShape;
using PointShape = ThinkGeo.Core.PointShape;

namespace Core.Service.Spitfire
{
    public class HansenIntegrationService : IHansenIntegrationService
    {
        /// <summary>
        /// Receives the CSV text in SaveCsv: the header block through WriteToText, then each
        /// origin's rows through AppendTextFile.
        /// </summary>
        private readonly IFileWriterService _fileWriterService;
        private readonly IContourGenerator _contourGenerator;

        public HansenIntegrationService(IFileWriterService fileWriterService, IContourGenerator contourGenerator)
        {
            _fileWriterService = fileWriterService;
            _contourGenerator = contourGenerator;
        }

        /// <summary>
        /// Iterator: nothing runs until enumeration, including the ToDictionary call, so a repeated
        /// DestinationId only throws then. A result whose destination is not in the list throws
        /// KeyNotFoundException, and a null id, coordinate or journey time throws from .Value.
        /// </summary>
        public IEnumerable<HansenResult> CalculateHansen(IEnumerable<ResultReportContract> calculationResults, IEnumerable<DestinationContract> destinations, double deterrenceScore, CancellationToken cancellationToken = default(CancellationToken))
        {
            var destinationDictionary = destinations.ToDictionary(x => x.DestinationId, x => x);
            foreach (var result in calculationResults)
            {
                // A destination without a HansenWeight counts as 0, which makes its score 0
                // whatever the journey time.
                var destinationHansenWeight = destinationDictionary[result.DestinationId.Value].HansenWeight.GetValueOrDefault();
                // Example: weight 100, journey time 10 and deterrence 0.1 give 100 × e^−1 ≈
                // 36.788.
                yield return new HansenResult
                {
                    OriginId = result.OriginId.Value,
                    OriginName = result.OriginName,
                    OriginXCoord = result.OriginXCoord.Value,
                    OriginYCoord = result.OriginYCoord.Value,
                    DestinationId = result.DestinationId.Value,
                    DestinationName = result.DestinationName,
                    DestinationXCoord = result.DestinationXCoord.Value,
                    DestinationYCoord = result.DestinationYCoord.Value,
                    DestinationHansenWeight = destinationHansenWeight,
                    JourneyTime = result.TotalJourneyTime.Value,
                    HansenScore = CalculationHansenWeight(destinationHansenWeight, result.TotalJourneyTime.Value, deterrenceScore)
                };
            }
        }

        /// <summary>
        /// The header and the column line are written first, then each origin's rows are appended.
        /// The TotalHansenScore column is filled only on the last row of each origin, and earlier
        /// rows of that origin leave it empty.
        /// </summary>
        public void SaveCsv(IEnumerable<HansenResult> hansenResults, HansenReportArgs reportArgs, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Hansen Report");
            stringBuilder.AppendLine($"Travel Reason:, {reportArgs.HansenTravelReason}");
            stringBuilder.AppendLine($"Calculate By:, {reportArgs.HansenCalculateBy}");
            // Only the option that matches the chosen calculate-by mode is written, so the
            // metadata block differs in length between reports.
            if (reportArgs.HansenCalculateBy == HansenCalculateBy.Gender)
            {
                stringBuilder.AppendLine($"Gender:, {reportArgs.HansenGender}");
            }

            if (reportArgs.HansenCalculateBy == HansenCalculateBy.TravelMode)
            {
                stringBuilder.AppendLine($"Travel Mode:, {reportArgs.HansenTravelMode}");
            }

            if (reportArgs.HansenCalculateBy == HansenCalculateBy.AreaType)
            {
                stringBuilder.AppendLine($"Area Type:, {reportArgs.HansenAreaType}");
            }

            // Age range is reported only for trips to work; the zero-car flag is reported for work
            // and education.
            if (reportArgs.HansenTravelReason == HansenTravelReason.ToWork)
            {
                stringBuilder.AppendLine($"Age Range:, {reportArgs.HansenAgeRange}");
            }

            if (reportArgs.HansenTravelReason == HansenTravelReason.ToWork || reportArgs.HansenTravelReason == HansenTravelReason.ToEducation)
            {
                stringBuilder.AppendLine($"Zero Car Household:, {reportArgs.ZeroCarHousehold}");
            }

            stringBuilder.AppendLine($"Deterrence:, {reportArgs.HansenDeterrenceScore}");

            cancellationToken.ThrowIfCancellationRequested();

            // Append rather than AppendLine: each data row starts with its own line break, so the
            // file never ends with a trailing newline.
            stringBuilder.Append("OriginId, OriginName, OriginXCoord, OriginYCoord, DestinationId, DestinationName, DestinationXCoord, DestinationYCoord, " +
                                 "DestinationHansenWeight, Time(Minute), HansenScore, TotalHansenScore");

            _fileWriterService.WriteToText(reportArgs.CsvOutputPath, stringBuilder.ToString(), false);
            // Cleared so that the per-origin appends below carry only their own rows and not the
            // header again.
            stringBuilder.Clear();

            // Sorting before GroupBy puts origins in ascending id order, because GroupBy keeps the
            // order in which each key first appears.
            foreach (var originGroup in hansenResults.OrderBy(x => x.OriginId).GroupBy(x => x.OriginId))
            {
                var originTotalScore = 0d;
                foreach (var result in originGroup.OrderBy(x => x.DestinationId).WithCancellation(cancellationToken))
                {
                    stringBuilder.AppendLine();
                    stringBuilder.Append($"{result.OriginId}, {result.OriginName}, {result.OriginXCoord}, {result.OriginYCoord}, " +
                                         $"{result.DestinationId}, {result.DestinationName}, {result.DestinationXCoord}, {result.DestinationYCoord}, {result.DestinationHansenWeight}, " +
                                         $"{Math.Round(result.JourneyTime, 2)}, {Math.Round(result.HansenScore, 3)}");
                    originTotalScore += result.HansenScore;
                }
                // Appended to the end of the origin's last row. A group from GroupBy always has at
                // least one row, so a row is always there to take it.
                stringBuilder.Append($", {Math.Round(originTotalScore, 3)}");
                _fileWriterService.AppendTextFile(reportArgs.CsvOutputPath, stringBuilder.ToString());
                stringBuilder.Clear();
            }
        }

        /// <summary>
        /// Coordinates come from the first result in each origin group, and TotalHansenScore is the
        /// sum of all that origin's scores. Origins come out in the order they first appear in the
        /// input.
        /// </summary>
        public IList<HansenThematicModel> GetHansenThematicModel(IEnumerable<HansenResult> hansenResults)
        {
            return hansenResults.GroupBy(x => x.OriginId).Select(x =>
            {
                var result = x.First();
                return new HansenThematicModel(result.OriginId, result.OriginXCoord, result.OriginYCoord, x.Sum(c => c.HansenScore));
            }).ToList();
        }


        public async Task<IDataSource> SaveContourOrThematic(IResultHeaderContract selectedHeader, IBusyMessage busyMessage, IEnumerable<HansenThematicModel> hansenResults, ContourGeneratorArgs contourArgs, CancellationToken cancellationToken)
        {
            // Only contour and thematic display types produce a layer; any other type returns
            // null.
            switch (contourArgs.DisplayType)
            {
                case VisualReportDisplayType.Contours:
                    busyMessage.ChangeNotificationMessage("Creating Hansen Contour.");
                    // Keyed by origin location, with the summed score as the value to contour; the
                    // selected header's extent bounds the result.
                    var dictionary = hansenResults.ToDictionary(x => new PointShape(x.OriginXCoord, x.OriginYCoord), x => x.TotalHansenScore);
                    return await _contourGenerator.GeneratorContourVisual(contourArgs, dictionary, new RectangleShape(selectedHeader.Extent), cancellationToken);
                case VisualReportDisplayType.Thematic:
                    busyMessage.ChangeNotificationMessage("Creating Hansen Thematic.");
                    // Passes the whole model per point and names the TotalHansenScore property as
                    // the value to range-filter on.
                    var data = hansenResults.ToDictionary(x => new PointShape(x.OriginXCoord, x.OriginYCoord));
                    return _contourGenerator.GeneratorThematicVisualRangeFilter(contourArgs, data, nameof(HansenThematicModel.TotalHansenScore), cancellationToken);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Exponential decay: deterrence 0 returns the weight unchanged, and a larger deterrence or
        /// a longer journey pushes the result toward 0.
        /// </summary>
        private double CalculationHansenWeight(double hansenWeight, double journeyCost, double deterrenceScore)
        {
            return hansenWeight*Math.Exp(-deterrenceScore*journeyCost);
        }
    }
}
