/*
 * Confirms that the geocoder database file named in the general configuration exists. The
 * configuration service is resolved from the container on each call. An empty path or a missing
 * file is reported as a failure, and any exception, including one from the resolve, is reported
 * and fails the check.
 */
using System;
using Core.Contract.Data;
using Core.Contract.RequirementsChecker;

namespace Core.Service.RequirementsChecker
{
    public class GeoCoderCheckerService : CheckerService, IGeoCoderCheckerService
    {
        public string DatabaseLocation { get; protected set; }

        public override bool Check()
        {
            try
            {
                var generalConfigurationService = DependencyInjectionService.Resolve<IGeneralConfigurationService>();
                if (string.IsNullOrEmpty(generalConfigurationService.GeoCoderDatabaseFilePath) || !FileService.Exists(generalConfigurationService.GeoCoderDatabaseFilePath))
                {
                    CheckerProgress = ReportInternalFailureOccurred(message: "GeoCoder database not found.");
                    return false;
                }

                CheckerProgress = ReportCompleted("GeoCoder database found.");
                return true;
            }
            catch (Exception exception)
            {
                CheckerProgress = ReportException(exception, message: "GeoCoder database not found.");
                return false;
            }
        }
    }
}
