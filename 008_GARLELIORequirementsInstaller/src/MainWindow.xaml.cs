/*
 * Code-behind for the main window; it only loads the window's XAML.
 */
using System.Windows;

namespace GARLELIO.RequirementsInstaller
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
