/*
 * Copies the chosen road networks, each a header with its features and turn restrictions, from one
 * project database into another. For each id a new RoadNetwork header is added to the target and
 * saved to obtain its key. Features and then restrictions are each streamed from the source into a
 * DataTable shaped like their target table and pushed through the base CopyData in chunks. Once
 * both tables are sent, the header is marked Committed; on cancellation the header in progress is
 * marked RolledBack and the exception is rethrown. When all ids are done the target database is
 * shrunk; no spatial index rebuild is made here.
 */
using Basemap.IO.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using Core.Common.Enumerations;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using GARLELIO.Services.Data.Contract.Entities;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Metadata;
using Extensions = Core.Common.Extensions.Extensions;

namespace GARLELIO.Services.Data.ContextBase.Projects
{

    public class CopyRoadNetworkService : ProjectLayerCopyServiceBase, ICopyRoadNetworkService
    {
        public CopyRoadNetworkService(IDatabaseService databaseService,
            ISettingsService settingsService,
            ITRACCDbContextFactory dbContextFactory,
            IBulkCopyService bulkCopyService) : base(databaseService, settingsService, dbContextFactory, bulkCopyService)
        {

        }

        public void Copy(IEnumerable<int> ids, string fromConnectionString, string toConnectionString, CancellationToken cancellationToken = default, IBusyMessage busyMessage= null)
        {
            using (var fromProjectContext = DbContextFactory.CreateContext(fromConnectionString))
            using (var toProjectContext = DbContextFactory.CreateContext(toConnectionString))
            {
                // The catch block sets Status on this variable. Until the first Add it is
                // detached, so SaveChanges writes nothing for it.
                var memRoadNetwork = new RoadNetwork();
                try
                {
                    foreach (var id in ids.WithCancellation(cancellationToken))
                    {
                        // The id identifies the network in the source database; the copy gets a
                        // new RoadNetworkId in the target.
                        var fromRoadNetwork = fromProjectContext.RoadNetworks.SingleOrDefault(x => x.RoadNetworkId == id);

                        // Add returns the tracked entity, so the Status changes made later are
                        // persisted for this new row.
                        memRoadNetwork = toProjectContext.RoadNetworks.Add(new RoadNetwork
                        {
                            Name = fromRoadNetwork.Name,
                            Description = fromRoadNetwork.Description,
                            Path = fromRoadNetwork.Path,
                            Extent = fromRoadNetwork.Extent,
                            CreatedOn = fromRoadNetwork.CreatedOn
                        });

                        // Saving before the features are copied gives memRoadNetwork its generated
                        // RoadNetworkId, which both feature and restriction rows reference.
                        toProjectContext.SaveChanges();

                        var dataTable = BulkCopyService.CreateTable("dbo.RoadNetworkFeature");

                        // AsNoTracking keeps the source context from tracking every feature it
                        // reads.
                        var features = fromProjectContext.RoadNetworkFeatures.Where(x => x.RoadNetworkId == id).AsNoTracking();
                        // A separate count query gives the bulk copy service its total before the
                        // rows are streamed.
                        BulkCopyService.NumberOfRecords = features.Count();
                        foreach (var feature in features.WithCancellation(cancellationToken))
                        {
                            // RoadNetworkId is switched to the new header, while RoadFeatureId,
                            // RoadLinkId and all the other columns keep their source values.
                            dataTable.Rows.Add(new RoadNetworkFeature
                            {
                                RoadNetworkId = memRoadNetwork.RoadNetworkId,
                                RoadFeatureId = feature.RoadFeatureId,
                                RoadLinkId = feature.RoadLinkId,
                                Code = feature.Code,
                                Name = feature.Name,
                                Number = feature.Number,
                                Nature = feature.Nature,
                                Direction = feature.Direction,
                                Type = feature.Type,
                                AGradeSeparation = feature.AGradeSeparation,
                                BGradeSeparation = feature.BGradeSeparation,
                                Length = feature.Length,
                                CarSpeed = feature.CarSpeed,
                                ReverseCarSpeed = feature.ReverseCarSpeed,
                                CycleSpeed = feature.CycleSpeed,
                                ReverseCycleSpeed = feature.ReverseCycleSpeed,
                                WalkSpeed = feature.WalkSpeed,
                                ReverseWalkSpeed = feature.ReverseWalkSpeed,
                                Location = feature.Location,
                                USRN = feature.USRN,
                                Car2 = feature.Car2,
                                RevCar2 = feature.RevCar2,
                                Car3 = feature.Car3,
                                RevCar3 = feature.RevCar3,
                                Car4 = feature.Car4,
                                RevCar4 = feature.RevCar4,
                                Car5 = feature.Car5,
                                RevCar5 = feature.RevCar5,
                                Car6 = feature.Car6,
                                RevCar6 = feature.RevCar6
                            }.AsDataRow(dataTable, cancellationToken));
                            // CopyData empties the table after each send, so a flush happens at
                            // every multiple of the chunk size. For example, 2500 features with a
                            // chunk size of 1000 flush at 1000 and 2000, and the last 500 go out
                            // below.
                            if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                            {
                                CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                            }
                        }

                        // Flushes the partial last chunk; nothing is sent when the network has no
                        // features.
                        if (dataTable.Rows.Count > 0)
                        {
                            CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                        }

                        BulkCopyService.ClearNotifications();
                        
                        // The feature table is already empty at this point, so it can simply be
                        // replaced by a table for the restriction rows.
                        dataTable = BulkCopyService.CreateTable("dbo.RoadNetworkFeatureRestriction");

                        // Restrictions are read by the source network id, the same key used for
                        // the features above.
                        var restrictions = fromProjectContext.RoadNetworkFeatureRestrictions.Where(x => x.RoadNetworkId == id).AsNoTracking();
                        BulkCopyService.NumberOfRecords = restrictions.Count();
                        foreach (var restriction in restrictions.WithCancellation(cancellationToken))
                        {
                            // RoadFeatureId and SecondLinkId are copied unchanged. Features also
                            // keep their source RoadFeatureId and RoadLinkId, so the links between
                            // restrictions and features still hold inside the new network.
                            dataTable.Rows.Add(new RoadNetworkFeatureRestriction
                            {
                                RoadNetworkId = memRoadNetwork.RoadNetworkId,
                                RoadFeatureId = restriction.RoadFeatureId,
                                RoadFeatureRestrictionId = restriction.RoadFeatureRestrictionId,
                                Instruction = restriction.Instruction,
                                EffectedHead = restriction.EffectedHead,
                                SecondLinkId = restriction.SecondLinkId,
                                SecondLinkEffectedHead = restriction.SecondLinkEffectedHead
                            }.AsDataRow(dataTable, cancellationToken));
                            // Same chunk rule as for features: the table is sent and emptied each
                            // time it reaches the configured size.
                            if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
                            {
                                CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                            }
                        }

                        // Sends the remaining restrictions, if there are any.
                        if (dataTable.Rows.Count > 0)
                        {
                            CopyData(dataTable, toProjectContext.DatabaseConnectionString, busyMessage, cancellationToken);
                        }
                        BulkCopyService.ClearNotifications();

                        // Committed is set only after both features and restrictions have been
                        // fully sent.
                        memRoadNetwork.Status = RowStatus.Committed;
                        toProjectContext.SaveChanges();
                        // A fresh detached header here keeps a later cancellation from marking
                        // this finished network RolledBack.
                        memRoadNetwork = new RoadNetwork();
                    }
                }
                catch (OperationCanceledException)
                {
                    // Marks only the header in progress; feature or restriction rows already
                    // copied for it are not removed here.
                    memRoadNetwork.Status = RowStatus.RolledBack;
                    toProjectContext.SaveChanges();

                    // Rethrowing skips the shrink below and passes the cancellation to the caller.
                    throw;
                }

                DatabaseService.ShrinkDb(toProjectContext.DatabaseConnectionString);
            }
        }
    }
}
