/*
 * Base view model bound to a single Window. The constructor resolves shared services, subscribes
 * to the window's lifecycle events and builds a close command. The IsBusy state blocks both that
 * command and user-initiated closing, and it also drives CanElementBeEnabled. Subclasses hook in
 * through the virtual On* methods and RegisterViewWhenClosed. The window stays topmost only while
 * it is active.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using Core.Common;
using Core.Contract.Data.IO;
using Core.Contract.DependencyInjection;
using Core.Contract.Interfaces.Mvvm;
using Prism.Commands;
using Prism.Mvvm;
using System.Reflection;

namespace GARLELIO.RequirementsInstaller
{
    /// <summary>
    /// ViewModelBase base class.
    /// </summary>
    /// <seealso cref="BindableBase"/>
    public class ViewModelBase : BindableBase
    {
        #region Fields

        private Visibility _blurVisibility;
        private bool _canElementBeEnabled;
        private bool _isBusy;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase" /> class.
        /// </summary>
        protected ViewModelBase(Window view)
        {
            // The container is resolved statically first, and then the other services are resolved
            // through it.
            DependencyInjectionService = AutofacDependencyInjector.ResolveService<IDependencyInjectionService>();
            DisplayMessageService = DependencyInjectionService.Resolve<IDisplayMessageService>();
            FileService = DependencyInjectionService.Resolve<IFileService>();
            CanElementBeEnabled = true;
            SetView(view);
            View.Closing += View_Closing;
            View.Closed += View_Closed;
            View.Loaded += View_Loaded;
            View.Activated += View_Activated;
            View.Deactivated += View_Deactivated;
            // The command can execute only while the model is not busy. ObservesProperty raises
            // CanExecuteChanged whenever IsBusy changes, so bound buttons re-enable when work
            // finishes.
            CloseCommand = new DelegateCommand(() =>
            {
                View?.Close();
                View.Closing -= View_Closing;
                View.Closed -= View_Closed;
                View.Loaded -= View_Loaded;
                View.Activated -= View_Activated;
                View.Deactivated -= View_Deactivated;
            }, () => !IsBusy).ObservesProperty(() => IsBusy);
        }

        #endregion

        #region Properties

        protected IDependencyInjectionService DependencyInjectionService { get; }

        protected IDisplayMessageService DisplayMessageService { get; }

        protected IFileService FileService { get; }

        /// <summary>
        /// Gets or sets the close command.
        /// </summary>
        /// <Value>The close command.</Value>
        public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the window.
        /// </summary>
        /// <Value>The window.</Value>
        protected Window View { get; private set; }

        /// <summary>
        /// Reports the version of the assembly that contains ViewModelBase, which need not be the
        /// assembly a subclass lives in.
        /// </summary>
        public string CurrentVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public Visibility BlurVisibility
        {
            get => _blurVisibility;
            set => SetProperty(ref _blurVisibility, value);
        }

        public bool CanElementBeEnabled
        {
            get => _canElementBeEnabled;
            set => SetProperty(ref _canElementBeEnabled, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            // The callback runs only when the value actually changes, keeping CanElementBeEnabled
            // as the inverse of IsBusy, for example true to false.
            set => SetProperty(ref _isBusy, value, () =>
            {
                CanElementBeEnabled = !value;
            });
        }

        #endregion

        #region ShowDialog

        /// <summary>
        /// With no owner the window centers on the screen. Otherwise it centers on the owner and
        /// becomes its child. The call blocks until the window closes.
        /// </summary>
        public void ShowDialog(Window owner = null)
        {
            if (owner == null)
            {
                View.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                View.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                View.Owner = owner;
            }
            View?.ShowDialog();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Busy and Free should be paired around long work. Busy also shows the wait cursor and
        /// disables the close command.
        /// </summary>
        protected void Busy()
        {
            IsBusy = true;
            if (View != null)
            {
                View.Cursor = Cursors.Wait;
            }
        }

        protected void Free()
        {
            IsBusy = false;

            if (View != null)
            {
                View.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Virtual Method when view closed.
        /// </summary>
        protected virtual void OnViewClosed()
        {
        }

        /// <summary>
        /// Virtual Method when view closing.
        /// </summary>
        protected virtual void OnViewClosing()
        {
        }

        /// <summary>
        /// Virtual method when view loaded.
        /// </summary>
        protected virtual Task OnViewLoaded()
        {
            return Task.CompletedTask;
        }


        /// <summary>
        /// Virtual method when register view.
        /// </summary>
        protected virtual void RegisterViewWhenClosed()
        {
        }

        /// <summary>
        /// Sets view.
        /// </summary>
        /// <param name="view">The view.</param>
        protected void SetView(Window view)
        {
            View = view;
        }

        /// <summary>
        /// Sets the data context of the view.
        /// </summary>
        /// <param name="dataContext">
        /// The data context.
        /// </param>
        protected void SetViewDataContext(object dataContext)
        {
            View.DataContext = dataContext;
        }

        /// <summary>
        /// Handlers are detached before RegisterViewWhenClosed and attached again after it. If an
        /// override calls SetView with a new window, the handlers and the DataContext move to that
        /// window instead of the closed one.
        /// </summary>
        private void View_Closed(object sender, EventArgs e)
        {
            View.Closing -= View_Closing;
            View.Closed -= View_Closed;
            View.Loaded -= View_Loaded;
            View.Activated -= View_Activated;
            View.Deactivated -= View_Deactivated;
            RegisterViewWhenClosed();
            View.Closing += View_Closing;
            View.Closed += View_Closed;
            View.Loaded += View_Loaded;
            View.Activated += View_Activated;
            View.Deactivated += View_Deactivated;
            View.DataContext = this;
            OnViewClosed();
        }

        private void View_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled while busy, but OnViewClosing is still called even when the
            // close is vetoed.
            e.Cancel = IsBusy;
            OnViewClosing();
        }

        /// <summary>
        /// Because this is async void, an exception from OnViewLoaded is raised on the dispatcher
        /// instead of being returned to a caller.
        /// </summary>
        private async void View_Loaded(object sender, RoutedEventArgs e)
        {
            await OnViewLoaded();
        }
        #endregion

        private void View_Activated(object sender, EventArgs e)
        {
            View.Topmost = true;
        }

        private void View_Deactivated(object sender, EventArgs e)
        {
            View.Topmost = false;
        }
    }
}
