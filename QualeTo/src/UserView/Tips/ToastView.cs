/*
 * Builds a rounded, white-text bubble whose background is IndianRed for Error, SeaGreen for
 * Success and the application's AccentBrush for any other type, Info included, and fades it in
 * once it is loaded.
 */
using QualeTo.Util;
using QualeTo.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QualeTo.UserView.Tips
{
    /// <summary>
    /// A short message at the top of the window, coloured by its type; MainViewModel.ShowToast
    /// shows it and takes it away.
    /// </summary>
    public class ToastView : UserControl
    {
        public ToastView(string msg, MainViewModel.ToastType type)
        {
            // With hit testing off, clicks go through the toast to the views beneath it for the
            // two seconds it shows.
            IsHitTestVisible = false;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Top;
            Margin = new Thickness(0, 24, 0, 0);
            Content = new Border
            {
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(16, 8, 16, 8),
                Background = type == MainViewModel.ToastType.Error ? Brushes.IndianRed
                    : type == MainViewModel.ToastType.Success ? Brushes.SeaGreen
                    : ColorUtil.GetResBrush("AccentBrush"),
                Child = new TextBlock { Text = msg, Foreground = Brushes.White, TextWrapping = TextWrapping.Wrap }
            };
            // The fade starts only after ShowToast has added the toast to CustomViews and it has
            // loaded.
            Loaded += (s, e) => new AnimUtil().AlphaIn(this);
        }
    }
}
