/*
 * Holds an editable list of currency items and the selected one, loaded from and written back to a
 * CurrencySettings object. SetDefaultValues must run before the commands or SaveValues, because
 * Currencies stays null until it does. Adding asks for an ISO code and a name in a dialog;
 * removing deletes the item passed as the command parameter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Core.Common.Mvvm;
using Core.Contract.Controls;
using Core.Themes.Controls;
using GalaSoft.MvvmLight.CommandWpf;

namespace Core.Contract.Setting.ViewModel
{
    public class CurrencySettingsViewModel : DataErrorInfoBase, ICurrencySettingsViewModel
    {
        private CurrencySettingItem _selectedCurrency;
        private IList<CurrencySettingItem> _currencies;

        /// <inheritdoc />
        public ICommand AddCommand => new RelayCommand(AddNewCurrency);

        /// <inheritdoc />
        public ICommand RemoveCommand => new RelayCommand<CurrencySettingItem>(RemoveCurrency);

        /// <inheritdoc />
        public IList<CurrencySettingItem> Currencies
        {
            get => _currencies;
            set
            {
                if (Equals(Currencies, value))
                {
                    return;
                }
                _currencies = value;
                RaisePropertyChanged(nameof(Currencies));
                // RemoveCommand is rebuilt on each read, so bindings pick up a new command
                // together with the new list.
                RaisePropertyChanged(nameof(RemoveCommand));
            }
        }

        /// <inheritdoc />
        public CurrencySettingItem SelectedCurrency
        {
            get => _selectedCurrency;
            set
            {
                if (Equals(_selectedCurrency, value))
                {
                    return;
                }

                _selectedCurrency = value;
                RaisePropertyChanged(nameof(SelectedCurrency));
            }
        }

        /// <inheritdoc />
        public void SetDefaultValues(CurrencySettings currencySettings)
        {
            // An ObservableCollection, so that additions and removals made by the commands show up
            // in bound lists.
            Currencies = new ObservableCollection<CurrencySettingItem>(currencySettings.Currencies);
            // Picks the item equal to the saved selection, or null when no item matches.
            SelectedCurrency = Currencies.FirstOrDefault(c => c.Equals(currencySettings.SelectedCurrency));
        }

        /// <inheritdoc />
        public void SaveValues(CurrencySettings currencySettings)
        {
            // ToList stores a separate list, so later edits here reach the settings only when
            // SaveValues runs again.
            currencySettings.Currencies = Currencies.ToList();
            currencySettings.SelectedCurrency = SelectedCurrency;
        }

        private async void AddNewCurrency()
        {
            var inputs = new List<InputRequest>
            {
                new InputRequest{ Label = "Iso Code" },
                new InputRequest{ Label = "Currency"}
            };
            var result = await DialogHost.Show(new InputRequestControl("Add New Currency", inputs)) as List<InputRequest>;

            // A cancelled dialog, or any result that is not a List<InputRequest>, adds nothing.
            if (result == null)
            {
                return;
            }
            // Values are read by position, in the order the inputs were built above: first the ISO
            // code, then the name.
            string isoCode = result[0].Value;
            string currency = result[1].Value;

            var newItem = new CurrencySettingItem(isoCode, currency);

            Currencies.Add(newItem);
        }

        private void RemoveCurrency(CurrencySettingItem currencySetting)
        {
            Currencies.Remove(currencySetting);
        }
    }
}
