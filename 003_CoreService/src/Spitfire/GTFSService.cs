/*
 * Converts between stored public-transport networks and GTFS feeds in both directions. Export
 * loads a network with its child objects, reprojects stop coordinates in place to projection 4326,
 * and picks a converter by the requested fare version. When fares are written, it first stamps the
 * currency on the tickets and passes, then writes the feed through the zip service. Import reads a
 * feed from a path, converts it for a date window using a route-type to vehicle-type map, and
 * wraps the result with the given projections. Cancellation is checked between stages.
 */
using AutoMapper;
using Basemap.IO.Contract.CIF.Lite;
using Basemap.IO.Contract.Interfaces.Zip;
using Basemap.IO.Core;
using Basemap.IO.Core.Extensions;
using Basemap.IO.Core.Helper.GTFSToPTNetwork;
using Basemap.IO.Core.Helper.PTNetworkToGTFS;
using Basemap.IO.Core.Helper.PTNetworkToGTFS.Contracts;
using Core.Contract.Extensions;
using Core.Contract.Interfaces.Spitfire;
using Core.Contract.Params;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Service.Exceptions;
using Core.Service.Helpers;
using GTFS;
using GTFS.Entities.Enumerations;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Threading;
using Basemap.IO.Contract.Model.Fare;
using Point = PointMap.Geometry.BasemapPoint;

namespace Core.Service.Spitfire
{
	public class GTFSService : BaseService, IGTFSService
	{
		private readonly IPTNetworkService _ptNetworkService;
		private readonly IGTFSFareV1Writer _gtfsFareV1Writer;
		private readonly IGTFSFareV2Writer _gtfsFareV2Writer;
		private readonly IZipService _zipService;

		public GTFSService(
			IPTNetworkService ptNetworkService,
			IGTFSFareV1Writer gtfsFareV1Writer,
			IGTFSFareV2Writer gtfsFareV2Writer,
			IZipService zipService)
		{
			_ptNetworkService = ptNetworkService;
			_gtfsFareV1Writer = gtfsFareV1Writer;
			_gtfsFareV2Writer = gtfsFareV2Writer;
			_zipService = zipService;
		}

		/// <summary>
		/// Overwrites the currency on every user ticket and pass of every route header with one
		/// code. It changes the loaded network itself, so it has to run before Convert for the fare
		/// writer to see the new value.
		/// </summary>
		private void ApplyCurrency(PTNetwork ptNetwork, string currency)
		{
			foreach (var ticket in ptNetwork.RouteHeaders.SelectMany(r => r.UserTickets))
			{
				ticket.CurrencyType = currency;
			}

			foreach (var pass in ptNetwork.RouteHeaders.SelectMany(r => r.Passes))
			{
				pass.CurrencyType = currency;
			}
		}

		public void Export(GTFSExportArgs gtfsExportArgs, CancellationToken cancellationToken = default)
		{
			var ptNetwork = _ptNetworkService.GetSpitfirePTNetworkWithChildObjects(gtfsExportArgs.PtNetworkId);
			var points = ptNetwork.Stops.Project(
				new ProjectionArgs(gtfsExportArgs.InternalProjection, 4326)).ToList();
			// Projected points are paired with stops by index, so Project must return them in the
			// same order as Stops.
			for (var i = 0; i < points.Count; i++)
			{
				cancellationToken.ThrowIfCancellationRequested();

				var point = ptNetwork.Stops[i];
				var projectedPoint = points[i];
				point.XCoord = projectedPoint.XCoord;
				point.YCoord = projectedPoint.YCoord;
			}

			// Keyed by vehicle type; a repeated vehicle type makes ToDictionary throw, and a null
			// VehicleType or RouteType makes Value throw.
			var vehicleTypeMapper = gtfsExportArgs.VehicleTypeMapper.ToDictionary(v => v.VehicleType.Value, v => v.RouteType.Value);
			GTFSFeed feed = null;
			switch (gtfsExportArgs.GTFSFareType)
			{
				case GTFSFareTypeEnum.Version01:
					var v1Converter = new PtNetworkToGTFSConverter(ptNetwork, _gtfsFareV1Writer, vehicleTypeMapper);
					ApplyCurrency(ptNetwork, gtfsExportArgs.Currency.IsoCode);
					feed = v1Converter.Convert(cancellationToken);
					break;
				case GTFSFareTypeEnum.Version02:
					var v2Converter = new PtNetworkToGTFSConverter(ptNetwork, _gtfsFareV2Writer, vehicleTypeMapper);
					ApplyCurrency(ptNetwork, gtfsExportArgs.Currency.IsoCode);
					feed = v2Converter.Convert(cancellationToken);
					break;
				// With no fare version, the converter gets no fare writer and no currency is
				// applied. Any other enum value leaves feed null, so nothing is written.
				case null:
					feed = new PtNetworkToGTFSConverter(ptNetwork, vehicleTypeMapper).Convert(cancellationToken);
					break;
			}
			if (feed is not null)
				new GTFSWriter().Write(feed, gtfsExportArgs.Path, _zipService);
		}

		public SpitfirePTNetwork Import(PTNetworkAddingArgs ptNetworkAddingArgs, string gtfsPath,
			CancellationToken cancellationToken = default)
		{
			var reader = new GTFSReader<GTFSFeed>();
			cancellationToken.ThrowIfCancellationRequested();
			var feed = reader.Read(gtfsPath, cancellationToken: cancellationToken);
			cancellationToken.ThrowIfCancellationRequested();
			// The reverse of the export map, keyed by route type, so a repeated route type throws
			// here.
			var vehicleMapper = ptNetworkAddingArgs.GTFSVehicleTypeMapper.ToDictionary(v => v.RouteType.Value, v => v.VehicleType.Value);
			var ptNetwork = new Converter(feed, vehicleMapper).Convert(
				ptNetworkAddingArgs.StartDate, 
				ptNetworkAddingArgs.EndDate, 
				cancellationToken);
			cancellationToken.ThrowIfCancellationRequested();
			// Set after conversion, so these replace any name or description taken from the feed.
			ptNetwork.Name = ptNetworkAddingArgs.Name;
			ptNetwork.Description = ptNetworkAddingArgs.Description;
			return new SpitfirePTNetwork(ptNetwork, ptNetworkAddingArgs.InternalProjection, ptNetworkAddingArgs.ExternalProjection);
		}
	}
}
