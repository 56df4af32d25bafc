// Stand-in for the Xceed WPF toolkit: its RichTextBox, here the plain WPF rich text box.
namespace Xceed.Wpf.Toolkit
{
    /// <summary>Rich text box that Core.Themes' PublishTextBox derives from.</summary>
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
    }
}
