using Core.Common.Mvvm;
using System.Collections.Generic;
using System.Windows.Input;

namespace Core.Contract.Setting.ViewModel
{
    /// <summary>
    /// Currencies are exposed read-only as a list, so callers change it only through the add and
    /// remove commands.
    /// </summary>
    public interface ICurrencySettingsViewModel : IDataErrorInfoBase
    {
        ICommand AddCommand { get; }
        ICommand RemoveCommand { get; }
        IList<CurrencySettingItem> Currencies { get; }
        CurrencySettingItem SelectedCurrency { get; set; }

        void SetDefaultValues(CurrencySettings currencySettings);
        void SaveValues(CurrencySettings currencySettings);
    }
}
