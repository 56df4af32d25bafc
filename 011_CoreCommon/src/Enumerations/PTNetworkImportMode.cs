namespace Core.Common.Enumerations
{
    /// <summary>
    /// Import choices offered in lists (GetEnumValues), so each member is its own value.
    /// </summary>
    public enum PTNetworkImportMode
    {
        Create,
        Replace,
        NewNetwork,
        ExistingNetwork
    }
}
