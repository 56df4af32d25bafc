/*
 * Imports accession origin headers. It reads the selected file for the requested header ids,
 * stamps each header with the import's projections, and inserts it through the origin header
 * service, returning the inserted ids.
 */
using Basemap.IO.Core.Extensions;
using Core.Contract.Controls.Notification;
using Core.Contract.DependencyInjection;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Service;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARLELIO.Services.Data.AccessionReader;

namespace Core.Service.Spitfire
{
    public class OriginImporterService : BaseService, IOriginAccessionImporterService
    {
        /// <summary>
        /// Resolved once in the constructor from the Autofac injector and used for every insert.
        /// </summary>
        private IOriginHeaderService _originHeaderService;
        public OriginImporterService()
        {
            _originHeaderService = Common.AutofacDependencyInjector.ResolveService<IOriginHeaderService>();
        }

        public IEnumerable<int> Import(AccessionImportArgs accessionImportArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            var result = new AccessionOriginReader(accessionImportArgs.SelectedFilePath,
                                                   accessionImportArgs.Password)
                         .Read(accessionImportArgs.Headers.Select(x => x.Id).ToList<int>());
            int counter = 0;
            // Gives each header read from the file the internal and external projections from the
            // args before it is inserted.
            result.ForeachWithCancellation(c =>
            {
                c.InternalProjection = accessionImportArgs.InternalProjection;
                c.ExternalProjection = accessionImportArgs.ExternalProjection;
                counter++;
            }, cancellationToken);


            // Each header is inserted once here, and the resulting ids are returned as a
            // materialised list. The cancellation token is checked again for each insert.
            return result.Select(header => _originHeaderService.Insert(header, busyMessage, cancellationToken)).ToList();
        }
    }
}
