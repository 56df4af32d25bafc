/*
 * Entry point for plain busy, cancellable busy and error notifications.
 */
using System;
using System.Threading.Tasks;

namespace Core.Contract.Controls.Notification
{
    public interface INotificationMessengerService
    {
        IBusyMessage NotifyBusy(string message);
        /// <summary>
        /// busyAction receives both the IBusyMessage and the CancellationToken; onCanceledAction is
        /// optional and defaults to null.
        /// </summary>
        Task NotifyBusyWithCancellation(string message, string cancelingMessage, Func<IBusyMessage, System.Threading.CancellationToken, Task> busyAction, Action onCanceledAction = null, bool withCancelButton = true);
        /// <summary>
        /// The dismiss delay defaults to 5 seconds.
        /// </summary>
        void NotifyError(string message, string header, int dissmissDelayInSeconds = 5);
    }
}
