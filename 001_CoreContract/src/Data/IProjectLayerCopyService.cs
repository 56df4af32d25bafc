/*
 * Copies items by id from the database of one connection string to another. Cancellation and busy
 * reporting are optional.
 */
using Core.Contract.Controls.Notification;
using System.Collections.Generic;
using System.Threading;

namespace Core.Contract.Data
{
    public interface IProjectLayerCopyService
    {
        void Copy(IEnumerable<int> ids, string fromConnectionString,
            string toConnectionString, CancellationToken cancellationToken = default, IBusyMessage busyMessage = null);
    }
}
