using Hardcodet.Wpf.TaskbarNotification;
using SelmeDor.Data;
using SelmeDor.ViewModel;
using Serilog;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelmeDor
{
    /// <summary>
    /// The tray program: it starts with no window, only the tray icon, the reader and the
    /// WebSocket server that bridges a page to it.
    /// </summary>
    public partial class App : Application
    {
        public static App Instance { get; private set; }

        public TaskbarIcon taskbarIcon;

        /// <summary>
        /// The strings of the language in use, from src/Lang.
        /// </summary>
        public ResourceDictionary LangMap { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Instance = this;
            // The log comes first, so that a settings file that fails to load is logged.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(AppDomain.CurrentDomain.BaseDirectory + "logs\\log.txt", rollingInterval: RollingInterval.Day)
                .CreateLogger();
            SettingData.LoadSetting();
            SetLanguage(SettingData.setting.Language == 1 ? "en-US" : "zh-CN");
            taskbarIcon = new TaskbarIcon
            {
                ToolTipText = "CylaDex",
                ContextMenu = (ContextMenu)FindResource("TrayMenu"),
                DataContext = new NotifyIconViewModel()
            };
            new CoreViewModel().Start();
        }

        /// <summary>
        /// Puts the strings of culture (zh-CN or en-US) in place of those in use.
        /// </summary>
        public void SetLanguage(string culture)
        {
            var dictionary = new ResourceDictionary { Source = new Uri($"/src/Lang/{culture}.xaml", UriKind.Relative) };
            if (LangMap != null)
            {
                Resources.MergedDictionaries.Remove(LangMap);
            }
            Resources.MergedDictionaries.Add(dictionary);
            LangMap = dictionary;
        }
    }
}
