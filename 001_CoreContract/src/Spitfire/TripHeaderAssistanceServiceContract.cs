/*
 * Holds one assistance-service record for a trip header as a bindable object: each property keeps
 * its value in a private field and, through the ObservableObject base, reports a change only when
 * the new value differs from the stored one. The two ids and the network id are integers compared
 * with ==. Every other value, including the weekday entries and the start and end times, is kept
 * as text and compared ordinally, so differences in case or whitespace count as changes. No
 * constructor sets defaults, so text properties start null and integers start at zero. Nothing
 * checks or converts the values.
 */
using PointMap.Wpf;

namespace Core.Contract.Spitfire
{
  public class TripHeaderAssistanceServiceContract : ObservableObject
  {
    #region Public Properties
    /// <summary>
    /// TripHeaderAssistanceServiceId
    /// </summary>
    public int TripHeaderAssistanceServiceId
    {
      get => _tripHeaderAssistanceServiceId;
      set
      {
        // On a fresh instance, assigning zero matches the default field value, so no notification
        // is raised for it.
        if (_tripHeaderAssistanceServiceId == value)
        {
          return;
        }
        _tripHeaderAssistanceServiceId = value;
        // The notification comes after the field is updated, so a handler that reads the property
        // sees the new id.
        OnPropertyChanged(nameof(TripHeaderAssistanceServiceId));
      }
    }

    /// <summary>
    /// TripHeaderId
    /// </summary>
    public int TripHeaderId
    {
      get => _tripHeaderId;
      set
      {
        // TripHeaderId is not checked against TripHeaderAssistanceServiceId or any other value,
        // and any int is accepted, including negatives.
        if (_tripHeaderId == value)
        {
          return;
        }
        _tripHeaderId = value;
        OnPropertyChanged(nameof(TripHeaderId));
      }
    }

    /// <summary>
    /// AssistanceServiceType
    /// </summary>
    public string AssistanceServiceType
    {
      get => _assistanceServiceType;
      set
      {
        // An ordinal comparison treats null as equal to null but not to an empty string, so
        // setting "" on a fresh instance raises a notification.
        if (string.Equals(_assistanceServiceType, value, System.StringComparison.Ordinal))
        {
          return;
        }
        // The field must be set before OnPropertyChanged is called, or handlers would read the old
        // text.
        _assistanceServiceType = value;
        OnPropertyChanged(nameof(AssistanceServiceType));
      }
    }

    /// <summary>
    /// AssistanceAvailability
    /// </summary>
    public string AssistanceAvailability
    {
      get => _assistanceAvailability;
      set
      {
        // Case matters here: changing "yes" to "Yes" stores the new text and notifies listeners.
        if (string.Equals(_assistanceAvailability, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _assistanceAvailability = value;
        OnPropertyChanged(nameof(AssistanceAvailability));
      }
    }

    /// <summary>
    /// AccessibilityTrainedStaff
    /// </summary>
    public string AccessibilityTrainedStaff
    {
      get => _accessibilityTrainedStaff;
      set
      {
        if (string.Equals(_accessibilityTrainedStaff, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _accessibilityTrainedStaff = value;
        OnPropertyChanged(nameof(AccessibilityTrainedStaff));
      }
    }

    /// <summary>
    /// Name
    /// </summary>
    public string Name
    {
      get => _name;
      set
      {
        if (string.Equals(_name, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _name = value;
        OnPropertyChanged(nameof(Name));
      }
    }

    /// <summary>
    /// Staffing
    /// </summary>
    public string Staffing
    {
      get => _staffing;
      set
      {
        if (string.Equals(_staffing, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _staffing = value;
        OnPropertyChanged(nameof(Staffing));
      }
    }

    /// <summary>
    /// AccessibilityTools
    /// </summary>
    public string AccessibilityTools
    {
      get => _accessibilityTools;
      // Assigning null after a non-null value counts as a change, so the event is raised and the
      // property is left null.
      set
      {
        if (string.Equals(_accessibilityTools, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _accessibilityTools = value;
        OnPropertyChanged(nameof(AccessibilityTools));
      }
    }

    /// <summary>
    /// Languages
    /// </summary>
    public string Languages
    {
      get => _languages;
      set
      {
        // Languages holds a single string, and any list inside it is not split or trimmed here.
        if (string.Equals(_languages, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _languages = value;
        OnPropertyChanged(nameof(Languages));
      }
    }

    /// <summary>
    /// EmergencyServices
    /// </summary>
    public string EmergencyServices
    {
      get => _emergencyServices;
      set
      {
        if (string.Equals(_emergencyServices, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _emergencyServices = value;
        OnPropertyChanged(nameof(EmergencyServices));
      }
    }

    /// <summary>
    /// PTNetworkId
    /// </summary>
    public int PTNetworkId
    {
      get => _pTNetworkId;
      set
      {
        // The setter returns early on an equal value, so assigning the same network id again
        // raises no event.
        if (_pTNetworkId == value)
        {
          return;
        }
        _pTNetworkId = value;
        OnPropertyChanged(nameof(PTNetworkId));
      }
    }

    /// <summary>
    /// Monday
    /// </summary>
    public string Monday
    {
      get => _monday;
      set
      {
        // Each weekday is free text with no format check, so leading or trailing spaces make an
        // otherwise equal value count as a change.
        if (string.Equals(_monday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _monday = value;
        OnPropertyChanged(nameof(Monday));
      }
    }

    /// <summary>
    /// Tuesday
    /// </summary>
    public string Tuesday
    {
      get => _tuesday;
      set
      {
        if (string.Equals(_tuesday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _tuesday = value;
        OnPropertyChanged(nameof(Tuesday));
      }
    }

    /// <summary>
    /// Wednesday
    /// </summary>
    public string Wednesday
    {
      get => _wednesday;
      set
      {
        if (string.Equals(_wednesday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _wednesday = value;
        OnPropertyChanged(nameof(Wednesday));
      }
    }

    /// <summary>
    /// Thursday
    /// </summary>
    public string Thursday
    {
      get => _thursday;
      set
      {
        if (string.Equals(_thursday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _thursday = value;
        OnPropertyChanged(nameof(Thursday));
      }
    }

    /// <summary>
    /// Friday
    /// </summary>
    public string Friday
    {
      get => _friday;
      set
      {
        if (string.Equals(_friday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _friday = value;
        OnPropertyChanged(nameof(Friday));
      }
    }

    /// <summary>
    /// Saturday
    /// </summary>
    public string Saturday
    {
      get => _saturday;
      set
      {
        if (string.Equals(_saturday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _saturday = value;
        OnPropertyChanged(nameof(Saturday));
      }
    }

    /// <summary>
    /// Sunday
    /// </summary>
    public string Sunday
    {
      get => _sunday;
      set
      {
        if (string.Equals(_sunday, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _sunday = value;
        OnPropertyChanged(nameof(Sunday));
      }
    }

    /// <summary>
    /// StartTime
    /// </summary>
    public string StartTime
    {
      get => _startTime;
      set
      {
        // StartTime and EndTime are stored as text, so no order between them is enforced, and
        // EndTime may be earlier than StartTime.
        if (string.Equals(_startTime, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _startTime = value;
        OnPropertyChanged(nameof(StartTime));
      }
    }

    /// <summary>
    /// EndTime
    /// </summary>
    public string EndTime
    {
      get => _endTime;
      set
      {
        if (string.Equals(_endTime, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _endTime = value;
        OnPropertyChanged(nameof(EndTime));
      }
    }

    /// <summary>
    /// DayOffset
    /// </summary>
    public string DayOffset
    {
      get => _dayOffset;
      set
      {
        // DayOffset is also text, so "1" and "01" compare unequal and each assignment between them
        // raises a notification.
        if (string.Equals(_dayOffset, value, System.StringComparison.Ordinal))
        {
          return;
        }
        _dayOffset = value;
        OnPropertyChanged(nameof(DayOffset));
      }
    }
    #endregion Public Properties

    #region Fields
    /// <summary>
    /// Each backing field is written only by its property setter, so every change goes through the
    /// notification path.
    /// </summary>
    private int _tripHeaderAssistanceServiceId;
    private int _tripHeaderId;
    private string _assistanceServiceType;
    private string _assistanceAvailability;
    private string _accessibilityTrainedStaff;
    private string _name;
    private string _staffing;
    private string _accessibilityTools;
    private string _languages;
    private string _emergencyServices;
    private int _pTNetworkId;
    /// <summary>
    /// The seven weekday fields are independent, and setting one day never touches or reports
    /// another.
    /// </summary>
    private string _monday;
    private string _tuesday;
    private string _wednesday;
    private string _thursday;
    private string _friday;
    private string _saturday;
    private string _sunday;
    private string _startTime;
    private string _endTime;
    /// <summary>
    /// This is the last field; each property above maps to exactly one field, and no field is
    /// shared.
    /// </summary>
    private string _dayOffset;
    #endregion
  }
}
