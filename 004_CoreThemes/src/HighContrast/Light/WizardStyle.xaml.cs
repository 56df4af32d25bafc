/*
 * Code-behind for a resource dictionary whose CloseClick handler closes the Window that is the
 * templated parent of the clicked element.
 */
using System.Windows;

namespace Core.Themes.HighContrast.Light
{
    public partial class WizardStyle : ResourceDictionary
    {
        public WizardStyle()
        {
            InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Window parentWindow = ((FrameworkElement)sender).TemplatedParent as Window;
            parentWindow.Close();
        }
    }
}
