// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
namespace System.Windows
{
    public class FrameworkElement : UIElement { }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }

    public class ContentControl : Control { }

    public class UserControl : ContentControl { }
}

namespace System.Windows
{
    public class Window : Controls.ContentControl
    {
        public bool Topmost { get; set; }
    }
}
