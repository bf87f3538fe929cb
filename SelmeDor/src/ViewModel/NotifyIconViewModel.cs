/*
 * Backs the tray icon. ShowWindow creates the main window on first use and shows it again later,
 * while Shutdown tears down the reader, window, application, tray icon and log, in that order,
 * before ending the process.
 */
using QualeTo.Core;
using QualeTo.ViewModel;
using Newtonsoft.Json;
using Serilog;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace SelmeDor.ViewModel
{
    public class NotifyIconViewModel : BaseViewModel
    {
        private static NotifyIconViewModel notifyIconViewModel;

        public static NotifyIconViewModel GetInstance()
        {
            return notifyIconViewModel;
        }

        private MainWindow mainWindow;

        public RelayCommand ShowWindowCommand { get; set; }

        public RelayCommand ShutdownCommand { get; set; }

        public NotifyIconViewModel()
        {
            notifyIconViewModel = this;
            ShowWindowCommand = new RelayCommand(ShowWindow);
            ShutdownCommand = new RelayCommand(Shutdown);
        }

        /// <summary>
        /// The window is created once and kept; later calls show it only when it is not active.
        /// </summary>
        public void ShowWindow()
        {
            if (mainWindow == null)
            {
                mainWindow = new MainWindow();
                mainWindow.Show();
            }
            else
            {
                if (!mainWindow.IsActive)
                {
                    mainWindow.Show();
                }
            }
        }

        public void Shutdown()
        {
            // The reader is stopped and disconnected first, and the log is flushed last, so every
            // entry is written before the process ends.
            CoreViewModel.Instance.DisconnectDevice();
            mainWindow?.Close();
            Application.Current.Shutdown();
            App.Instance.taskbarIcon.Dispose();
            Log.CloseAndFlush();
            // This instance ends itself, not another one of the same name.
            Process.GetCurrentProcess().Kill();
        }
    }
}
