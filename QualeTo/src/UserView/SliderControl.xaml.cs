/*
 * An integer slider drawn on a canvas. A draggable thumb sits between two buttons whose widths
 * fill the track to the left and right of the thumb's centre. Clicking a button steps Value by
 * Step. Value is a dependency property whose callback calls Draw once the control is loaded; Draw
 * maps the value to the thumb position and the button widths. Dragging moves the thumb freely and
 * shows a tip. Releasing snaps to a step and writes Value. Loaded and size changes redraw.
 */
using QualeTo.Util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace QualeTo.UserView
{
    /// <summary>
    /// SliderControl.xaml 的交互逻辑
    /// </summary>
    public partial class SliderControl : UserControl
    {
        /// <summary>
        /// 最大值
        /// </summary>
        public int MaxValue { get; set; } = 10;

        /// <summary>
        /// 最小值
        /// </summary>
        public int MinValue { get; set; } = 0;

        /// <summary>
        /// 步进
        /// </summary>
        public int Step { get; set; } = 1;

        public SliderControl()
        {
            InitializeComponent();

            this.thumb.DragDelta += Thumb_DragDelta;
            this.thumb.DragStarted += Thumb_DragStarted;
            this.thumb.DragCompleted += Thumb_DragCompleted;
            Loaded += SliderControl_Loaded;

            btn_left.Click += Btn_left_Click;
            btn_right.Click += Btn_right_Click;

            this.IsEnabledChanged += SliderControl_IsEnabledChanged;
            SizeChanged += SliderControl_SizeChanged;
        }

        private void SliderControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Draw(Value);
        }

        private void SliderControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled)
            {
                // Only the left button's background switches between accent and divider brushes;
                // the right button changes opacity only.
                btn_left.Background = ColorUtil.GetResBrush("AccentBrush");
                btn_left.Opacity = 1;
                btn_right.Opacity = 1;
                bor_back.Opacity = 1;
                thumb.IsEnabled = true;
            }
            else
            {
                btn_left.Opacity = 0.1;
                btn_right.Opacity = 0.1;
                bor_back.Opacity = 0.1;
                btn_left.Background = ColorUtil.GetResBrush("DivBrush");
                thumb.IsEnabled = false;
            }
        }

        private void Btn_right_Click(object sender, RoutedEventArgs e)
        {
            // The check comes before the step, so Value can pass MaxValue (Max 10, Step 3, Value 9
            // gives 12); Draw then resets it to MaxValue.
            if (Value < MaxValue)
            {
                Value += Step;
            }
        }

        private void Btn_left_Click(object sender, RoutedEventArgs e)
        {
            if (Value > MinValue)
            {
                Value -= Step;
            }
        }

        private void SliderControl_Loaded(object sender, RoutedEventArgs e)
        {
            AnimUtil.AddTransformAble(bor_tip);
            Draw(Value);
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            thumb.Opacity = 1;
            new AnimUtil().MiniBottomAlphaOut(bor_tip, () =>
            {
                bor_tip.Visibility = Visibility.Hidden;
            });

            // Maps the thumb's left edge to a step value. For example, with range 0–10, Step 3, a
            // 220 px canvas and a 20 px thumb, left 140 gives 0.7, which rounds to 7 and then
            // floors to the step multiple 6.
            double left = Canvas.GetLeft(thumb);
            double percent = left / (canvas.ActualWidth - thumb.ActualWidth);
            int newv = (int)Math.Round((MaxValue - MinValue) * percent) / Step * Step + MinValue;
            // An unchanged value fires no property callback, so Draw is called directly to snap
            // the thumb back onto the step.
            if (Value == newv)
            {
                Draw(newv);
            }
            else
            {
                Value = newv;
            }
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // The tip sits 4 px left of the thumb and follows it during the drag.
            Canvas.SetLeft(bor_tip, Canvas.GetLeft(thumb) - 4);


            thumb.Opacity = 0.4;
            bor_tip.Visibility = Visibility.Visible;

            new AnimUtil().MiniBottomAlphaIn(bor_tip);
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double left = Canvas.GetLeft(thumb);

            left += e.HorizontalChange;

            // Keeps the thumb within [0, canvas width − thumb width].
            if (left > 0)
            {
                left = Math.Min(left, canvas.ActualWidth - thumb.ActualWidth);
            }
            else if (left < 0)
            {
                left = 0;
            }

            btn_left.Width = left + thumb.ActualWidth / 2.0;
            btn_right.Width = canvas.ActualWidth - (left + thumb.ActualWidth / 2.0);
            Canvas.SetLeft(thumb, left);
            Canvas.SetLeft(bor_tip, left - 4);

            double percent = left / (canvas.ActualWidth - thumb.ActualWidth);
            int newv = (int)Math.Round((MaxValue - MinValue) * percent) / Step * Step + MinValue;
            // The tooltip previews the value a release here would give; Value itself changes only
            // on release.
            thumb.ToolTip = newv.ToString();
        }

        public void Draw(int value)
        {
            // An empty or inverted range draws nothing.
            if (MaxValue == MinValue || MaxValue < MinValue)
            {
                return;
            }

            // An out-of-range value is clamped by writing Value, whose callback redraws with the
            // clamped value; this pass draws nothing.
            if (value < MinValue)
            {
                Value = MinValue;
            }
            else if (value > MaxValue)
            {
                Value = MaxValue;
            }
            else
            {
                // Pixels per step. For example, a 220 px canvas, a 20 px thumb and range 0–10 with
                // Step 1 give 20 px. Value 5 then puts the thumb at 100 and makes each button 110
                // px wide.
                Double ascale = (canvas.ActualWidth - thumb.ActualWidth) / ((MaxValue - MinValue) / Step);
                btn_left.Width = (value - MinValue) / Step * ascale + thumb.ActualWidth / 2.0;
                btn_right.Width = canvas.ActualWidth - ((value - MinValue) / Step * ascale + thumb.ActualWidth / 2.0);

                Canvas.SetLeft(thumb, (value - MinValue) / Step * ascale);

                thumb.ToolTip = Value.ToString();
            }
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// No default is given, so Value starts at 0.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
            "Value",
            typeof(int),
            typeof(SliderControl),
            new PropertyMetadata(new PropertyChangedCallback(ValueChanged)));

        private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SliderControl element = d as SliderControl;
            // Before loading, the actual widths are not yet laid out, so drawing waits for Loaded.
            if (element != null && element.IsLoaded)
            {
                element.Draw((int)e.NewValue);
            }
        }
    }
}
