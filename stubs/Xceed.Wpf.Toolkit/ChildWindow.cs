// Stand-in for the Xceed WPF toolkit: its ChildWindow, a plain content control (only its type name is read).
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>Window-like control hosted inside another element.</summary>
    public class ChildWindow : ContentControl
    {
    }
}
