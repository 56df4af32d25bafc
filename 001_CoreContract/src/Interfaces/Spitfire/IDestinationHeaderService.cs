/*
 * Declares the destination header service. It creates destination sets from drawn features or from
 * area shapefiles, inserts and lists headers, reads the destinations of a header, and updates
 * header information. It extends IHeaderedService, so implementers must also set the row status of
 * a header.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IDestinationHeaderService : IHeaderedService
    {
        int AddODFromDrawingFeatures(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes the same arguments as AddODFromDrawingFeatures and likewise returns an int.
        /// </summary>
        int AddODFromDrawingFeaturesCentroid(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        ODHeader<DestinationContract> AddPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes the same arguments as AddPointsByAreaShapeFile, and both return a header typed on
        /// DestinationContract.
        /// </summary>
        ODHeader<DestinationContract> AddCenterPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        IList<ODHeader<DestinationContract>> GetAll();

        /// <summary>
        /// Insert returns an int and reports progress through the optional busy message.
        /// </summary>
        int Insert(ODHeader<DestinationContract> headerContract, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<DestinationContract> GetByDestinationHeader(int destinationHeaderId);

        void Update(Core.Contract.Spitfire.ObservableObjects.SpitfirerHeaderInformation spitfirerHeaderInformation);

        /// <summary>
        /// Accepts a nullable header id.
        /// </summary>
        string GetNameById(int? destinationHeaderId);

        /// <summary>
        /// Returns the item count for a single header id.
        /// </summary>
        int GetNumberOfItems(int destinationHeaderId);
    }
}
