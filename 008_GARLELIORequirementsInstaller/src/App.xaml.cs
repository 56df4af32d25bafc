using System.Windows;
using GARLELIO.Services.DI;

namespace GARLELIO.RequirementsInstaller
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new AutofacDependencyInjectionService().Initialize();
            // MainWindowViewModel creates the main window; closing it shuts the application down.
            new MainWindowViewModel().ShowDialog();
        }
    }
}
