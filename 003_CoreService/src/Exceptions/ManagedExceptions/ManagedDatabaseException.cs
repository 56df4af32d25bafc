/*
 * Turns database exceptions into explanations for the user. GetManagedExceptionMessage runs a
 * fixed chain of checks on the exception type and message text (network error, cannot open
 * database, cannot create database file, backup device access, timeout, engine check failure) and
 * returns the text of the first match. CheckExceptionAndShowMessage shows that text as an error,
 * or leaves the exception unhandled when the text is empty. Several checks enrich the message by
 * querying the active connection, database state, login details and instance name, and each falls
 * back to an empty string when its lookup fails.
 */
using Core.Common.Logger;
using Core.Contract.Data;
using Core.Contract.Data.Engines;
using Core.Contract.Exceptions;
using Core.Contract.Interfaces.Mvvm;
using System;
using System.Data.Common;
using System.IO;
using GARLELIO.Services.Data.Contract;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedDatabaseException : ManagedException<DbException>, IManagedExceptionMessage<DbException>
    {
        private readonly IDatabaseService _databaseService;
        private readonly IDbConnectionService _dbConnectionService;
        private readonly ISqlServerLocalDbService _sqlServerLocalDbService;
        private readonly ISqlServerService _sqlServerService;

        public ManagedDatabaseException(IDatabaseService databaseService, IDisplayMessageService displayMessageService, IDbConnectionService dbConnectionService, ISqlServerLocalDbService sqlServerLocalDbService, ISqlServerService sqlServerService) : base(displayMessageService)
        {
            _databaseService = databaseService;
            _dbConnectionService = dbConnectionService;
            _sqlServerLocalDbService = sqlServerLocalDbService;
            _sqlServerService = sqlServerService;
        }

        /// <summary>
        /// Returning false lets the global handler fall through to its generic report question.
        /// </summary>
        protected override bool CheckExceptionAndShowMessage(DbException ex)
        {
            var msg = GetManagedExceptionMessage(ex);
            if (!string.IsNullOrEmpty(msg))
            {
                ShowError(msg);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order matters: a message containing both "timeout" and "Cannot open database" gets the
        /// open-database text because that check runs first. When nothing matches, the engine-check
        /// result is still returned, and that is the empty string it set.
        /// </summary>
        public string GetManagedExceptionMessage(DbException ex)
        {
            if (HandleNetworkRelatedException(ex, out string msg)) return msg;
            if (HandleCanNotOpenDatabaseException(ex, out msg)) return msg;
            if (HandleCanNotCreateDatabaseException(ex, out msg)) return msg;
            if (HandleCanNotOpenBackupDeviceException(ex, out msg)) return msg;
            if (HandleTimeoutException(ex, out msg)) return msg;

            HandleEngineCheckingFailedException(ex, out msg);
            return msg;
        }

        /// <summary>
        /// Returns null when there is no active project connection and an empty string when the
        /// lookup throws InvalidOperationException; any other exception propagates to the caller.
        /// </summary>
        private string GetCurrentConnectionString()
        {
            try
            {
                return _dbConnectionService.GetActiveProjectConnection()?.ConnectionString;
            }
            catch (InvalidOperationException)
            {
                return string.Empty;
            }
        }

        private bool HandleTimeoutException(Exception ex, out string msg)
        {
            msg = string.Empty;
            // Only the message is tested, case-insensitively, so "Timeout expired" and "timeout"
            // both qualify.
            if (ex.Message.ToLower().Contains("timeout"))
            {
                msg = "There was a SQL timeout whilst executing query on db, please increase timeout value in Database Settings.";
                return true;
            }
            return false;
        }

        private bool HandleNetworkRelatedException(Exception ex, out string msg)
        {
            msg = string.Empty;
            var engineFailedDbException = ex as EngineFailedDbException;
            // Because && binds tighter than ||, this matches either an engine-failure exception
            // whose inner exception carries the network text, or any exception whose own message
            // carries it.
            if (engineFailedDbException != null && engineFailedDbException.InnerException.Message.Contains("A network-related or instance-specific error") ||
                ex.Message.Contains("A network-related or instance-specific error"))
            {
                var instanceMsg = string.Empty;
                var exceptionMsg = string.Empty;
                // Only an engine-failure exception adds its own message and data source, so a
                // plain DbException gets the generic text with empty instance parts.
                if (engineFailedDbException != null)
                {
                    exceptionMsg = $"{engineFailedDbException.Message}{Environment.NewLine}";
                    instanceMsg = $"(instance: '{engineFailedDbException.RelatedConnection.DataSource}')";
                }
                msg = $"{exceptionMsg}There is a problem with connection.{Environment.NewLine}" +
                    $"A network-related or instance-specific error due to one of the following:{Environment.NewLine}" +
                    $"   • Instance name does not exist. {instanceMsg}{Environment.NewLine}" +
                    $"   • Instance is not running. {instanceMsg}{Environment.NewLine}" +
                    $"   • Issue with the remote connection permissions.{Environment.NewLine}" +
                    $"   • Issue with SQL Server Configurations.{Environment.NewLine}Please contact DBA to fix it.";
                return true;
            }
            return false;
        }

        private bool HandleCanNotOpenDatabaseException(Exception ex, out string msg)
        {
            msg = string.Empty;
            if (ex.Message.Contains("Cannot open database"))
            {
                // The connection string feeds both lookups, and each can fail on its own; that is
                // why the four branches below cover every mix of present and missing details.
                var currentConnectionString = GetCurrentConnectionString();
                var dbInfoMsg = GetDatabaseInfoMessage(currentConnectionString);
                var loginInfoMsg = GetLoginInfoMessage(currentConnectionString);

                var openMsg = "";
                // Example: if only the login lookup succeeds, the third branch yields the heading,
                // the login block and the DBA line, with no database state.
                if (!string.IsNullOrEmpty(dbInfoMsg) && !string.IsNullOrEmpty(loginInfoMsg))
                {
                    openMsg = $"Could not open project database.{Environment.NewLine}{dbInfoMsg}{Environment.NewLine}{loginInfoMsg}{Environment.NewLine}Please contact DBA to fix it.";
                }
                else if (string.IsNullOrEmpty(dbInfoMsg) && string.IsNullOrEmpty(loginInfoMsg))
                {
                    openMsg = $"Could not open project database.{Environment.NewLine}Please contact DBA to fix it.";
                }
                else if (string.IsNullOrEmpty(dbInfoMsg))
                {
                    openMsg = $"Could not open project database.{Environment.NewLine}{loginInfoMsg}{Environment.NewLine}Please contact DBA to fix it.";
                }
                else if (string.IsNullOrEmpty(loginInfoMsg))
                {
                    openMsg = $"Could not open project database.{Environment.NewLine}{dbInfoMsg}{Environment.NewLine}Please contact DBA to fix it.";
                }

                msg = openMsg;
                return true;
            }
            return false;
        }

        private string GetDatabaseInfoMessage(string currentConnectionString)
        {
            try
            {
                var dbInfo = _databaseService.GetDatabaseInfo(currentConnectionString);

                // The returned block ends with a newline, so the composed message gets an empty
                // line before the next part.
                return $"\t '-Project Database State: {dbInfo.State}'{Environment.NewLine}" +
                       $"\t '-Project Database User Access: {dbInfo.UserAccess}'{Environment.NewLine}";
            }
            catch
            {
                // Any failure in the lookup, including a null result, yields an empty string,
                // which the caller treats as missing.
                return "";
            }
        }

        private string GetLoginInfoMessage(string currentConnectionString)
        {
            try
            {
                var loginInfo = _databaseService.GetLoginInfo(currentConnectionString);

                // Each line is labelled with the property name through nameof, so renaming a
                // property changes the label shown to the user.
                return "Sql Server Login info:" + Environment.NewLine +
                       "\t '" + nameof(loginInfo.Name) + ": " + loginInfo.Name + "'" + Environment.NewLine +
                       "\t '" + nameof(loginInfo.LoginName) + ": " + loginInfo.LoginName + "'" + Environment.NewLine +
                       $"\t '{nameof(loginInfo.HasAccess)}: {loginInfo.HasAccess}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.DenyLogin)}: {loginInfo.DenyLogin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.SysAdmin)}: {loginInfo.SysAdmin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.ServerAdmin)}: {loginInfo.ServerAdmin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.SecurityAdmin)}: {loginInfo.SecurityAdmin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.DbCreator)}: {loginInfo.DbCreator}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.BulkAdmin)}: {loginInfo.BulkAdmin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.DiskAdmin)}: {loginInfo.DiskAdmin}'{Environment.NewLine}" +
                       $"\t '{nameof(loginInfo.ProcessAdmin)}: {loginInfo.ProcessAdmin}'{Environment.NewLine}";
            }
            catch
            {
                return "";
            }
        }

        private bool HandleCanNotOpenBackupDeviceException(Exception ex, out string msg)
        {
            msg = string.Empty;
            // Both phrases must be present, so an access-denied error with a different OS error
            // code is not matched here.
            if (ex.Message.Contains("Cannot open backup device") && ex.Message.Contains("Operating system error 5(Access is denied.)"))
            {
                var path = "";
                // The text is cut from the first occurrence of the phrase onward. Removing both
                // fixed phrases leaves the device path along with whatever quotes, spaces and
                // punctuation surrounded it.
                var exMsg = ex.Message.Substring(ex.Message.IndexOf("Cannot open backup device"));
                path = exMsg.Replace("Cannot open backup device", "").Replace("Operating system error 5(Access is denied.)", "");

                msg = $"Please check you have the right permissions to save files to this directory '{path}'";
                return true;
            }

            return false;
        }

        private bool HandleCanNotCreateDatabaseException(Exception ex, out string msg)
        {
            msg = string.Empty;
            // Only engine-failure exceptions are considered, since the instance name and file
            // location come from their related connection.
            var engineFailedDbException = ex as EngineFailedDbException;
            if (engineFailedDbException != null)
            {
                // Computed before the message test, so the instance lookup runs for every
                // engine-failure exception; a failed lookup yields "" instead of throwing.
                var activeInstanceName = GetActiveInstanceName(engineFailedDbException.RelatedConnection.ConnectionString);

                var expectedCreateFileExceptionMessage = "CREATE FILE encountered operating system error 5(Access is denied.)";
                if (ex.Message.Contains(expectedCreateFileExceptionMessage))
                {
                    // This label names the engine type and serves both as the fallback instance
                    // name and in the settings hint.
                    var defaultInstanceName =
                        _dbConnectionService.GetConnectionType(engineFailedDbException.RelatedConnection
                            .ConnectionString) == DatabaseConnectionType.LocalDb
                            ? "Sql Server LocalDb Engine"
                            : "Sql Server Engine";

                    // Example: for a LocalDb connection whose instance name cannot be read, "Sql
                    // Server LocalDb Engine" appears in both places.
                    var instance = string.IsNullOrEmpty(activeInstanceName) ? defaultInstanceName : activeInstanceName;

                    // The directory comes from the attached database file path, so the message
                    // names the folder, not the file.
                    msg = $"Instance '{instance}' could not create project to this directory '{Path.GetDirectoryName(engineFailedDbException.RelatedConnection.AttachDBFilename)}'. {Environment.NewLine}" +
                          $"{Environment.NewLine}Please check you have the right permissions, or change the default database location for '{defaultInstanceName}' option inside Settings and try again.";
                    return true;
                }
            }

            return false;
        }

        private string GetActiveInstanceName(string connectionString)
        {
            try
            {
                var activeInstanceName = "";
                var connectionType = _dbConnectionService.GetConnectionType(connectionString);

                switch (connectionType)
                {
                    case DatabaseConnectionType.LocalDb:
                        activeInstanceName = _sqlServerLocalDbService.GetInstanceNameFromConnectionString(connectionString);
                        break;

                    case DatabaseConnectionType.SqlServer:
                        activeInstanceName = _sqlServerService.GetServiceNameFromConnectionString(connectionString);
                        // The default service name of a full SQL Server install is shown as ".",
                        // the usual shorthand for the local default instance; any other name is
                        // kept.
                        activeInstanceName = activeInstanceName.Equals("MSSQLSERVER", StringComparison.InvariantCultureIgnoreCase) ? "." : activeInstanceName; //if default set it '.'
                        break;
                }

                // Connection types other than LocalDb and SqlServer leave the name empty.
                return activeInstanceName;
            }
            catch
            {
                return "";
            }
        }

        private bool HandleEngineCheckingFailedException(Exception ex, out string msg)
        {
            msg = string.Empty;
            // Final fallback: engine-check failures already carry a message ready for the user,
            // which is passed through unchanged.
            var engineCheckingException = ex as EnginesCheckingFailedDbException;
            if (engineCheckingException != null)
            {
                msg = engineCheckingException.Message;
                return true;
            }

            return false;
        }
    }
}
