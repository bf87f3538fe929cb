/*
 * A ScrollViewer that scrolls by dragging content with touch, or with the mouse after
 * HandleMouseDown is called, and that eases mouse-wheel scrolling. A mouse drag records the start
 * offset and point, then attaches MouseMove, which scrolls and logs each displacement. On release,
 * the last two displacements set the length of an eased fling. Wheel and fling share LastLocation
 * and the running animation. Both animate ScrollViewerBehavior's attached VerticalOffset, whose
 * callback forwards every value to ScrollToVerticalOffset, because ScrollViewer's own
 * VerticalOffset is read-only.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace QualeTo.UserView
{
    public class ScrollViewerAnimation : ScrollViewer
    {
        /// <summary>
        /// Pointer or finger position at press time, in this control's coordinates.
        /// </summary>
        private Point _startPosition;

        /// <summary>
        /// Scroll offset at press time; the move handlers subtract the pointer's displacement from
        /// it.
        /// </summary>
        private double _startVerticalOffset;

        /// <summary>
        /// Displacement from _startPosition for each mouse-move sample, in pixels. It is cleared on
        /// press, leave and release.
        /// </summary>
        List<double> vlist = new List<double>();

        /// <summary>
        /// Last offset this control asked for: the live position during a mouse drag, and the
        /// animation target after a wheel notch or fling.
        /// </summary>
        double LastLocation = 0;

        /// <summary>
        /// The scroll animation that is running, or null once it has finished.
        /// </summary>
        DoubleAnimation running;

        public ScrollViewerAnimation()
        {
            this.TouchDown += TouchableScrollViewer_TouchDown;
            this.TouchUp += TouchableScrollViewer_TouchUp;
            this.MouseUp += TouchableScrollViewer_MouseUp;
            this.MouseLeave += TouchableScrollViewer_MouseLeave;
        }

        /// <summary>
        /// Leaving the control ends a mouse drag with no fling, since the samples are dropped.
        /// </summary>
        private void TouchableScrollViewer_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.MouseMove -= TouchableScrollViewer_MouseMove;
            vlist.Clear();
        }

        /// <summary>
        /// 处理鼠标按下
        /// </summary>
        /// <param name="point"></param>
        public void HandleMouseDown(Point point)
        {
            // Removing before adding keeps the handler attached at most once, so repeated presses
            // never log each move twice.
            this.MouseMove -= TouchableScrollViewer_MouseMove;
            this.MouseMove += TouchableScrollViewer_MouseMove;
            _startVerticalOffset = VerticalOffset;
            _startPosition = point;
            vlist.Clear();
        }

        private void TouchableScrollViewer_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.MouseMove -= TouchableScrollViewer_MouseMove;

            // With fewer than two samples (a click or a one-step drag), the mouse is already
            // detached and nothing flings.
            if (vlist.Count < 2)
            {
                return;
            }

            // The velocity is the pixels moved in the final move event, not per unit of time. For
            // example, samples …, 40, 52 give 12, so the target becomes LastLocation − 240, and a
            // downward drag flings toward the top.
            double velocity = (vlist[vlist.Count - 1] - vlist[vlist.Count - 2]);
            // The samples belong to this drag alone: a later release flings only after a new one.
            vlist.Clear();


            double newLocation = LastLocation - velocity * 20;

            ScrollToVerticalOffset(LastLocation);

            // Clamps the target to [0, ScrollableHeight]; for example, 620 with ScrollableHeight
            // 500 becomes 500.
            if (newLocation < 0)
            {
                newLocation = 0;
            }
            if (newLocation > ScrollableHeight)
            {
                newLocation = ScrollableHeight;
            }
            AnimateScroll(newLocation);
            LastLocation = newLocation;
        }

        private void TouchableScrollViewer_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Positive when the pointer has moved down; subtracting it from the start offset makes
            // the content follow the pointer.
            double verticalPos = e.GetPosition(this).Y - _startPosition.Y;
            //滚动条滚动量和手指滑动距离差值
            vlist.Add(verticalPos);
            LastLocation = _startVerticalOffset - verticalPos;
            ScrollToVerticalOffset(LastLocation);
        }

        private void TouchableScrollViewer_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Touch scrolling moves the offset directly: it logs no samples, does not fling and
            // leaves LastLocation alone.
            Console.WriteLine("MouseDown2");
            this.TouchMove -= TouchableScrollViewer_TouchMove;
            this.TouchMove += TouchableScrollViewer_TouchMove;
            //滚动条当前位置
            _startVerticalOffset = VerticalOffset;
            var point = e.GetTouchPoint(this);
            _startPosition = point.Position;
            //记录手指一开始接触屏幕时的坐标
        }

        private void TouchableScrollViewer_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Detaching TouchMove stops scrolling once the finger lifts.
            this.TouchMove -= TouchableScrollViewer_TouchMove;
            Console.WriteLine("MouseUp2");
        }

        private void TouchableScrollViewer_TouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {
            var point = e.GetTouchPoint(this);
            double verticalPos = point.Position.Y - _startPosition.Y;
            //滚动条滚动量和手指滑动距离差值
            ScrollToVerticalOffset(_startVerticalOffset - verticalPos);
        }

        /// <summary>
        /// 滚动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // toward the top.
            double verticalPos = e.Delta;

            // During a running animation LastLocation holds its target, not the live offset, so
            // notches add up. Otherwise the live offset is the start, as touch, the scroll bar or
            // the keys may have moved it. One 120-unit notch moves the target 240 px.
            if (running == null)
            {
                LastLocation = VerticalOffset;
            }
            double newLocation = LastLocation - verticalPos * 2;

            ScrollToVerticalOffset(LastLocation);

            if (newLocation < 0)
            {
                newLocation = 0;
            }
            if (newLocation > ScrollableHeight)
            {
                newLocation = ScrollableHeight;
            }
            AnimateScroll(newLocation);
            LastLocation = newLocation;
            // Marks the event handled so ancestors do not react as well; base scrolling does not
            // run because base.OnMouseWheel is never called.
            e.Handled = true;
        }

        /// <summary>
        /// 滚动条动画平滑滚动
        /// </summary>
        /// <param name="ToValue"></param>
        public void AnimateScroll(double ToValue)
        {
            // 动画开始前先停止上一次动画
            this.BeginAnimation(ScrollViewerBehavior.VerticalOffsetProperty, null);

            // The animation starts from the current VerticalOffset, so interrupting a running
            // animation continues from where the content is, without a jump.
            DoubleAnimation verticalAnimation = new DoubleAnimation();
            verticalAnimation.EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut };
            verticalAnimation.From = VerticalOffset;
            verticalAnimation.To = ToValue;
            verticalAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(800));
            // Only the current animation may clear running, so a superseded animation's completion
            // cannot clear the newer one.
            verticalAnimation.Completed += (s, e) => { if (running == verticalAnimation) running = null; };
            running = verticalAnimation;

            // Each animated frame changes the attached property, and its callback scrolls this
            // viewer to that value.
            this.BeginAnimation(ScrollViewerBehavior.VerticalOffsetProperty, verticalAnimation);
        }

        /// <summary>
        /// 触摸滚动到边界时不让窗口回弹
        /// </summary>
        /// <param name="e"></param>
        protected override void OnManipulationBoundaryFeedback(System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// 扩展滚动效果类
    /// </summary>
    public static class ScrollViewerBehavior
    {
        /// <summary>
        /// An attached double with default 0. It gives animations a writable target that mirrors
        /// into ScrollViewer's read-only offset.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
           DependencyProperty.RegisterAttached("VerticalOffset",
                                               typeof(double),
                                               typeof(ScrollViewerBehavior),
                                               new UIPropertyMetadata(0.0, OnVerticalOffsetChanged));

        public static void SetVerticalOffset(FrameworkElement target, double value) => target.SetValue(VerticalOffsetProperty, value);

        public static double GetVerticalOffset(FrameworkElement target) => (double)target.GetValue(VerticalOffsetProperty);

        /// <summary>
        /// Targets that are not ScrollViewers are ignored. The callback runs only when the value
        /// actually changes.
        /// </summary>
        private static void OnVerticalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            (target as ScrollViewer)?.ScrollToVerticalOffset((double)e.NewValue);
        }

        /// <summary>
        /// The horizontal counterpart, with the same pattern, forwarding to
        /// ScrollToHorizontalOffset.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.RegisterAttached("HorizontalOffset",
                                                typeof(double),
                                                typeof(ScrollViewerBehavior),
                                                new UIPropertyMetadata(0.0, OnHorizontalOffsetChanged));

        public static void SetHorizontalOffset(FrameworkElement target, double value) => target.SetValue(HorizontalOffsetProperty, value);

        public static double GetHorizontalOffset(FrameworkElement target) => (double)target.GetValue(HorizontalOffsetProperty);

        private static void OnHorizontalOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            (target as ScrollViewer)?.ScrollToHorizontalOffset((double)e.NewValue);
        }
    }
}
