namespace Core.Contract.Spitfire
{
  /// <summary>
  /// Contract for Spitfire RouteHeader.
  /// Contract objects are a subset of PublicTransport objects and are used
  /// to transfer Spitfire route data between different parts of the application.
  /// </summary>
  public class RouteHeaderWithServiceContract : RouteHeaderContract
  {
    /// <summary>Gets or Sets the serviceNumber</summary>
    public string ServiceNumber
    {
      get => _serviceNumber;
      set
      {
        // Ordinal comparison means a change in letter case alone counts as a new service number
        // and raises a notification.
        if (string.Equals(_serviceNumber, value, System.StringComparison.Ordinal))
        {
          return;
        }

        _serviceNumber = value;

        OnPropertyChanged(nameof(ServiceNumber));
      }
    }

    /// <summary>Returns the description of the route header with its service.</summary>
    public override string ToString()
    {
      // ServiceId and RouteHeaderId come from the base contract; a null ServiceNumber renders as
      // an empty value in this text.
      return $"Service Number : {ServiceNumber} + Service Id : {ServiceId} + RouteHeaderId : {RouteHeaderId}";
    }

    #region Fields

    private string _serviceNumber;

    #endregion Fields
  }
}
