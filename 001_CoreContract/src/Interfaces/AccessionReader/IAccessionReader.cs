/*
 * Declares a generic reader that loads items by a list of ids or loads only their headers.
 */
using System.Collections.Generic;

namespace Core.Contract.Interfaces.AccessionReader
{
    public interface IAccessionReader<T>
    {
        IList<T> Read(IList<int> ids);

        IList<T> ReadHeaders();
    }
}
