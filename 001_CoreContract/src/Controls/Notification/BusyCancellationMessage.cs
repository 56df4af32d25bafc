/*
 * Immutable value that pairs the text for a cancelling operation with the token that signals that
 * cancellation.
 */
namespace Core.Contract.Controls.Notification
{
    using System.Threading;

    public struct BusyCancellationMessage
    {
        public BusyCancellationMessage(
            string cancellingMessage,
            CancellationToken cancellationToken)
        {
            this.CancellingMessage = cancellingMessage;
            this.CancellationToken = cancellationToken;
        }

        public string CancellingMessage { get; }

        public CancellationToken CancellationToken { get; }
    }
}
