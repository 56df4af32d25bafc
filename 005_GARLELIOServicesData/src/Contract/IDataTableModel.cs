namespace GARLELIO.Services.Data.Contract
{
    /// <summary>
    /// Marks an entity whose rows TablesReference can build into a DataTable for bulk copy.
    /// </summary>
    public interface IDataTableModel
    {
    }
}
