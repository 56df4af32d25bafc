/*
 * Dialog view model that asks the user for a new SQL Server instance name and closes only on an
 * accepted name or on cancel. Ok rejects an empty name or one that the SQL Server service reports
 * as already installed, leaving the dialog open with the error shown. Cancel clears the name, sets
 * an error and closes.
 */
using Core.Contract.Data.Engines;
using Core.Contract.DependencyInjection;
using Prism.Commands;
using System.Windows.Input;
using GARLELIO.RequirementsInstaller.Views;

namespace GARLELIO.RequirementsInstaller
{
    public class InputViewModel : ViewModelBase
    {
        #region Fields

        private string _instanceName;
        private string _errorMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// The view is created here and bound to this instance; errorMessage is shown at first and
        /// the name starts empty.
        /// </summary>
        public InputViewModel(string errorMessage) : base(new InputView())
        {
            SetViewDataContext(this);

            ErrorMessage = errorMessage;
            InstanceName = string.Empty;

            // Cancel leaves InstanceName empty and ErrorMessage set, which sets it apart from an
            // accepted name.
            CancelCommand = new DelegateCommand(() =>
            {
                InstanceName = string.Empty;
                ErrorMessage = "Instance name is invalid. it's not chosen by user.";
                View?.Close();

                return;
            });
            OkCommand = new DelegateCommand(OnOkCommandExecuted);
        }

        #endregion

        #region Comamnds

        public ICommand CancelCommand { get; set; }

        public ICommand OkCommand { get; set; }

        #region OkCommand

        private void OnOkCommandExecuted()
        {
            // The service comes from a lifetime scope that is disposed when the using block ends,
            // including on the early returns.
            using (var wrapper = DependencyInjectionService.ResolveWithLifetimeScope<ISqlServerService>())
            {
                if (string.IsNullOrEmpty(InstanceName))
                {
                    ErrorMessage = "Error: instance name could not be empty.";
                    return;
                }

                if (wrapper.Service.IsInstalled(InstanceName))
                {
                    ErrorMessage = $"Error: instance name: '{InstanceName}' is already chosen by another installation, try another one.";
                    return;
                }

                // Closing only here keeps the dialog open after each error until a valid name is
                // entered or Cancel is chosen.
                View?.Close();
            }
        }

        #endregion

        #endregion

        #region Properties

        public string InstanceName
        {
            get { return _instanceName; }
            set
            {
                SetProperty(ref _instanceName, value, nameof(InstanceName));
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                SetProperty(ref _errorMessage, value, nameof(ErrorMessage));
            }
        }

        #endregion
    }
}
