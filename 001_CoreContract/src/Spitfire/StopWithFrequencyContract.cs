/*
 * Adds an integer Frequency to the stop contract and raises a change notification only when a new
 * value differs, so each real change is reported once.
 */
using System;

namespace Core.Contract.Spitfire
{
  [Serializable]
  public class StopWithFrequencyContract : StopContract
  {
    public StopWithFrequencyContract()
    {
    }

    public int Frequency
    {
      get => _frequency;
      set
      {
        if (_frequency == value)
        {
          return;
        }

        _frequency = value;
        OnPropertyChanged(nameof(Frequency));
      }
    }

    #region fields

    private int _frequency;

    #endregion
  }
}
