/*
 * Code-behind for the input window; it only loads the window's XAML.
 */
using System.Windows;

namespace GARLELIO.RequirementsInstaller.Views
{
    public partial class InputView : Window
    {
        public InputView()
        {
            InitializeComponent();
        }
    }
}
