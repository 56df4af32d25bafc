using Microsoft.SqlServer.Types;

namespace Core.Contract.Spitfire
{
    /// <summary>
    /// One census area of a census header; its outline as stored.
    /// </summary>
    public class CensusContract
    {
        public SqlGeometry LocationGeometry { get; set; }
    }
}
