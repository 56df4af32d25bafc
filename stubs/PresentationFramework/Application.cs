// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject { }
}
