/*
 * A lookless WPF control that carries the bindable state for one requirement installer: title,
 * description, progress values, a status message, checking and success flags, and the commands
 * that start a check or an install. It defines no drawing of its own. The static constructor
 * points WPF at a style keyed to this type, and that style's template supplies the visuals and
 * binds to these properties. Every property is a registered dependency property with a plain CLR
 * wrapper, so view models can drive it through data binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GARLELIO.RequirementsInstaller.Controls
{
    public class InstallerControl : Control
    {
        /// <summary>
        /// Command for starting a requirement check. It defaults to null, so nothing can be
        /// triggered until a binding or setter supplies one.
        /// </summary>
        public static readonly DependencyProperty CheckCommandProperty = DependencyProperty.Register(nameof(CheckCommand),
                                                                                                     typeof(ICommand),
                                                                                                     typeof(InstallerControl),
                                                                                                     new PropertyMetadata(null));

        /// <summary>
        /// Corner rounding for the templated chrome, defaulting to a uniform radius of 3 on every
        /// corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(nameof(CornerRadius),
                                                                                                     typeof(CornerRadius),
                                                                                                     typeof(InstallerControl),
                                                                                                     new PropertyMetadata(new CornerRadius(3)));

        /// <summary>
        /// Progress reached so far, starting at 0. It pairs with TotalProgress, which defaults to
        /// 100, so with the defaults a value of 25 stands for a quarter of the range.
        /// </summary>
        public static readonly DependencyProperty CurrentProgressProperty = DependencyProperty.Register(nameof(CurrentProgress),
                                                                                                        typeof(double),
                                                                                                        typeof(InstallerControl),
                                                                                                        new PropertyMetadata(0d));

        /// <summary>
        /// Placeholder text shown until a real description is bound.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(nameof(Description),
                                                                                                    typeof(string),
                                                                                                    typeof(InstallerControl),
                                                                                                    new PropertyMetadata("Checker Description"));

        /// <summary>
        /// Command for starting the install. It defaults to null like CheckCommand.
        /// </summary>
        public static readonly DependencyProperty InstallCommandProperty = DependencyProperty.Register(nameof(InstallCommand),
                                                                                                       typeof(ICommand),
                                                                                                       typeof(InstallerControl),
                                                                                                       new PropertyMetadata(null));

        /// <summary>
        /// Flag for a check in progress. It defaults to false, so a new control starts idle.
        /// </summary>
        public static readonly DependencyProperty IsCheckingProperty = DependencyProperty.Register(nameof(IsChecking),
                                                                                                   typeof(bool),
                                                                                                   typeof(InstallerControl),
                                                                                                   new PropertyMetadata(default(bool)));

        /// <summary>
        /// The default brush is a single instance held by the metadata, so every control that does
        /// not assign its own brush uses that same dark gray object.
        /// </summary>
        public static readonly DependencyProperty ProgressBackgroundProperty = DependencyProperty.Register(nameof(ProgressBackground),
                                                                                                           typeof(Brush),
                                                                                                           typeof(InstallerControl),
                                                                                                           new PropertyMetadata(new SolidColorBrush(Colors.DarkGray)));

        /// <summary>
        /// Status line shown before any check or install reports progress.
        /// </summary>
        public static readonly DependencyProperty ProgressMessageProperty = DependencyProperty.Register(nameof(ProgressMessage),
                                                                                                         typeof(string),
                                                                                                         typeof(InstallerControl),
                                                                                                         new PropertyMetadata("Ready to Check and Install requirement."));

        /// <summary>
        /// Outcome flag that defaults to false, so a control that has never finished a run does not
        /// show success.
        /// </summary>
        public static readonly DependencyProperty SucceedProperty = DependencyProperty.Register(nameof(Succeed),
                                                                                                typeof(bool),
                                                                                                typeof(InstallerControl),
                                                                                                new PropertyMetadata(default(bool)));

        /// <summary>
        /// Placeholder heading shown until a real title is bound.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title),
                                                                                              typeof(string),
                                                                                              typeof(InstallerControl),
                                                                                              new PropertyMetadata("Checker Title"));

        /// <summary>
        /// Upper bound of the progress range, 100 by default.
        /// </summary>
        public static readonly DependencyProperty TotalProgressProperty = DependencyProperty.Register(nameof(TotalProgress),
                                                                                                      typeof(double),
                                                                                                      typeof(InstallerControl),
                                                                                                      new PropertyMetadata(100d));

        /// <summary>
        /// Runs once per type, before any instance exists.
        /// </summary>
        static InstallerControl()
        {
            // Overriding the default style key makes WPF look up a style keyed to InstallerControl
            // instead of Control's. Without it the control would get no template and draw nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InstallerControl),
            new FrameworkPropertyMetadata(typeof(InstallerControl)));
        }

        /// <summary>
        /// Each wrapper below only forwards to GetValue or SetValue. Bindings and styles set the
        /// dependency property directly, so logic added to a wrapper would not run for them.
        /// </summary>
        public ICommand CheckCommand
        {
            get => (ICommand)GetValue(CheckCommandProperty);
            set => SetValue(CheckCommandProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double CurrentProgress
        {
            get => (double)GetValue(CurrentProgressProperty);
            set => SetValue(CurrentProgressProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public ICommand InstallCommand
        {
            get => (ICommand)GetValue(InstallCommandProperty);
            set => SetValue(InstallCommandProperty, value);
        }

        public bool IsChecking
        {
            get => (bool)GetValue(IsCheckingProperty);
            set => SetValue(IsCheckingProperty, value);
        }

        public Brush ProgressBackground
        {
            get => (Brush)GetValue(ProgressBackgroundProperty);
            set => SetValue(ProgressBackgroundProperty, value);
        }

        public string ProgressMessage
        {
            get => (string)GetValue(ProgressMessageProperty);
            set => SetValue(ProgressMessageProperty, value);
        }

        public bool Succeed
        {
            get => (bool)GetValue(SucceedProperty);
            set => SetValue(SucceedProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double TotalProgress
        {
            get => (double)GetValue(TotalProgressProperty);
            set => SetValue(TotalProgressProperty, value);
        }
    }
}
