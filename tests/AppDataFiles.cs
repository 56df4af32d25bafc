using System;
using System.Collections.Generic;
using System.IO;

namespace Tests
{
    /// <summary>
    /// The program keeps its project lists, projections and templates in the user's and the machine's application data
    /// folders; a test that writes them puts back what was there (or removes what it made) when disposed.
    /// </summary>
    internal sealed class AppDataFiles : IDisposable
    {
        private readonly Dictionary<string, byte[]> _saved = new Dictionary<string, byte[]>();

        public AppDataFiles(params string[] paths)
        {
            foreach (var path in paths)
                _saved[path] = File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        public void Dispose()
        {
            foreach (var file in _saved)
            {
                if (file.Value == null)
                    File.Delete(file.Key);
                else
                    File.WriteAllBytes(file.Key, file.Value);
            }
        }
    }
}
