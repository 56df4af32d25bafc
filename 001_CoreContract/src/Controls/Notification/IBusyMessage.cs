/*
 * Contract for a disposable busy indicator whose message and header can be changed while work
 * runs, with an optional cancellable mode.
 */
using System;

namespace Core.Contract.Controls.Notification
{
    public interface IBusyMessage : IDisposable
    {
        string Message { get; }

        bool Disposed { get; }

        void Notify(string message);

        /// <summary>
        /// The token comes back through the out parameter, so the caller has it only after this
        /// call returns; withCancelButton defaults to true.
        /// </summary>
        void Notify(string message, string cancelingMessage, out System.Threading.CancellationToken cancellationToken, bool withCancelButton = true);

        void ChangeNotificationHeader(string header);

        void ChangeNotificationMessage(string message);

        BusyCancellationMessage CancellationMessage { get; }
    }
}
