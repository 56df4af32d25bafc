// Replacement for the Basemap.IO library, written for this project from its callers.
using System.ComponentModel;
using System.Linq;
using FluentValidation;
using GalaSoft.MvvmLight;

namespace Basemap.IO.Contract.CIF.Lite
{
    /// <summary>Observable arguments that validate themselves with a FluentValidation validator.</summary>
    public abstract class ArgsWithValidationBase<T> : ObservableObject, IDataErrorInfo where T : ArgsWithValidationBase<T>
    {
        private readonly IValidator<T> _validator;

        /// <summary>Without a validator the arguments report no errors.</summary>
        protected ArgsWithValidationBase()
        {
        }

        protected ArgsWithValidationBase(IValidator<T> validator)
        {
            _validator = validator;
        }

        /// <summary>The project's internal projection and the external projection of the data brought in or out.</summary>
        public int InternalProjection { get; set; }

        public int ExternalProjection { get; set; }

        /// <summary>All validation messages, one a line; empty when valid.</summary>
        public string Error => string.Join(System.Environment.NewLine, Validate().Errors.Select(e => e.ErrorMessage));

        /// <summary>Validation messages of one property.</summary>
        public string this[string columnName] =>
            string.Join(System.Environment.NewLine, Validate().Errors.Where(e => e.PropertyName == columnName).Select(e => e.ErrorMessage));

        private FluentValidation.Results.ValidationResult Validate()
        {
            return _validator == null ? new FluentValidation.Results.ValidationResult() : _validator.Validate((T)this);
        }
    }
}
