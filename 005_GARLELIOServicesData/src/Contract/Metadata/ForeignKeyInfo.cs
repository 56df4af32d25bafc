/*
 * Names a foreign key and the table that holds it.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public class ForeignKeyInfo
    {
        public string Name { get; set; }
        public string Table { get; set; }
    }
}
