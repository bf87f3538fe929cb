/*
 * Plays WPF entrance, exit, slide, scale, height, rotation and font-size animations on an element
 * and can run a callback when they finish. Each instance owns one Storyboard and one callback
 * slot. Every animation method adds its DoubleAnimations to that storyboard, stores its callback
 * only when one is given, and calls Begin. The storyboard's Completed event then hands the stored
 * callback to Story_Completed. StartAnima is the enum-driven entry point for some of the methods.
 * The transform-based methods find RenderTransform children by position, so AddTransformAble must
 * first give the element its four-transform group.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace QualeTo.Util
{
    /// <summary>
    /// 动画帮助类
    /// </summary>
    public class AnimUtil
    {
        /// <summary>
        /// Names the effects StartAnima can dispatch, each matching the method of the same name;
        /// methods such as ExpandIn, BottomAlphaIn, ScaleAlphaIn or Rotate have no member here and
        /// are reached only by calling them directly.
        /// </summary>
        public enum Animation
        {
            /// <summary>
            /// Runs the callback at once without a storyboard, so there is no timing and no change
            /// to the element.
            /// </summary>
            None,
            /// <summary>
            /// Waits 800 ms at speed factor 1, but still takes opacity from 0 to 1 while doing so.
            /// </summary>
            NoneWithTime,
            /// <summary>
            /// Opacity only, linear from 0 to 1 over 300 ms, so the transform group is not needed.
            /// </summary>
            AlphaIn,            //渐入
            AlphaOut,
            /// <summary>
            /// Fades in while TranslateTransform.X goes from 200 to 0, so the element slides in
            /// from the right.
            /// </summary>
            RightAlphaIn,       //右边推出渐变
            RightAlphaOut,
            /// <summary>
            /// Slides X from 200 to 0 with no change to opacity.
            /// </summary>
            RightIn,      //右边推入
            RightOut,
            /// <summary>
            /// Slides X from -200 to 0, entering from the left side.
            /// </summary>
            LeftIn,             //左边推出
            /// <summary>
            /// Slides X from 0 to -200 and holds there at full opacity.
            /// </summary>
            LeftOut,            
            /// <summary>
            /// Fades in while X goes from -200 to 0.
            /// </summary>
            LeftAlphaIn,             //左边推出
            LeftAlphaOut,
            /// <summary>
            /// Fades out while Y goes from 0 to -200; negative Y is upward in WPF.
            /// </summary>
            TopAlphaOut
        }

        /// <summary>
        /// Callback for the current run, set by StartAnima or by any method given a non-null
        /// action, then invoked and cleared by Story_Completed; with one slot per instance, a later
        /// non-null action replaces one that has not fired yet.
        /// </summary>
        private Action completed;

        /// <summary>
        /// Shared by every method of the instance: the Children, Duration and RepeatBehavior that
        /// one call sets stay on it for later calls on the same instance, since nothing here
        /// removes or resets them.
        /// </summary>
        private Storyboard story;

        /// <summary>
        /// 动画速度
        /// </summary>
        private static double AnimSpeedX = 1;

        /// <summary>
        /// 动画帮助类
        /// </summary>
        public AnimUtil()
        {
            // Created once here rather than per call, which is why all methods of an instance add
            // to the same children and settings.
            story = new Storyboard();
            // Subscribed only once; Story_Completed removes this subscription on its first run, so
            // callbacks fire for at most one completion of this instance's storyboard.
            story.Completed += Story_Completed;
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="element"></param>
        /// <param name="animation"></param>
        /// <param name="action"></param>
        public void StartAnima(FrameworkElement element, Animation animation, Action action = null)
        {
            // This is stored before dispatch because the storyboard methods below are called
            // without an action. Their null check then keeps this value rather than overwriting it.
            completed = action;
            // Every enum member has a case; an integer cast to an undefined value matches none,
            // starts nothing and leaves completed holding action.
            switch (animation)
            {
                case Animation.None:
                    // None receives no element and begins no storyboard; it runs the callback at
                    // once.
                    this.None(action);
                    break;
                case Animation.NoneWithTime:
                    // NoneWithTime receives no action argument; when its 800 ms run completes, the
                    // callback is reached through completed, set above.
                    this.NoneWithTime(element);
                    break;
                case Animation.AlphaIn:
                    // AlphaIn and AlphaOut animate Opacity only, so they work on an element that
                    // has no transform group.
                    this.AlphaIn(element);
                    break;
                case Animation.AlphaOut:
                    this.AlphaOut(element);
                    break;
                // This case and every case below it target RenderTransform child [1], so the
                // element needs AddTransformAble before it is dispatched here.
                case Animation.RightAlphaIn:
                    this.RightAlphaIn(element);
                    break;
                case Animation.RightAlphaOut:
                    this.RightAlphaOut(element);
                    break;
                case Animation.RightIn:
                    this.RightIn(element);
                    break;
                case Animation.RightOut:
                    this.RightOut(element);
                    break;
                case Animation.LeftIn:
                    this.LeftIn(element);
                    break;
                case Animation.LeftOut:
                    this.LeftOut(element);
                    break;
                case Animation.LeftAlphaIn:
                    this.LeftAlphaIn(element);
                    break;
                case Animation.LeftAlphaOut:
                    this.LeftAlphaOut(element);
                    break;
                case Animation.TopAlphaOut:
                    this.TopAlphaOut(element);
                    break;
            }
        }

        /// <summary>
        /// 增加可动画属性
        /// <para>其中包括：Scale,Translate,Skew,Rotate</para>
        /// </summary>
        /// <param name="element"></param>
        public static void AddTransformAble(FrameworkElement element)
        {
            // The order matters: the animation paths index this group with Scale at [0], Translate
            // at [1], Skew at [2] and Rotate at [3], so inserting or reordering children breaks
            // every indexed path.
            var transf = new TransformGroup();
            // A TransformGroup applies its children in order, so scaling comes before translating,
            // and an offset of 200 moves the element 200 units whatever its current scale.
            transf.Children.Add(new ScaleTransform());
            transf.Children.Add(new TranslateTransform());
            transf.Children.Add(new SkewTransform());
            transf.Children.Add(new RotateTransform());
            // Replaces any existing RenderTransform, including a group from an earlier call, with
            // new identity transforms.
            element.RenderTransform = transf;
            // Centers scaling and rotation on the element's middle: on a 100 by 40 element,
            // ScaleAlphaIn's scale of 3 shrinks toward the point (50, 20) rather than toward the
            // top-left corner.
            element.RenderTransformOrigin = new Point(0.5, 0.5);

        }

        /// <summary>
        /// 移除可动画属性
        /// </summary>
        /// <param name="element"></param>
        public static void RemoveTransformAble(FrameworkElement element)
        {
            // Leaves an empty group, so indexed paths such as Children[1] no longer resolve until
            // AddTransformAble runs again; opacity, height and font-size animations are not
            // affected.
            element.RenderTransform = new TransformGroup();
        }

        /// <summary>
        /// 空动画
        /// </summary>
        /// <param name="completedAction"></param>
        public void None(Action completedAction = null)
        {
            // Runs synchronously on the caller's thread and touches neither story nor completed.
            if (completedAction != null)
                completedAction();
        }

        /// <summary>
        /// 渐入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void AlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            // AnimSpeedX multiplies every base duration: at 1 this is 300 ms, and at 2 it would be
            // 600 ms. Because it is static, it applies to all instances.
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // The explicit From makes opacity jump to 0 at Begin whatever it was; with the default
            // HoldEnd fill, opacity stays at 1 after the run.
            animaX.From = 0;
            animaX.To = 1;
            // SetTarget binds the animation to this object directly, so the parameterless Begin
            // needs no name scope to find it.
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            // Begin starts all the children currently in story, not only the one added here.
            story.Begin();
        }

        /// <summary>
        /// 渐出
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void AlphaOut(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // There is no easing here, so opacity falls linearly and is 0.5 at 150 ms; held at 0
            // afterwards, the element is invisible but still takes layout space.
            animaX.From = 1;
            animaX.To = 0;
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Grows Height from 0 to the given height over 300 ms; afterwards the held animated value
        /// takes precedence over any local Height value.
        /// </summary>
        public void ExpandIn(DependencyObject value, double height, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 0;
            animaX.To = height;
            // QuarticEase in EaseOut mode maps progress t to 1 - (1 - t)^4, so most of the motion
            // happens early: at 150 ms t is 0.5, progress is 0.9375, and a target height of 200
            // stands at 187.5.
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(FrameworkElement.HeightProperty));
            story.Children.Add(animaX);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();

        }

        /// <summary>
        /// Shrinks Height from the given value to 0 with the same easing; a height other than the
        /// current one makes the element jump to it at Begin.
        /// </summary>
        public void ExpandOut(DependencyObject value, double height, Action completedAction = null)
        {

            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = height;
            animaX.To = 0;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(FrameworkElement.HeightProperty));
            story.Children.Add(animaX);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }


        /// <summary>
        /// 右渐入渐出
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void RightAlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 0;
            animaX.To = 1;
            // Opacity uses the quartic easing here, unlike in AlphaIn, so it is about 0.94 halfway
            // through.
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // Starts 200 units to the right of the layout position and ends at rest; with the
            // easing, X is 12.5 at 150 ms.
            animaY.From = 200;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            // The path reaches the TranslateTransform at index 1 of the group that
            // AddTransformAble installs; on an element without that group the path cannot be
            // resolved when the storyboard begins.
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Mirrors RightAlphaIn: it fades out while moving from 0 to 200 to the right, and halfway
        /// through X is already 187.5 and opacity 0.0625.
        /// </summary>
        public void RightAlphaOut(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 1;
            animaX.To = 0;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = 200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 右推入滑出
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void RightIn(DependencyObject value, Action completedAction = null)
        {
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // Slide only: opacity is untouched, so an element hidden by an earlier fade stays
            // hidden.
            animaY.From = 200;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 右出滑出
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void RightOut(DependencyObject value, Action completedAction = null)
        {
            // Moves 200 units right and holds there; opacity is untouched, so the element stays
            // visible at that offset.
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = 200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 左推入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void LeftIn(DependencyObject value, Action completedAction = null)
        {
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // A negative start places the element 200 units to the left of its layout position.
            animaY.From = -200;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Mirrors LeftIn: moves to X -200 and holds there at full opacity.
        /// </summary>
        public void LeftOut(DependencyObject value, Action completedAction = null)
        {
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = -200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 左推入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void LeftAlphaIn(DependencyObject value, Action completedAction = null)
        {
            // Same as RightAlphaIn except that the start offset is -200, so the element fades in
            // while sliding from the left.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = -200;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Fades out while moving left to X -200, both with ease-out over 300 ms.
        /// </summary>
        public void LeftAlphaOut(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 1;
            animaX.To = 0;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = -200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 进入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void BottomAlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            // Both parts run 500 ms at speed 1, longer than the 300 ms side slides, and the
            // storyboard completes only when both have finished.
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            // Y from 80 to 0 brings the element up from below its resting place, since positive Y
            // points down.
            animaY.From = 80;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            // Targets Y of the same TranslateTransform whose X the side slides use, so a vertical
            // and a horizontal slide can both apply to one element.
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Same 80-unit rise and fade as BottomAlphaIn but in 200 ms, so at speed 1 the storyboard
        /// completes 300 ms sooner.
        /// </summary>
        public void MiniBottomAlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaY.From = 80;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void BottomAlphaOut(DependencyObject value, Action completedAction = null)
        {
            // Fades out while dropping 200 units over 300 ms.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 1;
            animaX.To = 0;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = 200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void MiniBottomAlphaOut(DependencyObject value, Action completedAction = null)
        {
            // Opacity has no easing here, so at 100 ms it has fallen linearly to 0.5 while the
            // eased drop is already 37.5 of its 40 units.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaX.From = 1;
            animaX.To = 0;
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaY.From = 0;
            animaY.To = 40;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void TopAlphaOut(DependencyObject value, Action completedAction = null)
        {
            // Fades out while rising 200 units, since negative Y is upward.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 1;
            animaX.To = 0;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaY.From = 0;
            animaY.To = -200;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void TopAlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // Starts 300 units above its place, farther than the 200-unit side slides, and drops
            // into position while fading in.
            animaY.From = -300;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// Small, quick version: 30 units down from above in 200 ms.
        /// </summary>
        public void MiniTopAlphaIn(DependencyObject value, Action completedAction = null)
        {
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaY.From = -30;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 进入缩放
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void ScaleAlphaIn(DependencyObject value, Action completedAction = null)
        {
            // Opacity runs linearly for 400 ms while the scale settles in 300 ms, and Completed
            // waits for the longer 400 ms child.
            var animaAlpha = new DoubleAnimation();
            animaAlpha.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 400));
            animaAlpha.From = 0;
            animaAlpha.To = 1;
            Storyboard.SetTarget(animaAlpha, value);
            Storyboard.SetTargetProperty(animaAlpha, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaAlpha);
            var animaScaleX = new DoubleAnimation();
            animaScaleX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            // Starts at three times normal size and shrinks to normal; with the quartic ease the
            // scale is 1.125 at 150 ms.
            animaScaleX.From = 3;
            animaScaleX.To = 1;
            animaScaleX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaScaleX, value);
            // Index 0 is the ScaleTransform. ScaleX and ScaleY get separate animations with equal
            // values, so the element keeps its proportions.
            Storyboard.SetTargetProperty(animaScaleX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            var animaScaleY = new DoubleAnimation();
            animaScaleY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 300));
            animaScaleY.From = 3;
            animaScaleY.To = 1;
            animaScaleY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaScaleY, value);
            Storyboard.SetTargetProperty(animaScaleY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            story.Children.Add(animaScaleX);
            story.Children.Add(animaScaleY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 进出缩放
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void ScaleAlphaOut(DependencyObject value, double fromScale = 1, double toScale = 3, int Repeat = 1, Action completedAction = null)
        {
            // completedAction comes after fromScale, toScale and Repeat, so passing it by position
            // needs all three; the defaults grow the element from 1 to 3 while it fades, all
            // linear over 400 ms.
            var animaAlpha = new DoubleAnimation();
            animaAlpha.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 400));
            animaAlpha.From = 1;
            animaAlpha.To = 0;
            Storyboard.SetTarget(animaAlpha, value);
            Storyboard.SetTargetProperty(animaAlpha, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaAlpha);
            var animaScaleX = new DoubleAnimation();
            animaScaleX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 400));
            animaScaleX.From = fromScale;
            animaScaleX.To = toScale;
            Storyboard.SetTarget(animaScaleX, value);
            Storyboard.SetTargetProperty(animaScaleX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            var animaScaleY = new DoubleAnimation();
            animaScaleY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 400));
            animaScaleY.From = fromScale;
            animaScaleY.To = toScale;
            Storyboard.SetTarget(animaScaleY, value);
            Storyboard.SetTargetProperty(animaScaleY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            story.Children.Add(animaScaleX);
            story.Children.Add(animaScaleY);
            // RepeatBehavior(Repeat) sets an iteration count for the whole storyboard: with Repeat
            // 2 the 400 ms run plays twice, and Completed fires after 800 ms at speed 1. The
            // setting stays on the shared story for later calls on this instance.
            story.RepeatBehavior = new RepeatBehavior(Repeat);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 从指定位置进入
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void RightTopAlphaIn(DependencyObject value, double fromX = 480, double fromY = -480, Action completedAction = null)
        {
            // Five animations over 500 ms: a fade in, Y from fromY, X from fromX, and a scale from
            // 0 on both axes. The defaults start 480 units right and 480 up.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            var animaY = new DoubleAnimation();
            animaY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaY.From = fromY;
            animaY.To = 0;
            animaY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaY, value);
            Storyboard.SetTargetProperty(animaY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));
            story.Children.Add(animaY);

            var animaX1 = new DoubleAnimation();
            animaX1.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaX1.From = fromX;
            animaX1.To = 0;
            animaX1.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX1, value);
            Storyboard.SetTargetProperty(animaX1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));
            story.Children.Add(animaX1);

            // Scale starts at 0, so the element begins as a point at its center and grows; because
            // the group scales before it translates, the 480-unit offsets are not shrunk by the
            // scale.
            var animaScaleX = new DoubleAnimation();
            animaScaleX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaScaleX.From = 0;
            animaScaleX.To = 1;
            animaScaleX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaScaleX, value);
            Storyboard.SetTargetProperty(animaScaleX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            var animaScaleY = new DoubleAnimation();
            animaScaleY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 500));
            animaScaleY.From = 0;
            animaScaleY.To = 1;
            animaScaleY.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaScaleY, value);
            Storyboard.SetTargetProperty(animaScaleY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));
            story.Children.Add(animaScaleX);
            story.Children.Add(animaScaleY);
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        /// <summary>
        /// 无动画，只用时间
        /// </summary>
        /// <param name="value"></param>
        /// <param name="completedAction"></param>
        public void NoneWithTime(DependencyObject value, Action completedAction = null)
        {
            // The opacity animation gives the storyboard its content and timing, so opacity still
            // jumps to 0 and rises back to 1 over 800 ms.
            var animaX = new DoubleAnimation();
            animaX.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 800));
            animaX.From = 0;
            animaX.To = 1;
            animaX.EasingFunction = new QuarticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard.SetTarget(animaX, value);
            Storyboard.SetTargetProperty(animaX, new PropertyPath(UIElement.OpacityProperty));
            story.Children.Add(animaX);
            // Sets the storyboard's own Duration, which stays on the shared story and limits later
            // runs of this instance to 800 ms times AnimSpeedX, including children added by other
            // methods.
            story.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 800));
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void Rotate(DependencyObject value, RepeatBehavior repeatBehavior, Action completedAction = null)
        {
            // Turns the RotateTransform at index 3 from 0 to 360 degrees in one second with no
            // easing, so repeated turns join at constant speed without a visible jump.
            var animaRY = new DoubleAnimation();
            animaRY.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 1000));
            animaRY.From = 0;
            animaRY.To = 360;
            Storyboard.SetTarget(animaRY, value);
            Storyboard.SetTargetProperty(animaRY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[3].(RotateTransform.Angle)"));
            story.Children.Add(animaRY);
            // With RepeatBehavior.Forever the storyboard never completes, so the callback never
            // runs; with a count of 3 it follows after 3 seconds at speed 1.
            story.RepeatBehavior = repeatBehavior;
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void RotateAngle(DependencyObject value, RepeatBehavior repeatBehavior, Action completedAction = null)
        {
            // Builds the same animation as Rotate, with the same path, duration and repeat
            // handling.
            var animaRAngle = new DoubleAnimation();
            animaRAngle.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 1000));
            animaRAngle.From = 0;
            animaRAngle.To = 360;
            Storyboard.SetTarget(animaRAngle, value);
            Storyboard.SetTargetProperty(animaRAngle, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[3].(RotateTransform.Angle)"));
            story.Children.Add(animaRAngle);
            story.RepeatBehavior = repeatBehavior;
            if (completedAction != null)
            {
                completed = completedAction;
            }
            story.Begin();
        }

        public void FontScale(DependencyObject value, double from, double to)
        {
            // Changes font size from 'from' to 'to' linearly in 200 ms; this method takes no
            // callback but still begins the shared story, so a callback stored earlier on this
            // instance can fire when it completes.
            var animaScale = new DoubleAnimation();
            animaScale.Duration = new Duration(TimeSpan.FromMilliseconds(AnimSpeedX * 200));
            animaScale.From = from;
            animaScale.To = to;
            Storyboard.SetTarget(animaScale, value);
            // Font size is a plain dependency property rather than a transform path, so the
            // transform group is not needed.
            Storyboard.SetTargetProperty(animaScale, new PropertyPath(TextBlock.FontSizeProperty));
            story.Children.Add(animaScale);
            story.Begin();
        }

        /// <summary>
        /// 动画完成通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Story_Completed(object sender, EventArgs e)
        {
            // Detaches first, so this handler runs only once per instance; a later Begin on the
            // same storyboard does not come back here.
            story.Completed -= Story_Completed;
            // Null when no callback was given, for example when StartAnima was called without an
            // action.
            if (completed != null)
            {
                completed();
                // Cleared after the call, so the same callback cannot run a second time from this
                // slot.
                completed = null;
            }
        }

    }
}
