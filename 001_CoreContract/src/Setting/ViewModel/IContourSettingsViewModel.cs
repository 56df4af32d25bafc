/*
 * Contract for a contour settings view model, with colour commands, grid size, range count, the
 * level array and a gradient flag, plus error info from its base.
 */
using Core.Common.Mvvm;
using Core.Contract.Interfaces.Contour;
using System.Windows.Input;

namespace Core.Contract.Setting.ViewModel
{
    public interface IContourSettingsViewModel : IDataErrorInfoBase
    {
        ICommand GenerateRandomColorsCommand { get; }
        ICommand ColorChangeCommand { get; }
        /// <summary>
        /// Unsigned, so a negative grid size cannot be stored.
        /// </summary>
        uint GridSize { get; set; }
        int NumberOfRanges { get; set; }
        IContourLevel[] ContourLevels { get; set; }
        bool IsColorsGradient { get; set; }

        void SetDefaultValues(IContourGeneratorArgs contourDefaultValues);

        void ResetToDefault();
    }
}
