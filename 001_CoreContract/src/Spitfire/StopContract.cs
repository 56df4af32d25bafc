using System;
using System.Globalization;
using Core.Common;
using Microsoft.SqlServer.Types;
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
  /// <summary>
  /// Contract for Spitfire Stop.
  /// Contract objects are a subset of PublicTransport objects and are used
  /// to transfer Spitfire data between different parts of the application.
  /// </summary>
  [Serializable]
  public class StopContract : ObservableObject
  {
    /// <summary>
    /// Gets or Sets the Stop Code.
    /// </summary>
    public string Code
    {
      get => _code;
      set
      {
        // Ordinal comparison treats values differing only in case or culture as a change, so each
        // such edit raises a notification; null and empty string also count as different.
        if (string.Equals(_code, value, StringComparison.Ordinal))
        {
          return;
        }

        _code = value;

        OnPropertyChanged(nameof(Code));
      }
    }

    /// <summary>
    /// Gets the Stop Location Geometry.
    /// </summary>
    public SqlGeometry LocationGeometry => LocationString.ToSqlGeometry();

    /// <summary>
    /// Gets or Sets the Stop Location String.
    /// </summary>
    public string LocationString
    {
      get => _locationString;
      set
      {
        if (string.Equals(_locationString, value, StringComparison.Ordinal))
        {
          return;
        }

        _locationString = value;

        // LocationGeometry has no field of its own and is re-parsed from LocationString on every
        // read, so binding targets must be told it changed whenever the string changes.
        OnPropertyChanged(nameof(LocationGeometry));
        OnPropertyChanged(nameof(LocationString));
      }
    }

    /// <summary>
    /// Gets or Sets the Stop Name.
    /// </summary>
    public string Name
    {
      get => _name;
      set
      {
        if (string.Equals(_name, value, StringComparison.Ordinal))
        {
          return;
        }

        _name = value;

        OnPropertyChanged(nameof(Name));
      }
    }

    /// <summary>
    /// Gets or Sets the PTNetwork Id.
    /// </summary>
    public int PTNetworkId
    {
      get => _ptNetworkId;
      set
      {
        if (_ptNetworkId == value)
        {
          return;
        }

        _ptNetworkId = value;

        OnPropertyChanged(nameof(PTNetworkId));
      }
    }

    /// <summary>
    /// Gets or Sets the Route Stop Index.
    /// </summary>
    public int RouteStopIndex
    {
      get => _routeStopIndex;
      set
      {
        if (_routeStopIndex == value)
        {
          return;
        }

        _routeStopIndex = value;

        OnPropertyChanged(nameof(RouteStopIndex));
      }
    }

    /// <summary>
    /// Gets or Sets the Stop Id.
    /// </summary>
    public int StopId
    {
      get => _stopId;
      set
      {
        if (_stopId == value)
        {
          return;
        }

        _stopId = value;

        OnPropertyChanged(nameof(StopId));
      }
    }

    /// <summary>
    /// Gets or Sets a flag to Suspend the stop..
    /// </summary>
    public bool Suspend
    {
      get => _suspend;
      set
      {
        if (_suspend == value)
        {
          return;
        }

        _suspend = value;

        OnPropertyChanged(nameof(Suspend));
      }
    }

    /// <summary>
    /// Gets or Sets the Stop Town.
    /// </summary>
    public string Town
    {
      get => _town;
      set
      {
        if (string.Equals(_town, value, StringComparison.Ordinal))
        {
          return;
        }

        _town = value;

        OnPropertyChanged(nameof(Town));
      }
    }

    /// <summary>
    /// Gets or Sets the Stop Location X co-ordinate.
    /// </summary>
    public double XCoord
    {
      get => _xCoord;
      set
      {
        // Exact double comparison: only a bit-identical value skips the notification, and NaN
        // never equals itself, so assigning NaN raises the event on every set.
        if (_xCoord == value)
        {
          return;
        }

        _xCoord = value;

        OnPropertyChanged(nameof(XCoord));
      }
    }

    /// <summary>
    /// Gets or Sets the Stop Location Y co-ordinate.
    /// </summary>
    public double YCoord
    {
      get => _yCoord;
      set
      {
        if (_yCoord == value)
        {
          return;
        }

        _yCoord = value;

        OnPropertyChanged(nameof(YCoord));
      }
    }

    #region Fields

    private string _code;
    private string _locationString;
    private string _name;
    private int _ptNetworkId;
    private int _routeStopIndex;
    private int _stopId;
    private bool _suspend;
    private string _town;
    private double _xCoord;
    private double _yCoord;

    #endregion Fields

    /// <summary>
    /// Initializes a new instance of the <see cref="StopContract" /> class
    /// </summary>
    public StopContract()
    {
      // Town and Code start as empty strings rather than null, so ordinal comparison and string
      // display see a value from construction; Name and LocationString stay null until set.
      Town = string.Empty;

      Code = string.Empty;
    }

    /// <summary>
    /// Returns Stop Location String.
    /// </summary>
    public string GetStopLocation()
    {
      // The point text is built from XCoord and YCoord only and does not read or update
      // LocationString; e.g. X 1.5, Y 2 gives "POINT (1.5 2)". Numbers are formatted with the
      // invariant culture, so the decimal separator is always a point.
      return $"POINT ({XCoord.ToString(CultureInfo.InvariantCulture)} {YCoord.ToString(CultureInfo.InvariantCulture)})";
    }
    /// <summary>
    /// Returns a string representation of this instance.
    /// </summary>
    public override string ToString()
    {
      // Name may still be null here, in which case interpolation renders it as nothing, e.g. "0-".
      return $"{StopId}-{Name}";
    }
  }
}
