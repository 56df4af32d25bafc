/*
 * Backs a small input dialog in which each InputRequest holds one labelled text value and raises
 * ValueChanged on every assignment. The control subscribes to all inputs and re-raises CanExecute,
 * so the OK button's enabled state follows each input's own check. The XAML updates Value on every
 * keystroke. Both buttons run ExitClick, which detaches the handlers, and close the dialog through
 * DialogHost.CloseDialogCommand: OK with the inputs as the result, Cancel with none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Core.Contract.Controls
{
    public class InputRequest
    {
        private string _value;

        public InputRequest()
        {
            // The default rule accepts the input only when Value is non-empty; callers can replace
            // the delegate with their own check.
            this.CanSaveOnValueChange = () => !string.IsNullOrEmpty(this.Value);
        }

        public string Label { get; set; }

        public bool IsReadonly { get; set; }

        public string Value
        {
            get => this._value;
            set
            {
                this._value = value;
                // Fires even when the new value equals the old one, and passes the new text as the
                // event argument.
                this.ValueChanged?.Invoke(this, value);
            }
        }

        public event EventHandler<string> ValueChanged;

        public Func<bool> CanSaveOnValueChange { get; set; }
    }

    /// <summary>
    /// Interaction logic for InputRequestControl.xaml
    /// </summary>
    public partial class InputRequestControl : UserControl, INotifyPropertyChanged
    {
        public InputRequestControl(string title, IList<InputRequest> inputs)
        {
            this.Title = title;
            this.Inputs = inputs;
            foreach (var input in this.Inputs)
            {
                input.ValueChanged += this.InputItemOnValueChanged;
            }

            this.InitializeComponent();
        }

        public string Title { get; }

        public IList<InputRequest> Inputs { get; }

        /// <summary>
        /// Evaluated on each read rather than stored; with no inputs All returns true, so the OK
        /// button is enabled.
        /// </summary>
        public bool CanExecute => this.Inputs.All(i => i.CanSaveOnValueChange.Invoke());

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ExitClick(object sender, RoutedEventArgs e)
        {
            foreach (var input in this.Inputs)
            {
                input.ValueChanged -= this.InputItemOnValueChanged;
            }
        }

        private void InputItemOnValueChanged(object sender, string e)
        {
            this.OnPropertyChanged(nameof(this.CanExecute));
        }
    }
}
