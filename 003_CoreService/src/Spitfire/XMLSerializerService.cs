using Core.Contract.Interfaces.Spitfire;
using PointMap;
using System.IO;
using System.Xml.Serialization;

namespace Core.Service.Spitfire
{
    /// <summary>
    /// A Generic XMLSerializerService to handle XML reading and writing
    /// </summary>
    /// <typeparam name="T">A Generic type bounded to Class type</typeparam>
    public class XMLSerializerService<T> : IXMLSerializerService<T> where T : class, new()
    {
        #region Public Methods
        /// <summary>
        /// Implementing IXMLSerializerService's Load method to load content from filename
        /// </summary>
        /// <param name="filename">Filename to load from</param>
        /// <returns>Generic class to load the content into</returns>
        T IXMLSerializerService<T>.Load(string filename)
        {
            T result = new T();

            // A missing file gives a new default instance instead of an error.
            if (File.Exists(filename))
                result = result.ImportFromXML(filename, typeof(T)) as T;

            return result;
        }

        /// <summary>
        /// Saves Generic object to file
        /// </summary>
        /// <param name="obj">Generic object to serialize to file</param>
        /// <param name="filename">Filename to serialize the Generic object to</param>

        public void Save(T obj, string filename)
        {
            // Serializes using the declared type T, not the runtime type of obj.
            obj.SaveAsXML(typeof(T), filename);
        }
        #endregion
    }
}
