/*
 * Shows busy and error notifications and runs work under a busy notification that can be
 * cancelled. NotifyBusyWithCancellation creates a busy message through the factory, passes its
 * token to the caller's action, and disposes the message when the action ends or throws.
 * Cancellation-type exceptions trigger the optional callback and are rewrapped as
 * BusyOperationCanceledException. Any other exception is rethrown unchanged.
 */
using Core.Contract.Controls.Notification;
using Core.Contract.Exceptions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Service.Controls.Notification
{
    public class NotificationMessengerService : INotificationMessengerService
    {
        private readonly IBusyMessageFactory _busyMessageFactory;
        public NotificationMessengerService(IBusyMessageFactory busyMessageFactory)
        {
            _busyMessageFactory = busyMessageFactory;
        }

        /// <summary>
        /// The caller owns the returned message and must dispose it to release the notification.
        /// </summary>
        public IBusyMessage NotifyBusy(string message)
        {
            var busyMessage = _busyMessageFactory.Create();
            busyMessage.Notify(message);
            return busyMessage;
        }

        public async Task NotifyBusyWithCancellation(string message, string cancelingMessage, Func<IBusyMessage, CancellationToken, Task> busyAction, Action onCanceledAction = null, bool withCancelButton = true)
        {
            // Declared before the try so the catch block can hand the same token to the exception
            // wrapper.
            var cancellationToken = new CancellationToken();
            if (busyAction == null)
            {
                throw new ArgumentNullException(nameof(busyAction));
            }

            // The using block releases the notification whether busyAction completes, faults or is
            // cancelled.
            using (var busyMessage = _busyMessageFactory.Create())
            {
                try
                {
                    busyMessage.Notify(message, cancelingMessage, out cancellationToken, withCancelButton);
                    await busyAction(busyMessage, cancellationToken);
                }
                catch (Exception ex)
                {
                    HandleKnownExceptions(ex, cancellationToken, onCanceledAction);
                    // Reached only when HandleKnownExceptions did not throw, that is for
                    // exceptions not treated as cancellation.
                    throw;
                }
            }
        }

        public void NotifyError(string message, string header, int dissmissDelayInSeconds = 5)
        {
            Themes.Controls.Notification.NotificationHelper.NotifyError(message, header, dissmissDelayInSeconds);
        }

        /// <summary>
        /// Cancellation is detected by exception type; any other exception falls through and the
        /// original exception is rethrown.
        /// </summary>
        private void HandleKnownExceptions(Exception exception, CancellationToken cancellationToken, Action onCanceledAction)
        {
            // Runs the callback before throwing, so onCanceledAction fires before the wrapped
            // exception leaves NotifyBusyWithCancellation. A BusyOperationCanceledException from
            // the action is wrapped again, with the caught one as its inner exception.
            void ThrowBusyOperationCanceledException()
            {
                onCanceledAction?.Invoke();
                throw new BusyOperationCanceledException(exception, cancellationToken);
            }

            // Matching by type covers localised and custom cancellation messages alike.
            if (exception is OperationCanceledException)
            {
                ThrowBusyOperationCanceledException();
            }
            else if (exception is TaskCanceledException)
            {
                ThrowBusyOperationCanceledException();
            }
            else if (exception is BusyOperationCanceledException)
            {
                ThrowBusyOperationCanceledException();
            }
        }
    }
}
