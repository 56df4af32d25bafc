/*
 * Declares a single calculation run that takes an option source and calculation parameters, on top
 * of IHeaderedService.
 */
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Sources;
using Spitfire.Contract;

using System.Threading;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IRaptorIntegrationService : IHeaderedService
    {
        /// <summary>
        /// busyMessage defaults to null and cancellationToken to a token that never cancels.
        /// </summary>
        void RunRaptorCalculation(RaptorCalculationOptionSource source, PTCalculationParams calcParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default);
    }
}
