/*
 * Backs the home screen by mirroring the reader state that CoreViewModel holds and routing user
 * actions back to it. Loaded points CoreViewModel's status and error actions at this screen's
 * dispatcher, because CoreViewModel raises them from socket, reader and delayed threads. Each
 * status signal then reruns GetStatus, which copies the connection, reading, power, session and
 * target state into bindable properties. The connect and inventory buttons toggle based on those
 * copied flags, and the session, target and power pickers write back through SetQuery and
 * SetAntConfig.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Jalrinia;
using Jalrinia.Data;
using QualeTo.Core;
using QualeTo.UserView;
using QualeTo.ViewModel;

namespace SelmeDor.ViewModel
{
    public class HomeViewModel : BaseViewModel
    {
        private static HomeViewModel viewModel;

        /// <summary>
        /// A name's position is the Session value sent to the reader, so "S2" is 2. GetStatus
        /// indexes this list with the reader's value, so that value must stay within 0 to 3.
        /// </summary>
        readonly List<string> sessions = new List<string>()
        {
            "S0",
            "S1",
            "S2",
            "S3",
        };

        /// <summary>
        /// The same rule holds for targets: "AB" is 2, and a reader Target outside 0 to 2 makes
        /// GetStatus throw.
        /// </summary>
        readonly List<string> targets = new List<string>()
        {
            "A",
            "B",
            "AB",
        };

        #region Getter and Setter
        public static HomeViewModel Instance { get => viewModel; set => viewModel = value; }

        private bool _IsConnected = false;
        public bool IsConnected
        {
            get { return _IsConnected; }
            set { Set(ref _IsConnected, value); }
        }

        private bool _IsWorking = false;
        public bool IsWorking
        {
            get { return _IsWorking; }
            set { Set(ref _IsWorking, value); }
        }


        private string _DeviceStatus = "NotConnected";
        public string DeviceStatus
        {
            get { return _DeviceStatus; }
            set { Set(ref _DeviceStatus, value); }
        }

        private string _DeviceWorking = "Idle";
        public string DeviceWorking
        {
            get { return _DeviceWorking; }
            set { Set(ref _DeviceWorking, value); }
        }

        /// <summary>
        /// Shown in the same units as CoreViewModel.Power, which is the reader value divided by
        /// 100.
        /// </summary>
        private int _Power = 25;
        public int Power
        {
            get { return _Power; }
            set { Set(ref _Power, value); }
        }

        private string _Session = "S1";
        public string Session
        {
            get { return _Session; }
            set { Set(ref _Session, value); }
        }

        private string _Target = "A";
        public string Target
        {
            get { return _Target; }
            set { Set(ref _Target, value); }
        }

        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { Set(ref _Version, value); }
        }
        #endregion

        #region Command
        public ICommand MinimizeCommand { get; set; }
        public ICommand WindowLoadedCommand { get; set; }
        public ICommand WindowClosingCommand { get; set; }

        public ICommand SettingCommand { get; set; }

        public ICommand SelectSessionCommand { get; set; }

        public ICommand SelectTargetCommand { get; set; }
        public ICommand ValueChangedCommand { get; set; }

        public ICommand DeviceCommand { get; set; }

        public ICommand WorkingCommand { get; set; }

        #endregion

        public HomeViewModel()
        {
            viewModel = this;
            MinimizeCommand = new RelayCommand(Minimize);
            SettingCommand = new RelayCommand(Setting);
            DeviceCommand = new RelayCommand(Device);
            WorkingCommand = new RelayCommand(Working);
            SelectSessionCommand = new RelayCommand(SelectSession);
            SelectTargetCommand = new RelayCommand(SelectTarget);
            ValueChangedCommand = new RelayCommand(ValueChanged);
        }

        public override void Loaded(TransitionsUserControl userControl)
        {
            base.Loaded(userControl);
            // BeginInvoke queues the refresh on the UI thread without blocking the caller.
            // Assigning replaces any actions set by an earlier load.
            CoreViewModel.Instance.deviceStatusAction = () => GetDispatcher().BeginInvoke(new Action(() => GetStatus()));
            CoreViewModel.Instance.errorAction = s => GetDispatcher().BeginInvoke(new Action(() => MainViewModel.Instance.ShowToast(s, MainViewModel.ToastType.Error)));
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            GetStatus();
        }

        private void GetStatus()
        {
            // The connected and reading flags come live from the reader; power, session and target
            // come from CoreViewModel's cache.
            IsConnected = CoreViewModel.Instance.mReader.IsConnected;
            IsWorking = CoreViewModel.Instance.mReader.IsReading;
            Power = CoreViewModel.Instance.Power;
            Session = sessions[CoreViewModel.Instance.Session];
            Target = targets[CoreViewModel.Instance.Target];

            // The labels become localized strings, replacing the initial defaults.
            DeviceStatus = IsConnected ? App.Instance.LangMap["Connected"].ToString() : App.Instance.LangMap["Disconnected"].ToString();
            DeviceWorking = IsWorking ? App.Instance.LangMap["Working"].ToString() : App.Instance.LangMap["Idle"].ToString();
        }

        private void Minimize()
        {
            MainWindow.GetInstance().Hide();
        }

        private void Setting()
        {
            MainViewModel.Instance.StartView(new SettingViewModel());
        }

        private void Device()
        {
            // Chooses by the flag last copied in GetStatus, which may lag behind the reader until
            // the status action has run.
            if (IsConnected)
            {
                CoreViewModel.Instance.DisconnectDevice();
            }
            else
            {
                CoreViewModel.Instance.ConnectDevice();
            }
        }

        private void Working()
        {
            if (IsWorking)
            {
                CoreViewModel.Instance.StopInventory();
            }
            else
            {
                CoreViewModel.Instance.StartInventory();
            }
        }

        private void SelectSession()
        {
            MainViewModel.Instance.ShowCustomView(new SelectItemView(sessions, s =>
            {
                Session = s;
                // Both indexes are sent, pairing the new session with the current target. The
                // label changes before the reader confirms, and the status refresh that follows
                // restores the cached value if the setting fails.
                CoreViewModel.Instance.SetQuery(sessions.IndexOf(Session), targets.IndexOf(Target));
            }), null);
        }

        private void SelectTarget()
        {
            MainViewModel.Instance.ShowCustomView(new SelectItemView(targets, s =>
            {
                Target = s;
                CoreViewModel.Instance.SetQuery(sessions.IndexOf(Session), targets.IndexOf(Target));
            }), null);
        }

        private void ValueChanged()
        {
            // Only Power is set, so 25 is sent as 2500 and CoreViewModel divides it back to 25;
            // the other fields keep their defaults.
            CoreViewModel.Instance.SetAntConfig(new AntConfig() { Power = Power * 100 });
        }
    }
}
