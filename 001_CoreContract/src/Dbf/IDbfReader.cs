namespace Core.Contract.Dbf
{
    /// <summary>
    /// DBF reader service interface (DbfReaderService implements it; it has no members yet).
    /// </summary>
    public interface IDbfReader
    {
    }
}
