/*
 * Describes one index. Its columns, type, uniqueness and parent object are all kept as text rather
 * than as parsed values.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public class IndexInfo
    {
        public string Name { get; set; }
        public string Columns { get; set; }
        public string Type { get; set; }
        public string Unique { get; set; }
        public string Parent { get; set; }
        public string ParentType { get; set; }
    }
}
