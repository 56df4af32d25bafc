/*
 * Declares saving and loading by file name for reference types with parameterless constructors.
 */
namespace Core.Contract.Interfaces.Spitfire
{
    public interface IXMLSerializerService<T> where T : class, new()
    {
        void Save(T obj, string filename);

        T Load(string filename);
    }
}
