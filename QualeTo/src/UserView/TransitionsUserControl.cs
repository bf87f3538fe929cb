/*
 * Base class for views that animate in and out. The constructor prepares the control for transform
 * animations. TranIn plays an entrance at most once until TranOut clears the flag. TranOut plays
 * an exit and then runs an optional callback.
 */
using QualeTo.Util;
using System;
using System.Windows.Controls;

namespace QualeTo.UserView
{
    public class TransitionsUserControl : UserControl
    {
        public bool _Loaded = false;

        public TransitionsUserControl()
        {
            AnimUtil.AddTransformAble(this);
        }

        public virtual void TranIn(AnimUtil.Animation animation = AnimUtil.Animation.RightIn)
        {
            // This guard stops the entrance from replaying while the view is already shown;
            // TranOut resets the flag.
            if (_Loaded) return;
            _Loaded = true;
            new AnimUtil().StartAnima(this, animation);
        }

        public virtual void TranOut(AnimUtil.Animation animation = AnimUtil.Animation.RightAlphaOut, System.Action exit = null)
        {
            _Loaded = false;
            new AnimUtil().StartAnima(this, animation, () =>
            {
                exit?.Invoke();
            });
        }
    }
}
