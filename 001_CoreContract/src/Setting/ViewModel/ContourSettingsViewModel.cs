/*
 * Edits contour display settings: grid size, number of ranges, the level for each range, and
 * whether level colors form a gradient. SetDefaultValues or ResetToDefault must run first, because
 * the level array stays null until one of them fills it. Changing NumberOfRanges resizes the array
 * through OnNumberOfRangesChanged. Turning gradient mode on, or running either command, recolors
 * the levels through the color service. Colors are written only when the service returns exactly
 * one color per level.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using Core.Common;
using Core.Common.Mvvm;
using Core.Contract.Interfaces.Contour;
using Core.Contract.Styles.Interfaces;
using DataAnnotationsExtensions;
using GalaSoft.MvvmLight.CommandWpf;

namespace Core.Contract.Setting.ViewModel
{
    public class ContourSettingsViewModel : DataErrorInfoBase, IContourSettingsViewModel
    {
        private readonly IColorService _colorService;
        private int _numberOfRanges;
        private IContourLevel[] _contourLevels;
        private bool _isColorsGradient;
        private uint _gridSize;

        public ContourSettingsViewModel()
        {
            _colorService = AutofacDependencyInjector.ResolveService<IColorService>();
        }

        /// <inheritdoc />
        public ICommand GenerateRandomColorsCommand => new RelayCommand(GenerateRandomColorsCommandExecute, () => NumberOfRanges > 0);

        /// <inheritdoc />
        public ICommand ColorChangeCommand => new RelayCommand<ContourLevel>(
            _ => GenerateGradientColors(), 
            contourLevel => IsColorsGradient && (Array.IndexOf(_contourLevels, contourLevel) == 0 || Array.IndexOf(_contourLevels, contourLevel) == _contourLevels.Length - 1));

        /// <inheritdoc />
        [Required, Range(10, 1000)]
        public uint GridSize {
            get => _gridSize;
            // Range(10, 1000) is only checked by validation; the setter stores any value, so an
            // out-of-range size is kept and shown as an error.
            set {
                if (_gridSize == value)
                {
                    return;
                }

                Set(ref _gridSize, value);
                RaisePropertyChanged(nameof(GridSize));
            }
        }

        /// <inheritdoc />
        [Required, Min(1, ErrorMessage = "Must be ≥ 1."), Max(20, ErrorMessage = "Must be ≤ 20.")]
        public int NumberOfRanges {
            get => _numberOfRanges;
            set {
                if (_numberOfRanges == value) {
                    return;
                }

                _numberOfRanges = value;
                // Each command property builds a new RelayCommand on every read, so raising their
                // names makes bindings fetch fresh commands whose can-execute checks see the new
                // count.
                RaisePropertyChanged(nameof(GenerateRandomColorsCommand));
                RaisePropertyChanged(nameof(ColorChangeCommand));
                RaisePropertyChanged(nameof(NumberOfRanges));

                // Values outside 1–20 are stored so that validation can flag them, but the level
                // array is resized only for a valid count.
                if (value <= 20 && value >= 1)
                {
                    OnNumberOfRangesChanged();
                }
            }
        }

        [Required]
        public IContourLevel[] ContourLevels {
            get => _contourLevels;
            set {
                // Arrays compare by reference here, so assigning the same array instance raises
                // nothing even if its elements were edited.
                if (Equals(ContourLevels, value)) {
                    return;
                }

                Set(ref _contourLevels, value);

                RaisePropertyChanged(nameof(GenerateRandomColorsCommand));
                RaisePropertyChanged(nameof(ColorChangeCommand));
                RaisePropertyChanged(nameof(ContourLevels));
            }
        }

        public bool IsColorsGradient {
            get => _isColorsGradient;
            set {
                if (_isColorsGradient == value) {
                    return;
                }

                _isColorsGradient = value;
                RaisePropertyChanged(nameof(GenerateRandomColorsCommand));
                RaisePropertyChanged(nameof(ColorChangeCommand));
                RaisePropertyChanged(nameof(IsColorsGradient));

                // Switching gradient mode on recolors every level between the current first and
                // last colors; switching it off leaves the colors as they are.
                if (value)
                {
                    GenerateGradientColors();
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so the setters' resizing and gradient recoloring do
        /// not run while saved values load; the notifications at the end then refresh the view.
        /// </summary>
        public void SetDefaultValues(IContourGeneratorArgs contourDefaultValues)
        {
            _numberOfRanges = (int)contourDefaultValues.Level;
            _isColorsGradient = contourDefaultValues.IsColorsGradient;
            _gridSize = contourDefaultValues.GridSize;
            SetDefaultContourLevels(contourDefaultValues.ContourLevels);

            RaisePropertyChanged(nameof(NumberOfRanges));
            RaisePropertyChanged(nameof(IsColorsGradient));
            RaisePropertyChanged(nameof(GridSize));
            RaisePropertyChanged(nameof(ContourLevels));
        }

        private void OnNumberOfRangesChanged() {
            if (_contourLevels == null || _numberOfRanges == _contourLevels.Length) { return; }
            IContourLevel[] contourLevels = new IContourLevel[NumberOfRanges];

            for (int i = 0; i < _numberOfRanges; i++) {
                // Existing levels are kept by index. Growing from 3 to 5 keeps levels 1–3 and
                // appends "Range 4" and "Range 5"; shrinking to 2 drops the last level.
                contourLevels[i] = i < _contourLevels.Length ? _contourLevels[i] : new ContourLevel { Name = $"Range {i + 1}" };
            }

            // The gradient endpoints are read from the old array, so the colors still run between
            // the previous first and last colors, now spread over the new count.
            if (IsColorsGradient) {
                // Refresh colors depending on the new level
                var colors = _colorService.GenerateGradientColors(_numberOfRanges, ContourLevels.First().Color, ContourLevels.Last().Color);
                // If the count returned does not match, every level keeps its current color.
                if (colors.Count == contourLevels.Length) {
                    for (var i = 0; i < colors.Count; i++) {
                        contourLevels[i].Color = colors[i];
                    }
                }
            }

            ContourLevels = contourLevels;
        }

        /// <summary>
        /// ColorChangeCommand also calls this. That command is enabled only in gradient mode and
        /// only for the first or last level, so editing an end color re-spreads the middle colors.
        /// </summary>
        private void GenerateGradientColors() {
            var colors = _colorService.GenerateGradientColors(_numberOfRanges, ContourLevels.First().Color, ContourLevels.Last().Color);
            SetContourColors(colors);
        }

        private void GenerateRandomColorsCommandExecute() {
            // In gradient mode only the two end colors are randomized, and the middle levels are
            // interpolated between them.
            if (IsColorsGradient) {
                var colors = _colorService.GenerateRandomColors(2);
                ContourLevels.First().Color = colors.First();
                ContourLevels.Last().Color = colors.Last();
                GenerateGradientColors();

                return;
            }

            SetContourColors(_colorService.GenerateRandomColors(_numberOfRanges));
        }

        private void SetContourColors(System.Collections.Generic.IList<string> colors) {
            if (colors.Count == _contourLevels.Length) {
                for (var i = 0; i < colors.Count; i++) {
                    ContourLevels[i].Color = colors[i];
                }
            }
        }

        private void SetDefaultContourLevels(IContourLevel[] contourDefaultValues)
        {
            // Builds new level objects that copy only each color and renumber the names, so later
            // color edits here leave the passed-in levels untouched.
            _contourLevels = new IContourLevel[contourDefaultValues.Length];
            for (int i = 0; i < _contourLevels.Length; i++)
            {
                _contourLevels[i] = new ContourLevel { Name = $"Range {i + 1}", Color = contourDefaultValues[i].Color };
            }
        }

        /// <summary>
        /// Each setter's side effects run on the current levels, then the whole array is replaced
        /// by fresh levels copied from a new ContourSettings.
        /// </summary>
        public void ResetToDefault() {
            var defaultValues = new ContourSettings();
            IsColorsGradient = defaultValues.IsColorsGradient;
            NumberOfRanges = (int)defaultValues.Level;
            GridSize = defaultValues.GridSize;

            var contourLevels = new IContourLevel[(int)defaultValues.Level];

            for (int i = 0; i < defaultValues.ContourLevels.Length; i++) {
                contourLevels[i] = new ContourLevel { Name = $"Range {i + 1}", Color = defaultValues.ContourLevels[i].Color };
            }

            ContourLevels = contourLevels;
        }
    }
}
