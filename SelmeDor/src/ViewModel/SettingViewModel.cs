/*
 * Backs the settings screen. Loaded copies SettingData.setting into bindable properties and picks
 * which of the COM and IP panels is visible. Each Select command opens a picker or input view, and
 * its callback writes the choice into both the property and SettingData.setting. Most changes
 * reach the file only when Unloaded saves, but the boot-run toggle edits the Windows Run registry
 * key and saves at once.
 */
using SelmeDor.View;
using QualeTo.Core;
using QualeTo.UserView;
using QualeTo.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using System.IO;
using QualeTo;
using QualeTo.UserView.Tips;
using Serilog;
using System.IO.Ports;
using SelmeDor.Data;

namespace SelmeDor.ViewModel
{
    public class SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only in Loaded, so the connect-type handling that shows or hides view_com and
        /// view_ip needs the screen to have loaded first.
        /// </summary>
        private SettingView view;

        /// <summary>
        /// A list position is the stored ConnectType minus one: index 0 is stored as 1, index 1 as
        /// 2 and index 2 as 3. Reordering these entries changes what a saved number means.
        /// </summary>
        private readonly List<string> connectTypes = new List<string> { "HID", "SerialPort", "TCP/IP" };


        private string _ConnectType;
        public string ConnectType
        {
            get { return _ConnectType; }
            set { Set(ref _ConnectType, value); }
        }

        private string _ReaderCom;
        public string ReaderCom
        {
            get { return _ReaderCom; }
            set { Set(ref _ReaderCom, value); }
        }

        private string _ReaderIP;
        public string ReaderIP
        {
            get { return _ReaderIP; }
            set { Set(ref _ReaderIP, value); }
        }

        private string _Language;
        public string Language
        {
            get { return _Language; }
            set { Set(ref _Language, value); }
        }

        private bool _IsAutoScan;
        public bool IsAutoScan
        {
            get { return _IsAutoScan; }
            set { Set(ref _IsAutoScan, value); }
        }

        private bool _IsBootRun;
        public bool IsBootRun
        {
            get { return _IsBootRun; }
            set { Set(ref _IsBootRun, value); }
        }

        /// <summary>
        /// Filled in Loaded from the app language map; its order defines the Language index kept in
        /// the settings file.
        /// </summary>
        private ObservableCollection<string> _Languages = new ObservableCollection<string>();
        public ObservableCollection<string> Languages
        {
            get { return _Languages; }
            set { Set(ref _Languages, value); }
        }

        public ICommand SelectConnectTypeCommand { get; set; }
        public ICommand SelectIPCommand { get; set; }
        public ICommand SelectComCommand { get; set; }
        public ICommand SelectLanguageCommand { get; set; }
        public ICommand CheckChangedCommand { get; set; }


        public SettingViewModel()
        {
            SelectConnectTypeCommand = new RelayCommand(SelectConnectType);
            SelectIPCommand = new RelayCommand(SelectIP);
            SelectComCommand = new RelayCommand(SelectCom);
            SelectLanguageCommand = new RelayCommand(SelectLanguage);
            CheckChangedCommand = new RelayCommand(CheckChanged);
        }

        public override void Loaded(TransitionsUserControl userControl)
        {
            base.Loaded(userControl);
            // The cast assumes this view model is attached only to a SettingView; any other
            // control makes it throw.
            view = (SettingView)userControl;

            // The map entry must be a string array; its entries become the choices offered by
            // SelectLanguage.
            string[] langAry = (string[])App.Instance.LangMap["AryLanguage"];
            Languages.Clear();
            langAry.ToList().ForEach(Languages.Add);
            
            //设置当前语言
            Language = Languages.ToList().ElementAt(SettingData.setting.Language);

            IsAutoScan = SettingData.setting.AutoScan;

            //获取开机启动状态
            IsBootRun = SettingData.setting.BootRun;

            ReaderCom = SettingData.setting.Com;
            ReaderIP = SettingData.setting.IP;

            // Same mapping as in SelectConnectType: 2 shows the COM panel, 3 shows the IP panel,
            // and 1 or any other value falls back to HID with both panels hidden.
            switch (SettingData.setting.ConnectType)
            {
                case 2:
                    ConnectType = connectTypes[1];
                    view.view_com.Visibility = Visibility.Visible;
                    view.view_ip.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    ConnectType = connectTypes[2];
                    view.view_com.Visibility = Visibility.Collapsed;
                    view.view_ip.Visibility = Visibility.Visible;
                    break;
                default:
                    ConnectType = connectTypes[0];
                    view.view_com.Visibility = Visibility.Collapsed;
                    view.view_ip.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Only AutoScan is copied back here because the other choices were already written into
        /// SettingData.setting by their callbacks; this save persists all of them together.
        /// </summary>
        public override void Unloaded()
        {
            SettingData.setting.AutoScan = IsAutoScan;
            SettingData.SaveSetting();
        }



        private void SelectConnectType()
        {
            // Runs when the user picks an entry, and its list index chooses the stored code, e.g.
            // picking "TCP/IP" gives index 2 and stores 3. The code reaches disk only through
            // Unloaded.
            MainViewModel.Instance.ShowCustomView(new SelectItemView(connectTypes, (s) => {
                ConnectType = s;
                if (connectTypes.IndexOf(s) == 1)
                {
                    SettingData.setting.ConnectType = 2;
                    view.view_com.Visibility = Visibility.Visible;
                    view.view_ip.Visibility = Visibility.Collapsed;
                }
                else if (connectTypes.IndexOf(s) == 2)
                {
                    SettingData.setting.ConnectType = 3;
                    view.view_com.Visibility = Visibility.Collapsed;
                    view.view_ip.Visibility = Visibility.Visible;
                }
                else
                {
                    SettingData.setting.ConnectType = 1;
                    view.view_com.Visibility = Visibility.Collapsed;
                    view.view_ip.Visibility = Visibility.Collapsed;
                }
            }));
        }

        private void SelectIP()
        { 
            // The input view opens with the current address; the returned text is stored unchanged
            // by this method and written to disk by Unloaded.
            MainViewModel.Instance.ShowCustomView(new InputView(ReaderIP, (s) => { ReaderIP = s; SettingData.setting.IP = s; }));
        }

        private void SelectLanguage()
        {
            MainViewModel.Instance.ShowCustomView(new SelectItemView(Languages.ToList(), (s) => {
                Language = s;
                // The stored value is the position of the picked name, so it follows the order of
                // the language map array.
                SettingData.setting.Language = Languages.ToList().IndexOf(s);
                // Position 0 switches to zh-CN and 1 to en-US; any other position also falls back
                // to zh-CN.
                switch (SettingData.setting.Language)
                {
                    case 0:
                        App.Instance.SetLanguage("zh-CN");
                        break;
                    case 1:
                        App.Instance.SetLanguage("en-US");
                        break;
                    default:
                        App.Instance.SetLanguage("zh-CN");
                        break;
                }
            }));
        }

        /// <summary>
        /// 选择COM口
        /// </summary>
        private void SelectCom()
        {
            try
            {
                var portNames = SerialPort.GetPortNames();
                // GetPortNames returns an empty array when no ports exist, and the picker is then
                // not opened; the user is told that there is no port.
                if (portNames.Length == 0)
                {
                    MainViewModel.Instance.ShowToast(App.Instance.LangMap["NoComPort"].ToString(), MainViewModel.ToastType.Info);
                }
                else
                {
                    // The picked port name goes both to the displayed property and to the
                    // settings, and reaches the file on Unloaded.
                    MainViewModel.Instance.ShowCustomView(new SelectItemView(portNames.ToList(), (s) => { ReaderCom = s; SettingData.setting.Com = s; }));
                }
            }
            catch (Exception ex)
            {
                MainViewModel.Instance.ShowToast(ex.Message, MainViewModel.ToastType.Error);
                Log.Error(ex.Message, ex);
            }
        }

        private void CheckChanged()
        {
            // The current IsBootRun value decides whether the Run entry is added or removed; both
            // helpers return false on failure.
            bool flag = IsBootRun ? TurnOn() : TurnOff();
            // A successful registry change updates BootRun and saves the file at once rather than
            // waiting for Unloaded; on failure the stored BootRun is left as it was.
            if (flag)
            {
                MainViewModel.Instance.ShowToast(App.Instance.LangMap["SetSuccess"].ToString(), MainViewModel.ToastType.Success);

                SettingData.setting.BootRun = IsBootRun;
                SettingData.SaveSetting();
            }            
        }

        /// <summary>
        /// Registers the executable under the machine-wide Run key so Windows starts it at logon.
        /// It returns false with no message when the executable is missing, and false with a
        /// failure tip when a registry step throws, for example without write access to
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        private bool TurnOn()
        {
            try
            {
                // BaseDirectory ends with a backslash, so fileName becomes "CylaDex.exe", which is
                // the Run value name; the value data is the full path.
                string fileStr = AppDomain.CurrentDomain.BaseDirectory + "CylaDex.exe";

                if (!File.Exists(fileStr))
                    return false;

                string fileName = fileStr.Substring(fileStr.LastIndexOf("\\") + 1);
                // The key is opened writable and created if it is absent, so SetValue always has a
                // target.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (key == null)
                    key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                key.SetValue(fileName, fileStr);
                key.Close();
                return true;
            }
            catch (Exception ex)
            {
                MainViewModel.Instance.ShowTip(App.Instance.LangMap["SetFailed"].ToString(), null);
                Log.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Removes the Run entry written by TurnOn, using the same value name. It also returns
        /// false when the executable file is missing.
        /// </summary>
        private bool TurnOff()
        {
            try
            {
                string fileStr = AppDomain.CurrentDomain.BaseDirectory + "CylaDex.exe";

                if (!File.Exists(fileStr))
                    return false;

                string fileName = fileStr.Substring(fileStr.LastIndexOf("\\") + 1);
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (key == null)
                    key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                // Passing false means a missing value is not an error, so turning off twice still
                // succeeds.
                key.DeleteValue(fileName, false);
                key.Close();
                return true;
            }
            catch (Exception ex)
            {
                MainViewModel.Instance.ShowTip(App.Instance.LangMap["SetFailed"].ToString(), null);
                Log.Error(ex.Message, ex);
                return false;
            }
        }
    }
}
