/*
 * Wraps one busy notification held by the shared notification helper and keys it with a GUID for
 * each instance, so header changes, message changes and the release all reach the same entry. A
 * caller first calls one of the Notify overloads, may then change the header or message, and
 * finally disposes the instance to release the notification. Message and CancellationMessage keep
 * what was last set, and Dispose clears them.
 */
using Core.Contract.Controls.Notification;
using System;
using System.Threading;

namespace Core.Service.Controls.Notification
{
    public class BusyMessage : IBusyMessage, IDisposable
    {
        /// <summary>
        /// Fixed for the lifetime of the instance and passed to every helper call, so two instances
        /// never touch each other's notification.
        /// </summary>
        private readonly Guid _guid = Guid.NewGuid();

        private bool _disposed;

        public void Notify(string message)
        {
            Themes.Controls.Notification.NotificationHelper.NotifyBusy(_guid, message);
            Message = message;
        }

        public void Notify(string message, string cancelingMessage, out CancellationToken cancelationToken, bool withCancelButton = true)
        {
            // The helper produces the token, and it is also stored with the canceling text in
            // CancellationMessage for later readers.
            Themes.Controls.Notification.NotificationHelper.NotifyBusyWithCancellation(_guid, message, cancelingMessage, out cancelationToken, withCancelButton);
            CancellationMessage = new BusyCancellationMessage(cancelingMessage, cancelationToken);
            Message = message;
        }

        public string Message { get; private set; }

        public BusyCancellationMessage CancellationMessage { get; private set; }

        public bool Disposed => _disposed;

        public void Dispose()
        {
            // Repeated Dispose calls return here, so ReleaseBusy runs at most once for each
            // instance.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            Message = null;
            CancellationMessage = default(BusyCancellationMessage);
            Themes.Controls.Notification.NotificationHelper.ReleaseBusy(_guid);
        }

        public void ChangeNotificationHeader(string header)
        {
            Themes.Controls.Notification.NotificationHelper.ChangeHeader(_guid, header);
        }

        public void ChangeNotificationMessage(string message)
        {
            Message = message;
            Themes.Controls.Notification.NotificationHelper.ChangeMessage(_guid, message);
        }
    }
}
