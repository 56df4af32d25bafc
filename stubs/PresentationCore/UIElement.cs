// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
namespace System.Windows
{
    public class UIElement : Media.Visual
    {
        public bool IsEnabled { get; set; }

        public Visibility Visibility { get; set; }
    }

    public enum Visibility : byte { Visible = 0, Hidden = 1, Collapsed = 2 }

    public class RoutedEventArgs : EventArgs { }
}
