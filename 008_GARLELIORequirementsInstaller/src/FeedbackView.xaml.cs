/*
 * Code-behind for the feedback window; it only loads the window's XAML.
 */
using System.Windows;

namespace GARLELIO.RequirementsInstaller
{
    public partial class FeedbackView : Window
    {
        public FeedbackView()
        {
            InitializeComponent();
        }
    }
}
