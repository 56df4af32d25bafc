/*
 * Describes one server login: its names, its access and deny flags, and one flag per fixed server
 * role, such as sysadmin, dbcreator or bulkadmin, that is true when the login holds that role.
 */
namespace GARLELIO.Services.Data.Contract.Metadata
{
    public class SqlServerLoginInfo
    {
        public bool BulkAdmin { get; set; }
        public bool DbCreator { get; set; }
        public bool DenyLogin { get; set; }
        public bool DiskAdmin { get; set; }
        public bool HasAccess { get; set; }
        public string LoginName { get; set; }
        public string Name { get; set; }
        public bool ProcessAdmin { get; set; }
        public bool SecurityAdmin { get; set; }
        public bool ServerAdmin { get; set; }
        public bool SetupAdmin { get; set; }
        public bool SysAdmin { get; set; }
    }
}
