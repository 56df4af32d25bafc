using Core.Common;
using Core.Contract.RequirementsChecker.Operations;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Service.RequirementsChecker.Operations {
    public class SetupInstallerService : OperationBase, ISetupInstallerService {

        public virtual async Task<SetupInstallerResult> InstallAsync(SetupInstallerInput input, CancellationToken token) {
			History.Clear();

            var result = new SetupInstallerResult(input, ReportStarted(1d, "Start installing setup..."));
            var validationResult = EnsureInputBeValid(input, new SetupInstallerInputValidator());

            if (!validationResult.IsValid) {
                result.Progress = ReportInvalidInput(validationResult);
                return result;
            }

            result.Input = input;

            try {
                using (var process = new Process()) {
                    process.StartInfo = input.ProcessStartInfo;
                    process.Start();

                    await process.WaitForExitAsync(token);

                    var exitCodeMessage = ParseProcessExitCode(process.ExitCode);

                    result.Progress = ReportCompleted(process.ExitCode == 0 || process.ExitCode == 3010 || process.ExitCode == 1641
                        ? $"{input.Category} installation completed with exit code {process.ExitCode} ({exitCodeMessage})"
                        : $"{input.Category} installation failed with exit code {process.ExitCode} ({exitCodeMessage})");                
                }
            } catch (Exception e) {
                result.Progress = ReportException(e);
            }

            return result;
        }

        protected string ParseProcessExitCode(int exitCode) {            
            switch(exitCode) {
                //The action completed successfully.
                case 0:
                    return "Action completed successfully.";
                    
                //The data is invalid.
                case 13:
                    return "The data is invalid.";

                //One of the parameters was invalid.
                case 87:
                    return "One of the parameters was invalid.";

                //This function is not available for this platform. It is only available on Windows 2000 and Windows XP with Window Installer version 2.0.
                case 120:
                    return "This function is not available for this platform. It is only available on Windows 2000 and Windows XP with Window Installer version 2.0.";

                //This error code only occurs when using Windows Installer version 2.0 and Windows XP or later. If Windows Installer determines a product may be incompatible with the current operating system, it displays a dialog informing the user and asking whether to try to install anyway. This error code is returned if the user chooses not to try the installation.
                case 1259:
                    return "This error code only occurs when using Windows Installer version 2.0 and Windows XP or later. If Windows Installer determines a product may be incompatible with the current operating system, it displays a dialog informing the user and asking whether to try to install anyway. This error code is returned if the user chooses not to try the installation.";
                        
                //The Windows Installer service could not be accessed. Contact your support personnel to verify that the Windows Installer service is properly registered.
                case 1601:
                    return "The Windows Installer service could not be accessed. Contact your support personnel to verify that the Windows Installer service is properly registered.";
                
                // User cancel installation.
                case 1602:
                    return "User cancel installation.";
                
                //Fatal error during installation.
                case 1603:
                    return "Fatal error during installation.";
                
                // Installation suspended, incomplete.
                case 1604:
                    return "Installation suspended, incomplete.";
                
                //This action is only valid for products that are currently installed.
                case 1605:
                    return "This action is only valid for products that are currently installed.";
                
                //Feature ID not registered.
                case 1606:
                    return "Feature ID not registered.";
                
                //Component ID not registered.
                case 1607:
                    return "Component ID not registered.";
                
                //Unknown property.
                case 1608:
                    return "Unknown property.";
                
                //Handle is in an invalid state.
                case 1609:
                    return "Handle is in an invalid state.";
                
                //The configuration data for this product is corrupt. Contact your support personnel.
                case 1610:
                    return "The configuration data for this product is corrupt. Contact your support personnel.";
                
                //Component qualifier not present.
                case 1611:
                    return "Component qualifier not present.";
                
                //The installation source for this product is not available. Verify that the source exists and that you can access it.
                case 1612:
                    return "The installation source for this product is not available. Verify that the source exists and that you can access it.";
                
                //This installation package cannot be installed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.
                case 1613:
                    return "This installation package cannot be installed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.";

                //Product is uninstalled.
                case 1614:
                    return "Product is uninstalled.";
                
                //SQL query syntax invalid or unsupported.
                case 1615:
                    return "SQL query syntax invalid or unsupported.";
                
                //Record field does not exist.
                case 1616:
                    return "Record field does not exist.";
                
                //Another installation is already in progress. Complete that installation before proceeding with this install.
                case 1618:
                    return "Another installation is already in progress. Complete that installation before proceeding with this install.";
                
                //This installation package could not be opened. Verify that the package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer package.
                case 1619:
                    return "This installation package could not be opened. Verify that the package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer package.";
                
                //This installation package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer package.
                case 1620:
                    return "This installation package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer package.";
                
                //There was an error starting the Windows Installer service user interface. Contact your support personnel.
                case 1621:
                    return "There was an error starting the Windows Installer service user interface. Contact your support personnel.";
                
                //Error opening installation log file. Verify that the specified log file location exists and is writable.
                case 1622:
                    return "Error opening installation log file. Verify that the specified log file location exists and is writable.";
                
                //This language of this installation package is not supported by your system.
                case 1623:
                    return "This language of this installation package is not supported by your system.";
                
                //Error applying transforms. Verify that the specified transform paths are valid.
                case 1624:
                    return "Error applying transforms. Verify that the specified transform paths are valid.";
                
                // This installation is forbidden by system policy. Contact your system administrator.
                case 1625:
                    return "This installation is forbidden by system policy. Contact your system administrator.";
                
                //Function could not be executed.
                case 1626:
                    return "Function could not be executed.";
                
                //Function failed during execution.
                case 1627:
                    return "Function failed during execution.";
                
                //Invalid or unknown table specified.
                case 1628:
                    return "Invalid or unknown table specified.";
                
                //Data supplied is of wrong type.
                case 1629:
                    return "Data supplied is of wrong type.";

                //Data of this type is not supported.
                case 1630:
                    return "Data of this type is not supported.";
                
                //The Windows Installer service failed to start. Contact your support personnel.
                case 1631:
                    return "The Windows Installer service failed to start. Contact your support personnel.";
                
                //The temp folder is either full or inaccessible. Verify that the temp folder exists and that you can write to it.
                case 1632:
                    return "The temp folder is either full or inaccessible. Verify that the temp folder exists and that you can write to it.";
                
                //This installation package is not supported on this platform. Contact your application vendor.
                case 1633:
                    return "This installation package is not supported on this platform. Contact your application vendor.";
                
                //Component not used on this machine
                case 1634:
                    return "Component not used on this machine";
                
                //This patch package could not be opened. Verify that the patch package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer patch package.
                case 1635:
                    return "This patch package could not be opened. Verify that the patch package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer patch package.";
                
                //This patch package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer patch package.
                case 1636:
                    return "This patch package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer patch package.";
                
                //This patch package cannot be processed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.
                case 1637:
                    return "This patch package cannot be processed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.";
                
                //Another version of this product is already installed. Installation of this version cannot continue. To configure or remove the existing version of this product, use Add/Remove Programs on the Control Panel.
                case 1638:
                    return "Another version of this product is already installed. Installation of this version cannot continue. To configure or remove the existing version of this product, use Add/Remove Programs on the Control Panel.";
                
                //Invalid command line argument. Consult the Windows Installer SDK for detailed command line help.
                case 1639:
                    return "Invalid command line argument. Consult the Windows Installer SDK for detailed command line help.";

                //Installation from a Terminal Server client session not permitted for current user.
                case 1640:
                    return "Installation from a Terminal Server client session not permitted for current user.";
                
                // The installer has started a reboot. This error code not available on Windows Installer version 1.0.
                case 1641:                    
                    return "The installer has started a reboot. This error code not available on Windows Installer version 1.0.";
                
                //The installer cannot install the upgrade patch because the program being upgraded may be missing or the upgrade patch updates a different version of the program. Verify that the program to be upgraded exists on your computer and that you have the correct upgrade patch. This error code is not available on Windows Installer version 1.0.
                case 1642:
                    return "The installer cannot install the upgrade patch because the program being upgraded may be missing or the upgrade patch updates a different version of the program. Verify that the program to be upgraded exists on your computer and that you have the correct upgrade patch. This error code is not available on Windows Installer version 1.0.";
                
                //The patch package is not permitted by system policy. This error code is available with Windows Installer versions 2.0 or later.
                case 1643:
                    return "The patch package is not permitted by system policy. This error code is available with Windows Installer versions 2.0 or later.";

                //One or more customizations are not permitted by system policy. This error code is available with Windows Installer versions 2.0 or later.
                case 1644:
                    return "One or more customizations are not permitted by system policy. This error code is available with Windows Installer versions 2.0 or later.";

                //A reboot is required to complete the install. This does not include installs where the ForceReboot action is run. This error code not available on Windows Installer version 1.0.
                case 3010:
                    return "A reboot is required to complete the install. This does not include installs where the ForceReboot action is run. This error code not available on Windows Installer version 1.0.";
                
                default:
                    return "Unknown Error";

            }
            
        }
    }
}
