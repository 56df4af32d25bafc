/*
 * Declares the origin header service. It creates origin sets from drawn features or from area
 * shapefiles; inserts, lists and names headers; reads the origins of a header; and updates header
 * information. Through IHeaderedService, implementers must also set the row status of a header.
 */
using System.Collections.Generic;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.ObservableObjects;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;

namespace Core.Contract.Interfaces.Spitfire
{
    public interface IOriginHeaderService : IHeaderedService
    {
        int AddODFromDrawingFeatures(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes the same arguments as AddODFromDrawingFeatures and likewise returns an int.
        /// </summary>
        int AddODFromDrawingFeaturesCentroid(AddODFromDrawingFeaturesArgs addODFromDrawingFeaturesParams, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        ODHeader<OriginContract> AddPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes the same arguments as AddPointsByAreaShapeFile, and both return a header typed on
        /// OriginContract.
        /// </summary>
        ODHeader<OriginContract> AddCenterPointsByAreaShapeFile(AddPointsByAreaShapeFileArgs addPointsByAreaShapeFileArgs, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<ODHeader<OriginContract>> GetAll();

        IEnumerable<OriginContract> GetByOriginHeader(int originHeaderId);

        /// <summary>
        /// Insert returns an int, and progress and cancellation are optional.
        /// </summary>
        int Insert(ODHeader<OriginContract> headerContract, IBusyMessage busyMessage = null, CancellationToken cancellationToken = default(CancellationToken));

        void Update(SpitfirerHeaderInformation spitfirerHeaderInformation);

        /// <summary>
        /// Accepts a nullable header id.
        /// </summary>
        string GetNameById(int? originHeaderId);

        /// <summary>
        /// Returns the data entity rather than a contract, unlike the other header lookups.
        /// </summary>
        OriginHeader GetOriginHeaderById(int originHeaderId);

        int GetNumberOfItems(int originHeaderId);
    }
}
