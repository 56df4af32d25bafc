using GARLELIO.Services.Data.Contract.Metadata;

namespace Core.Service.Spitfire
{
    // The PT network tables that PTNetworkService.Append bulk-copies: each table's name in the
    // form BulkCopyService.CreateTable takes ("dbo.Stop"), and the stored size of each text column
    // that is cut to fit before the copy (the entity configurations' HasMaxLength).
    public static class PTNetworkTableReference { public const string DataTableName = Tables.PTNetwork; }

    public static class ServiceTableReference { public const string DataTableName = Tables.Service; }

    public static class StopTableReference
    {
        public const string DataTableName = Tables.Stop;
        public static class Code { public const int MaxLength = 30; }
        public static class Name { public const int MaxLength = 48; }
        public static class Town { public const int MaxLength = 24; }
    }

    public static class RouteDirectionTableReference { public const string DataTableName = Tables.RouteDirection; }

    public static class RouteHeaderTableReference
    {
        public const string DataTableName = Tables.RouteHeader;
        public static class Code { public const int MaxLength = 6; }
    }

    public static class RouteStopTableReference { public const string DataTableName = Tables.RouteStop; }

    public static class TripHeaderTableReference
    {
        public const string DataTableName = Tables.TripHeader;
        public static class Code { public const int MaxLength = 6; }
    }

    public static class TripTimeTableReference { public const string DataTableName = Tables.TripTime; }
}
