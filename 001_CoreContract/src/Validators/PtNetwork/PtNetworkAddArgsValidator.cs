using Core.Common.Enumerations;
using Core.Contract.Spitfire.Args;
using FluentValidation;

namespace Core.Contract.Validators.PtNetwork
{
    /// <summary>
    /// Rules of a public transport network import: a new network needs a name, an import into an
    /// existing network needs that network, and the date range must not end before it starts.
    /// </summary>
    public class PtNetworkAddArgsValidator : AbstractValidator<PTNetworkAddingArgs>
    {
        public PtNetworkAddArgsValidator()
        {
            RuleFor(x => x.Name).NotEmpty().When(x => x.SelectedImportType == PTNetworkImportMode.NewNetwork);
            RuleFor(x => x.SelectedPTNetwork).NotNull().When(x => x.SelectedImportType == PTNetworkImportMode.ExistingNetwork);
            RuleFor(x => x.EndDate).GreaterThanOrEqualTo(x => x.StartDate);
        }
    }
}
