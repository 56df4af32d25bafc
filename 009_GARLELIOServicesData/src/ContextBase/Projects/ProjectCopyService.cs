/*
 * Runs copy requests that move layers between two projects, and lists the layers a project holds.
 * Copy checks that both project ids are GUIDs, loads both projects and refreshes their connection
 * strings. It then sends the selected ids to the copy service for the requested layer type, on a
 * worker task inside a busy notification that supplies the cancellation token and busy message.
 * GetPRODByProject opens one project database and lists each layer header with its id, name,
 * description and child row count. Those ids are the header keys that the per-type copy services
 * look up in the source project.
 */
using Core.Common.Enumerations;
using Core.Contract;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Spitfire.DataTransferObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
    public class ProjectCopyService : IProjectCopyService
    {
        #region Properties

        /// <summary>
        /// Loads projects and refreshes their connection strings before a copy.
        /// </summary>
        protected IProjectService ProjectService { get; }

        /// <summary>
        /// Opens a project database context when layers are listed.
        /// </summary>
        protected ITRACCDbContextFactory DbContextFactory { get; }

        protected ICopyCensusService CopyCensusService { get; }

        protected ICopyDestinationService CopyDestinationService { get; }

        protected ICopyOriginService CopyOriginService { get; }

        protected ICopyPTNetworkService CopyPTNetworkService { get; }

        /// <summary>
        /// The only public dependency; it shows the busy notification whose cancellation token
        /// flows into the copy services.
        /// </summary>
        public INotificationMessengerService NotificationMessengerService { get; }

        protected ICopyRoadNetworkService CopyRoadNetworkService { get; }

        #endregion

        #region Constructors

        public ProjectCopyService(IProjectService projectService,
            ITRACCDbContextFactory dbContextFactory,
            ICopyOriginService copyOriginService,
            ICopyDestinationService copyDestinationService,
            ICopyCensusService copyCensusService,
            ICopyRoadNetworkService copyRoadNetworkService,
            ICopyPTNetworkService copyPTNetworkService,
            INotificationMessengerService notificationMessengerService)
        {
            ProjectService = projectService;
            DbContextFactory = dbContextFactory;
            CopyOriginService = copyOriginService;
            CopyDestinationService = copyDestinationService;
            CopyCensusService = copyCensusService;
            CopyRoadNetworkService = copyRoadNetworkService;
            CopyPTNetworkService = copyPTNetworkService;
            NotificationMessengerService = notificationMessengerService;
        }

        #endregion

        #region methods
        /// <summary>
        /// Validates the request, resolves both projects, then copies the selected layers of one
        /// type from the source project into the target project. It returns when the
        /// busy-notification callback completes.
        /// </summary>
        public async Task Copy(CopyProdrParams copyProdrParams)
        {
            if (copyProdrParams == null) throw new ArgumentNullException(nameof(copyProdrParams));
            
            // Both ids must be present and parse as a GUID; anything else throws ArgumentException
            // before any project is loaded.
            if (string.IsNullOrEmpty(copyProdrParams.FromProjectId) || !Guid.TryParse(copyProdrParams.FromProjectId, out _)) 
                throw new ArgumentException("Invalid 'FromProjectId'");

            if (string.IsNullOrEmpty(copyProdrParams.ToProjectId) || !Guid.TryParse(copyProdrParams.ToProjectId, out _))
                throw new ArgumentException("Invalid 'ToProjectId'");

            var from = ProjectService.GetProject(Guid.Parse(copyProdrParams.FromProjectId));
            var to = ProjectService.GetProject(Guid.Parse(copyProdrParams.ToProjectId));

            // Connection strings are refreshed before the task reads from.ConnectionString and
            // to.ConnectionString.
            ProjectService.UpdateProjectConnectionString(from);
            ProjectService.UpdateProjectConnectionString(to);
            ProjectService.OnProjectChanged(from.Guid);
            ProjectService.OnProjectChanged(to.Guid);

            // A deferred query; it is enumerated inside the copy service on the worker task, not
            // here.
            var ids = copyProdrParams.SelectedItems.Select(x => x.Id);

            await NotificationMessengerService.NotifyBusyWithCancellation("Copying From Project.",
                "Cancelling Copy From Project...", async (busyMessage, cancellationToken) =>
                {
                    // Task.Run moves the synchronous copy off the calling thread, so the busy
                    // notification can stay responsive while it runs.
                    await Task.Run(() =>
                    {
                        // Each supported type goes to its own copy service with the same ids,
                        // connection strings, token and busy message. Types with no case,
                        // including those that have no default, do nothing.
                        switch (copyProdrParams.SpitfireExtensions)
                        {
                            case SpitfireExtensions.Origin:
                                CopyOriginService.Copy(ids, from.ConnectionString, to.ConnectionString,
                                    cancellationToken, busyMessage);
                                break;
                            case SpitfireExtensions.Destination:
                                CopyDestinationService.Copy(ids, from.ConnectionString, to.ConnectionString,
                                    cancellationToken, busyMessage);
                                break;
                            case SpitfireExtensions.RoadNetwork:
                                CopyRoadNetworkService.Copy(ids, from.ConnectionString, to.ConnectionString,
                                    cancellationToken, busyMessage);
                                break;
                            case SpitfireExtensions.Census:
                                CopyCensusService.Copy(ids, from.ConnectionString, to.ConnectionString,
                                    cancellationToken, busyMessage);
                                break;
                            // These extensions have no copy service, so a request for them
                            // finishes without copying anything.
                            case SpitfireExtensions.Gnaf:
                            case SpitfireExtensions.Precincts:
                            case SpitfireExtensions.Locator:
                            case SpitfireExtensions.OpenStreetMap:
                                break;
                            case SpitfireExtensions.PTComfort:
                                CopyPTNetworkService.Copy(ids, from.ConnectionString, to.ConnectionString,
                                    cancellationToken, busyMessage);
                                break;
                        }
                    });
                }, null, true);
        }

        /// <summary>
        /// Lists the layer headers of one type in the given project, each with its child row count.
        /// Throws for a null project, an empty connection string or an unsupported type.
        /// </summary>
        public IList<SpitfireItemContract> GetPRODByProject(Project project, SpitfireExtensions spitfireExtensions)
        {
            if (project== null) throw new ArgumentNullException(nameof(project));
            if (string.IsNullOrEmpty(project.ConnectionString))
                throw new ArgumentException("Project connection string is not provided.");

            // Each case calls ToList inside the using block, so the query runs before the context
            // is disposed.
            using (var context = DbContextFactory.CreateContext(project.ConnectionString))
            {
                switch (spitfireExtensions)
                {
                    case SpitfireExtensions.Destination:
                        // The Count of a navigation collection is part of the projection, so it is
                        // worked out inside the query; no child rows are loaded.
                        return context.DestinationHeaders
                            .Select(x =>
                                new SpitfireItemContract
                                {
                                    Id = x.DestinationHeaderId,
                                    Name = x.Name,
                                    Description = x.Description,
                                    Count = x.Destinations.Count
                                }).ToList();
                    case SpitfireExtensions.Origin:
                        return context.OriginHeaders
                            .Select(x =>
                                new SpitfireItemContract
                                {
                                    Id = x.OriginHeaderId,
                                    Name = x.Name,
                                    Description = x.Description,
                                    Count = x.Origins.Count
                                }).ToList();
                    // For PTComfort the header is the PT network, and the count is its number of
                    // stops.
                    case SpitfireExtensions.PTComfort:
                        return context.PTNetworks
                            .Select(x =>
                                new SpitfireItemContract
                                {
                                    Id = x.PTNetworkId,
                                    Name = x.Name,
                                    Description = x.Description,
                                    Count = x.Stops.Count
                                }).ToList();
                    case SpitfireExtensions.RoadNetwork:
                        return context.RoadNetworks
                            .Select(x =>
                                new SpitfireItemContract
                                {
                                    Id = x.RoadNetworkId,
                                    Name = x.Name,
                                    Description = x.Description,
                                    Count = x.RoadNetworkFeatures.Count
                                }).ToList();
                    case SpitfireExtensions.Census:
                        return context.CensusHeaders
                            .Select(x =>
                                new SpitfireItemContract
                                {
                                    Name = x.Name,
                                    Id = x.CensusHeaderId,
                                    Description = x.Description,
                                    Count = x.Censuses.Count
                                }).ToList();
                    // Listing is not offered for these types, and any other value also falls to
                    // the default and throws NotSupportedException.
                    case SpitfireExtensions.Gnaf:
                    case SpitfireExtensions.Locator:
                    case SpitfireExtensions.Precincts:
                    case SpitfireExtensions.OpenStreetMap:
                    default:
                        throw new NotSupportedException($"Spitfire extension '{spitfireExtensions}' does not supported.");
                }
            }
        }
        #endregion
    }
}
