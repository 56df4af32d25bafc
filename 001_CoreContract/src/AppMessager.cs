/*
 * Provides one shared MVVM Light messenger for the application, a helper that turns status text
 * into logged busy notifications, and the keys and string tokens used to address messages.
 * SendMessage branches on the text: an empty one releases the busy indicator for its key, and any
 * other text is logged with the sender's location and shown as busy under that key. The two Guid
 * keys are made once per process. The string constants are compile-time tokens that senders and
 * recipients must both reference for their messages to meet.
 */
using System;
using GalaSoft.MvvmLight.Messaging;
using System.Runtime.CompilerServices;
using Core.Common.Logger;
using Core.Themes.Controls.Notification;

namespace Core.Contract
{
    public static class AppMessager
    {
        /// <summary>
        /// A separate instance from Messenger.Default, so registrations made here are invisible to
        /// code using the default messenger and vice versa.
        /// </summary>
        private static readonly Messenger _messenger = new Messenger();
        public static Messenger Messenger => _messenger;

        /// <summary>
        /// The key ties a busy notification to its later release, so the same Guid must be used for
        /// both calls; the caller arguments are filled in at the call site.
        /// </summary>
        public static void SendMessage(Guid key,string message, [CallerMemberName] string callerName = "",
            [CallerFilePath] string callerFilePath = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            // Null or empty text is the signal to clear the busy state for this key, and nothing
            // is logged in that case.
            if (string.IsNullOrEmpty(message))
            {
                NotificationHelper.ReleaseBusy(key);
            }
            else
            {
                // Forwarding the caller details makes the log point at the code that sent the
                // message rather than at this helper.
                AppLogger.LogDbInfo(message, callerName: callerName, callerFilePath: callerFilePath,
                    callerLineNumber: callerLineNumber);
                NotificationHelper.NotifyBusy(key, message);
            }
        }

        /// <summary>
        /// A fresh Guid per process start: stable for the app's lifetime but different on every
        /// run, so it must not be persisted or compared across sessions.
        /// </summary>
        public static Guid RefreshSource { get; } = Guid.NewGuid();
        public static Guid UpdateFeaturesCount { get; } = Guid.NewGuid();

        /// <summary>
        /// MVVM Light matches tokens by equality, so each string below must stay unique; two
        /// constants with the same text would deliver to each other's recipients.
        /// </summary>
        public const string TurnBackground = "TurnBackground";
        public const string SendSelectedDestinationToResultTabViewModel = "SendSelectedDestinationToResultTabViewModel";
        public const string ChangeDestinationSearchWindowType = "ChangeDestinationSearchWindowType";
        public const string SendCurrentExtentToSpitfireTabViewModels = "SendCurrentExtentToSpitfireTabViewModels";

        public const string SendIsBlankToITNImporterViewModel = "SendIsBlankToITNImporterViewModel";

        /// <summary>
        /// Being const, these values are copied into every assembly that references them, so
        /// changing a value needs those assemblies rebuilt as well.
        /// </summary>
        public const string ZoomToExtent = "ZoomToExtent";
        public const string GetAllCensusHeaders = "GetAllCensusHeaders";
        public const string UpdateLegendAdornmentLayer = "UpdateLegendAdornmentLayer";
        public const string SendODCreateType = "SendODCreateType";
        public const string SendODSettingsToAddArea = "SendODSettingsToAddArea";
        public const string SendSpitfireExtensionsToODSettingsViewModel = "SendSpitfireExtensionsToODSettingsViewModel";
        public const string RefreshMapControl = "RefreshMapControl";
        public const string UpdateScalesFromSettings = "UpdateScalesFromSettings";
        public const string SelectFeature = "SelectFeature";
        public const string SendTrafficMasterImportingSourceToRoadNetworkTabViewModel = "SendTrafficMasterImportingSourceToRoadNetworkTabViewModel";
        /// <summary>
        /// MapControlRefreshActiveLayer and RefreshActiveLayer are distinct tokens; a recipient
        /// registered for one gets nothing sent with the other.
        /// </summary>
        public const string MapControlRefreshActiveLayer = "MapControlRefreshActiveLayer";
        public const string RefreshActiveLayer = "RefreshActiveLayer";
        public const string RefreshServiceSearchWindow = "RefreshServiceSearchWindow";
        public const string RefreshServiceInformationWindow = "RefreshServiceInformationWindow";
        public const string SendPTNetworkIdToServicesSearch = "SendPTNetworkIdToServicesSearch";
        public const string SendServiceContractToServiceInformationViewModel = "SendServiceContractToServiceInformationViewModel";
        public const string SendDRTServiceContractToServiceInformationViewModel = "SendDRTServiceContractToServiceInformationViewModel";
        public const string SaveCurrentExtent = "SaveCurrentExtent";
        public const string SendSelectedFeatureToSpitfireDatabaseTabViewModel = "SendSelectedFeatureToSpitfireDatabaseTabViewModel";
        public const string SelectSingleClosestFeature = "SelectSingleClosestFeature";
        public const string SendStopContractToStopInformationViewModel = "SendStopContractToStopInformationViewModel";
        public const string SendCurrentExtentRoadNetwork = "SendCurrentExtentRoadNetwork";
        public const string SaveCurrentExtentRoadNetwork = "SaveCurrentExtentRoadNetwork";
        public const string MapControlClearDrawnAndSelectedFeatures = "MapControlClearDrawnAndSelectedFeatures";
        public const string CloseRoadEditWizard = "CloseRoadEditWizard";
        /// <summary>
        /// Reference this token through the constant rather than retyping its text, since matching
        /// is exact, character for character.
        /// </summary>
        public const string AddOrUpdatRoadNetworkFeature = "AddOrUpdatRoadNetworkFeature";
        public const string RemoveDataSourceFromActiveHeaders = "RemoveDataSourceFromActiveHeaders";
        public const string RemovePRODRFromLayerManager = "RemovePRODRFromLayerManager";
        public const string FillPRODRHeaders = "FillPRODRHeaders";
        public const string GetAllHeaders = "GetAllHeaders";
        public const string StartImportWizard = "StartImportWizard";
        public const string CreateProject = "CreateProject";
        public const string UpdateHeaders = "UpdateHeaders";
        public const string LayerManagerSelectItem = "LayerManagerSelectItem";
        public const string DemographicReport = "DemographicReport";
        public const string NewRoadNetwork = "NewRoadNetwork";
        public const string NewOrigin = "NewOrigin";
        public const string NewDestination = "NewDestination";
        public const string SendCopyProdrParamsToTabs = "SendCopyProdrParamsToTabs";
        public const string CensusLoaded = "CensusLoaded";
        public const string PTNetworkLoaded = "PTNetworkLoaded";
        public const string RoadNetworkLoaded = "RoadNetworkLoaded";
        public const string ShowProgressReporterHelper = "ShowProgressReporterHelper";
        public const string ClearSources = "ClearSources";
        public const string UpdatePTNetworknLayerId = "UpdatePTNetworknLayerId";
        public const string SendODSettings = "SendODSettings";
        public const string UpdateAccessionImporterModel = "UpdateAccessionImporterModel";
        public const string UpdateAcccessionImporterType = "UpdateAcccessionImporterType";
        public const string GetAllDestinationHeaders = "GetAllDestinationHeaders";
        public const string GetAllOriginHeaders = "GetAllOriginHeaders";
        public const string GetAllPTNetworkHeaders = "GetAllPTNetworkHeaders";
        public const string GetAllRoadNetworks = "GetAllRoadNetworks";
        public const string GetAllResults = "GetAllResults";
        public const string MessageToDestinationImporter = "MessageToDestinationImporter";
        public const string MessageToOriginImporter = "MessageToOriginImporter";
        public const string MessageToPTNetworkImporter = "MessageToPTNetworkImporter";
        /// <summary>
        /// ProjectChanged and ActiveProjectChanged are separate tokens, so registering for one does
        /// not receive messages sent with the other.
        /// </summary>
        public const string ProjectChanged = "ProjectChanged";
        public const string ShowHideDistanceTextbox = "ShowHideDistanceTextbox";
        public const string ShowHideAddByOption = "ShowHideAddByOption";
        /// <summary>
        /// Its text differs from its name, so only the constant, not the literal name, matches what
        /// recipients register with.
        /// </summary>
        public const string MapControlClearDrawnFeatures = "ClearDrawnFeatures";
        public const string ActiveProjectChanged = "ActiveProjectChanged";
        public const string InvalidateRequerySuggested = "InvalidateRequerySuggested";
        public const string ClearActiveHeaderId = "ClearActiveHeaderId";
        public const string ZoomToStopPoint = "ZoomToStopPoint";
        public const string CheckDatabaseSize = "CheckDatabaseSize";
        /// <summary>
        /// New tokens added after this one need a text not already used above.
        /// </summary>
        public const string UpdateODAreaShapeFilePath = "UpdateODAreaShapeFilePath";

    }
}
