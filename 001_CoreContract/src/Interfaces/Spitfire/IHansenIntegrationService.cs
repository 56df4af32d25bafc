/*
 * Declares the Hansen workflow. Scores are computed from calculation results and destinations
 * using a deterrence score. The results can then be saved as CSV, turned into thematic models, or
 * saved asynchronously as a contour or thematic data source. The return type of each step matches
 * the input of the next.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.Hansen;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IHansenIntegrationService
    {
        IEnumerable<HansenResult> CalculateHansen(IEnumerable<ResultReportContract> calculationResults, IEnumerable<DestinationContract> destinations, double deterrenceScore, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// SaveCsv and SaveContourOrThematic have no default for the cancellation token, so callers
        /// must pass one.
        /// </summary>
        void SaveCsv(IEnumerable<HansenResult> hansenResults, HansenReportArgs reportArgs, CancellationToken cancellationToken);

        IList<HansenThematicModel> GetHansenThematicModel(IEnumerable<HansenResult> hansenResults);

        Task<IDataSource> SaveContourOrThematic(IResultHeaderContract selectedHeader, IBusyMessage busyMessage, IEnumerable<HansenThematicModel> hansenResults, ContourGeneratorArgs contourArgs, CancellationToken cancellationToken);
    }
}
