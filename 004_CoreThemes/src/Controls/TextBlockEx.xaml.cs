/*
 * Shows one string as a single formatted run inside the Block text block. Each of the eight
 * dependency properties has its own changed callback. Every callback clears Block's inlines and
 * adds one new Run, with weight, slant, decoration, size, family and brush read from the control's
 * current property values. Block therefore holds at most one run. It stays empty until some
 * property first moves off its default, because WPF raises no changed callback for a default
 * value. The callbacks differ in which value they take from the change arguments; in every one
 * Strike outranks Underline.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Core.Themes.Controls
{
    /// <summary>
    /// TextBlockEx.xaml 的交互逻辑
    /// </summary>
    public partial class TextBlockEx : UserControl
    {
        public TextBlockEx()
        {
            // Loads the markup and assigns the Block field, which every changed callback uses.
            // Values a consumer sets arrive after construction, so Block already exists by the
            // time any callback runs.
            InitializeComponent();
        }


        /// <summary>
        /// Registers the text to show, defaulting to an empty string and binding two-way unless a
        /// binding says otherwise. ContentTextPropertyChanged rebuilds the run on each change.
        /// </summary>
        public static readonly DependencyProperty
            ContentTextProperty = DependencyProperty.Register(nameof(ContentText),
                typeof(string), typeof(TextBlockEx),
                new FrameworkPropertyMetadata(string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    ContentTextPropertyChanged));

        /// <summary>
        /// The CLR wrapper only forwards to GetValue and SetValue. XAML and bindings call those
        /// directly, so any logic added here would be skipped, and every reaction to a change has
        /// to live in the registered callback.
        /// </summary>
        public string ContentText
        {
            get => GetValue(ContentTextProperty) as string;
            set => SetValue(ContentTextProperty, value);
        }

        /// <summary>
        /// Rebuilds the run with its text taken from e.NewValue, while all formatting comes from
        /// the current property values. Example: with Bold true, Italic false, Strike false,
        /// Underline true, FontName1 empty and size and colour at their defaults, setting
        /// ContentText to "Hi" yields one bold, upright, underlined Arial run of size 12 in black.
        /// </summary>
        public static void ContentTextPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            // Only the bold branch assigns FontWeight; otherwise the run keeps whatever weight it
            // inherits from Block. In both branches Strike outranks Underline: with both true the
            // run gets only strikethrough, and with neither the decoration is null.
            if ((source as TextBlockEx).Bold)
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run(e.NewValue as string) { FontWeight = FontWeights.Bold, FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
            else
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run(e.NewValue as string) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
        }

        /// <summary>
        /// Bold flag, default false, two-way by default; BoldPropertyChanged rebuilds the run.
        /// </summary>
        public static readonly DependencyProperty
             BoldProperty = DependencyProperty.Register(nameof(Bold),
                 typeof(bool), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(false,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     BoldPropertyChanged));

        public bool Bold
        {
            get => (bool)GetValue(BoldProperty);
            set => SetValue(BoldProperty, value);
        }

        /// <summary>
        /// Rebuilds the run with the bold decision taken from e.NewValue and every other setting,
        /// including the text, read from the properties.
        /// </summary>
        public static void BoldPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            // When the new value is false, FontWeight is left unassigned, so the run inherits
            // Block's weight instead of being forced to normal.
            if ((bool)e.NewValue)
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontWeight = FontWeights.Bold, FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
            else
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
        }


        /// <summary>
        /// Italic flag, default false, two-way by default; ItalicPropertyChanged rebuilds the run.
        /// </summary>
        public static readonly DependencyProperty
             ItalicProperty = DependencyProperty.Register(nameof(Italic),
                 typeof(bool), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(false,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     ItalicPropertyChanged));

        public bool Italic
        {
            get => (bool)GetValue(ItalicProperty);
            set => SetValue(ItalicProperty, value);
        }

        /// <summary>
        /// Mirrors BoldPropertyChanged for slant. The italic decision comes from e.NewValue, while
        /// weight is set explicitly from Bold, either bold or normal.
        /// </summary>
        public static void ItalicPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            // On false, FontStyle is left unassigned and the run takes the style inherited from
            // Block.
            if ((bool)e.NewValue)
            {

                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = FontStyles.Italic, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });

            }
            else
            {

                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });

            }
        }


        /// <summary>
        /// Strike flag, default false, two-way by default; StrikePropertyChanged rebuilds the run.
        /// </summary>
        public static readonly DependencyProperty
             StrikeProperty = DependencyProperty.Register(nameof(Strike),
                 typeof(bool), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(false,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     StrikePropertyChanged));

        public bool Strike
        {
            get => (bool)GetValue(StrikeProperty);
            set => SetValue(StrikeProperty, value);
        }

        /// <summary>
        /// Rebuilds the run with the strikethrough decision taken from e.NewValue; weight and slant
        /// are set explicitly from Bold and Italic.
        /// </summary>
        public static void StrikePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            // True applies strikethrough alone, whatever Underline holds. False falls back to
            // underline when Underline is set, and to no decoration otherwise.
            if ((bool)e.NewValue)
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { TextDecorations = TextDecorations.Strikethrough, FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
            else
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
        }

        /// <summary>
        /// Underline flag, default false, two-way by default; UnderlinePropertyChanged rebuilds the
        /// run.
        /// </summary>
        public static readonly DependencyProperty
            UnderlineProperty = DependencyProperty.Register(nameof(Underline),
                typeof(bool), typeof(TextBlockEx),
                new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    UnderlinePropertyChanged));

        public bool Underline
        {
            get => (bool)GetValue(UnderlineProperty);
            set => SetValue(UnderlineProperty, value);
        }

        /// <summary>
        /// Rebuilds the run with the underline decision taken from e.NewValue; weight and slant are
        /// set explicitly from Bold and Italic.
        /// </summary>
        public static void UnderlinePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            // True applies underline unless Strike is set, which still outranks it. False falls back to strikethrough
            // when Strike is set, and to no decoration otherwise.
            if ((bool)e.NewValue)
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : TextDecorations.Underline, FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
            else
            {
                (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
            }
        }

        /// <summary>
        /// Text colour as a Color value, default black. Each rebuild wraps it in a new
        /// SolidColorBrush for the run's Foreground, so no brush is shared between runs.
        /// </summary>
        public static readonly DependencyProperty
             FontColor1Property = DependencyProperty.Register(nameof(FontColor1),
                 typeof(Color), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(Colors.Black,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     FontColor1PropertyChanged));

        public Color FontColor1
        {
            get => (Color)GetValue(FontColor1Property);
            set => SetValue(FontColor1Property, value);
        }

        /// <summary>
        /// Rebuilds the run entirely from current property values. WPF stores the new value before
        /// calling this, so reading FontColor1 already returns the new colour and e is not
        /// consulted.
        /// </summary>
        public static void FontColor1PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();

            (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });

        }

        /// <summary>
        /// Font size stored as a float with default 12f. A value set through SetValue directly must
        /// be a float, because WPF rejects a value of another type for this property. Each rebuild
        /// widens it to the double that Run.FontSize takes.
        /// </summary>
        public static readonly DependencyProperty
             FontSize1Property = DependencyProperty.Register(nameof(FontSize1),
                 typeof(float), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(12f,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     FontSize1PropertyChanged));

        /// <summary>
        /// Typed float to match the registration, so assignments through this wrapper always pass
        /// the type check.
        /// </summary>
        public float FontSize1
        {
            get => (float)GetValue(FontSize1Property);
            set => SetValue(FontSize1Property, value);
        }

        /// <summary>
        /// Same full rebuild as FontColor1PropertyChanged; the new size is read back through
        /// FontSize1 rather than taken from e.
        /// </summary>
        public static void FontSize1PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
        }

        /// <summary>
        /// Font family name, default empty. An empty or null name makes every rebuild fall back to
        /// Arial, so the default state renders in Arial.
        /// </summary>
        public static readonly DependencyProperty
             FontName1Property = DependencyProperty.Register(nameof(FontName1),
                 typeof(string), typeof(TextBlockEx),
                 new FrameworkPropertyMetadata(string.Empty,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                     FontName1PropertyChanged));

        public string FontName1
        {
            get => (string)GetValue(FontName1Property);
            set => SetValue(FontName1Property, value);
        }

        /// <summary>
        /// Same full rebuild. A non-empty name is handed unchanged to the FontFamily constructor,
        /// which also accepts a comma-separated fallback list.
        /// </summary>
        public static void FontName1PropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as TextBlockEx).Block.Inlines.Clear();
            (source as TextBlockEx).Block.Inlines.Add(new Run((source as TextBlockEx).ContentText) { FontStyle = (source as TextBlockEx).Italic ? FontStyles.Italic : FontStyles.Normal, FontWeight = (source as TextBlockEx).Bold ? FontWeights.Bold : FontWeights.Normal, TextDecorations = (source as TextBlockEx).Strike ? TextDecorations.Strikethrough : (source as TextBlockEx).Underline ? TextDecorations.Underline : null, FontSize = (source as TextBlockEx).FontSize1, FontFamily = string.IsNullOrEmpty((source as TextBlockEx).FontName1) ? new FontFamily("Arial") : new FontFamily((source as TextBlockEx).FontName1), Foreground = new SolidColorBrush((source as TextBlockEx).FontColor1) });
        }

    }
}
