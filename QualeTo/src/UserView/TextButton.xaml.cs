/*
 * A button with a rounded border and a text block, shown in an accent (primary) or gray
 * (secondary) theme. Its dependency properties push each new value into the named XAML parts
 * through change callbacks. IsPrimary reapplies the theme, and IsBlur toggles a drop shadow on
 * root. Hovering swaps brushes, and Loaded applies SetTheme. The theme brush replaces any
 * Background set before loading, and again on each hover.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace QualeTo.UserView
{
    /// <summary>
    /// TextButton.xaml 的交互逻辑
    /// </summary>
    public partial class TextButton : ButtonView
    {
        public TextButton()
        {
            InitializeComponent();
            // SnapsToDevicePixels keeps edges crisp, and a null FocusVisualStyle removes the
            // keyboard focus rectangle.
            this.SnapsToDevicePixels = true;
            this.FocusVisualStyle = null;
            this.Loaded += TextButton_Loaded;
            this.MouseEnter += TextButton_MouseEnter;
            this.MouseLeave += TextButton_MouseLeave;
            Click += TextButton_Click;
        }

        private void TextButton_Click(object sender, RoutedEventArgs e)
        { }

        private void TextButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the resting theme colours; a primary button keeps its white text.
            if (IsPrimary)
            {
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("AccentBrush");
            }
            else
            {
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("BaseGrayBrush");
                tb_text.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        private void TextButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // On hover, a primary button darkens, while a secondary one turns accent with white
            // text.
            if (IsPrimary)
            {
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("AccentDarkBrush");
            }
            else
            {
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("AccentBrush");
                tb_text.Foreground = System.Windows.Media.Brushes.White;
            }
        }

        private void TextButton_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SetTheme();
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        private static void RadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextButton button = d as TextButton;
            if (button != null)
            {
                if (e.NewValue != null)
                {
                    button.bor_root.CornerRadius = (CornerRadius)e.NewValue;
                }
            }
        }

        public System.Windows.Media.Brush Background
        {
            get { return (System.Windows.Media.Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        private static void BackColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextButton button = d as TextButton;
            if (button != null)
            {
                if (e.NewValue != null)
                {
                    button.bor_root.Background = (System.Windows.Media.Brush)e.NewValue;
                }
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextButton button = d as TextButton;
            if (button != null)
            {
                if (e.NewValue != null)
                {
                    // The text block shows the new value's ToString(); setting Text to null leaves
                    // the old text in place.
                    button.tb_text.Text = e.NewValue.ToString();
                }
            }
        }

        public bool IsPrimary
        {
            get { return (bool)GetValue(IsPrimaryProperty); }
            set { SetValue(IsPrimaryProperty, value); }
        }

        /// <summary>
        /// The callback runs only when the value changes. IsPrimary starts false, so the initial
        /// secondary look comes from SetTheme on Loaded.
        /// </summary>
        private static void primaryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextButton button = d as TextButton;
            if (button != null)
            {
                button.SetTheme();
            }
        }

        public bool IsBlur
        {
            get { return (bool)GetValue(IsBlurProperty); }
            set { SetValue(IsBlurProperty, value); }
        }

        private static void blurChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextButton button = d as TextButton;
            if (button != null)
            {
                if ((bool)e.NewValue)
                {
                    // A faint gray shadow offset 3 px down and to the right, blurred over 8 px. It
                    // is set on root rather than on the border.
                    DropShadowEffect _shadow = new DropShadowEffect()
                    {
                        Color = System.Windows.Media.Colors.Gray,
                        Opacity = 0.2f,
                        ShadowDepth = 3,
                        BlurRadius = 8,
                        Direction = -45
                    };
                    button.root.Effect = _shadow;
                }
                else
                {
                    button.root.Effect = null;
                }
            }
        }

        private void SetTheme()
        {
            if (IsPrimary)
            {
                // FindResource throws if a brush key is missing from the application resources.
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("AccentBrush");
                tb_text.Foreground = System.Windows.Media.Brushes.White;
            }
            else
            {
                bor_root.Background = (System.Windows.Media.SolidColorBrush)System.Windows.Application.Current.FindResource("BaseGrayBrush");
                tb_text.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// No defaults are given, so the properties start as an empty CornerRadius, a null brush,
        /// null text, false and false.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(TextButton),
            new PropertyMetadata(new PropertyChangedCallback(RadiusChanged)));

        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.Register(
            "Background",
            typeof(System.Windows.Media.Brush),
            typeof(TextButton),
            new PropertyMetadata(new PropertyChangedCallback(BackColorChanged)));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(TextButton),
            new PropertyMetadata(new PropertyChangedCallback(TextChanged)));

        public static readonly DependencyProperty IsPrimaryProperty =
            DependencyProperty.Register(
            "IsPrimary",
            typeof(bool),
            typeof(TextButton),
            new PropertyMetadata(new PropertyChangedCallback(primaryChanged)));

        public static readonly DependencyProperty IsBlurProperty =
            DependencyProperty.Register(
            "IsBlur",
            typeof(bool),
            typeof(TextButton),
            new PropertyMetadata(new PropertyChangedCallback(blurChanged)));
    }
}
