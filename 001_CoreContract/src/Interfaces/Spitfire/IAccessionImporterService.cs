/*
 * Declares importing accessions from import arguments and returning a sequence of int ids, with an
 * optional progress message and cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.Args;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IAccessionImporterService
    {
        IEnumerable<int> Import(AccessionImportArgs accessionImportArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
