// Stand-in for the WPF host assembly at run time under Mono (WPF is not in Mono); compile time uses the real reference assemblies.
using System.IO;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        /// <summary>No program resources are compiled into a WPF application here, so every resource is one the program doesn't hold.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            if (uriResource == null)
                throw new ArgumentNullException(nameof(uriResource));
            var path = uriResource.IsAbsoluteUri ? uriResource.AbsolutePath : uriResource.OriginalString;
            throw new IOException($"Cannot locate resource '{path.TrimStart('/').ToLowerInvariant()}'.");
        }
    }

    public class ResourceDictionary { }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; }
    }
}
