/*
 * Registers, in AutoMapper's static global configuration, the type maps that convert between the
 * data-layer entities, the contract and model objects, and the Basemap.IO CIF Lite and fare types.
 * Init is the entry point: it first runs BasemapIOFareToEntityFare, then registers most maps
 * itself, and ends with MapCalculationOption. Most maps match members by name, with explicit rules
 * only where names or types differ, such as string Ids parsed to integers, "1" weekday flags
 * turned into booleans, and header keys renamed. Header maps leave their child collections and
 * geometry Location members out, so callers fill those in separately. Because the maps live in
 * shared static state, Init has to have run before any Mapper.Map call that relies on them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AutoMapper;
using Basemap.IO.Contract.GMLRoad;
using Core.Contract;
using static Core.Contract.Converters.AutoMapperConverters;
using Core.Contract.Exceptions;
using Core.Contract.Extensions;
using Core.Contract.MassEditingTimetable;
using Core.Contract.Spitfire;
using Core.Contract.Spitfire.Args;
using Core.Contract.Spitfire.DataTransferObjects;
using Core.Contract.Spitfire.Demographic;
using Core.Contract.Spitfire.Fares;
using Core.Contract.Spitfire.Sources;
using Microsoft.SqlServer.Types;
using GARLELIO.Services.Data.Entities;
using GARLELIO.Services.Data.Entities.Views;
using Spitfire.Contract;

namespace GARLELIO.Services.Mapping
{
    /// <summary>
    /// A static holder with no state of its own; everything it configures goes into AutoMapper's
    /// static Mapper, so the registered maps are visible to every Mapper.Map call in the process.
    /// </summary>
    public static class AutoMapperInit
    {
        /// <summary>
        /// Registers maps in a fixed order: fare maps first, then the entity, contract and CIF Lite
        /// maps, then the calculation option maps. ResultHeader and ResultHeaderContract are
        /// configured both in BasemapIOFareToEntityFare and further down in this method, so a
        /// change to how those two types relate has to be checked against each registration.
        /// </summary>
        public static void Init()
        {
            // Registers the fare ticket, combination and pass maps, plus a ResultHeader pair that
            // carries the extent buffer rules.
            BasemapIOFareToEntityFare();

            // The fare pass entity and model are mapped both ways, so an edited model can be
            // mapped back onto a FarePass entity.
            Mapper.CreateMap<FarePass, FarePassModel>().IgnoreAllNonExisting();
            Mapper.CreateMap<FarePassModel, FarePass>().IgnoreAllNonExisting();

            // User tickets are mapped both ways between the FareUserTicket entity and
            // UserTicketModel, matched by member name.
            Mapper.CreateMap<FareUserTicket, UserTicketModel>().IgnoreAllNonExisting();
            Mapper.CreateMap<UserTicketModel, FareUserTicket>().IgnoreAllNonExisting();

            // Route stops become fare stop models in one direction only; no map from FareStopModel
            // back is registered in this method.
            Mapper.CreateMap<RouteStopContract, FareStopModel>().IgnoreAllNonExisting();

            Mapper.CreateMap<FareUserTicket, UserTicketModel>().IgnoreAllNonExisting();
            Mapper.CreateMap<UserTicketModel, FareUserTicket>().IgnoreAllNonExisting();

            Mapper.CreateMap<RouteStopContract, FareStopModel>().IgnoreAllNonExisting();

            // Each accessibility and facility entity gets a map to its contract and one back,
            // pairing each entity with the type of the same name ending in Contract.
            Mapper.CreateMap<ServiceAssistanceService, ServiceAssistanceServiceContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<ServiceAssistanceServiceContract, ServiceAssistanceService>().IgnoreAllNonExisting();

            Mapper.CreateMap<TripHeaderAssistanceService, TripHeaderAssistanceServiceContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<TripHeaderAssistanceServiceContract, TripHeaderAssistanceService>().IgnoreAllNonExisting();

            Mapper.CreateMap<ServiceServiceFacilitySet, ServiceServiceFacilitySetContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<ServiceServiceFacilitySetContract, ServiceServiceFacilitySet>().IgnoreAllNonExisting();

            Mapper.CreateMap<TripHeaderServiceFacilitySet, TripHeaderServiceFacilitySetContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<TripHeaderServiceFacilitySetContract, TripHeaderServiceFacilitySet>().IgnoreAllNonExisting();

            Mapper.CreateMap<AccessVehicleEquipment, AccessVehicleEquipmentContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<AccessVehicleEquipmentContract, AccessVehicleEquipment>().IgnoreAllNonExisting();

            Mapper.CreateMap<VehiclePassengerInfoEquipment, VehiclePassengerInfoEquipmentContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<VehiclePassengerInfoEquipmentContract, VehiclePassengerInfoEquipment>().IgnoreAllNonExisting();

            Mapper.CreateMap<WheelchairVehicleEquipment, WheelchairVehicleEquipmentContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<WheelchairVehicleEquipmentContract, WheelchairVehicleEquipment>().IgnoreAllNonExisting();

            Mapper.CreateMap<StopAccessibility, StopAccessibilityContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<StopAccessibilityContract, StopAccessibility>().IgnoreAllNonExisting();

            Mapper.CreateMap<AccessibilityBooking, AccessibilityBookingContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<AccessibilityBookingContract, AccessibilityBooking>().IgnoreAllNonExisting();

            // The operator booking nests its phone number under ContactTelephoneNumber; this rule
            // flattens ContactTelephoneNumber.TelNationalNumber onto the entity's own
            // TelNationalNumber. The map back, registered next, has no such rule.
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.OperatorAccessibilityBooking, AccessibilityBooking>()
                .IgnoreAllNonExisting()
                .ForMember(dest => dest.TelNationalNumber,
                    opt => opt.MapFrom(src => src.ContactTelephoneNumber.TelNationalNumber));
            Mapper.CreateMap<AccessibilityBooking, Basemap.IO.Contract.CIF.Lite.OperatorAccessibilityBooking>().IgnoreAllNonExisting();

            // CIF Lite assistance services carry their Id as a string, which int.Parse turns into
            // the entity key: "12" becomes 12. A null, empty or non-numeric Id makes int.Parse
            // throw, so the mapping fails. ReverseMap adds the entity-to-CIF direction on the same
            // registration.
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.AssistanceService, ServiceAssistanceService>()
                .IgnoreAllNonExisting()
                .ForMember(dest => dest.ServiceAssistanceServiceId,
                    opt => opt.MapFrom(src => int.Parse(src.Id)))
                .ReverseMap()
                .IgnoreAllNonExisting();

            // Same string-to-int parse as the map above, writing the key of the trip-level
            // assistance entity instead of the service-level one.
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.AssistanceService, TripHeaderAssistanceService>()
                .IgnoreAllNonExisting()
                .ForMember(dest => dest.TripHeaderAssistanceServiceId,
                    opt => opt.MapFrom(src => int.Parse(src.Id)))
                .ReverseMap()
                .IgnoreAllNonExisting();

            // Facility sets follow the same pattern, once for the service-level entity and, in the
            // next map, once for the trip-level one, each parsing the string Id with int.Parse.
            Mapper.CreateMap<Basemap.IO.Contract.ServiceFacilitySet, ServiceServiceFacilitySet>()
               .IgnoreAllNonExisting()
               .ForMember(dest => dest.ServiceServiceFacilitySetId,
                   opt => opt.MapFrom(src => int.Parse(src.Id)))
               .ReverseMap()
               .IgnoreAllNonExisting();

            Mapper.CreateMap<Basemap.IO.Contract.ServiceFacilitySet, TripHeaderServiceFacilitySet>()
               .IgnoreAllNonExisting()
               .ForMember(dest => dest.TripHeaderServiceFacilitySetId,
                   opt => opt.MapFrom(src => int.Parse(src.Id)))
               .ReverseMap()
               .IgnoreAllNonExisting();

            // Vehicle equipment and stop accessibility from CIF Lite need no member rules; these
            // maps rely on matching names in both directions through ReverseMap.
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.AccessVehicleEquipment, AccessVehicleEquipment>()
                .IgnoreAllNonExisting()
                .ReverseMap()
                .IgnoreAllNonExisting();

            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.VehiclePassengerInfoEquipment, VehiclePassengerInfoEquipment>()
                .IgnoreAllNonExisting()
                .ReverseMap()
                .IgnoreAllNonExisting();

            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.WheelchairVehicleEquipment, WheelchairVehicleEquipment>()
                .IgnoreAllNonExisting()
                .ReverseMap()
                .IgnoreAllNonExisting();

            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.StopAccessibility, StopAccessibility>()
               .IgnoreAllNonExisting()
               .ReverseMap()
               .IgnoreAllNonExisting();

            // Road network maps: adding args and projections are mapped by name, and a
            // RoadNetworkFeatureRestrictionContract becomes a LinkRestriction.
            Mapper.CreateMap<RoadNetworkAddingArgs, ITNRoadNetworkAddingArgs>().IgnoreAllNonExisting();
            Mapper.CreateMap<ProjectionContract, ProjectionContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<RoadNetworkFeatureRestrictionContract, LinkRestriction>().IgnoreAllNonExisting();
            // Contract features carry their restrictions as RoadNetworkFeatureRestrictions and
            // basemap features as Restrictions; each element goes through the
            // contract-to-LinkRestriction map registered just above.
            Mapper.CreateMap<RoadNetworkFeatureContract, BasemapFeature>()
                  .ForMember(d => d.Restrictions,
                             o => o.MapFrom(or => or.RoadNetworkFeatureRestrictions))
                  .IgnoreAllNonExisting();

            // The converter applies wherever a string source member meets a SqlGeometry
            // destination member, with GeomtryTypeConverter doing the conversion.
            Mapper.CreateMap<string, SqlGeometry>().ConvertUsing<GeomtryTypeConverter>();
            Mapper.CreateMap<RoadNetworkFeatureWithStringLocation, RoadNetworkFeatureContract>().IgnoreAllNonExisting();

            // Census rows map to area contracts by name; the map back, further down, ignores
            // Location.
            Mapper.CreateMap<Census, CensusAreaContract>().IgnoreAllNonExisting();

            // Stops map to contracts by name; the map from StopContract back to Stop, further
            // down, ignores Location.
            Mapper.CreateMap<Stop, StopContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<Service, ServiceContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<ServiceContract, Service>().IgnoreAllNonExisting();

            // DRT services are mapped both ways between entity and contract by member name.
            Mapper.CreateMap<DRTService, DRTServiceContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<DRTServiceContract, DRTService>().IgnoreAllNonExisting();

            // This self-map lets one DRTRouteContract be mapped onto another instance of the same
            // type with Mapper.Map.
            Mapper.CreateMap<DRTRouteContract, DRTRouteContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<DRTRoute, DRTRouteContract>().IgnoreAllNonExisting();
            // PickupAreaLocation and DropOffPointLocation are skipped when a contract is mapped
            // onto the entity, so those members are left untouched by this map and have to be set
            // separately.
            Mapper.CreateMap<DRTRouteContract, DRTRoute>()
                 .ForMember(x => x.PickupAreaLocation, z => z.Ignore())
                .ForMember(x => x.DropOffPointLocation, z => z.Ignore())
                .IgnoreAllNonExisting();
            // Self-map for road speeds, letting one DRTRouteRoadSpeed be mapped onto another.
            Mapper.CreateMap<DRTRouteRoadSpeed, DRTRouteRoadSpeed>().IgnoreAllNonExisting();
            
            // Renames the road speed members for CIF Lite export: CarSpeed to Speed,
            // ReverseCarSpeed to ReverseSpeed, and RoadTypeCode to Code.
            Mapper.CreateMap<DRTRouteRoadSpeed, Basemap.IO.Contract.CIF.Lite.RoadSpeed>()
                .ForMember(d => d.Speed, opt => opt.MapFrom(src => src.CarSpeed))
                .ForMember(d => d.ReverseSpeed, opt => opt.MapFrom(src => src.ReverseCarSpeed))
                .ForMember(d => d.Code, opt => opt.MapFrom(src => src.RoadTypeCode))
                .IgnoreAllNonExisting();
            // DRTRouteRoadSpeeds fills RoadSpeeds, each element going through the road speed map
            // just above.
            Mapper.CreateMap<DRTRoute, Basemap.IO.Contract.CIF.Lite.DRTRoute>()
               .ForMember(d => d.RoadSpeeds, opt => opt.MapFrom(src => src.DRTRouteRoadSpeeds))
               .IgnoreAllNonExisting();

            // Model times are TimeSpans while entity times go through an integer form;
            // TripTimeModel.GetIntFromTimeSpan and GetTimeSpanFromInt convert arrival and
            // departure in each direction, so both maps must keep using the matching pair of
            // helpers.
            Mapper.CreateMap<TripTimeModel, TripTime>()
                .ForMember(x => x.ArrivalTime, x => x.MapFrom(t => TripTimeModel.GetIntFromTimeSpan(t.ArrivalTime)))
                .ForMember(x => x.DepartureTime, x => x.MapFrom(t => TripTimeModel.GetIntFromTimeSpan(t.DepartureTime)))
                .IgnoreAllNonExisting();
            Mapper.CreateMap<TripTime, TripTimeModel>()
                .ForMember(x => x.ArrivalTime, x => x.MapFrom(t => TripTimeModel.GetTimeSpanFromInt(t.ArrivalTime)))
                 .ForMember(x => x.DepartureTime, x => x.MapFrom(t => TripTimeModel.GetTimeSpanFromInt(t.DepartureTime)))
                .IgnoreAllNonExisting();

            // No explicit rule for the weekday members here, unlike the entity-to-model map that
            // follows.
            Mapper.CreateMap<TripHeaderModel, TripHeader>()
                .IgnoreAllNonExisting();
            // Entity weekday values are compared with the text "1": "1" gives true, while "0", an
            // empty string or null give false, so only the exact value "1" marks a day as running.
            Mapper.CreateMap<TripHeader, TripHeaderModel>()
                .ForMember(x => x.Saturday, x => x.MapFrom(t => t.Saturday == "1"))
                .ForMember(x => x.Sunday, x => x.MapFrom(t => t.Sunday == "1"))
                .ForMember(x => x.Monday, x => x.MapFrom(t => t.Monday == "1"))
                .ForMember(x => x.Thursday, x => x.MapFrom(t => t.Thursday == "1"))
                .ForMember(x => x.Tuesday, x => x.MapFrom(t => t.Tuesday == "1"))
                .ForMember(x => x.Friday, x => x.MapFrom(t => t.Friday == "1"))
                .ForMember(x => x.Wednesday, x => x.MapFrom(t => t.Wednesday == "1"))
                .IgnoreAllNonExisting();

            // Self-map lets one TripHeaderModel be mapped onto another.
            Mapper.CreateMap<TripHeaderModel, TripHeaderModel>().IgnoreAllNonExisting();
            // Route headers map to both contract shapes; RouteHeaderWithServiceContract can also
            // be filled from an existing RouteHeaderContract.
            Mapper.CreateMap<RouteHeader, RouteHeaderContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteHeader, RouteHeaderWithServiceContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteHeaderContract, RouteHeader>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteHeaderContract, RouteHeaderWithServiceContract>().IgnoreAllNonExisting();

            // Location is ignored, so mapping a contract onto a Stop entity leaves its geometry
            // alone; Census, Origin, Destination and RoadNetworkFeature get the same rule below.
            Mapper.CreateMap<StopContract, Stop>()
                .ForMember(x => x.Location, z => z.Ignore())
                .IgnoreAllNonExisting();
            // Service entities map to contracts by name, as in the earlier Service registration.
            Mapper.CreateMap<Service, ServiceContract>().IgnoreAllNonExisting();

            Mapper.CreateMap<CensusAreaContract, Census>()
                .ForMember(x => x.Location, z => z.Ignore())
                .IgnoreAllNonExisting();
            // Road types are mapped to contracts in one direction only.
            Mapper.CreateMap<RoadType, RoadTypeContract>().IgnoreAllNonExisting();

            // Restrictions pass between the entity, the contract, a properties model and
            // LinkRestriction; the properties model map has no IgnoreAllNonExisting call.
            Mapper.CreateMap<RoadNetworkFeatureRestriction, RoadNetworkFeatureRestrictionContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<RoadNetworkFeatureRestrictionContract, RoadNetworkFeatureRestrictionPropertiesModel>();
            Mapper.CreateMap<RoadNetworkFeatureRestrictionContract, RoadNetworkFeatureRestriction>().IgnoreAllNonExisting();
            Mapper.CreateMap<LinkRestriction, RoadNetworkFeatureRestrictionContract>().IgnoreAllNonExisting();
            // Feature geometry is excluded in both directions, so Location never passes between
            // entity and contract through these maps.
            Mapper.CreateMap<RoadNetworkFeature, RoadNetworkFeatureContract>()
                  .ForMember(x => x.Location, z => z.Ignore())
                  .IgnoreAllNonExisting();
            Mapper.CreateMap<RoadNetworkFeatureContract, RoadNetworkFeature>()
                  .ForMember(x => x.Location, z => z.Ignore())
                  .IgnoreAllNonExisting();

            // Reverse of the basemap feature map above: Restrictions become
            // RoadNetworkFeatureRestrictions, each element through the LinkRestriction-to-contract
            // map.
            Mapper.CreateMap<BasemapFeature, RoadNetworkFeatureContract>()
                  .IgnoreAllNonExisting()
                  .ForMember(destination => destination.RoadNetworkFeatureRestrictions,
                             options => options.MapFrom(source => source.Restrictions))
                  .IgnoreAllNonExisting();

            // Census header contracts map to field names and to and from the CensusHeaders entity.
            Mapper.CreateMap<CensusHeaderContract, CensusFieldNames>().IgnoreAllNonExisting();
            Mapper.CreateMap<CensusHeaders, CensusHeaderContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<CensusHeaderContract, CensusHeaders>().IgnoreAllNonExisting();
            // Explicit list-to-list maps for census header lists, alongside the element maps
            // above.
            Mapper.CreateMap<List<CensusHeaderContract>, List<CensusFieldNames>>().IgnoreAllNonExisting();
            Mapper.CreateMap<List<CensusHeaders>, List<CensusHeaderContract>>().IgnoreAllNonExisting();
            // Origin and census origin contracts are mapped both ways by member name.
            Mapper.CreateMap<OriginContract, CensusOriginContract>().IgnoreAllNonExisting();
            Mapper.CreateMap<CensusOriginContract, OriginContract>().IgnoreAllNonExisting();

            Mapper.CreateMap<Census, CensusAreaContract>().IgnoreAllNonExisting();
            // Flattens the nested owner for the XML DTO: ProjectOwner.OwnerId becomes text through
            // ToString and ProjectOwner.OwnerName is copied across.
            Mapper.CreateMap<SpitfireProject, ProjectXmlDto>()
                  .ForMember(x => x.OwnerId, y => y.MapFrom(z => z.ProjectOwner.OwnerId.ToString()))
                  .ForMember(x => x.OwnerName, y => y.MapFrom(z => z.ProjectOwner.OwnerName))
                  .IgnoreAllNonExisting();
            // Builds a new ProjectOwner on each mapping from the flat OwnerId text, through
            // GetGuid, and OwnerName.
            Mapper.CreateMap<ProjectXmlDto, SpitfireProject>()
                  .ForMember(x => x.ProjectOwner,
                             y => y.MapFrom(z => new ProjectOwner() { OwnerId = z.OwnerId.GetGuid(), OwnerName = z.OwnerName }))
                  .IgnoreAllNonExisting();
            // The same owner flattening and rebuilding as for SpitfireProject, this time for
            // Project.
            Mapper.CreateMap<Project, ProjectXmlDto>()
                  .ForMember(x => x.OwnerId, y => y.MapFrom(z => z.ProjectOwner.OwnerId.ToString()))
                  .ForMember(x => x.OwnerName, y => y.MapFrom(z => z.ProjectOwner.OwnerName))
                  .IgnoreAllNonExisting();
            Mapper.CreateMap<ProjectXmlDto, Project>()
                  .ForMember(x => x.ProjectOwner,
                             y => y.MapFrom(z => new ProjectOwner() { OwnerId = z.OwnerId.GetGuid(), OwnerName = z.OwnerName }))
                  .IgnoreAllNonExisting();

            // Trip headers and trip times are exported to CIF Lite by member name; the trip header
            // pair is registered again below with date substitutes.
            Mapper.CreateMap<TripHeader, Basemap.IO.Contract.CIF.Lite.TripHeader>().IgnoreAllNonExisting();
            Mapper.CreateMap<TripTime, Basemap.IO.Contract.CIF.Lite.TripTime>().IgnoreAllNonExisting();

            // Id is ignored, so a mapped contract does not take the entity's Id.
            Mapper.CreateMap<Destination, DestinationContract>()
                .ForMember(x => x.Id, y => y.Ignore())
                .IgnoreAllNonExisting();

            // As with destinations, the contract's Id is not taken from the Origin entity.
            Mapper.CreateMap<Origin, OriginContract>()
                .ForMember(x => x.Id, y => y.Ignore())
                .IgnoreAllNonExisting();

            // Location is ignored when an origin contract is mapped onto the entity.
            Mapper.CreateMap<OriginContract, Origin>()
                .ForMember(x => x.Location, z => z.Ignore())
                .IgnoreAllNonExisting();

            // ReverseMap also registers SpitfireProject to Project, without an
            // IgnoreAllNonExisting call on that direction.
            Mapper.CreateMap<Project, SpitfireProject>()
                  .IgnoreAllNonExisting()
                  .ReverseMap();
            // Self-map for SpitfireProject, and result report contracts become report items.
            Mapper.CreateMap<SpitfireProject, SpitfireProject>().IgnoreAllNonExisting();
            Mapper.CreateMap<ResultReportContract, ResultReportItem>().IgnoreAllNonExisting();

            // Maps the road network header only: features are ignored and HeaderId becomes
            // RoadNetworkId; the map back, registered next, renames it the other way.
            Mapper.CreateMap<RoadNetworkContract, RoadNetwork>()
                   .ForMember(des => des.RoadNetworkFeatures, opt => opt.Ignore())
                   .ForMember(x => x.RoadNetworkId, z => z.MapFrom(x => x.HeaderId))
                   .IgnoreAllNonExisting();
            Mapper.CreateMap<RoadNetwork, RoadNetworkContract>()
                   .ForMember(des => des.RoadNetworkFeatures, opt => opt.Ignore())
                   .ForMember(x => x.HeaderId, z => z.MapFrom(x => x.RoadNetworkId))
                   .IgnoreAllNonExisting();
            Mapper.CreateMap<string, SqlGeometry>().ConvertUsing<GeomtryTypeConverter>();

            // Destination header: the Destinations and Points collections are ignored and HeaderId
            // is renamed DestinationHeaderId, and back again in the next map.
            Mapper.CreateMap<ODHeader<DestinationContract>, DestinationHeader>()
                .ForMember(des => des.Destinations, opt => opt.Ignore())
                .ForMember(x => x.DestinationHeaderId, z => z.MapFrom(x => x.HeaderId))
                .IgnoreAllNonExisting();
            Mapper.CreateMap<DestinationHeader, ODHeader<DestinationContract>>()
                .ForMember(des => des.Points, opt => opt.Ignore())
                .ForMember(x => x.HeaderId, z => z.MapFrom(x => x.DestinationHeaderId))
                .IgnoreAllNonExisting();

            // Destination geometry is left out when a contract is mapped onto the entity.
            Mapper.CreateMap<DestinationContract, Destination>().ForMember(x => x.Location, z => z.Ignore()).IgnoreAllNonExisting();

            // Origin header follows the destination header pattern: Origins and Points are ignored
            // and HeaderId pairs with OriginHeaderId.
            Mapper.CreateMap<ODHeader<OriginContract>, OriginHeader>()
                .ForMember(des => des.Origins, opt => opt.Ignore())
                .ForMember(x => x.OriginHeaderId, z => z.MapFrom(x => x.HeaderId))
                .IgnoreAllNonExisting();
            Mapper.CreateMap<OriginHeader, ODHeader<OriginContract>>()
                .ForMember(des => des.Points, opt => opt.Ignore())
                .ForMember(x => x.HeaderId, z => z.MapFrom(x => x.OriginHeaderId))
                .IgnoreAllNonExisting();

            // Self-map lets one OriginContract be mapped onto another.
            Mapper.CreateMap<OriginContract, OriginContract>().IgnoreAllNonExisting();

            // Trip headers exported to CIF Lite get null substitutes: a null StartDate becomes
            // DateTime.MinValue and a null EndDate DateTime.MaxValue, so a trip missing either
            // date is exported as open at that end.
            Mapper.CreateMap<TripHeader, Basemap.IO.Contract.CIF.Lite.TripHeader>()
                .ForMember(trip => trip.StartDate, opt => opt.NullSubstitute(DateTime.MinValue))
                .ForMember(trip => trip.EndDate, opt => opt.NullSubstitute(DateTime.MaxValue))
                .IgnoreAllNonExisting();

            // Imports from CIF Lite into entities, one map per network table, by member name; only
            // the stop map ignores Location.
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.Service, Service>().IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.Stop, Stop>()
                .ForMember(x => x.Location, z => z.Ignore())
                .IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.RouteDirection, RouteDirection>().IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.RouteHeader, RouteHeader>().IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.RouteStop, RouteStop>().IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.TripHeader, TripHeader>().IgnoreAllNonExisting();
            Mapper.CreateMap<Basemap.IO.Contract.CIF.Lite.TripTime, TripTime>().IgnoreAllNonExisting();

            // Maps the network header only: all child collections are ignored and HeaderId becomes
            // PTNetworkId, so each table has to be mapped separately with the per-table maps.
            Mapper.CreateMap<SpitfirePTNetwork, PTNetwork>()
                .ForMember(des => des.Services, opt => opt.Ignore())
                .ForMember(des => des.Stops, opt => opt.Ignore())
                .ForMember(des => des.RouteDirections, opt => opt.Ignore())
                .ForMember(des => des.RouteHeaders, opt => opt.Ignore())
                .ForMember(des => des.RouteStops, opt => opt.Ignore())
                .ForMember(des => des.RouteDirections, opt => opt.Ignore())
                .ForMember(des => des.TripHeaders, opt => opt.Ignore())
                .ForMember(des => des.TripTimes, opt => opt.Ignore())
                .ForMember(x => x.PTNetworkId, z => z.MapFrom(x => x.HeaderId))
                .IgnoreAllNonExisting();

            // Service export leaves OperatorAccessibilityBookings unmapped.
            Mapper.CreateMap<Service, Basemap.IO.Contract.CIF.Lite.Service>()
                .IgnoreAllNonExisting()
                .ForMember(des => des.OperatorAccessibilityBookings, opt => opt.Ignore());
            // Stops, route directions, route headers and route stops are exported to CIF Lite by
            // member name.
            Mapper.CreateMap<Stop, Basemap.IO.Contract.CIF.Lite.Stop>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteDirection, Basemap.IO.Contract.CIF.Lite.RouteDirection>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteHeader, Basemap.IO.Contract.CIF.Lite.RouteHeader>().IgnoreAllNonExisting();
            Mapper.CreateMap<RouteStop, Basemap.IO.Contract.CIF.Lite.RouteStop>().IgnoreAllNonExisting();

            // Result header to contract leaves Results out, so only header fields are copied.
            Mapper.CreateMap<ResultHeader, ResultHeaderContract>()
                   .ForMember(des => des.Results, opt => opt.Ignore())
                   .IgnoreAllNonExisting();
            Mapper.CreateMap<Stop, Basemap.IO.Contract.CIF.Lite.Stop>().IgnoreAllNonExisting();

            // Rows of the network summary view map to PTNetworkSummary by member name.
            Mapper.CreateMap<vwPTNetworkSummary, PTNetworkSummary>().IgnoreAllNonExisting();

            // Exports the network header to CIF Lite with every child collection ignored,
            // mirroring the import header map above.
            Mapper.CreateMap<PTNetwork, Basemap.IO.Contract.CIF.Lite.PTNetwork>()
                .ForMember(des => des.Services, opt => opt.Ignore())
                .ForMember(des => des.Stops, opt => opt.Ignore())
                .ForMember(des => des.RouteDirections, opt => opt.Ignore())
                .ForMember(des => des.RouteHeaders, opt => opt.Ignore())
                .ForMember(des => des.RouteStops, opt => opt.Ignore())
                .ForMember(des => des.TripHeaders, opt => opt.Ignore())
                .ForMember(des => des.TripTimes, opt => opt.Ignore())
                .ForMember(des => des.TripTimes, opt => opt.Ignore())
                .IgnoreAllNonExisting();

            // Registers the result header pair again, this time with the HeaderId to
            // ResultHeaderId rename; the extent buffer rules for the same pair are in
            // BasemapIOFareToEntityFare.
            Mapper.CreateMap<ResultHeaderContract, ResultHeader>()
                   .ForMember(des => des.Results, opt => opt.Ignore())
                   .ForMember(x => x.ResultHeaderId, z => z.MapFrom(x => x.HeaderId))
                   .IgnoreAllNonExisting();

            // The map back renames ResultHeaderId to HeaderId, and Results stays unmapped.
            Mapper.CreateMap<ResultHeader, ResultHeaderContract>()
                   .ForMember(des => des.Results, opt => opt.Ignore())
                   .ForMember(x => x.HeaderId, z => z.MapFrom(x => x.ResultHeaderId))
                   .IgnoreAllNonExisting();

            // PTAL result rows are not mapped with the header, and HeaderId becomes
            // PTALResultHeaderId. The per-vehicle VehicleDistanceCatchment and
            // VehicleTimeReliability are stored as text, one "VehicleType number:value" pair per
            // vehicle joined with commas, values in the invariant culture (numbers keep every
            // vehicle type within the 200-character column): Bus 640 and Rail 960 become
            // "1:640,4:960".
            Mapper.CreateMap<PTALResultHeaderContract, PTALResultHeaders>()
                  .ForMember(des => des.PTALResults, opt => opt.Ignore())
                  .ForMember(x => x.PTALResultHeaderId, z => z.MapFrom(x => x.HeaderId))
                  .ForMember(x => x.VehicleDistanceCatchment, z => z.MapFrom(x => string.Join(",", x.VehicleDistanceCatchment.Select(d => (int)d.Key + ":" + d.Value.ToString(CultureInfo.InvariantCulture)))))
                  .ForMember(x => x.VehicleTimeReliability, z => z.MapFrom(x => string.Join(",", x.VehicleTimeReliability.Select(d => (int)d.Key + ":" + d.Value.ToString(CultureInfo.InvariantCulture)))))
                  .IgnoreAllNonExisting();

            // The stored VehicleDistanceCatchment and VehicleTimeReliability text is read back
            // into the contract's per-vehicle dictionaries, the reverse of the map above. The stored begin
            // and end TimeSpans are added to DateTime.Today, so the date part is whatever day the
            // mapping runs. For example, a BeginTime of 07:30 becomes today at 07:30, and a
            // TimeSpan of 24 hours or more rolls into the following day. WorkingPeriodWeekDay
            // holds the enum member's name as text. CalculationMode, Results and OriginHeaderName
            // are left unset here.
            Mapper.CreateMap<PTALResultHeaders, PTALResultHeaderContract>()
                  .ForMember(x => x.HeaderId, z => z.MapFrom(x => x.PTALResultHeaderId))
                  .ForMember(x => x.CalculationMode, z => z.Ignore())
                  .ForMember(x => x.WorkingPeriodArrivalTime, z => z.MapFrom(x => DateTime.Today + x.BeginTime))
                  .ForMember(x => x.WorkingPeriodDepartureTime, z => z.MapFrom(x => DateTime.Today + x.EndTime))
                  .ForMember(x => x.WorkingPeriodWeekDay, z => z.MapFrom(x => x.WorkingDayEnum.ToString()))
                  .ForMember(x => x.VehicleDistanceCatchment, opt => opt.MapFrom(x => x.VehicleDistanceCatchment.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':')).ToDictionary(p => (Basemap.IO.Contract.CIF.Lite.VehicleType)int.Parse(p[0], CultureInfo.InvariantCulture), p => int.Parse(p[1], CultureInfo.InvariantCulture))))
                  .ForMember(x => x.VehicleTimeReliability, opt => opt.MapFrom(x => x.VehicleTimeReliability.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':')).ToDictionary(p => (Basemap.IO.Contract.CIF.Lite.VehicleType)int.Parse(p[0], CultureInfo.InvariantCulture), p => double.Parse(p[1], CultureInfo.InvariantCulture))))
                  .ForMember(x => x.Results, z => z.Ignore())
                  .ForMember(x => x.OriginHeaderName, z => z.Ignore())
                  .IgnoreAllNonExisting();

            // Mass editing timetable view rows map to stop information by member name.
            Mapper.CreateMap<MassEditingTimeTableView, MassEditingTimetableStopInformation>().IgnoreAllNonExisting();
            
            // Calculation option maps are registered last.
            MapCalculationOption();			
        }

        /// <summary>
        /// Registers the entity-to-Basemap.IO fare maps and the ResultHeader pair with its extent
        /// buffer renames; Init calls it before any other registration.
        /// </summary>
        private static void BasemapIOFareToEntityFare()
        {
            // FareCombinationId becomes CombinationId on the Basemap.IO destination combination.
            Mapper.CreateMap<FareCombination, Basemap.IO.Contract.Model.Fare.DestinationCombination>()
                .ForMember(f => f.CombinationId, opt => opt.MapFrom(src => src.FareCombinationId))
                .IgnoreAllNonExisting();
            // FareCombinations fills DestinationCombinations, each element through the combination
            // map above, and UserTicketId becomes FareTicketId; RouteHeader and CurrencyType are
            // not filled by this map.
            Mapper.CreateMap<FareUserTicket, Basemap.IO.Contract.Model.Fare.FareTicket>()
                .ForMember(f => f.DestinationCombinations, opt => opt.MapFrom(src => src.FareCombinations))
                .ForMember(f => f.FareTicketId, opt => opt.MapFrom(src => src.UserTicketId))
                .ForMember(f => f.RouteHeader, opt => opt.Ignore())
                .ForMember(f => f.CurrencyType, opt => opt.Ignore())
                .IgnoreAllNonExisting();
            // Fare passes are exported by member name.
            Mapper.CreateMap<FarePass, Basemap.IO.Contract.Model.Fare.FarePass>().IgnoreAllNonExisting();

            // ApplyExtentBuffer and ExtentBuffer on the contract correspond to
            // ApplyExtentToRoadNetwork and ExtentBufferForRoadNetwork on the entity; Results is
            // not mapped.
            Mapper.CreateMap<ResultHeaderContract, ResultHeader>()
                .ForMember(x => x.ApplyExtentToRoadNetwork,
                           x => x.MapFrom(c => c.ApplyExtentBuffer))
                .ForMember(x => x.ExtentBufferForRoadNetwork,
                    x => x.MapFrom(c => c.ExtentBuffer))
                .ForMember(des => des.Results, opt => opt.Ignore());

            // The map back renames the two extent fields the other way, with Results again left
            // out.
            Mapper.CreateMap<ResultHeader, ResultHeaderContract>()
                .ForMember(x => x.ApplyExtentBuffer,
                           x => x.MapFrom(c => c.ApplyExtentToRoadNetwork))
                .ForMember(x => x.ExtentBuffer,
                    x => x.MapFrom(c => c.ExtentBufferForRoadNetwork))
                .ForMember(des => des.Results, opt => opt.Ignore());
        }


        /// <summary>
        /// Maps each calculation option source onto ResultHeaderContract, so a result header can be
        /// filled from whichever option kind was used.
        /// </summary>
        private static void MapCalculationOption()
        {
            Mapper.CreateMap<ODCalculationOptionSource, ResultHeaderContract>();

            // RaptorCalculationType fills CalculationType; the OD and LA sources map onto
            // ResultHeaderContract by member name only.
            Mapper.CreateMap<RaptorCalculationOptionSource, ResultHeaderContract>()
                .ForMember(f => f.CalculationType, opt => opt.MapFrom(src => src.RaptorCalculationType));

            Mapper.CreateMap<LACalculationOptionSource, ResultHeaderContract>();
        }
    }
}
