/*
 * Imports destination headers from a password-protected accession file and returns the ids the
 * header service gives them. The file path, password and selected header ids come from the import
 * arguments. Every header that is read is given the internal and external projections from those
 * arguments. Each header is then passed to the injected header service's Insert, along with the
 * busy message and cancellation token.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Basemap.IO.Core.Extensions;
using Core.Common;
using GARLELIO.Services.Data.AccessionReader;
using Basemap.IO.Contract.CIF.Lite;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire.DataTransferObjects;
using Core.Contract.Spitfire.Args;
using GalaSoft.MvvmLight.Messaging;
using Core.Contract.Extensions;

namespace Core.Service.Spitfire
{
    public class DestinationImporterService : BaseService, IDestinationAccessionImporterService
    {
        /// <summary>
        /// Resolved once from the Autofac container in the constructor and then shared by every
        /// Import call.
        /// </summary>
        private IDestinationHeaderService _destinationHeaderService;

        public DestinationImporterService()
        {
            _destinationHeaderService = AutofacDependencyInjector.ResolveService<IDestinationHeaderService>();
        }
        public IEnumerable<int> Import(AccessionImportArgs accessionImportArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default)
        {
            // Only the Id of each selected header in the arguments is handed to Read.
            var data = new AccessionDestinationReader(accessionImportArgs.SelectedFilePath, accessionImportArgs.Password).Read(accessionImportArgs.Headers.Select(x => x.Id).ToList());

                var counter = 0;
            // The projections are set on each header before the inserts below, because Insert
            // receives these same header objects. The token passed here also goes to every Insert
            // call.
            data.ForeachWithCancellation(c =>
            {
                c.InternalProjection = accessionImportArgs.InternalProjection;
                c.ExternalProjection = accessionImportArgs.ExternalProjection;
                ++counter;
            },cancellationToken);
            // Each header is inserted once here, and the resulting ids are returned as a
            // materialised list.
            return data.Select(header => _destinationHeaderService.Insert(header, busyMessage, cancellationToken)).ToList();

        }
    }
}
