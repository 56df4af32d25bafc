/*
 * Drives the main window of a requirements installer: on load it runs the prerequisite checks on a
 * background task, and its commands let the user recheck, download and install each prerequisite,
 * bundle logs, and install or uninstall the main application. Each installer object is created
 * once in the constructor and exposed as a bindable property, and the check and install handlers
 * share one shape: Busy, the work, SaveLogs, Free. SaveLogs is the common tail that gathers
 * installer logs and user data into one timestamped zip in the logs working directory and can open
 * a feedback dialog for it. The install-or-uninstall choice for the main application comes from
 * registry keys and is kept in TRACCInstallerTitle, whose text also selects the branch taken when
 * that command runs. Every command is disabled while IsBusy is set.
 */
namespace GARLELIO.RequirementsInstaller
{
    using Core.Common;
    using Core.Common.Enumerations;
    using Core.Common.Extensions;
    using Core.Contract;
    using Core.Contract.Exceptions;
    using Core.Contract.Interfaces.Mvvm;
    using Core.Contract.RequirementsChecker.Operations;
    using Core.Service.RequirementsChecker.Operations;
    using Microsoft.Win32;
    using Prism.Commands;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using GARLELIO.RequirementsInstaller.Installers;

    /// <summary>
    /// MainWindowViewModel class.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region "Private Variables"

        /// <summary>
        /// Installer objects are assigned through their matching properties, including in the
        /// constructor, so the view's bindings get change notifications.
        /// </summary>
        private Installers.AccessConnectivityEngineInstaller _accessConnectivityEngineInstaller;

        private DotNetInstaller _dotNetInstaller;

        private GeoCoderInstaller _geoCoderInstaller;

        /// <summary>
        /// The operation message.
        /// </summary>
        private string _operationMessage;

        private SqlServerExpressInstaller _sqlServerExpressInstaller;

        private SqlServerLocalDbInstaller _sqlServerLocalDbInstaller;

        private Installers.SharedProjectsAvailabilityInstaller _sharedProjectsAvailabilityInstaller;

        private GARLELIOInstaller _traccInstaller;

        /// <summary>
        /// Holds the label of the main application's button and doubles as state:
        /// OnInstallTRACCCommandExecuted takes the uninstall branch when this text, lower-cased,
        /// starts with "uninstall", so its wording cannot be changed freely.
        /// </summary>
        private string _traccInstallerTitle;

        /// <summary>
        /// Services are resolved from the dependency container in the constructor;
        /// _dispatcherService is used to run Busy and Free on the UI thread when code runs on a
        /// background task.
        /// </summary>
        private IEnvironmentService _environmentService;

        private IDispatcherService _dispatcherService;

        private IDisplayMessageService _displayMessageService;

        #endregion "Private Variables"

        /// <summary>
        /// Used by the install handlers when Check still returns false right after a successful
        /// install, so the user is asked to restart instead of being told the install failed.
        /// </summary>
        protected void PromptRestartAfterInstallation()
        {
            // Prompt
            _displayMessageService.ShowMessage("Please restart your system to apply changes.", "Installation completed.",
                MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        #region "Constructors"

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowViewModel" /> class.
        /// </summary>
        ///
        public MainWindowViewModel() : base(new MainWindow())
        {
            // Set view DataContext to this view model
            SetViewDataContext(this);

            // Hide blur overlay
            BlurVisibility = Visibility.Collapsed;

            // Injections
            _environmentService = DependencyInjectionService.Resolve<IEnvironmentService>();
            _dispatcherService = DependencyInjectionService.Resolve<IDispatcherService>();
            _displayMessageService = DependencyInjectionService.Resolve<IDisplayMessageService>();

            // Installers
            AccessConnectivityEngineInstaller = new Installers.AccessConnectivityEngineInstaller();
            DotNetInstaller = new DotNetInstaller();
            GeoCoderInstaller = new GeoCoderInstaller();
            SqlServerLocalDbInstaller = new SqlServerLocalDbInstaller();
            SqlServerExpressInstaller = new SqlServerExpressInstaller();
            SharedProjectsAvailabilityInstaller = new Installers.SharedProjectsAvailabilityInstaller();
            // This installer is created with the prerequisites but RunCheckers does not check it;
            // it is driven by InstallTRACCCommand and asked to save its logs in SaveLogs.
            TRACCInstaller = new GARLELIOInstaller();

            // Initialize commands
            CheckAccessConnectivityCommand = new DelegateCommand(async () => await OnCheckAccessConnectivityCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            // Every command's canExecute is !IsBusy, and ObservesProperty makes Prism re-query it
            // whenever IsBusy raises a change, so the buttons follow IsBusy while an operation
            // runs.
            CheckDotNetCommand = new DelegateCommand(async () => await OnCheckDotNetCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            CheckGeoCoderCommand = new DelegateCommand(async () => await OnCheckGeoCoderCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            CheckSqlExpressCommand = new DelegateCommand(async () => await OnCheckSqlExpressCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            CheckSqlLocalDbCommand = new DelegateCommand(async () => await OnCheckSqlLocalDbCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            CheckSharedProjectsAvailabilityCommand = new DelegateCommand(async () => await OnCheckSharedProjectsAvailabilityCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallAccessConnectivityCommand = new DelegateCommand(async () => await OnInstallAccessConnectivityCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallDotNetCommand = new DelegateCommand(async () => await OnInstallDotNetCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallGeoCoderCommand = new DelegateCommand(async () => await OnInstallGeoCoderCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallSqlExpressCommand = new DelegateCommand(async () => await OnInstallSqlExpressCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallSqlLocalDbCommand = new DelegateCommand(async () => await OnInstallSqlLocalDbCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            InstallSharedProjectsAvailabilityCommand = new DelegateCommand(async () => await OnInstallSharedProjectsAvailabilityCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
            SendLogsCommand = new DelegateCommand(async () => await OnSendLogsCommandExecute(), () => !IsBusy).ObservesProperty(() => IsBusy);

            // Default label until OnViewLoaded reads the registry through
            // SetTRACCInstallerButtonTitle.
            TRACCInstallerTitle = "Install TRACC";

            InstallTRACCCommand = new DelegateCommand(async () => await OnInstallTRACCCommandExecuted(), () => !IsBusy).ObservesProperty(() => IsBusy);
        }

        #endregion "Constructors"

        #region "Properties"

        public ICommand CheckAccessConnectivityCommand { get; set; }

        public ICommand CheckDotNetCommand { get; set; }

        public ICommand CheckGeoCoderCommand { get; set; }

        public ICommand CheckSqlExpressCommand { get; set; }

        public ICommand CheckSqlLocalDbCommand { get; set; }

        public ICommand CheckSharedProjectsAvailabilityCommand { get; set; }

        public ICommand InstallAccessConnectivityCommand { get; set; }

        public ICommand InstallDotNetCommand { get; set; }

        public ICommand InstallGeoCoderCommand { get; set; }

        public ICommand InstallSqlExpressCommand { get; set; }

        public ICommand InstallSqlLocalDbCommand { get; set; }

        public ICommand InstallSharedProjectsAvailabilityCommand { get; set; }

        public ICommand SendLogsCommand { get; set; }

        public DelegateCommand InstallTRACCCommand { get; set; }

        public Installers.AccessConnectivityEngineInstaller AccessConnectivityEngineInstaller
        {
            get => _accessConnectivityEngineInstaller;
            set => SetProperty(ref _accessConnectivityEngineInstaller, value);
        }

        public DotNetInstaller DotNetInstaller
        {
            get => _dotNetInstaller;
            set => SetProperty(ref _dotNetInstaller, value);
        }

        public GeoCoderInstaller GeoCoderInstaller
        {
            get => _geoCoderInstaller;
            set => SetProperty(ref _geoCoderInstaller, value);
        }

        /// <summary>
        /// Gets or sets the operation message.
        /// </summary>
        /// <value>The operation message.</value>
        public string OperationMessage
        {
            get => _operationMessage;
            set => SetProperty(ref _operationMessage, value);
        }

        public SqlServerExpressInstaller SqlServerExpressInstaller
        {
            get => _sqlServerExpressInstaller;
            set => SetProperty(ref _sqlServerExpressInstaller, value);
        }

        public SqlServerLocalDbInstaller SqlServerLocalDbInstaller
        {
            get => _sqlServerLocalDbInstaller;
            set => SetProperty(ref _sqlServerLocalDbInstaller, value);
        }

        public Installers.SharedProjectsAvailabilityInstaller SharedProjectsAvailabilityInstaller
        {
            get => _sharedProjectsAvailabilityInstaller;
            set => SetProperty(ref _sharedProjectsAvailabilityInstaller, value);
        }

        public GARLELIOInstaller TRACCInstaller
        {
            get => _traccInstaller;
            set => SetProperty(ref _traccInstaller, value);
        }

        public string TRACCInstallerTitle
        {
            get => _traccInstallerTitle; set => SetProperty(ref _traccInstallerTitle, value);
        }

        #endregion "Properties"

        #region "Methods"

        /// <summary>
        /// Closing the main window shuts down the whole WPF application once the base class has
        /// done its own close handling.
        /// </summary>
        protected override void OnViewClosed()
        {
            base.OnViewClosed();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Refreshes the install/uninstall label and makes sure the working directories exist
        /// before any log is written, then starts the checks.
        /// </summary>
        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();

            // Set installer button title
            SetTRACCInstallerButtonTitle();

            // Ensure working directories be exist
            new Installer().EnsureWorkingDirectoriesBeExist();

            Busy();
            // The checks run on a thread-pool task that is not awaited, so loading returns and the
            // window stays responsive; RunCheckers and SaveLogs marshal Busy and Free back through
            // the dispatcher.
            _ = Task.Run(async () =>
            {
                try
                {
                    await RunCheckers(false, View);
                }
                catch
                {
                    // If RunCheckers throws, SaveLogs never reaches its own Free, so the view is
                    // released here, through the dispatcher because this is a background thread;
                    // the exception itself is discarded.
                    _dispatcherService.Invoke(() => Free());
                }
            });
        }

        /// <summary>
        /// Supplies a fresh MainWindow to the base class through SetView.
        /// </summary>
        protected override void RegisterViewWhenClosed()
        {
            SetView(new MainWindow());
        }

        /// <summary>
        /// Runs the checkers.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task RunCheckers(bool showFeedbackView, Window feedbackViewOwner, string comment = "")
        {
            // Busy goes through the dispatcher because this method is called from the background
            // task started in OnViewLoaded.
            _dispatcherService.Invoke(() => Busy());
            // The checks run one after another in this order and their return values are ignored
            // here; SharedProjectsAvailabilityInstaller is checked but SaveLogs does not ask it to
            // save logs.
            AccessConnectivityEngineInstaller.Check();
            DotNetInstaller.Check();
            GeoCoderInstaller.Check();
            SqlServerLocalDbInstaller.Check();
            SqlServerExpressInstaller.Check();
            SharedProjectsAvailabilityInstaller.Check();
            // SaveLogs ends by calling Free, so the view stays busy until the log bundle is
            // written and the feedback step is over; comment is only passed on to the feedback
            // dialog.
            await SaveLogs(showFeedbackView, feedbackViewOwner, comment);
        }

        /// <summary>
        /// Saves the logs.
        /// </summary>
        /// <returns>Task.</returns>
        protected virtual async Task SaveLogs(bool showFeedbackView, Window feedbackViewOwner, string comment = "")
        {
            // Busy goes through the dispatcher so this works when called from the UI thread or
            // from the background task.
            _dispatcherService.Invoke(() => Busy());

            // Ensure working directories be exist
            new Installer().EnsureWorkingDirectoriesBeExist();

            // Stale archives must go first: the final stage zips every *.zip in this directory, so
            // leftovers from earlier runs would otherwise be packed into the new bundle.
            DeleteZipFilesInLogsWorkingDirectory();

            // The invariant-culture timestamp has its slashes turned into hyphens and its colons
            // into underscores, neither being allowed in a Windows file name; for example a time
            // part 14:05:09 becomes 14_05_09 in the zip name.
            string zipFilePath = Installer.LogsWorkingDirectory + "\\" + "TRACCLogs-" +
                DateTime.Now.ToString(CultureInfo.InvariantCulture)
                .Replace("/", "-").Replace(":", "_") + ".zip";

            // Installer logs are saved one at a time, and all of them before the *.log files of
            // the logs directory are zipped.
            await AccessConnectivityEngineInstaller.SaveInstallerLogsAsync();
            await DotNetInstaller.SaveInstallerLogsAsync();
            await GeoCoderInstaller.SaveInstallerLogsAsync();
            await SqlServerLocalDbInstaller.SaveInstallerLogsAsync();
            await SqlServerExpressInstaller.SaveInstallerLogsAsync();
            await TRACCInstaller.SaveInstallerLogsAsync();

            // Two intermediate archives in the logs directory; both become entries of the final
            // bundle and are deleted once it is written.
            string reqLogsPath = Path.Combine(Installer.LogsWorkingDirectory, "RequirementsLogs.zip");
            string userDataLogsPath = Path.Combine(Installer.LogsWorkingDirectory, "UserData.zip");

            ZipService zipService = new ZipService();
            // First stage: only the *.log files of the logs directory go into
            // RequirementsLogs.zip.
            await zipService.ZipAsync(new Core.Contract.RequirementsChecker.Operations.ZipInput
            {
                SearchPattern = "*.log",
                SourceDirectory = Installer.LogsWorkingDirectory,
                ZipFilePath = reqLogsPath
            }, CancellationToken.None);

            // The .log files are removed once archived, so later runs start without them.
            DeleteLogFilesInLogsWorkingDirectory();

            // Second stage: every file matching *.* in a fixed folder under the roaming
            // application-data directory is archived as UserData.zip.
            await zipService.ZipAsync(new Core.Contract.RequirementsChecker.Operations.ZipInput
            {
                SearchPattern = "*.*",
                SourceDirectory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Spitfire"),
                ZipFilePath = userDataLogsPath
            }, CancellationToken.None);

            // Final stage: every *.zip in the logs directory, which after the cleanup at the start
            // are the two archives just made, goes into the timestamped bundle.
            await zipService.ZipAsync(new Core.Contract.RequirementsChecker.Operations.ZipInput
            {
                SearchPattern = "*.zip",
                SourceDirectory = Installer.LogsWorkingDirectory,
                ZipFilePath = zipFilePath
            }, CancellationToken.None);

            // Intermediate archives are deleted only after the bundle has been written; the
            // timestamped bundle is kept for the feedback dialog and is removed by the next
            // SaveLogs run.
            FileService.Delete(reqLogsPath);
            FileService.Delete(userDataLogsPath);

            // Show the feedback
            if (showFeedbackView)
            {
                // The main window is blurred while the feedback dialog is shown and unblurred
                // after it returns, whether the owned or unowned attempt was used.
                BlurVisibility = Visibility.Visible;
                try
                {
                    new FeedbackViewModel(zipFilePath, comment).ShowDialog(feedbackViewOwner);
                }
                catch
                {
                    // If showing the dialog with an owner throws, a new FeedbackViewModel is built
                    // and shown with no owner.
                    new FeedbackViewModel(zipFilePath, comment).ShowDialog(null);
                }
                BlurVisibility = Visibility.Collapsed;
            }

            // Set view to not busy
            _dispatcherService.Invoke(() => Free());
        }

        /// <summary>
        /// Both helpers delete by pattern in the top level of the logs working directory only,
        /// since Directory.GetFiles is called without a search option; a three-letter extension
        /// pattern such as *.log also matches longer extensions that start with it.
        /// </summary>
        private void DeleteLogFilesInLogsWorkingDirectory()
        {
            // Delete .log files
            foreach (var item in Directory.GetFiles(Installer.LogsWorkingDirectory, "*.log"))
            {
                FileService.Delete(item);
            }
        }

        private void DeleteZipFilesInLogsWorkingDirectory()
        {
            // Delete .zip files
            foreach (var item in Directory.GetFiles(Installer.LogsWorkingDirectory, "*.zip"))
            {
                FileService.Delete(item);
            }
        }

        #region "Button Command Event Handlers"

        /// <summary>
        /// The check handlers share one shape: Busy, a single Check, a log bundle without feedback
        /// dialog, then Free. SaveLogs also frees the view through the dispatcher, and the last
        /// Free repeats that on the calling thread.
        /// </summary>
        private async Task OnCheckAccessConnectivityCommandExecuted()
        {
            Busy();
            AccessConnectivityEngineInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        private async Task OnCheckDotNetCommandExecuted()
        {
            Busy();
            DotNetInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        private async Task OnCheckGeoCoderCommandExecuted()
        {
            Busy();
            GeoCoderInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        private async Task OnCheckSqlExpressCommandExecuted()
        {
            Busy();
            SqlServerExpressInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        private async Task OnCheckSqlLocalDbCommandExecuted()
        {
            Busy();
            SqlServerLocalDbInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        private async Task OnCheckSharedProjectsAvailabilityCommandExecuted()
        {
            Busy();
            SharedProjectsAvailabilityInstaller.Check();
            await SaveLogs(false, View);
            Free();
        }

        /// <summary>
        /// The install handlers download from a configured source, install, then run Check again; a
        /// failed download or install shows the installer's RawMessage in a message box, or empty
        /// text when it is null. Logs are saved in every outcome before the view is freed.
        /// </summary>
        private async Task OnInstallAccessConnectivityCommandExecuted()
        {
            Busy();

            // Download
            if (await AccessConnectivityEngineInstaller.DownloadAsync(RequirementsInstallersConfiguration.AccessConnectivityEngineX64, CancellationToken.None))
            {
                // Install
                if (await AccessConnectivityEngineInstaller.InstallAsync(CancellationToken.None))
                {
                    // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                    if (!AccessConnectivityEngineInstaller.Check())
                    {
                        PromptRestartAfterInstallation();
                    }
                }
                else
                {
                    _displayMessageService.ShowMessage(AccessConnectivityEngineInstaller.CheckerProgress.RawMessage ?? "",
                        "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _displayMessageService.ShowMessage(AccessConnectivityEngineInstaller.CheckerProgress.RawMessage ?? "",
                       "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// Same flow as the access connectivity handler, with the .NET download source and
        /// installer.
        /// </summary>
        private async Task OnInstallDotNetCommandExecuted()
        {
            Busy();

            // Download
            if (await DotNetInstaller.DownloadAsync(RequirementsInstallersConfiguration.DotNet40, CancellationToken.None))
            {
                // Install
                if (await DotNetInstaller.InstallAsync(CancellationToken.None))
                {
                    // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                    if (!DotNetInstaller.Check())
                    {
                        PromptRestartAfterInstallation();
                    }
                }
                else
                {
                    _displayMessageService.ShowMessage(DotNetInstaller.CheckerProgress.RawMessage ?? "",
                        "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _displayMessageService.ShowMessage(DotNetInstaller.CheckerProgress.RawMessage ?? "",
                      "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// Same download, install and recheck flow, applied to the geocoder installer.
        /// </summary>
        private async Task OnInstallGeoCoderCommandExecuted()
        {
            Busy();

            // Download
            if (await GeoCoderInstaller.DownloadAsync(RequirementsInstallersConfiguration.GeoCoder, CancellationToken.None))
            {
                // Install
                if (await GeoCoderInstaller.InstallAsync(CancellationToken.None))
                {
                    // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                    if (!GeoCoderInstaller.Check())
                    {
                        PromptRestartAfterInstallation();
                    }
                }
                else
                {
                    _displayMessageService.ShowMessage(GeoCoderInstaller.CheckerProgress.RawMessage ?? "",
                        "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _displayMessageService.ShowMessage(GeoCoderInstaller.CheckerProgress.RawMessage ?? "",
                      "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        private async Task OnInstallSqlExpressCommandExecuted()
        {
            Busy();

            // Only this handler gives its installer the owner window and a callback that writes
            // this view model's BlurVisibility, which lets the installer blur and unblur the main
            // window itself.
            SqlServerExpressInstaller.OwnerView = View;
            SqlServerExpressInstaller.BlurVisibilityAction = (x) =>
            {
                BlurVisibility = x;
            };

            // Download
            if (await SqlServerExpressInstaller.DownloadAsync(RequirementsInstallersConfiguration.SqlServerExpressX64, CancellationToken.None))
            {
                // Install
                if (await SqlServerExpressInstaller.InstallAsync(CancellationToken.None))
                {
                    // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                    if (!SqlServerExpressInstaller.Check())
                    {
                        PromptRestartAfterInstallation();
                    }
                }
                else
                {
                    _displayMessageService.ShowMessage(SqlServerExpressInstaller.CheckerProgress.RawMessage ?? "",
                       "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _displayMessageService.ShowMessage(SqlServerExpressInstaller.CheckerProgress.RawMessage ?? "",
                     "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// Same download, install and recheck flow, applied to the LocalDB installer.
        /// </summary>
        private async Task OnInstallSqlLocalDbCommandExecuted()
        {
            Busy();

            // Download
            if (await SqlServerLocalDbInstaller.DownloadAsync(RequirementsInstallersConfiguration.SqlServerLocalDbX64, CancellationToken.None))
            {
                // Install
                if (await SqlServerLocalDbInstaller.InstallAsync(CancellationToken.None))
                {
                    // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                    if (!SqlServerLocalDbInstaller.Check())
                    {
                        PromptRestartAfterInstallation();
                    }
                }
                else
                {
                    _displayMessageService.ShowMessage(SqlServerLocalDbInstaller.CheckerProgress.RawMessage ?? "",
                       "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                _displayMessageService.ShowMessage(SqlServerLocalDbInstaller.CheckerProgress.RawMessage ?? "",
                     "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// No download step here: the installer is asked to install directly, then rechecked as in
        /// the other handlers.
        /// </summary>
        private async Task OnInstallSharedProjectsAvailabilityCommandExecuted()
        {
            Busy();

            // Install
            if (await SharedProjectsAvailabilityInstaller.InstallAsync(CancellationToken.None))
            {
                // Prompt user for install dependencies if serivce progress message pending restart and check status as completed
                if (!SharedProjectsAvailabilityInstaller.Check())
                {
                    PromptRestartAfterInstallation();
                }
            }
            else
            {
                _displayMessageService.ShowMessage(SharedProjectsAvailabilityInstaller.CheckerProgress.RawMessage ?? "",
                    "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Log
            await SaveLogs(false, View);

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// The only path that opens the feedback dialog; it sets no Busy itself because SaveLogs
        /// sets it and frees the view at the end.
        /// </summary>
        private async Task OnSendLogsCommandExecute()
        {
            await SaveLogs(true, View);
        }

        /// <summary>
        /// Installs or uninstalls the main application depending on the current label. The 64-bit
        /// test runs before Busy, so its early return needs no Free; the refusal is logged and
        /// shown to the user.
        /// </summary>
        private async Task OnInstallTRACCCommandExecuted()
        {
            TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                  new OperationProgress(0, 0, "Checking TRACC installation", OperationState.Running));

            // Check and prepair environment
            if (!TRACCInstaller.EnvironmentService.Is64BitOperatingSystem())
            {
                string errorMessage = "Cannot install TRACC on x86 operating system.";
                TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                   new OperationProgress(0, 0, errorMessage, OperationState.Failed));

                _displayMessageService.ShowMessage(errorMessage, "Installation failed.",
                MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            Busy();

            // The label is re-read from the registry right before branching, so the branch follows
            // the machine's state at the time of the click rather than the value shown since load.
            SetTRACCInstallerButtonTitle();

            // Check for uninstall state
            if (TRACCInstallerTitle.ToLower().StartsWith("uninstall"))
            {
                try
                {
                    string uninstallerPath;
                    // The key is opened, read and disposed at once; a missing key or value leaves
                    // uninstallerPath null, which the next test treats as not found.
                    using (var traccKey = TRACCKey)
                    {
                        uninstallerPath = traccKey?.GetValue("InstallerPath") as string;
                    }
                    // Without an InstallerPath value there is nothing to derive the uninstaller
                    // from, so the run is logged, reported and ended here with its own log save,
                    // label refresh and Free.
                    if (string.IsNullOrWhiteSpace(uninstallerPath))
                    {
                        TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                                               new OperationProgress(0, 0, "Cannot uninstall TRACC, file not found", OperationState.TerminatedBySystem));

                        _displayMessageService.ShowMessage("Cannot uninstall TRACC, file not found");

                        await SaveLogs(false, View);

                        SetTRACCInstallerButtonTitle();
                        Free();

                        return;
                    }

                    uninstallerPath = uninstallerPath.Substring(0, uninstallerPath.LastIndexOf("\\"));
                    uninstallerPath += "\\unins000.exe";

                    using (Process process = new Process())
                    {
                        // The verb is runas and ErrorDialog is set; the process exit is awaited so
                        // the label refresh in the common tail reads the registry after the
                        // uninstaller has finished.
                        process.StartInfo = new ProcessStartInfo() { Verb = "runas", ErrorDialog = true, FileName = uninstallerPath };
                        process.Start();
                        await process.WaitForExitAsync(CancellationToken.None);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the uninstall branch is logged as Faulted with the
                    // exception attached, logs are saved, the view is freed and then the message
                    // is shown; this path returns before the common tail.
                    TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                                           new OperationProgress(0, 0, ex.Message, OperationState.Faulted)
                                           {
                                               FailureException = ex
                                           });
                    await SaveLogs(false, View);

                    SetTRACCInstallerButtonTitle();
                    Free();

                    // Prompt
                    _displayMessageService.ShowMessage(TRACCInstaller.CheckerProgress.RawMessage ?? "",
                           "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);

                    return;
                }
            }
            else
            {
                try
                {
                    // A second 64-bit test, this time through the injected _environmentService
                    // rather than TRACCInstaller.EnvironmentService; throwing sends it to the
                    // catch below as a Faulted entry.
                    if (!_environmentService.Is64BitOperatingSystem())
                    {
                        throw new CoreGenericException("TRACC not supported by x86 platform.");
                    }

                    var downloadLink = RequirementsInstallersConfiguration.GARLELIOInstallerX64;

                    // Download
                    if (await TRACCInstaller.DownloadAsync(downloadLink, CancellationToken.None))
                    {
                        // Install
                        if (await TRACCInstaller.InstallAsync(CancellationToken.None))
                        {
                            // Update Installer Log
                            TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                                new OperationProgress(0, 0, "Installation completed", OperationState.Ended));
                        }
                        else
                        {
                            // Install failure and download failure are logged as
                            // TerminatedBySystem with the same text; only the message box title
                            // tells them apart.
                            TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                               new OperationProgress(0, 0, "Installation failed", OperationState.TerminatedBySystem));

                            _displayMessageService.ShowMessage(TRACCInstaller.CheckerProgress.RawMessage ?? "",
                             "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    else
                    {
                        // Update Installer Log
                        TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                              new OperationProgress(0, 0, "Installation failed", OperationState.TerminatedBySystem));

                        _displayMessageService.ShowMessage(TRACCInstaller.CheckerProgress.RawMessage ?? "",
                          "Downloading failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged as Faulted with the exception attached and logs are
                    // saved at once; this catch does not return, so the common tail below saves
                    // logs again, refreshes the label and frees the view.
                    TRACCInstaller.LogServiceHistory(nameof(TRACCInstaller),
                        new OperationProgress(0, 0, ex.Message, OperationState.Faulted)
                        {
                            FailureException = ex
                        });
                    await SaveLogs(false, View);

                    // Prompt
                    _displayMessageService.ShowMessage(TRACCInstaller.CheckerProgress.RawMessage ?? "",
                           "Installation failed.", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            // Common tail for a finished uninstall and for every install outcome: bundle the logs,
            // re-read the label from the registry, free the view.
            await SaveLogs(false, View);

            // Set installer button title
            SetTRACCInstallerButtonTitle();

            // Set view to not busy
            Free();
        }

        /// <summary>
        /// Both keys are opened fresh on every access from HKLM\Software\Privora\TRACC. Any
        /// missing level yields null instead of throwing.
        /// </summary>
        private RegistryKey PrivoRaKey => Registry.LocalMachine?.OpenSubKey(@"Software\Privora");

        private RegistryKey TRACCKey => Registry.LocalMachine?.OpenSubKey(@"Software\Privora\TRACC");

        /// <summary>
        /// Sets the label to Uninstall only when both the parent key and its TRACC subkey exist
        /// under HKLM; any exception while reading the registry falls back to Install. Each key is
        /// disposed as soon as it has been tested.
        /// </summary>
        private void SetTRACCInstallerButtonTitle()
        {
            try
            {
                // Check for uninstall state
                bool uninstallState = false;

                using (var privoRaKey = PrivoRaKey)
                {
                    if (privoRaKey != null)
                    {
                        using (var traccKey = TRACCKey)
                        {
                            uninstallState = traccKey != null;
                        }
                    }
                }

                if (uninstallState)
                {
                    TRACCInstallerTitle = "Uninstall TRACC";
                }
                else
                {
                    TRACCInstallerTitle = "Install TRACC";
                }
            }
            catch
            {
                TRACCInstallerTitle = "Install TRACC";
            }
        }

        #endregion "Button Command Event Handlers"

        #endregion "Methods"
    }
}
