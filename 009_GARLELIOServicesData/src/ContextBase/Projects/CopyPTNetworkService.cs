/*
 * Copies whole public transport networks from one database to another. For each source network id,
 * Copy adds a new network row in the target and saves it to get its new key. It then runs a fixed
 * sequence of per-table helpers. Each helper reads every child row of the old network and streams
 * copies, tagged with the new network id, into the target in chunked bulk copies. The helpers rely
 * on the cancellation token, busy message and target connection string that Copy stores in fields,
 * so they only work after Copy has set them. A network is marked Complete once all its tables are
 * copied, or Cancelled if cancellation interrupts it, and the target is shrunk once every id has
 * been processed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using Core.Contract.Controls.Notification;
using Core.Contract.Data;
using Basemap.IO.Core.Extensions;
using GARLELIO.Services.Data.Entities;
using TracPTNetwork = GARLELIO.Services.Data.Entities.PTNetwork;
using TracTripTime = GARLELIO.Services.Data.Entities.TripTime;
using TracStop = GARLELIO.Services.Data.Entities.Stop;
using GARLELIO.Services.Data.Entities.Metadata;
using GARLELIO.Services.Data.Contract.Entities;
using Core.Contract.Interfaces.Spitfire;

namespace GARLELIO.Services.Data.ContextBase.Projects
{
	/// <summary>
	/// Relies on inherited members for all database work: DbContextFactory, DatabaseService,
	/// SettingsService, BulkCopyService and CopyData. This class only adds the per-table mapping
	/// and the order of the copy.
	/// </summary>
	public class CopyPTNetworkService : ProjectLayerCopyServiceBase, Core.Contract.Data.ICopyPTNetworkService
	{
		#region Variables

		/// <summary>
		/// Used only by CopyTripTimes, to switch the trip time index off before its bulk insert and
		/// back on afterwards.
		/// </summary>
		private ITripTimeService _tripTimeService;
		/// <summary>
		/// Progress target handed to every CopyData call. It stays null when the caller of Copy
		/// passes none, and is passed on as null.
		/// </summary>
		private IBusyMessage _busyMessage;
		/// <summary>
		/// Per-call state that every helper reads, including its enumeration, AsDataRow and
		/// CopyData calls. Because it lives in a field, one instance should run one Copy at a time,
		/// or the calls would overwrite each other's token.
		/// </summary>
		private CancellationToken _cancellationToken;

		/// <summary>
		/// Connection string of the target context, set in Copy. Every chunk sent by CopyData and
		/// both trip time index calls go to this database.
		/// </summary>
		private string _databaseConnectionString;

		#endregion

		#region Constructors

		/// <summary>
		/// Forwards the shared services to the base and keeps the trip time service. No per-call
		/// state is set here; Copy sets it on each call.
		/// </summary>
		public CopyPTNetworkService(IDatabaseService databaseService, ISettingsService settingsService, ITRACCDbContextFactory dbContextFactory, IBulkCopyService bulkCopyService, ITripTimeService tripTimeService) : base(databaseService, settingsService, dbContextFactory, bulkCopyService)
		{
			_tripTimeService = tripTimeService;
		}

		#endregion

		/// <summary>
		/// Processes the ids in order, copying each source network fully before starting the next.
		/// If an OperationCanceledException escapes, the network in progress is saved as Cancelled
		/// and the exception is rethrown. Networks completed earlier stay Complete in the target.
		/// </summary>
		public void Copy(IEnumerable<int> ids, string fromConnectionString, string toConnectionString, CancellationToken cancellationToken = default(CancellationToken), IBusyMessage busyMessage = null)
		{
			// Stored in fields rather than passed as arguments, so the protected helpers below see
			// the values of the latest Copy call. Calling a helper directly, before any Copy,
			// leaves it with a default token, a null message and a null connection string.
			_busyMessage = busyMessage;
			_cancellationToken = cancellationToken;

			// Both contexts stay open across all ids. They are disposed when the method returns or
			// throws, after the Cancelled save in the catch block has run.
			using (var fromContext = DbContextFactory.CreateContext(fromConnectionString))
			{
				using (var toContext = DbContextFactory.CreateContext(toConnectionString))
				{
					// Taken from the opened target context rather than from toConnectionString.
					// Bulk copies, the trip time index calls and the shrink all use whatever
					// string that context reports.
					_databaseConnectionString = toContext.DatabaseConnectionString;

					// Placeholder so the catch block always has an object to mark. Until Add runs
					// on the first pass it is not attached to toContext, so a cancel that early
					// saves nothing for it.
					var ptNetwork = new TracPTNetwork();

					try
					{
						// An empty id sequence skips the loop and goes straight to the shrink.
						foreach (var id in ids.WithCancellation(_cancellationToken))
						{
							// SingleOrDefault returns null for an id with no matching row, and the
							// property reads below then throw a NullReferenceException, which this
							// catch does not handle. More than one matching row throws
							// InvalidOperationException.
							var networkFrom = fromContext.PTNetworks.SingleOrDefault(x => x.PTNetworkId == id);

							// Only descriptive fields, the stored counts and CreatedOn are carried
							// over. The key is left for the target to assign, and Status is not
							// set, so the row keeps its default status until the end of this pass.
							ptNetwork = toContext.PTNetworks.Add(new TracPTNetwork
							{
								Name = networkFrom.Name,
								Description = networkFrom.Description,
								Extent = networkFrom.Extent,
								NumberOfStops = networkFrom.NumberOfStops,
								NumberOfRouteDirections = networkFrom.NumberOfRouteDirections,
								NumberOfRouteHeaders = networkFrom.NumberOfRouteHeaders,
								NumberOfServices = networkFrom.NumberOfServices,
								NumberOfTripHeaders = networkFrom.NumberOfTripHeaders,
								NumberOfTripTimes = networkFrom.NumberOfTripTimes,
								CreatedOn = networkFrom.CreatedOn
							});

							// Writes the network row before any child row is sent. This is also
							// the point where the added entity's PTNetworkId is filled with the
							// key the target assigned.
							toContext.SaveChanges();

							// Read only after the save, because the child rows must carry the
							// target's key. For example, source network 7 saved as 42: rows are
							// read with PTNetworkId 7 and written with PTNetworkId 42, keeping
							// their own ids such as ServiceId and StopId, so links between the
							// copied tables still match within network 42.
							var newPTNetworkId = ptNetwork.PTNetworkId;
							// The helpers run strictly one after another, and each sends its final
							// partial chunk before the next begins. Changing this list changes the
							// order in which tables reach the target; dropping a call leaves that
							// table empty for the new network while it is still marked Complete.
							CopyServices(fromContext, id, newPTNetworkId);
							CopyRouteDirections(fromContext, id, newPTNetworkId);
							CopyRouteHeaders(fromContext, id, newPTNetworkId);
							CopyDRTServices(fromContext, id, newPTNetworkId);
							CopyDRTRoutes(fromContext, id, newPTNetworkId);
							CopyDRTRouteRoadSpeeds(fromContext, id, newPTNetworkId);
							CopyStops(fromContext, id, newPTNetworkId);
							CopyRouteStops(fromContext, id, newPTNetworkId);
							CopyTripHeaders(fromContext, id, newPTNetworkId);
							CopyTripTimes(fromContext, id, newPTNetworkId);
							CopyFareFileSummaries(fromContext, id, newPTNetworkId);
							CopyFarePasses(fromContext, id, newPTNetworkId);
							CopyFareUserTickets(fromContext, id, newPTNetworkId);
							CopyFareCombinations(fromContext, id, newPTNetworkId);
							CopyAccessibilityBookings(fromContext, id, newPTNetworkId);
							CopyAccessVehicleEquipments(fromContext, id, newPTNetworkId);
							CopyServiceAssistanceServices(fromContext, id, newPTNetworkId);
							CopyServiceServiceFacilitySets(fromContext, id, newPTNetworkId);
							CopyStopAccessibilities(fromContext, id, newPTNetworkId);
							CopyTripHeaderAssistanceServices(fromContext, id, newPTNetworkId);
							CopyTripHeaderServiceFacilitySets(fromContext, id, newPTNetworkId);
							CopyVehiclePassengerInfoEquipments(fromContext, id, newPTNetworkId);
							CopyWheelchairVehicleEquipments(fromContext, id, newPTNetworkId);

							// Set only after every helper has returned, so Complete means all
							// tables for this network were sent.
							ptNetwork.Status = RowStatus.Complete;

							// ptNetwork is still tracked by toContext from the Add above, so this
							// save writes the status change to the network row.
							toContext.SaveChanges();
							// Reset so that a cancel arriving before the next network is added
							// marks a fresh, unattached object, not the network just completed.
							ptNetwork = new TracPTNetwork();
						}
					}
					catch (OperationCanceledException)
					{
						// Marks the network being copied as Cancelled. Child rows already sent by
						// bulk copy for it remain in the target. Exceptions of other types bypass
						// this block and leave the status unchanged.
						ptNetwork.Status = RowStatus.Cancelled;
						toContext.SaveChanges();

						// Rethrown after the save so the caller still sees the cancellation. It
						// also skips the shrink below.
						throw;
					}

					// Runs once, only after every id has been copied without an exception, against
					// the target database.
					DatabaseService.ShrinkDb(toContext.DatabaseConnectionString);
				}
			}
		}

		#region Copy methods

		/// <summary>
		/// Sets the pattern every helper follows: an empty table for the target table, a count of
		/// the source rows, then one row per entity with PTNetworkId replaced. Rows are sent
		/// whenever the table reaches the chunk size, the remainder is sent after the loop, and
		/// notifications are cleared at the end.
		/// </summary>
		protected void CopyServices(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// Creates an empty table for the target table named here; its columns are what
			// AsDataRow fills.
			var dataTable = BulkCopyService.CreateTable("dbo.Service");

			// The query is deferred and runs only when counted or enumerated. AsNoTracking keeps
			// the read entities out of fromContext's change tracker, so memory does not grow with
			// each row read.
			var services = fromContext.Services.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			// Count runs its own query before enumeration and gives BulkCopyService the total for
			// this table before any chunk is sent.
			BulkCopyService.NumberOfRecords = services.Count();

			foreach (var service in services.WithCancellation(_cancellationToken))
			{
				// The entity only carries values into AsDataRow. ServiceId is copied unchanged
				// while PTNetworkId changes, so route header, accessibility and facility rows that
				// name this ServiceId still match it in the new network.
				dataTable.Rows.Add(new Data.Entities.Service
				{
					PTNetworkId = newPTNetworkId,
					ServiceId = service.ServiceId,
					HeadSign = service.HeadSign,
					NameOnVehicle = service.NameOnVehicle,
					NumberOnVehicle = service.NumberOnVehicle,
					Route = service.Route,
					ImportedDate = service.ImportedDate,
					LastUpdatedDate = service.LastUpdatedDate,
					ServiceAssistanceServiceId = service.ServiceAssistanceServiceId,
					ServiceServiceFacilitySetId = service.ServiceServiceFacilitySetId,
					Description = service.Description,
					VehicleTypeCode = service.VehicleTypeCode,
					WheelchairAccessible = service.WheelchairAccessible,
					AccessVehicleEquipmentId = service.AccessVehicleEquipmentId,
					VehiclePassengerInfoEquipmentId = service.VehiclePassengerInfoEquipmentId,
					WheelchairVehicleEquipmentId = service.WheelchairVehicleEquipmentId,
					Number = service.Number,
					OperatorId = service.OperatorId,
					OperatorLegalName = service.OperatorLegalName,
					Notes = service.Notes,
					VehicleType = service.VehicleType,
					Suspend = service.Suspend
				}.AsDataRow(dataTable, _cancellationToken));

				// The test is for equality and the chunk size is read again for every row. It can
				// fire more than once only if CopyData leaves the table below the chunk size. For
				// example, with a chunk size of 5000 and 12000 services, and the table emptied
				// after each send, chunks go at rows 5000 and 10000, and the last 2000 are sent
				// after the loop.
				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			// Sends the remainder. A network with no services sends nothing here.
			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			// Runs once per table, after its last chunk, so the next table starts without this
			// table's notifications. It is skipped if a send or the enumeration throws.
			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Route directions keep their RouteDirectionId; route headers, copied next, refer to it.
		/// </summary>
		protected void CopyRouteDirections(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.RouteDirection");

			var routeDirections = fromContext.RouteDirections.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = routeDirections.Count();

			foreach (var routeDirection in routeDirections.WithCancellation(_cancellationToken))
			{
				// Besides the new network id, only the key and the name are carried over.
				dataTable.Rows.Add(new GARLELIO.Services.Data.Entities.RouteDirection
				{
					PTNetworkId = newPTNetworkId,
					RouteDirectionId = routeDirection.RouteDirectionId,
					Name = routeDirection.Name
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Route headers keep ServiceId and RouteDirectionId exactly as stored, matching the two
		/// tables copied just before them.
		/// </summary>
		protected void CopyRouteHeaders(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.RouteHeader");

			var routeHeaders = fromContext.RouteHeaders.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = routeHeaders.Count();

			foreach (var routeHeader in routeHeaders.WithCancellation(_cancellationToken))
			{
				// NumberOfStops is copied as stored, not recounted from the route stops written
				// later.
				dataTable.Rows.Add(new GARLELIO.Services.Data.Entities.RouteHeader
				{
					PTNetworkId = newPTNetworkId,
					RouteHeaderId = routeHeader.RouteHeaderId, 
					ServiceId = routeHeader.ServiceId,
					RouteDirectionId = routeHeader.RouteDirectionId,
					Code = routeHeader.Code,
					NumberOfStops = routeHeader.NumberOfStops,
					Description = routeHeader.Description,
					Suspend = routeHeader.Suspend
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// DRTService rows use ServiceId as their key, like the Service table, and are copied
		/// unchanged apart from PTNetworkId.
		/// </summary>
		protected void CopyDRTServices(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// Drt Services
			var dataTable = BulkCopyService.CreateTable("dbo.DRTService");

			var drtServices = fromContext.DRTServices.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = drtServices.Count();

			foreach (var drtService in drtServices.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.DRTService
				{
					PTNetworkId = newPTNetworkId,
					ServiceId = drtService.ServiceId,
					RestrictionsOfUse = drtService.RestrictionsOfUse,
					BookingInformation = drtService.BookingInformation,
					Number = drtService.Number,
					OperatorId = drtService.OperatorId,
					OperatorLegalName = drtService.OperatorLegalName,
					Notes = drtService.Notes,
					Suspend = drtService.Suspend,
					VehicleType = drtService.VehicleType
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// DRTRoute rows keep ServiceId and StopId unchanged. The stops they name are written later
		/// in the sequence, by CopyStops.
		/// </summary>
		protected void CopyDRTRoutes(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// DRT Routes
			var dataTable = BulkCopyService.CreateTable("dbo.DRTRoute");

			var drtRoutes = fromContext.DRTRoutes.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = drtRoutes.Count();

			foreach (var drtRoute in drtRoutes.WithCancellation(_cancellationToken))
			{
				// Day flags, times of operation and both location fields are copied value for
				// value; nothing is recomputed for the new network.
				dataTable.Rows.Add(new Data.Entities.DRTRoute
				{
					PTNetworkId = newPTNetworkId,
					RouteId = drtRoute.RouteId,
					TreatAllPickupAreaStatus = drtRoute.TreatAllPickupAreaStatus,
					ServiceId = drtRoute.ServiceId,
					StopId = drtRoute.StopId,
					VehicleType = drtRoute.VehicleType,
					VehicleCapacity = drtRoute.VehicleCapacity,
					NumberOfPickUps = drtRoute.NumberOfPickUps,
					MaximumSpeed = drtRoute.MaximumSpeed,
					WaitTime = drtRoute.WaitTime,
					TimeOfOperationFrom = drtRoute.TimeOfOperationFrom,
					TimeOfOperationTo = drtRoute.TimeOfOperationTo,
					Monday = drtRoute.Monday,
					Tuesday = drtRoute.Tuesday,
					Wednesday = drtRoute.Wednesday,
					Thursday = drtRoute.Thursday,
					Friday = drtRoute.Friday,
					Saturday = drtRoute.Saturday,
					Sunday = drtRoute.Sunday,
					ProportionateSpeed = drtRoute.ProportionateSpeed,
					PickupAreaLocation = drtRoute.PickupAreaLocation,
					DropOffPointLocation = drtRoute.DropOffPointLocation
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Road speed rows link to their DRTRoute through DRTRouteId, which keeps its source value.
		/// </summary>
		protected void CopyDRTRouteRoadSpeeds(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// DRT Route Road Speeds
			var dataTable = BulkCopyService.CreateTable("dbo.DRTRouteRoadSpeed");

			var drtRouteRoadSpeeds = fromContext.DRTRouteRoadSpeeds.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = drtRouteRoadSpeeds.Count();

			foreach (var drtRouteRoadSpeed in drtRouteRoadSpeeds.WithCancellation(_cancellationToken))
			{
				// Both CarSpeed and ReverseCarSpeed are carried over, so speeds in each direction
				// stay as they were.
				dataTable.Rows.Add(new Data.Entities.DRTRouteRoadSpeed
				{
					PTNetworkId = newPTNetworkId,
					DRTRouteId = drtRouteRoadSpeed.DRTRouteId,
					DRTRouteSpeedId = drtRouteRoadSpeed.DRTRouteSpeedId,
					RoadTypeId =  drtRouteRoadSpeed.RoadTypeId,
					RoadTypeCode = drtRouteRoadSpeed.RoadTypeCode,
					CarSpeed = drtRouteRoadSpeed.CarSpeed,
					ReverseCarSpeed = drtRouteRoadSpeed.ReverseCarSpeed
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Stops keep their StopId. DRT routes, route stops, fare combinations and trip times refer
		/// to it.
		/// </summary>
		protected void CopyStops(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.Stop");

			var stops = fromContext.Stops.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = stops.Count();

			foreach (var stop in stops.WithCancellation(_cancellationToken))
			{
				// TracStop is the alias declared at the top of the file for the Stop entity type.
				dataTable.Rows.Add(new TracStop
				{
					PTNetworkId = newPTNetworkId,
					StopId = stop.StopId,
					Code = stop.Code,
					Name = stop.Name,
					Town = stop.Town,
					Suspend = stop.Suspend,
					Location = stop.Location
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// StopSequence is copied as stored, so the order of stops along each route header is kept.
		/// </summary>
		protected void CopyRouteStops(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.RouteStop");

			var routeStops = fromContext.RouteStops.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = routeStops.Count();

			foreach (var routeStop in routeStops.WithCancellation(_cancellationToken))
			{
				// Each route stop joins a RouteHeaderId and a StopId, both from tables already
				// written in this pass.
				dataTable.Rows.Add(new Data.Entities.RouteStop
				{
					PTNetworkId = newPTNetworkId,
					RouteStopId = routeStop.RouteStopId,
					RouteHeaderId = routeStop.RouteHeaderId,
					StopId = routeStop.StopId,
					StopSequence = routeStop.StopSequence
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Trip headers link to route headers by RouteHeaderId, and to assistance and facility rows
		/// by ids whose tables are copied later in the sequence.
		/// </summary>
		protected void CopyTripHeaders(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// TripHeader
			var dataTable = BulkCopyService.CreateTable("dbo.TripHeader");

			var tripHeaders = fromContext.TripHeaders.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = tripHeaders.Count();

			foreach (var tripHeader in tripHeaders.WithCancellation(_cancellationToken))
			{
				// Day flags, BankHoliday and the StartDate to EndDate range are copied unchanged,
				// so each trip runs on the same days in the copy.
				dataTable.Rows.Add(new Data.Entities.TripHeader
				{
					PTNetworkId = newPTNetworkId,
					TripHeaderId = tripHeader.TripHeaderId,
					RouteHeaderId = tripHeader.RouteHeaderId,
					Code = tripHeader.Code,
					Monday = tripHeader.Monday,
					Tuesday = tripHeader.Tuesday,
					Wednesday = tripHeader.Wednesday,
					Thursday = tripHeader.Thursday,
					Friday = tripHeader.Friday,
					Saturday = tripHeader.Saturday,
					Sunday = tripHeader.Sunday,
					BankHoliday = tripHeader.BankHoliday,
					StartDate = tripHeader.StartDate,
					EndDate = tripHeader.EndDate,
					Suspend = tripHeader.Suspend,
					TripHeaderAssistanceServiceId = tripHeader.TripHeaderAssistanceServiceId,
					TripHeaderServiceFacilitySetId = tripHeader.TripHeaderServiceFacilitySetId
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// The only helper that changes target database state around the insert: the trip time
		/// index is disabled for the whole bulk load and re-enabled in the finally block.
		/// </summary>
		protected void CopyTripTimes(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			// TripTime
			_tripTimeService.DisableTripTimeIndex(_databaseConnectionString);

			// The disable call sits before the try, so if it throws, EnableTripTimeIndex is never
			// called for it.
			try
			{
				var dataTable = BulkCopyService.CreateTable("dbo.TripTime");

				var tripTimes = fromContext.TripTimes.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
				BulkCopyService.NumberOfRecords = tripTimes.Count();

				foreach (var tripTime in tripTimes.WithCancellation(_cancellationToken))
				{
					// Adds an explicit token check for every trip time. Its
					// OperationCanceledException passes through the finally block and reaches
					// Copy, which marks the network Cancelled.
					_cancellationToken.ThrowIfCancellationRequested();

					// TracTripTime is the alias declared at the top of the file for the TripTime
					// entity type.
					dataTable.Rows.Add(new TracTripTime
					{
						PTNetworkId = newPTNetworkId,
						TripTimeId = tripTime.TripTimeId,
						StopId = tripTime.StopId,
						TripHeaderId = tripTime.TripHeaderId,
						DepartureTime = tripTime.DepartureTime,
						ArrivalTime = tripTime.ArrivalTime,
						StopAccessibilityId = tripTime.StopAccessibilityId
					}.AsDataRow(dataTable, _cancellationToken));

					// Chunks of trip times are sent while the index is disabled, and the remainder
					// below is sent before the finally block runs.
					if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
					{
						CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
					}
				}

				if (dataTable.Rows.Count > 0)
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}
			finally
			{
				// Re-enabled after the final partial chunk has been sent, so the index covers
				// every inserted trip time. Also re-enabled when the copy stops early.
				_tripTimeService.EnableTripTimeIndex(_databaseConnectionString);
			}

			// Reached only when the copy ends without an exception; a cancel skips this clear.
			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// File summaries keep FileSummaryId, which the passes and user tickets copied next refer
		/// to.
		/// </summary>
		protected void CopyFareFileSummaries(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.FareFileSummary");

			var fareFileSummaries = fromContext.FareFileSummaries.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = fareFileSummaries.Count();

			foreach (var fareFileSummary in fareFileSummaries.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new FareFileSummary
				{
					PTNetworkId = newPTNetworkId,
					FileSummaryId = fareFileSummary.FileSummaryId,
					Filename = fareFileSummary.Filename,
					Description = fareFileSummary.Description,
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Each pass keeps its FileSummaryId and RouteHeaderId, both from tables already copied in
		/// this pass.
		/// </summary>
		protected void CopyFarePasses(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.FarePass");

			var farePasses = fromContext.FarePasses.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = farePasses.Count();

			foreach (var farePass in farePasses.WithCancellation(_cancellationToken))
			{
				// Price and Duration are copied as stored; no fare value is recalculated.
				dataTable.Rows.Add(new FarePass
				{
					PTNetworkId = newPTNetworkId,
					FaresPassId = farePass.FaresPassId,
					FileSummaryId = farePass.FileSummaryId,
					RouteHeaderId = farePass.RouteHeaderId,
					Name = farePass.Name,
					Price = farePass.Price,
					SalesOfferPackage = farePass.SalesOfferPackage,
					UserProfile = farePass.UserProfile,
					Duration = farePass.Duration
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// User tickets keep UserTicketId, which the fare combinations copied next refer to.
		/// </summary>
		protected void CopyFareUserTickets(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.FareUserTicket");

			var fareUserTickets = fromContext.FareUserTickets.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = fareUserTickets.Count();

			foreach (var fareUserTicket in fareUserTickets.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new FareUserTicket
				{
					PTNetworkId = newPTNetworkId,
					UserTicketId = fareUserTicket.UserTicketId,
					RouteHeaderId = fareUserTicket.RouteHeaderId,
					FileSummaryId = fareUserTicket.FileSummaryId,
					Name = fareUserTicket.Name,
					SalesOfferPackage = fareUserTicket.SalesOfferPackage,
					UserProfile = fareUserTicket.UserProfile
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Each combination names a user ticket and a start and end StopId. All of these were
		/// copied earlier with unchanged ids, so the combinations stay valid in the new network.
		/// </summary>
		protected void CopyFareCombinations(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.FareCombination");

			var fareCombinations = fromContext.FareCombinations.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = fareCombinations.Count();

			foreach (var fareCombination in fareCombinations.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new FareCombination
				{
					PTNetworkId = newPTNetworkId,
					FareCombinationId = fareCombination.FareCombinationId,
					UserTicketId = fareCombination.UserTicketId,
					StartStopId = fareCombination.StartStopId,
					EndStopId = fareCombination.EndStopId,
					Price = fareCombination.Price
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Keyed by a plain Id that is copied as is, together with the ServiceId it belongs to.
		/// </summary>
		protected void CopyAccessibilityBookings(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.AccessibilityBooking");

			var accessibilityBookings = fromContext.AccessibilityBookings.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = accessibilityBookings.Count();

			foreach (var accessibilityBooking in accessibilityBookings.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.AccessibilityBooking
				{
					Id  = accessibilityBooking.Id,
					PTNetworkId  = newPTNetworkId,
					WheelchairBookingRequired = accessibilityBooking.WheelchairBookingRequired,
					BookingMethod = accessibilityBooking.BookingMethod,
					BookingUrl = accessibilityBooking.BookingUrl,
					Note = accessibilityBooking.Note,
					TelNationalNumber = accessibilityBooking.TelNationalNumber,
					ServiceId = accessibilityBooking.ServiceId
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// The equipment Id is kept, so services that hold AccessVehicleEquipmentId still point at
		/// the copy within the new network.
		/// </summary>
		protected void CopyAccessVehicleEquipments(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.AccessVehicleEquipment");

			var accessVehicleEquipments = fromContext.AccessVehicleEquipments.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = accessVehicleEquipments.Count();

			foreach (var accessVehicleEquipment in accessVehicleEquipments.WithCancellation(_cancellationToken))
			{
				// Measurements, day flags, times and DayOffset are copied field for field, in the
				// same form as the other equipment and assistance tables below.
				dataTable.Rows.Add(new Data.Entities.AccessVehicleEquipment
				{
					Id = accessVehicleEquipment.Id,
					PTNetworkId = newPTNetworkId,
					LowFloor  = accessVehicleEquipment.LowFloor,
					Hoist  = accessVehicleEquipment.Hoist,
					HoistOperatingRadius  = accessVehicleEquipment.HoistOperatingRadius,
					Ramp  = accessVehicleEquipment.Ramp,
					RampBearingCapacity  = accessVehicleEquipment.RampBearingCapacity,
					NumberOfSteps = accessVehicleEquipment.NumberOfSteps,
					BoardingHeight = accessVehicleEquipment.BoardingHeight,
					GapToPlatform  = accessVehicleEquipment.GapToPlatform,
					WidthOfAccessArea  = accessVehicleEquipment.WidthOfAccessArea,
					HeightOfAccessArea  = accessVehicleEquipment.HeightOfAccessArea,
					AutomaticDoors  = accessVehicleEquipment.AutomaticDoors,
					SuitableFor  = accessVehicleEquipment.SuitableFor,
					AssistanceNeeded  = accessVehicleEquipment.AssistanceNeeded,
					AssistedBoardingLocation  = accessVehicleEquipment.AssistedBoardingLocation,
					GuideDogsAllowed  = accessVehicleEquipment.GuideDogsAllowed,
					Name  = accessVehicleEquipment.Name,
					Monday   = accessVehicleEquipment.Monday,
					Tuesday  = accessVehicleEquipment.Tuesday,
					Wednesday  = accessVehicleEquipment.Wednesday,
					Thursday  = accessVehicleEquipment.Thursday,
					Friday  = accessVehicleEquipment.Friday,
					Saturday = accessVehicleEquipment.Saturday,
					Sunday  = accessVehicleEquipment.Sunday,
					StartTime = accessVehicleEquipment.StartTime,
					EndTime  = accessVehicleEquipment.EndTime,
					DayOffset  = accessVehicleEquipment.DayOffset
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Ids are kept, matching the ServiceAssistanceServiceId values copied earlier onto
		/// services.
		/// </summary>
		protected void CopyServiceAssistanceServices(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.ServiceAssistanceService");

			var serviceAssistanceServices = fromContext.ServiceAssistanceServices.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = serviceAssistanceServices.Count();

			foreach (var serviceAssistanceService in serviceAssistanceServices.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.ServiceAssistanceService
				{
					ServiceAssistanceServiceId  = serviceAssistanceService.ServiceAssistanceServiceId,
					PTNetworkId  = newPTNetworkId,
					ServiceId = serviceAssistanceService.ServiceId,
					AssistanceServiceType  = serviceAssistanceService.AssistanceServiceType,
					AssistanceAvailability = serviceAssistanceService.AssistanceAvailability,
					AccessibilityTrainedStaff  = serviceAssistanceService.AccessibilityTrainedStaff,
					Name  = serviceAssistanceService.Name,
					Staffing  = serviceAssistanceService.Staffing,
					AccessibilityTools  = serviceAssistanceService.AccessibilityTools,
					Languages  = serviceAssistanceService.Languages,
					EmergencyServices  = serviceAssistanceService.EmergencyServices,
					Monday  = serviceAssistanceService.Monday,
					Tuesday  = serviceAssistanceService.Tuesday,
					Wednesday  = serviceAssistanceService.Wednesday,
					Thursday  = serviceAssistanceService.Thursday,
					Friday  = serviceAssistanceService.Friday,
					Saturday = serviceAssistanceService.Saturday,
					Sunday  = serviceAssistanceService.Sunday,
					StartTime = serviceAssistanceService.StartTime,
					EndTime  = serviceAssistanceService.EndTime,
					DayOffset  = serviceAssistanceService.DayOffset
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Ids are kept, matching the ServiceServiceFacilitySetId values stored on the copied
		/// services. Each facility list is passed through as stored.
		/// </summary>
		protected void CopyServiceServiceFacilitySets(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.ServiceServiceFacilitySet");

			var serviceServiceFacilitySets = fromContext.ServiceServiceFacilitySets.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = serviceServiceFacilitySets.Count();

			foreach (var serviceServiceFacilitySet in serviceServiceFacilitySets.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.ServiceServiceFacilitySet
				{
					ServiceServiceFacilitySetId  = serviceServiceFacilitySet.ServiceServiceFacilitySetId,
					PTNetworkId  = newPTNetworkId,
					ServiceId = serviceServiceFacilitySet.ServiceId,
					CateringFacilityList  = serviceServiceFacilitySet.CateringFacilityList,
					FareClasses  = serviceServiceFacilitySet.FareClasses,
					NuisanceFacilityList  = serviceServiceFacilitySet.NuisanceFacilityList,
					PassengerCommsFacilityList  = serviceServiceFacilitySet.PassengerCommsFacilityList,
					SanitaryFacilityList  = serviceServiceFacilitySet.SanitaryFacilityList,
					AccommodationFacilityList  = serviceServiceFacilitySet.AccommodationFacilityList,
					LuggageCarriageFacilityList  = serviceServiceFacilitySet.LuggageCarriageFacilityList,
					ReservationFacilityList = serviceServiceFacilitySet.ReservationFacilityList
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// The Id is kept, so StopAccessibilityId on the trip times already copied still resolves
		/// in the new network.
		/// </summary>
		protected void CopyStopAccessibilities(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.StopAccessibility");

			var stopAccessibilities = fromContext.StopAccessibilities.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = stopAccessibilities.Count();

			foreach (var stopAccessibility in stopAccessibilities.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.StopAccessibility
				{
					Id = stopAccessibility.Id,
					PTNetworkId = newPTNetworkId,
					MobilityImpairedAccess = stopAccessibility.MobilityImpairedAccess,
					ServicesAtStopAreNormallyAccessible  = stopAccessibility.ServicesAtStopAreNormallyAccessible,
					Note  = stopAccessibility.Note,
					WheelchairAccess = stopAccessibility.WheelchairAccess,
					StepFreeAccess  = stopAccessibility.StepFreeAccess,
					EscalatorFreeAccess  = stopAccessibility.EscalatorFreeAccess,
					LiftFreeAccess  = stopAccessibility.LiftFreeAccess,
					AudibleSignalsAvailable  = stopAccessibility.AudibleSignalsAvailable,
					VisualSignsAvailable  = stopAccessibility.VisualSignsAvailable,
					AssistanceAvailability  = stopAccessibility.AssistanceAvailability,
					Monday = stopAccessibility.Monday,
					Tuesday  = stopAccessibility.Tuesday,
					Wednesday  = stopAccessibility.Wednesday,
					Thursday  = stopAccessibility.Thursday,
					Friday  = stopAccessibility.Friday,
					Saturday = stopAccessibility.Saturday,
					Sunday  = stopAccessibility.Sunday,
					StartTime = stopAccessibility.StartTime,
					EndTime = stopAccessibility.EndTime,
					DayOffset  = stopAccessibility.DayOffset,
					OperatorRef  = stopAccessibility.OperatorRef,
					InfoUrl  = stopAccessibility.InfoUrl
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Ids are kept, matching TripHeaderAssistanceServiceId on the trip headers copied earlier;
		/// each row also keeps its own TripHeaderId.
		/// </summary>
		protected void CopyTripHeaderAssistanceServices(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.TripHeaderAssistanceService");

			var tripHeaderAssistanceServices = fromContext.TripHeaderAssistanceServices.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = tripHeaderAssistanceServices.Count();

			foreach (var tripHeaderAssistanceService in tripHeaderAssistanceServices.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.TripHeaderAssistanceService
				{
					TripHeaderAssistanceServiceId  = tripHeaderAssistanceService.TripHeaderAssistanceServiceId,
					PTNetworkId  = newPTNetworkId,
					TripHeaderId  = tripHeaderAssistanceService.TripHeaderId,
					AssistanceServiceType  = tripHeaderAssistanceService.AssistanceServiceType,
					AssistanceAvailability  = tripHeaderAssistanceService.AssistanceAvailability,
					AccessibilityTrainedStaff  = tripHeaderAssistanceService.AccessibilityTrainedStaff,
					Name  = tripHeaderAssistanceService.Name,
					Staffing  = tripHeaderAssistanceService.Staffing,
					AccessibilityTools  = tripHeaderAssistanceService.AccessibilityTools,
					Languages  = tripHeaderAssistanceService.Languages,
					EmergencyServices  = tripHeaderAssistanceService.EmergencyServices,
					Monday  = tripHeaderAssistanceService.Monday,
					Tuesday  = tripHeaderAssistanceService.Tuesday,
					Wednesday  = tripHeaderAssistanceService.Wednesday,
					Thursday  = tripHeaderAssistanceService.Thursday,
					Friday  = tripHeaderAssistanceService.Friday,
					Saturday = tripHeaderAssistanceService.Saturday,
					Sunday  = tripHeaderAssistanceService.Sunday,
					StartTime = tripHeaderAssistanceService.StartTime,
					EndTime  = tripHeaderAssistanceService.EndTime,
					DayOffset  = tripHeaderAssistanceService.DayOffset
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Ids are kept, matching TripHeaderServiceFacilitySetId on the copied trip headers.
		/// </summary>
		protected void CopyTripHeaderServiceFacilitySets(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.TripHeaderServiceFacilitySet");

			var tripHeaderServiceFacilitySets = fromContext.TripHeaderServiceFacilitySets.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = tripHeaderServiceFacilitySets.Count();

			foreach (var tripHeaderServiceFacilitySet in tripHeaderServiceFacilitySets.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.TripHeaderServiceFacilitySet
				{
					TripHeaderServiceFacilitySetId  = tripHeaderServiceFacilitySet.TripHeaderServiceFacilitySetId,
					PTNetworkId  = newPTNetworkId,
					TripHeaderId  = tripHeaderServiceFacilitySet.TripHeaderId,
					CateringFacilityList  = tripHeaderServiceFacilitySet.CateringFacilityList,
					FareClasses  = tripHeaderServiceFacilitySet.FareClasses,
					NuisanceFacilityList  = tripHeaderServiceFacilitySet.NuisanceFacilityList,
					PassengerCommsFacilityList  = tripHeaderServiceFacilitySet.PassengerCommsFacilityList,
					SanitaryFacilityList  = tripHeaderServiceFacilitySet.SanitaryFacilityList,
					AccommodationFacilityList  = tripHeaderServiceFacilitySet.AccommodationFacilityList,
					LuggageCarriageFacilityList  = tripHeaderServiceFacilitySet.LuggageCarriageFacilityList,
					ReservationFacilityList = tripHeaderServiceFacilitySet.ReservationFacilityList
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// The Id is kept, matching VehiclePassengerInfoEquipmentId on the copied services.
		/// </summary>
		protected void CopyVehiclePassengerInfoEquipments(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.VehiclePassengerInfoEquipment");

			var vehiclePassengerInfoEquipments = fromContext.VehiclePassengerInfoEquipments.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = vehiclePassengerInfoEquipments.Count();

			foreach (var vehiclePassengerInfoEquipment in vehiclePassengerInfoEquipments.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.VehiclePassengerInfoEquipment
				{
					Id  = vehiclePassengerInfoEquipment.Id,
					PTNetworkId = newPTNetworkId,
					PassengerInfo  = vehiclePassengerInfoEquipment.PassengerInfo,
					AccessibilityInfo  = vehiclePassengerInfoEquipment.AccessibilityInfo,
					Name  = vehiclePassengerInfoEquipment.Name,
					Monday   = vehiclePassengerInfoEquipment.Monday,
					Tuesday  = vehiclePassengerInfoEquipment.Tuesday,
					Wednesday  = vehiclePassengerInfoEquipment.Wednesday,
					Thursday  = vehiclePassengerInfoEquipment.Thursday,
					Friday  = vehiclePassengerInfoEquipment.Friday,
					Saturday = vehiclePassengerInfoEquipment.Saturday,
					Sunday  = vehiclePassengerInfoEquipment.Sunday,
					StartTime = vehiclePassengerInfoEquipment.StartTime,
					EndTime  = vehiclePassengerInfoEquipment.EndTime,
					DayOffset  = vehiclePassengerInfoEquipment.DayOffset
				}.AsDataRow(dataTable, _cancellationToken));

				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			BulkCopyService.ClearNotifications();
		}

		/// <summary>
		/// Last table in the sequence. The Id is kept, matching WheelchairVehicleEquipmentId on the
		/// copied services.
		/// </summary>
		protected void CopyWheelchairVehicleEquipments(ITRACCDbContext fromContext, int ptNetworkId, int newPTNetworkId)
		{
			var dataTable = BulkCopyService.CreateTable("dbo.WheelchairVehicleEquipment");

			var wheelchairVehicleEquipments = fromContext.WheelchairVehicleEquipments.Where(x => x.PTNetworkId == ptNetworkId).AsNoTracking();
			BulkCopyService.NumberOfRecords = wheelchairVehicleEquipments.Count();

			foreach (var wheelchairVehicleEquipment in wheelchairVehicleEquipments.WithCancellation(_cancellationToken))
			{
				dataTable.Rows.Add(new Data.Entities.WheelchairVehicleEquipment
				{
					PTNetworkId = newPTNetworkId,
					Id = wheelchairVehicleEquipment.Id,
					SuitableFor = wheelchairVehicleEquipment.SuitableFor,
					BookingNumber = wheelchairVehicleEquipment.BookingNumber,
					Name = wheelchairVehicleEquipment.Name,
					NumberOfWheelChairAreas = wheelchairVehicleEquipment.NumberOfWheelChairAreas,
					WidthOfAccessArea = wheelchairVehicleEquipment.WidthOfAccessArea,
					HeightOfAccessArea = wheelchairVehicleEquipment.HeightOfAccessArea,
					WheelchairTurningCircle = wheelchairVehicleEquipment.WheelchairTurningCircle,
					BookingRequired = wheelchairVehicleEquipment.BookingRequired,
					Monday = wheelchairVehicleEquipment.Monday,
					Tuesday = wheelchairVehicleEquipment.Tuesday,
					Wednesday = wheelchairVehicleEquipment.Wednesday,
					Thursday = wheelchairVehicleEquipment.Thursday,
					Friday = wheelchairVehicleEquipment.Friday,
					Saturday = wheelchairVehicleEquipment.Saturday,
					Sunday = wheelchairVehicleEquipment.Sunday,
					StartTime = wheelchairVehicleEquipment.StartTime,
					EndTime = wheelchairVehicleEquipment.EndTime,
					DayOffset = wheelchairVehicleEquipment.DayOffset
				}.AsDataRow(dataTable, _cancellationToken));

				// As in every helper, a full table is sent as soon as it reaches the chunk size,
				// so memory use is bounded by one chunk.
				if (dataTable.Rows.Count == SettingsService.GetBulkCopyChunkSize())
				{
					CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
				}
			}

			if (dataTable.Rows.Count > 0)
			{
				CopyData(dataTable, _databaseConnectionString, _busyMessage, _cancellationToken);
			}

			// Once this clear returns, Copy marks the network Complete and saves it.
			BulkCopyService.ClearNotifications();
		}

		#endregion
	}
}
