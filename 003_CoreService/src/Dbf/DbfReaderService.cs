/*
 * Declares the IDbfReader service type with an empty body, adding no members.
 */
using Core.Contract.Dbf;

namespace Core.Service.Dbf
{
    public class DbfReaderService : IDbfReader
    {
    }
}
