using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QualeTo.UserView
{
    /// <summary>
    /// A control that is clicked like a button: a left press and release over it raise Click.
    /// </summary>
    public class ButtonView : UserControl
    {
        public event RoutedEventHandler Click;

        public ButtonView()
        {
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured) return;
            ReleaseMouseCapture();
            e.Handled = true;
            if (IsMouseOver)
            {
                Click?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}
