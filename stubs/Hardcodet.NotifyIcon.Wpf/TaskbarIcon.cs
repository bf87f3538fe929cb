// Stand-in for the Hardcodet.NotifyIcon.Wpf package, which NuGet does not serve here: the tray
// icon members that SelmeDor calls, with the work done by WinForms' NotifyIcon. A right click
// opens the WPF ContextMenu set on it, with its DataContext.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// In the order of WinForms' ToolTipIcon.
    /// </summary>
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        private readonly NotifyIcon notifyIcon = new NotifyIcon { Icon = SystemIcons.Application, Visible = true };

        public TaskbarIcon()
        {
            notifyIcon.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Right || ContextMenu == null) return;
                ContextMenu.DataContext = DataContext;
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            };
        }

        public string ToolTipText
        {
            get { return notifyIcon.Text; }
            set { notifyIcon.Text = value; }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            notifyIcon.ShowBalloonTip(3000, title, message, (ToolTipIcon)symbol);
        }

        public void Dispose()
        {
            notifyIcon.Dispose();
        }
    }
}
